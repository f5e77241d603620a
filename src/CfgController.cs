/*
 * The item, adventurer and monster tables load when Singleton<CfgController> first creates the
 * controller. Rows are looked up by ID, and because ReadItemCfg, ReadRiskerCfg and ReadMonster
 * index the dictionaries directly, an unknown ID throws KeyNotFoundException.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reads Resources/Cfg/*.txt once: tab-separated, the first row names the fields, the first column is the ID.
/// </summary>
public class CfgController
{
    public Dictionary<string, ItemCfg> ItemCfgs = Read<ItemCfg>("ItemCfg");
    public Dictionary<string, RiskerCfg> RiskerCfgs = Read<RiskerCfg>("RiskerCfg");
    Dictionary<string, MonsterCfg> MonsterCfgs = Read<MonsterCfg>("MonsterCfg");

    public ItemCfg ReadItemCfg(string id)
    {
        return ItemCfgs[id];
    }

    public RiskerCfg ReadRiskerCfg(string id)
    {
        return RiskerCfgs[id];
    }

    public MonsterCfg ReadMonster(string id)
    {
        return MonsterCfgs[id];
    }

    static Dictionary<string, T> Read<T>(string name) where T : new()
    {
        var table = new Dictionary<string, T>();
        // Carriage returns are removed so that Windows line endings do not stick to each row's
        // last cell.
        var lines = Resources.Load<TextAsset>("Cfg/" + name).text.Replace("\r", "").Split('\n');
        var fields = lines[0].Split('\t');
        // Empty lines, such as the one after a trailing newline, are skipped.
        for (int i = 1; i < lines.Length; i++)
        {
            if (lines[i] != "")
            {
                var cells = lines[i].Split('\t');
                var row = new T();
                for (int j = 0; j < fields.Length; j++)
                {
                    // Each header must name a public field of T, since GetField otherwise gives
                    // null and SetValue throws; a row with fewer cells than headers throws
                    // IndexOutOfRangeException.
                    var field = typeof(T).GetField(fields[j]);
                    field.SetValue(row, field.FieldType == typeof(float) ? float.Parse(cells[j]) : cells[j]);
                }
                // The first cell is the key, and a repeated ID makes Add throw.
                table.Add(cells[0], row);
            }
        }
        return table;
    }
}
