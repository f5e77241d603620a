/*
 * MonIDindex picks the current monster from EventPoint.Monsters. SetLevel labels the point with it
 * and, when opening, points TataGai's FrigorLeave and Frighting panels at this room and resets the
 * fight. IsLast, ReitemID and ReitemAmount work on the same monster list and on the item table.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A point on the map: a room whose monsters are fought in order, or a building.
/// </summary>
public class Room_script : MonoBehaviour
{
    public TataGai_script ParentScript;
    public Text Level_txt;
    public Vector2 V2;
    public BuiType buiType;
    public string ThisType;
    public EventPoint eventPoint;
    public int MonIDindex;

    /// <summary>
    /// Level_txt shows the current monster; with isOpen the point's panel opens and the fight is
    /// readied for this room.
    /// </summary>
    public void SetLevel(bool isOpen)
    {
        // An empty Monsters string splits to one empty ID, which means no monster.
        var monIDs = eventPoint.Monsters.Trim().Split(',');
        // For "1,2", index 0 reads monster 1; index 2 is past the end, and an empty ID gives null
        // too.
        var monster = MonIDindex < monIDs.Length && monIDs[MonIDindex] != "" ? Singleton<CfgController>.Instance.ReadMonster(monIDs[MonIDindex]) : null;
        Level_txt.text = monster != null ? monster.Name : "";
        if (isOpen)
        {
            var frigorLeave = ParentScript.FrigorLeaveScript;
            var frighting = ParentScript.FrightingScript;
            ParentScript.BuiType = buiType;
            frigorLeave.gameObject.SetActive(true);
            frigorLeave.SetEnvi(ThisType);
            // The count is the monsters left, including the current one: index 1 of "1,2" shows 1.
            frigorLeave.MonNumber_txt.text = monster != null ? "怪物：" + (monIDs.Length - MonIDindex) : "";
            frigorLeave.Describe_txt.text = monster != null ? monster.Description : "";
            // Enter is hidden only for a fight room without a monster; buildings always offer it.
            frigorLeave.Fright_btn.gameObject.SetActive(monster != null || buiType != BuiType.Null);

            frighting.TriggerScript = this;
            frighting.TriggerV2 = V2;
            // Each opening restarts the fight state: it is running again, and AllHP and DeaATK go
            // back to 0.
            frighting.onReading = true;
            frighting.AllHP = 0;
            frighting.DeaATK = 0;
            frighting.MonAnima.SetFloat("Status", 0);
            if (monster != null)
            {
                frighting.SetMonster(monster);
            }
            var riskers = UnitySingleton<Switch_script>.Instance.Riskers;
            // Each filled Riskers slot goes to SetPlayer with its index, and null slots are
            // skipped.
            for (int i = 0; i < riskers.Length; i++)
            {
                if (riskers[i] != null)
                {
                    frighting.SetPlayer(riskers[i], i);
                }
            }
        }
    }

    public int IsLast()
    {
        // Returns 1 when the current monster is the last; an empty list counts as one entry, so
        // index 0 gives 1.
        return MonIDindex == eventPoint.Monsters.Trim().Split(',').Length - 1 ? 1 : 0;
    }

    public string ReitemID(string type)
    {
        var items = Singleton<CfgController>.Instance.ItemCfgs.Values.Where(item => item.Type == type).ToArray();
        // With no item of that Type, Random.Range(0, 0) gives 0 and indexing the empty array
        // throws.
        return items[Random.Range(0, items.Length)].ID;
    }

    /// <summary>At least 1; a higher level gives fewer.</summary>
    public int ReitemAmount(float level)
    {
        // The integer Random.Range excludes its maximum: level 1 gives 1 to 11, level 5 gives 1 to
        // 3, and any level above 10 gives exactly 1.
        return Random.Range(1, (int)(10 / level) + 2);
    }
}
