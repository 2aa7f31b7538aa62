/*
 * Holds the colours for each resource type and its die, choosing either the normal or the
 * colour-blind set. Awake builds the lookup from the "colourblind" PlayerPrefs value and
 * ColourBlindMode rebuilds it later. GetColor reads the table through the static instance.
 */
using System.Collections.Generic;
using UnityEngine;

public class ColorManager : MonoBehaviour
{
    public static ColorManager instance;
    public Color production;
    public Color life;
    public Color learning;
    public Color combat;
    public Color food;
    public Color injury;
    public Color defaultColor;
    public Color productionDie;
    public Color lifeDie;
    public Color learningDie;
    public Color combatDie;
    public Color foodDie;
    public Color colourBlindProduction;
    public Color colourBlindLife;
    public Color colourBlindLearning;
    public Color colourBlindCombat;
    public Color colourBlindFood;
    public Color colourBlindInjury;
    public Color colourBlindDefaultColor;
    public Color colourBlindProductionDie;
    public Color colourBlindLifeDie;
    public Color colourBlindLearningDie;
    public Color colourBlindCombatDie;
    public Color colourBlindFoodDie;
    private bool colourBlind;

    public Dictionary<string, Color> colors;

    void Awake()
    {
        instance = this;
        colors = new Dictionary<string, Color>();
        // Only a stored value of 1 enables colour-blind mode. A missing key reads as 0, which
        // means normal colours.
        colourBlind = PlayerPrefs.GetInt("colourblind") == 1;
        colors.Add("Production", colourBlind == false ? production : colourBlindProduction);
        colors.Add("Life", colourBlind == false ? life : colourBlindLife);
        colors.Add("Learning", colourBlind == false ? learning : colourBlindLearning);
        colors.Add("Combat", colourBlind == false ? combat : colourBlindCombat);
        colors.Add("Food", colourBlind == false ? food : colourBlindFood);
        colors.Add("Injury", colourBlind == false ? injury : colourBlindInjury);
        colors.Add("ProductionDie", colourBlind == false ? productionDie : colourBlindProductionDie);
        colors.Add("LifeDie", colourBlind == false ? lifeDie : colourBlindLifeDie);
        colors.Add("LearningDie", colourBlind == false ? learningDie : colourBlindLearningDie);
        colors.Add("CombatDie", colourBlind == false ? combatDie : colourBlindCombatDie);
        colors.Add("FoodDie", colourBlind == false ? foodDie : colourBlindFoodDie);
    }

    public static Color GetColor(string type)
    {
        // A null key would make Dictionary.TryGetValue throw, so null is logged and looked up as
        // an empty string instead, which falls through to defaultColor.
        if (type == null)
        {
            Debug.LogError("ColorManager.GetColor argument null!");
            type = string.Empty;
        }

        Color color;

        if (instance.colors.TryGetValue(type, out color))
        {
            return color;
        }

        // Any type that is not in the table, Injury's die included, gets defaultColor whichever
        // mode is active.
        return instance.defaultColor;
    }

    public void ColourBlindMode(bool enabled)
    {
        instance = this;
        // Clearing is required because Add throws on a key that is already present. The table is
        // filled again with the same eleven keys, taken from the set that enabled selects.
        colors.Clear();
        colors.Add("Production", enabled == false ? production : colourBlindProduction);
        colors.Add("Life", enabled == false ? life : colourBlindLife);
        colors.Add("Learning", enabled == false ? learning : colourBlindLearning);
        colors.Add("Combat", enabled == false ? combat : colourBlindCombat);
        colors.Add("Food", enabled == false ? food : colourBlindFood);
        colors.Add("Injury", enabled == false ? injury : colourBlindInjury);
        colors.Add("ProductionDie", enabled == false ? productionDie : colourBlindProductionDie);
        colors.Add("LifeDie", enabled == false ? lifeDie : colourBlindLifeDie);
        colors.Add("LearningDie", enabled == false ? learningDie : colourBlindLearningDie);
        colors.Add("CombatDie", enabled == false ? combatDie : colourBlindCombatDie);
        colors.Add("FoodDie", enabled == false ? foodDie : colourBlindFoodDie);
    }
}
