/// <summary>
/// One ranking entry: the character used, the player's name, the questions cleared and the score.
/// highlight marks this run's own entry in the list.
/// </summary>
[System.Serializable]
public class RankData
{
    public string name;
    public int questCount;
    public int score;
    public int useCharactor;
    public bool highlight;
}
