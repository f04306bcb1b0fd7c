/// <summary>
/// One racer's results in the current race series: the time of each round in milliseconds (0 or
/// less means no result) and the points gathered so far.
/// </summary>
public class ScenePlayerData
{
    public int[] Times;
    public int Point;
}
