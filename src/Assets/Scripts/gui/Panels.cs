/// <summary>
/// Panel choices. Each enum starts with a reset member before its panels.
/// </summary>
public enum SidePanels
{
    reset,
    crisisPanel,
    primaryQuestPanel,
    secondaryQuestPanel
}

public enum FullScreenPanels
{
    reset,
    hq,
    party,
    crisis
}
