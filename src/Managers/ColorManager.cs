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
    public Color qlorBlindproduction;
    public Color qlorBlindlife;
    public Color qlorBlindlearning;
    public Color qlorBlindcombat;
    public Color qlorBlindfood;
    public Color qlorBlindinjury;
    public Color qlorBlinddefaultColor;
    public Color qlorBlindproductionDie;
    public Color qlorBlindlifeDie;
    public Color qlorBlindlearningDie;
    public Color qlorBlindcombatDie;
    public Color qlorBlindfoodDie;
    private bool colourBlind;

    public Dictionary<string, Color> colors;

    void Awake()
    {
        instance = this;
        colors = new Dictionary<string, Color>();
        colourBlind = (PlayerPrefs.GetInt("colourblind") == 1) ? true : false;
        colors.Add("Production", colourBlind == false ? production : qlorBlindproduction);
        colors.Add("Life", colourBlind == false ? life : qlorBlindlife);
        colors.Add("Learning", colourBlind == false ? learning : qlorBlindlearning);
        colors.Add("Combat", colourBlind == false ? combat : qlorBlindcombat);
        colors.Add("Food", colourBlind == false ? food : qlorBlindfood);
        colors.Add("Injury", colourBlind == false ? injury : qlorBlindinjury);
        colors.Add("ProductionDie", colourBlind == false ? productionDie : qlorBlindproductionDie);
        colors.Add("LifeDie", colourBlind == false ? lifeDie : qlorBlindlifeDie);
        colors.Add("LearningDie", colourBlind == false ? learningDie : qlorBlindlearningDie);
        colors.Add("CombatDie", colourBlind == false ? combatDie : qlorBlindcombatDie);
        colors.Add("FoodDie", colourBlind == false ? foodDie : qlorBlindfoodDie);
    }

    public static Color GetColor(string type)
    {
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

        return instance.defaultColor;
    }

    public void ColourBlindMode(bool enabled)
    {
        instance = this;
        colors.Clear();
        colors.Add("Production", enabled == false ? production : qlorBlindproduction);
        colors.Add("Life", enabled == false ? life : qlorBlindlife);
        colors.Add("Learning", enabled == false ? learning : qlorBlindlearning);
        colors.Add("Combat", enabled == false ? combat : qlorBlindcombat);
        colors.Add("Food", enabled == false ? food : qlorBlindfood);
        colors.Add("Injury", enabled == false ? injury : qlorBlindinjury);
        colors.Add("ProductionDie", enabled == false ? productionDie : qlorBlindproductionDie);
        colors.Add("LifeDie", enabled == false ? lifeDie : qlorBlindlifeDie);
        colors.Add("LearningDie", enabled == false ? learningDie : qlorBlindlearningDie);
        colors.Add("CombatDie", enabled == false ? combatDie : qlorBlindcombatDie);
        colors.Add("FoodDie", enabled == false ? foodDie : qlorBlindfoodDie);
    }
}
