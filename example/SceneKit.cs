// Building blocks for the scenes that Unity would load from scene and prefab files.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.UI;

public static class SceneKit
{
	/// <summary>
	/// DeclaredOnly makes GetField see one type at a time, so Field and Serialized walk the base
	/// types themselves to reach inherited private fields.
	/// </summary>
	const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

	// A new GameObject under parent (null: scene root) holding the given components.
	public static GameObject Obj(string name, Transform parent, params Type[] components)
	{
		var go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent, false);
		foreach (var t in components) Need(go, t);
		return go;
	}

	// A new child holding component T.
	public static T Add<T>(string name, Transform parent) where T : Component
	{
		return (T)Need(Obj(name, parent), typeof(T));
	}

	// An inactive root: objects built under it wake when it is activated; prefabs kept under it never wake.
	public static Transform Root(string name)
	{
		var go = new GameObject(name);
		go.SetActive(false);
		return go.transform;
	}

	// The inactive root under which a scene keeps its prefabs (never activated; copies wake where they are put).
	public static Transform Holder() => Root("Prefabs");

	public static Component Need(GameObject go, Type t)
	{
		// Every GameObject already has its Transform and no GameObject can be added as a
		// component, so asking for either returns the existing transform.
		if (t == typeof(Transform) || t == typeof(GameObject)) return go.transform;
		// An existing component is reused, so naming a type twice, or one a required component
		// already brought, still leaves a single instance.
		return go.GetComponent(t) ?? go.AddComponent(t);
	}

	public static Sprite Sprite(string name)
	{
		return new Sprite { name = name };
	}

	public static AudioClip Clip(string name)
	{
		return new AudioClip { name = name, length = 60f };
	}

	static AudioMixer mixer;
	// The project's one mixer asset, shared by every scene.
	public static AudioMixer Mixer => mixer ??= new AudioMixer { name = "Mixer" };

	// The sprite atlas as the artists named it: dice faces and card icons, survivor portraits, achievements,
	// and an illustration for every name the shipped data gives (items, locations, crises...).
	// With no parent it is an inactive root, to be activated before anything asks for a sprite.
	public static SpriteManager Sprites(Transform parent)
	{
		string[] faces = { "Food", "Empty", "Life", "Learning", "Production", "Combat" };
		var names = new List<string> { "LocationFrameHQ", "Icon_DrawExplorationCard", "Icon_BuildHQ", "Icon_RemoveSearch", "Tutorial_Highlight", "Tutorial_Tap", "Tutorial_SwipeLeft", "Tutorial_SwipeRight" };
		names.AddRange(Enum.GetNames(typeof(AchievementID)));
		// Sixteen portraits: Character_Male_1..8 and Character_Female_1..8.
		for (int i = 1; i <= 8; i++) { names.Add("Character_Male_" + i); names.Add("Character_Female_" + i); }
		// Each face or icon is combined with every prefix, e.g. "Food" gives Icon_Food,
		// Icon_SpendFood, Icon_HoldFood, Icon_UseFood, Icon_RollFood and Icon_OneFoodIsSpent.
		foreach (var f in faces.Concat(new[] { "Countdown", "Population", "Item", "Character", "Book", "Reroll", "RandomItem", "Nothing", "Threat", "Skill", "Injury", "Crisis", "Hardship", "Development", "Movement", "PartySize", "SkilledCharacters", "Tool", "Weapon", "Survival", "Education" }))
			foreach (var p in new[] { "", "Spend", "Hold", "Use", "Roll", "One" })
				names.Add("Icon_" + p + f + (p == "One" ? "IsSpent" : ""));
		// Throws if there is no Resources folder under the app's base directory. Matches are
		// quoted words, or text at the start of a line up to a colon or the line end, one letter
		// plus up to 40 word characters, spaces, apostrophes or hyphens.
		foreach (var file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Resources"), "*", SearchOption.AllDirectories))
			foreach (Match m in Regex.Matches(File.ReadAllText(file), "\"([A-Za-z][\\w '\\-]{0,40})\"|^([A-Za-z][\\w '\\-]{0,40}?)(:|\r?$)", RegexOptions.Multiline))
			{
				// Group 1 holds the quoted form and group 2 the line form; only one of them
				// succeeds per match.
				var n = m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value;
				names.Add(n);
				// Each name also gets every prefixed form, e.g. "Axe" adds Item_Axe, Location_Axe,
				// Icon_Axe and so on.
				foreach (var p in new[] { "Item", "Injury", "Threat", "Crisis", "Development", "Location", "Explore", "Icon" }) names.Add(p + "_" + n);
			}
		var sm = (parent == null ? Root("SpriteManager").gameObject : Obj("SpriteManager", parent)).AddComponent<SpriteManager>();
		// Names that differ only in case collapse to the first spelling seen, giving one sprite
		// per name in first-seen order.
		sm.spriteList = names.GroupBy(n => n.ToLowerInvariant()).Select(g => Sprite(g.First())).ToList();
		return sm;
	}

	static FieldInfo Field(Type t, string field)
	{
		// The most derived declaration wins, so a field redeclared in a subclass resolves to the
		// subclass's.
		for (; t != null; t = t.BaseType)
		{
			var f = t.GetField(field, Fields);
			if (f != null) return f;
		}
		// A misspelt name throws here instead of silently setting nothing.
		throw new MissingFieldException(field);
	}

	// Sets a field, public or private, declared anywhere in the class chain.
	public static void Set(object target, string field, object value)
	{
		Field(target.GetType(), field).SetValue(target, value);
	}

	public static object Get(object target, string field)
	{
		return Field(target.GetType(), field).GetValue(target);
	}

	static IEnumerable<FieldInfo> Serialized(Type t)
	{
		// Mirrors Unity's rule: public or [SerializeField], not [NonSerialized], not readonly.
		// MonoBehaviour and the engine types above it are never searched.
		for (; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			foreach (var f in t.GetFields(Fields))
				if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly)
					yield return f;
	}

	// What Unity's loader leaves in serialized fields nobody set: "" strings, empty arrays and lists,
	// and for an engine object reference a child named after the field holding that component.
	// With scripts, fields of the game's own components get such a child too (filled likewise).
	// Prefab fields are left for the caller.
	public static T FillEmptyFields<T>(T c, bool scripts = false) where T : Component
	{
		foreach (var f in Serialized(c.GetType()))
		{
			var t = f.FieldType;
			// Unity's == treats a destroyed engine object as null even though the reference is
			// not, so such fields count as empty too.
			if (f.GetValue(c) != null && !(f.GetValue(c) is UnityEngine.Object o && o == null)) continue;
			if (t == typeof(string)) f.SetValue(c, "");
			else if (t.IsArray) f.SetValue(c, Array.CreateInstance(t.GetElementType(), 0));
			else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(t));
			else if (f.IsDefined(typeof(HideInInspector)) || f.Name.ToLower().Contains("prefab")) continue;
			else if (t == typeof(GameObject)) f.SetValue(c, Obj(f.Name, c.transform));
			else if (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && (t.Assembly == typeof(GameObject).Assembly || scripts && t.Assembly != typeof(SceneKit).Assembly && !typeof(Card).IsAssignableFrom(t)))
			{
				var child = Need(Obj(f.Name, c.transform), t);
				f.SetValue(c, child);
				// Only game-script children are filled in turn; engine children keep their
				// defaults.
				if (scripts && t.Assembly == typeof(Card).Assembly) FillEmptyFields(child, true);
			}
		}
		return c;
	}

	// A small image used as the icon prefab of cards and panels.
	public static GameObject IconPrefab(Transform holder)
	{
		var icon = holder.Find("Icon");
		// All cards and panels under one holder share a single Icon object.
		return icon != null ? icon.gameObject : Obj("Icon", holder, typeof(RectTransform), typeof(Image));
	}

	// A card prefab of any card class kept under holder: every serialized field filled as in the game's card prefabs.
	public static T CardPrefab<T>(Transform holder, string name = null) where T : Card
	{
		var go = Obj(name ?? typeof(T).Name, holder, typeof(RectTransform), typeof(Image));
		var card = go.AddComponent<T>();
		// countdownText is made under its own "countdown" image so the next line can find that
		// image as the text's parent.
		foreach (var f in new[] { "titleText", "countdownText" }) Set(card, f, Add<Text>(f, f == "countdownText" ? Add<Image>("countdown", go.transform).transform : go.transform));
		Set(card, "countdown", ((Text)Get(card, "countdownText")).transform.parent.GetComponent<Image>());
		card.coloredImages = new List<Image> { go.GetComponent<Image>() };
		// a card that can be chosen glows
		if (card is DieCard || card is DevelopmentCard) ((CardOutline)Need(go, typeof(CardOutline))).image = Add<Image>("Outline", go.transform);
		if (card is DieCard d) d.cardOutline = go.GetComponent<CardOutline>();
		// a two-sided card flips itself and reads its back from a script on the card
		var flipField = Serialized(typeof(T)).FirstOrDefault(f => f.FieldType == typeof(FlipCard));
		var flip = flipField == null ? null : go.AddComponent<FlipCard>();
		Component back = null;
		if (flip) { flipField.SetValue(card, flip); Set(card, "cardBack", back = go.AddComponent(Field(typeof(T), "cardBack").FieldType)); }
		foreach (var f in Serialized(typeof(T)).Where(f => f.FieldType == typeof(PartyDie)))
		{
			var die = Add<PartyDie>(f.Name, go.transform);
			// Eight face images per die, Face0 to Face7.
			for (int i = 0; i < 8; i++) Add<Image>("Face" + i, die.transform);
			f.SetValue(card, die);
		}
		// Runs after the explicit fields, so only fields still empty get a generated child.
		FillEmptyFields(card, true);
		// The child made for the inventory field is named after the field; here it is renamed.
		if (card is CharacterCard cc) cc.inventory.name = "Inventory";
		if (flip)
		{
			// the front face holds what the card built so far, the back face what its back script needs
			flip.cardFront = Face(go.transform, "Front");
			FillEmptyFields(back, true);
			flip.cardBack = Face(go.transform, "Back");
			flip.cardBack.gameObject.SetActive(false);
		}
		foreach (var c in go.GetComponentsInChildren<MonoBehaviour>(true))
			foreach (var f in Serialized(c.GetType()).Where(f => f.Name == "iconPrefab")) f.SetValue(c, IconPrefab(holder));
		return card;
	}

	// A new child named face holding the card's other children but the faces.
	static Transform Face(Transform card, string face)
	{
		var t = Obj(face, card, typeof(RectTransform)).transform;
		// The face being built and any Front face are left in place, so building Back never
		// empties Front.
		foreach (Transform c in card) if (c != t && c.name != "Front") c.SetParent(t, false);
		return t;
	}

	public static Button Button(string name, Transform parent, UnityAction onClick, string label = null)
	{
		var b = Obj(name, parent, typeof(RectTransform), typeof(Image), typeof(Button)).GetComponent<Button>();
		// Makes the button's colour tint act on its own image.
		b.targetGraphic = b.GetComponent<Image>();
		if (label != null) Text("Text", b.transform, label);
		if (onClick != null) OnClick(b, onClick);
		return b;
	}

	public static void OnClick(Button b, UnityAction onClick)
	{
		b.onClick.AddListener(onClick);
	}

	// A persistent call as the inspector stores it (target object, method name, optional fixed argument) on a UI event
	// (Button.onClick, Toggle/Slider/Dropdown/InputField.onValueChanged or onEndEdit). A call with no argument is the
	// target's method itself, so the copy of a prefab's button calls the copy of its target.
	public static void Call(Component ui, UnityEngine.Object target, string method, string arg = null, string evt = null)
	{
		// The event is a public field looked up by name; without evt a Button uses onClick and
		// anything else onValueChanged.
		var e = ui.GetType().GetField(evt ?? (ui is Button ? "onClick" : "onValueChanged")).GetValue(ui);
		var ms = target.GetType().GetMethods().Where(x => x.Name == method && x.GetParameters().Length <= 1).OrderBy(x => x.GetParameters().Length);
		// Overloads with at most one parameter are sorted by parameter count: a plain UnityEvent
		// without arg takes the parameterless one, every other case the one-parameter one. With a
		// single overload both picks are the same method.
		var m = arg != null || !(e is UnityEvent) ? ms.Last() : ms.First();
		// The fixed argument is converted to the parameter type, e.g. "3" to int 3 for an int
		// parameter.
		object value = arg == null ? null : Convert.ChangeType(arg, m.GetParameters()[0].ParameterType);
		if (e is UnityEvent u) u.AddListener(arg == null ? (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), target, m) : () => m.Invoke(target, new[] { value }));
		else typeof(SceneKit).GetMethod(nameof(Listen), BindingFlags.NonPublic | BindingFlags.Static)
			.MakeGenericMethod(e.GetType().GetMethod("Invoke").GetParameters()[0].ParameterType).Invoke(null, new[] { e, target, m, value });
	}

	static void Listen<T>(UnityEvent<T> e, UnityEngine.Object target, MethodInfo m, object value) =>
		e.AddListener(v => m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { value ?? v }));

	public static Button Button(string name, Transform parent, UnityEngine.Object target, string method, string label = null, string arg = null)
	{
		var b = Button(name, parent, (UnityAction)null, label);
		Call(b, target, method, arg);
		return b;
	}

	// The palette of dice faces and card icons as set in the inspector (the colour-blind set the same here).
	public static ColorManager Colors(Transform parent)
	{
		var cm = Add<ColorManager>("ColorManager", parent);
		foreach (var (f, col) in new[] { ("production", new Color(0.9f, 0.6f, 0.1f)), ("life", new Color(0.2f, 0.7f, 0.3f)), ("learning", new Color(0.2f, 0.4f, 0.9f)), ("combat", new Color(0.8f, 0.1f, 0.1f)), ("food", new Color(0.9f, 0.8f, 0.2f)), ("injury", new Color(0.5f, 0f, 0.5f)) })
			foreach (var name in new[] { f, "colourBlind" + char.ToUpper(f[0]) + f[1..] }) { Set(cm, name, col); if (f != "injury") Set(cm, name + "Die", col); }
		cm.defaultColor = cm.colourBlindDefaultColor = Color.white;
		return cm;
	}

	// The tutorial window prefab and its manager, the same in every scene that shows tutorials.
	public static TutorialManager Tutorials(Transform parent, Transform holder)
	{
		var tm = Add<TutorialManager>("TutorialManager", parent);
		tm.blocker = Image("Blocker", tm.transform).gameObject;
		// Hidden until the manager shows it.
		tm.blocker.SetActive(false);
		var highlight = Add<TutorialHighlight>("TutorialHighlight", holder);
		highlight.highlightImage = Image("Image", highlight.transform);
		// Image brings a RectTransform with it, so Need returns that one rather than adding
		// another.
		highlight.imageRect = (RectTransform)Need(highlight.highlightImage.gameObject, typeof(RectTransform));
		var page = Add<TutorialPage>("TutorialPage", holder);
		Need(page.gameObject, typeof(RectTransform));
		page.highlightPrefab = highlight.gameObject;
		page.highlightParent = Obj("Highlights", page.transform).transform;
		page.tutorialText = Text("TutorialText", page.transform);
		page.nextButton = Button("Next", page.transform, page, "NextClick", "Next");
		page.prevButton = Button("Previous", page.transform, page, "PreviousClick", "Previous");
		Button("Close", page.transform, page, "CloseClick", "Close");
		var tutorial = Add<Tutorial>("Tutorial", holder);
		Need(tutorial.gameObject, typeof(RectTransform));
		tutorial.tutorialPagePrefab = page.gameObject;
		tutorial.pageParent = Obj("Pages", tutorial.transform).transform;
		tm.tutorialPrefab = tutorial.gameObject;
		return tm;
	}

	public static Text Text(string name, Transform parent, string text = "")
	{
		var t = Add<Text>(name, parent);
		t.text = text;
		return t;
	}

	public static Image Image(string name, Transform parent, string sprite = null)
	{
		var i = Add<Image>(name, parent);
		if (sprite != null) i.sprite = Sprite(sprite);
		return i;
	}
}
