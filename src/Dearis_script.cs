/*
 * Shows one fallen adventurer with two choices: revive by paying item costs, or bury for item
 * rewards. SetData must run before either button is clicked, because it loads the risker config
 * and fills ReItems and BurialItems, which the click handlers read. Both handlers change the
 * shared user data held by DataManager (packeageData, armyData and DeathRis) and then destroy this
 * panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Dearis_script : MonoBehaviour
{
    public Button Redo_btn;
    public Text Name_txt;
    public Button Die_btn;

    /// <summary>
    /// Set only by SetData; both click handlers read its ID, so a click before SetData throws on
    /// the null reference.
    /// </summary>
    RiskerCfg risker;

    /// <summary>
    /// Maps item id to the revive cost. Amounts are parsed as float but truncated to int wherever
    /// they are checked into the bag or shown.
    /// </summary>
    Dictionary<string, float> ReItems = new Dictionary<string, float>();
    /// <summary>
    /// Maps item id to the amount granted when the adventurer is buried instead of revived.
    /// </summary>
    Dictionary<string, float> BurialItems = new Dictionary<string, float>();

    void Start()
    {
        // Every cost entry is checked first; the costs are paid and the adventurer revived only
        // when all of them are affordable. The object is destroyed at the end of the frame, not at once.
        Redo_btn.onClick.AddListener(() =>
        {
            bool enough = true;
            foreach (var item in ReItems.Keys)
            {
                if (UnitySingleton<DataManager>.Instance.userData.packeageData[item] < ReItems[item])
                {
                    enough = false;
                    UnitySingleton<TipsTextManager>.Instance.TipsText.Enqueue(Singleton<CfgController>.Instance.ReadItemCfg(item).Name + "数量不足");
                }
            }
            if (!enough)
            {
                return;
            }
            foreach (var item in ReItems.Keys)
            {
                // The cost is applied as an int, so the parsed float is truncated here.
                UnitySingleton<DataManager>.Instance.userData.packeageData[item] -= (int)ReItems[item];
                UnitySingleton<TipsTextManager>.Instance.TipsText.Enqueue(Singleton<CfgController>.Instance.ReadItemCfg(item).Name + "-" + (int)ReItems[item]);
            }
            // Revival adds one to this adventurer's count in armyData and removes it from the
            // DeathRis list, in that order.
            UnitySingleton<DataManager>.Instance.userData.armyData[risker.ID] += 1;
            UnitySingleton<DataManager>.Instance.userData.DeathRis.Remove(risker.ID);
            Destroy(gameObject);
        });
        Die_btn.onClick.AddListener(() =>
        {
            UnitySingleton<AudioManager>.Instance.PlayEffectMusic("click");
            // Burial has no cost check: the adventurer leaves DeathRis and every reward entry is
            // credited unconditionally.
            UnitySingleton<DataManager>.Instance.userData.DeathRis.Remove(risker.ID);
            foreach (var item in BurialItems.Keys)
            {
                UnitySingleton<DataManager>.Instance.userData.packeageData[item] += (int)BurialItems[item];
                UnitySingleton<TipsTextManager>.Instance.TipsText.Enqueue("获得" + Singleton<CfgController>.Instance.ReadItemCfg(item).Name + "X" + (int)BurialItems[item]);
            }
            Destroy(gameObject);
        });
    }

    public void SetData(string id)
    {
        risker = Singleton<CfgController>.Instance.ReadRiskerCfg(id);
        Name_txt.text = risker.Name;
        SetReItems(risker.ReItem);
        SetBurialItems(risker.BurialItem);
    }

    void SetReItems(string config)
    {
        // Config format is "id,amount;id,amount". A duplicate id makes Dictionary.Add throw, and
        // an entry without a comma makes pair[1] throw.
        var entries = config.Trim().Split(';');
        foreach (var entry in entries)
        {
            var pair = entry.Trim().Split(',');
            ReItems.Add(pair[0], float.Parse(pair[1]));
            // The same label is overwritten on each pass, so with "3,5;7,2" only item 7's "-2"
            // text remains visible.
            Redo_btn.transform.GetChild(1).GetComponent<Text>().text = Singleton<CfgController>.Instance.ReadItemCfg(pair[0]).Name + "-" + pair[1];
        }
    }

    void SetBurialItems(string config)
    {
        // Same "id,amount;id,amount" format as the revive costs. An empty string splits into one
        // empty entry, and that entry has no second element for pair[1].
        var entries = config.Trim().Split(';');
        foreach (var entry in entries)
        {
            var pair = entry.Trim().Split(',');
            BurialItems.Add(pair[0], float.Parse(pair[1]));
            Die_btn.transform.GetChild(1).GetComponent<Text>().text = Singleton<CfgController>.Instance.ReadItemCfg(pair[0]).Name + "+" + pair[1];
        }
    }
}
