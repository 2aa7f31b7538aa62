/*
 * Builds a randomly rolled modifier from JSON text assets under Resources/Items, named by the
 * modifier type. Init routes a "Skill" type to GenerateSkill and every other type to Generate.
 * GenerateSkill either redraws the type from weighted choices and hands off to Generate, or builds
 * a "Reroll" modifier from input entries. Generate picks a name, draws output and input categories
 * from weights, and sets a countdown. The three lists are created once in the constructor and only
 * appended to, so generating twice on one instance accumulates entries.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

public class Modifier
{
    public Modifier()
    {
        inputs = new List<string>();
        outputs = new List<string>();
        inputUse = new List<string>();
    }
    public string name { get; set; }
    public string type { get; set; }
    public string action { get; set; }
    public List<string> inputs { get; set; }
    public List<string> outputs { get; set; }
    public List<string> inputUse { get; set; }
    public bool tagExplore { get; set; }
    public bool tagRest { get; set; }
    public int countdown { get; set; }
    public void Init(string modifierType)
    {
        type = modifierType;
        switch (type)
        {
            case "Skill":
                GenerateSkill();
                break;
            default:
                Generate();
                break;
        }
    }

    /// <summary>
    /// The flags are assigned only inside the check, so a file without "Tags" leaves tagRest and
    /// tagExplore at their previous values.
    /// </summary>
    public void GetTagsFromJSON(JSONNode node)
    {
        if (node["Tags"] != null)
        {
            tagRest = node["Tags"]["Rest"].AsBool;
            tagExplore = node["Tags"]["Explore"].AsBool;
        }
    }

    public void GenerateSkill()
    {
        TextAsset outputAsset = Resources.Load("Items/" + type) as TextAsset;
        JSONNode json = SimpleJSON.JSON.Parse(outputAsset.text);
        GetTagsFromJSON(json);
        // Reads the same Items/<type> file as Generate, which for a skill is the "Skill" file, and
        // picks one entry of its "Output" through RandomJSON.
        JSONNode outputNode = RandomJSON.RandomNode(json["Output"]);

        if (outputNode["Type"].Value == "RandomItem")
        {
            Randomizer<string> rand = new Randomizer<string>();
            for (int i = 0; i < outputNode["Types"].Count; i++)
            {
                JSONClass node = outputNode["Types"][i].AsObject;
                rand.Add(node["Type"], node["Chance"].AsInt);
            }
            // The drawn type replaces "Skill", so the following Generate loads Items/<drawn type>
            // and reads its tags again, overwriting the ones read above.
            type = rand.Result();
            Generate();
        }
        else if (outputNode["Type"].Value == "Reroll")
        {
            action = "Reroll";
            outputs.Add("Reroll");
            // With UseAllInputs every entry of "Input" yields one input and one use, in file
            // order; otherwise a single entry is picked at random.
            if (outputNode["UseAllInputs"].AsBool)
            {
                for (int i = 0; i < outputNode["Input"].Count; i++)
                {
                    Randomizer<string> rand = new Randomizer<string>();
                    var types = outputNode["Input"][i]["Types"];
                    for (int j = 0; j < types.Count; j++)
                    {
                        JSONClass node = types[j].AsObject;
                        rand.Add(node["Type"], node["Chance"].AsInt);
                    }
                    inputs.Add(rand.Result());
                    inputUse.Add(outputNode["Input"][i]["Use"]);
                }
            }
            else
            {
                var input = RandomJSON.RandomNode(outputNode["Input"]);
                Randomizer<string> rand = new Randomizer<string>();
                for(int i = 0; i < input["Types"].Count; i++)
                {
                    JSONClass node = input["Types"][i].AsObject;
                    rand.Add(node["Type"], node["Chance"].AsInt);
                }
                inputs.Add(rand.Result());
                inputUse.Add(input["Use"]);
            }
        }
    }

    public void Generate()
    {
        name = RandomJSON.RandomItem(type);
        TextAsset outputAsset = Resources.Load("Items/" + type) as TextAsset;
        JSONNode json = SimpleJSON.JSON.Parse(outputAsset.text);
        GetTagsFromJSON(json);
        JSONNode outputNode = RandomJSON.RandomNode(json["Output"]);
        // Each output slot i reads weights for the four categories from the key "Types" + i; an
        // Amount of 2 reads Types1 and Types2 and adds two outputs.
        int outputAmount = outputNode["Amount"].AsInt;
        for (int i = 1; i <= outputAmount; i++)
        {
            string typesKey = "Types" + i;
            Randomizer<string> rand = new Randomizer<string>();
            rand.Add("Combat", outputNode[typesKey]["Combat"].AsInt);
            rand.Add("Production", outputNode[typesKey]["Production"].AsInt);
            rand.Add("Life", outputNode[typesKey]["Life"].AsInt);
            rand.Add("Learning", outputNode[typesKey]["Learning"].AsInt);
            outputs.Add(rand.Result());
        }

        // The input count always equals the output count, and it also chooses which top-level
        // input table is used: 2 outputs read "Input2".
        int totalInputs = outputAmount;

        string inputKey = "Input" + totalInputs;
        JSONNode inputNode = RandomJSON.RandomNode(json[inputKey]);
        for (int i = 1; i <= totalInputs; i++)
        {
            string typesKey = "Types" + i;
            Randomizer<string> rand = new Randomizer<string>();
            rand.Add("Combat", inputNode[typesKey]["Combat"].AsInt);
            rand.Add("Production", inputNode[typesKey]["Production"].AsInt);
            rand.Add("Life", inputNode[typesKey]["Life"].AsInt);
            rand.Add("Learning", inputNode[typesKey]["Learning"].AsInt);
            inputs.Add(rand.Result());
            // Every input drawn here gets the same "Use" value, taken from the one chosen input
            // node.
            inputUse.Add(inputNode["Use"].Value);
        }

        // Counts every entry in outputs, including any added before this call. A single output
        // draws a countdown of 1, 2 or 3 with weights 2, 4, 2; more outputs shift the range to 2,
        // 3 or 4.
        if (outputs.Count == 1)
        {
            Randomizer<int> rand = new Randomizer<int>();
            rand.Add(1, 2);
            rand.Add(2, 4);
            rand.Add(3, 2);
            countdown = rand.Result();
        }
        else
        {
            Randomizer<int> rand = new Randomizer<int>();
            rand.Add(2, 2);
            rand.Add(3, 4);
            rand.Add(4, 2);
            countdown = rand.Result();
        }
    }
}
