/*
 * Holds expedition state that the bag, room, fight and retreat code reach through
 * UnitySingleton<Switch_script>.Instance. Riskers has four slots, and an empty slot is null, which
 * the party lookups filter out. BattleRecords adds the short-lived battle text under a given
 * Transform.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The expedition's state: the bag (BagRAM slots used of BagROM) and the party.
/// </summary>
public class Switch_script : UnitySingleton<Switch_script>
{
    public List<BagItem> BagItems = new List<BagItem>();
    public int BagRAM, BagROM;
    public float EatReHP;
    public bool IsTerrScene;
    public RiskerCfg[] Riskers = new RiskerCfg[4];

    public int FindBagItemIndex(string id)
    {
        // Gives -1 when no stack has this id.
        return BagItems.FindIndex(item => item.Id == id);
    }

    public bool PlayerHaveItem(string id, int amount)
    {
        // Checks the saved package in DataManager, not the bag; an id missing from packeageData
        // throws.
        return UnitySingleton<DataManager>.Instance.userData.packeageData[id] >= amount;
    }

    public void BattleRecords(Transform parent, string str, Color color, TextAnchor anchor = TextAnchor.UpperLeft)
    {
        var record = new GameObject("Record").AddComponent<Text>();
        record.text = str;
        record.color = color;
        record.alignment = anchor;
        record.transform.parent = parent;
        // Each record is removed one second later.
        Destroy(record.gameObject, 1);
    }
}
