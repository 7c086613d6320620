/// <summary>
/// One row of an endless mode's grade table: scores in [lowerbound, upperbound) get this class,
/// badge colour (hex) and talk word on the result page.
/// </summary>
public class ScoreClassInterval {
    public string className;
    public float lowerbound;
    public float upperbound;
    public string badgeColor;
    public string talkWord;
}
