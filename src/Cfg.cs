/// <summary>
/// Config rows; CfgController fills each field from its same-named column, parsing float fields.
/// </summary>
public class ItemCfg
{
    public string ID, Name, Type;
    public float Level;
}

public class RiskerCfg
{
    public string ID, Name, ReItem, BurialItem;
    public float HP, ATK, HIT, DOD;
}

public class MonsterCfg
{
    public string ID, Name, Description, Falling, SkillName;
    public float HP, ATK, HIT, DOD;
}
