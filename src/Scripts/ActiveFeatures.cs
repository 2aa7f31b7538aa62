using System.Collections.Generic;

public enum ActiveFeature
{
    TightCommunity_Bonus,
    TightCommunity_Drawback,
    SafelyBuilt_Bonus,
    SafelyBuilt_Drawback,
    Educated_Bonus,
    Educated_Drawback,
    Reckless_Bonus,
    Reckless_Drawback,
    ProductionCenter_Drawback,
    BountifulFields_Drawback
}

public static class ActiveFeatures
{
    public static Dictionary<ActiveFeature, bool> featureStates = new Dictionary<ActiveFeature, bool>();

    public static bool GetFeatureState(ActiveFeature feature)
    {
        bool state;
        return featureStates.TryGetValue(feature, out state) && state;
    }

    public static SaveFeatures Save()
    {
        SaveFeatures saveFeatures = new SaveFeatures();
        saveFeatures.features = new Dictionary<ActiveFeature, bool>(featureStates);
        return saveFeatures;
    }

    public static void Load(SaveFeatures saveFeatures)
    {
        featureStates = new Dictionary<ActiveFeature, bool>(saveFeatures.features);
    }

    // Bountiful Fields comes with its drawback (threats no longer ease with the season); its gain is half as much food again.
    public static int GetModifiedFood(int amount)
    {
        return GetFeatureState(ActiveFeature.BountifulFields_Drawback) ? amount + (amount + 1) / 2 : amount;
    }

    // Production Center comes with its drawback (one search less at each location); its gain is half as much population again.
    public static int GetModifiedPopulation(int amount)
    {
        return GetFeatureState(ActiveFeature.ProductionCenter_Drawback) ? amount + (amount + 1) / 2 : amount;
    }
}
