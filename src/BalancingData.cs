/// <summary>
/// The player's saved data as PlayFabHandler keeps it: the selected hero, level, wins, losses and
/// win streak of each of the four heroes, and the display name. PlayFabHandler stores each field
/// as its own user data key.
/// </summary>
public class BalancingData
{
    public int SelectedHero;
    public int Hero1Level, Hero1Wins, Hero1Loses, Hero1Row;
    public int Hero2Level, Hero2Wins, Hero2Loses, Hero2Row;
    public int Hero3Level, Hero3Wins, Hero3Loses, Hero3Row;
    public int Hero4Level, Hero4Wins, Hero4Loses, Hero4Row;
    public string Name;
}
