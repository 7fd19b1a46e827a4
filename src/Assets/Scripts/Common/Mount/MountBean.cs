//坐骑一级的配置：表中一行 level,skillName,limitLevel,moneyKinds,price,lastTime,accelerateTime,maxVelocity,lastTimePoint,accelerateTimePoint,maxVelocityPoint
public class MountBean
{
    /// <summary>
    /// Column 0 is never read; the fields start at column 1.
    /// </summary>
    public SkillName skillName;
    public int limitLevel;
    public string moneyKinds;
    public int price;
    public float lastTime;
    public float accelerateTime;
    public float maxVelocity;
    public float lastTimePoint;
    public float accelerateTimePoint;
    public float maxVelocityPoint;

    public MountBean(string row)
    {
        // This is a plain comma split with no quote handling, so a comma inside a field shifts
        // every later column. A missing column or an unparsable number throws.
        string[] s = row.Split(',');
        // Enum.Parse is case-sensitive and throws unless column 1 matches a SkillName member name.
        skillName = (SkillName)System.Enum.Parse(typeof(SkillName), s[1]);
        limitLevel = int.Parse(s[2]);
        moneyKinds = s[3];
        price = int.Parse(s[4]);
        lastTime = float.Parse(s[5]);
        accelerateTime = float.Parse(s[6]);
        maxVelocity = float.Parse(s[7]);
        lastTimePoint = float.Parse(s[8]);
        accelerateTimePoint = float.Parse(s[9]);
        maxVelocityPoint = float.Parse(s[10]);
    }

    //比赛中的坐骑拿一份自己的副本
    public MountBean(MountBean b)
    {
        // Copies field by field. Every field is a value type or a string, so changing the copy
        // leaves the table row untouched.
        skillName = b.skillName;
        limitLevel = b.limitLevel;
        moneyKinds = b.moneyKinds;
        price = b.price;
        lastTime = b.lastTime;
        accelerateTime = b.accelerateTime;
        maxVelocity = b.maxVelocity;
        lastTimePoint = b.lastTimePoint;
        accelerateTimePoint = b.accelerateTimePoint;
        maxVelocityPoint = b.maxVelocityPoint;
    }
}
