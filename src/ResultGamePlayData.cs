/// <summary>
/// Plain data holder for three integers: switch count, score and diamonds.
/// </summary>
public class ResultGamePlayData
{
    public int swicthCount;
    public int score;
    public int diamond;
}
