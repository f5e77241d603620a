/*
 * Holds the player's saved data in one UserData created together with the DataManager component;
 * the counts are keyed by config ID.
 */
using System.Collections.Generic;

public class DataManager : UnitySingleton<DataManager>
{
    public UserData userData = new UserData();

    public void SaveMapData(int close, float x, float y, int state)
    {
        // For close 1 at (2, 1), the key is "1,2,1", with the floats formatted in the current
        // culture.
        userData.MapData[close + "," + x + "," + y] = state;
    }
}

public class UserData
{
    public Dictionary<string, int> packeageData = new Dictionary<string, int>();
    public Dictionary<string, int> armyData = new Dictionary<string, int>();
    public List<string> DeathRis = new List<string>();
    public int Close = 1;
    public Dictionary<string, int> TerrItems = new Dictionary<string, int>();
    /// <summary>The state of each map point, by "close,x,y".</summary>
    public Dictionary<string, int> MapData = new Dictionary<string, int>();

    public UserData()
    {
        // Every item and adventurer id is seeded at 0, so += and -= by id need no check; creating
        // a UserData also loads the config tables.
        foreach (var id in Singleton<CfgController>.Instance.ItemCfgs.Keys)
        {
            packeageData.Add(id, 0);
        }
        foreach (var id in Singleton<CfgController>.Instance.RiskerCfgs.Keys)
        {
            armyData.Add(id, 0);
        }
    }
}
