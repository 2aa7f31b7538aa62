// Stand-in for Polenter's SharpSerializer: XML of public read/write properties, shared references and cycles kept.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace Polenter.Serialization
{
    // Every value is an element <V>: attribute n = property name, t = runtime type when it differs from the
    // declared one, v = a simple value, null = "1", id = the number of a reference object written here,
    // ref = the number of one written before. Children: properties, list items, or dictionary key/value pairs.
    public class SharpSerializer
    {
        public void Serialize(object data, string filename)
        {
            var ids = new Dictionary<object, int>(ReferenceEqualityComparer.Instance);
            new XDocument(Write(data, typeof(object), null, ids)).Save(filename);
        }

        public object Deserialize(string filename) => Read(XDocument.Load(filename).Root, typeof(object), new Dictionary<string, object>());

        static bool IsSimple(Type t) => t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal);

        static IEnumerable<PropertyInfo> Properties(Type t) => t.GetProperties(BindingFlags.Public | BindingFlags.Instance)
            .Where(p => p.GetSetMethod() != null && p.GetGetMethod() != null && p.GetIndexParameters().Length == 0);

        static Type ElementType(Type t) => t.IsArray ? t.GetElementType() : t.GetInterfaces().Concat(new[] { t })
            .FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IList<>))?.GetGenericArguments()[0] ?? typeof(object);

        static Type[] PairTypes(Type t) => t.GetInterfaces().Concat(new[] { t })
            .FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IDictionary<,>))?.GetGenericArguments() ?? new[] { typeof(object), typeof(object) };

        static XElement Write(object value, Type declared, string name, Dictionary<object, int> ids)
        {
            var e = new XElement("V");
            if (name != null) e.SetAttributeValue("n", name);
            if (value == null) { e.SetAttributeValue("null", "1"); return e; }
            Type t = value.GetType();
            if (t != declared) e.SetAttributeValue("t", t.AssemblyQualifiedName);
            // Only primitives, enums, strings and decimals count as simple here. A DateTime has no
            // settable public properties, so it is written with no children and comes back as its
            // default value, whereas SharpSerializer stores it as a simple value.
            if (IsSimple(t)) { e.SetAttributeValue("v", Convert.ToString(value, CultureInfo.InvariantCulture)); return e; }
            if (!t.IsValueType)
            {
                if (ids.TryGetValue(value, out int id)) { e.SetAttributeValue("t", null); e.SetAttributeValue("ref", id); return e; }
                ids[value] = ids.Count + 1;
                e.SetAttributeValue("id", ids.Count);
            }
            if (value is IDictionary dict)
            {
                Type[] kv = PairTypes(t);
                foreach (DictionaryEntry entry in dict)
                {
                    e.Add(Write(entry.Key, kv[0], null, ids));
                    e.Add(Write(entry.Value, kv[1], null, ids));
                }
            }
            else if (value is IList list)
            {
                Type et = ElementType(t);
                foreach (object item in list) e.Add(Write(item, et, null, ids));
            }
            else
                foreach (PropertyInfo p in Properties(t)) e.Add(Write(p.GetValue(value), p.PropertyType, p.Name, ids));
            return e;
        }

        static object Read(XElement e, Type declared, Dictionary<string, object> objects)
        {
            if (e.Attribute("null") != null) return null;
            if (e.Attribute("ref") is XAttribute r) return objects[r.Value];
            Type t = e.Attribute("t") is XAttribute ta ? Type.GetType(ta.Value, true) : declared;
            if (e.Attribute("v") is XAttribute v)
                return t.IsEnum ? Enum.Parse(t, v.Value) : Convert.ChangeType(v.Value, t, CultureInfo.InvariantCulture);
            var children = e.Elements().ToList();
            object o = t.IsArray ? Array.CreateInstance(t.GetElementType(), children.Count) : Activator.CreateInstance(t, true);
            if (e.Attribute("id") is XAttribute id) objects[id.Value] = o;
            if (o is IDictionary dict)
            {
                Type[] kv = PairTypes(t);
                for (int i = 0; i + 1 < children.Count; i += 2)
                    dict[Read(children[i], kv[0], objects)] = Read(children[i + 1], kv[1], objects);
            }
            else if (o is IList list)
            {
                Type et = ElementType(t);
                for (int i = 0; i < children.Count; i++)
                {
                    object item = Read(children[i], et, objects);
                    if (t.IsArray) list[i] = item; else list.Add(item);
                }
            }
            else
            {
                var props = Properties(t).ToDictionary(p => p.Name);
                foreach (XElement c in children)
                    if (props.TryGetValue((string)c.Attribute("n"), out PropertyInfo p)) p.SetValue(o, Read(c, p.PropertyType, objects));
            }
            return o;
        }
    }
}
