/// <summary>
/// One stage's traffic rules: the chance of each kind of car (what is left after the petrol
/// chance is the orb's), how many normal and medium or hard cars may come in a row, and the most
/// cars before a petrol pickup must come.
/// </summary>
public class RoundParams
{
    public float normalPercent;
    public float mediumPercent;
    public float hardPercent;
    public float struckPercent;
    public float petrolPercent;
    public float orbPercent;
    public int normalNum;
    public int mediumHardNum;
    public int numNeedToPetrol;

    public RoundParams(float normalPercent, float mediumPercent, float hardPercent, float struckPercent,
        float petrolPercent, float orbPercent, int normalNum, int mediumHardNum, int numNeedToPetrol)
    {
        this.normalPercent = normalPercent;
        this.mediumPercent = mediumPercent;
        this.hardPercent = hardPercent;
        this.struckPercent = struckPercent;
        this.petrolPercent = petrolPercent;
        this.orbPercent = orbPercent;
        this.normalNum = normalNum;
        this.mediumHardNum = mediumHardNum;
        this.numNeedToPetrol = numNeedToPetrol;
    }
}
