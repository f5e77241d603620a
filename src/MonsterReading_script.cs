/*
 * Runs the monster's side of Frighting_script's fight. SetMonster loads a MonsterCfg and fills the
 * HP bar. Update advances the skill bar while ParentScript.onReading is set, and each full bar
 * produces one attack on a random non-null party slot, using Frighting's IsDodge, DeaATK,
 * RiskerHP_slid and Death.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The monster's side of the fight: while it runs, the reading bar fills, and when full the
/// monster attacks a random adventurer of the party.
/// </summary>
public class MonsterReading_script : MonoBehaviour
{
    public Frighting_script ParentScript;
    public MonsterCfg My;
    public Slider MonsterSkill_slider, MonsterHP_slid;
    /// <summary>
    /// Cleared by SetMonster, so each monster can revive once.
    /// </summary>
    bool revived;

    public void SetMonster(MonsterCfg monster)
    {
        My = monster;
        revived = false;
        MonsterHP_slid.maxValue = monster.HP;
        MonsterHP_slid.value = MonsterHP_slid.maxValue;
        MonsterSkill_slider.value = 0;
    }

    void Update()
    {
        if (ParentScript.onReading)
        {
            MonsterSkill_slider.value += Time.deltaTime;
            if (MonsterSkill_slider.value >= MonsterSkill_slider.maxValue)
            {
                // The bar resets to 0, dropping any time past maxValue.
                MonsterSkill_slider.value = 0;
                Attack();
            }
        }
    }

    void Attack()
    {
        // Only filled slots can be hit; with no adventurer at all, Random.Range(0, 0) gives 0 and
        // party[0] throws.
        var party = System.Array.FindAll(UnitySingleton<Switch_script>.Instance.Riskers, risker => risker != null);
        var target = party[Random.Range(0, party.Length)];
        var hp = ParentScript.RiskerHP_slid;
        if (ParentScript.IsDodge(target.DOD, My.HIT))
        {
            UnitySingleton<Switch_script>.Instance.BattleRecords(hp.transform, target.Name + "闪避了" + My.Name + "的攻击", Color.white);
        }
        else
        {
            // Damage is the monster's ATK minus Frighting's DeaATK: ATK 8 against DeaATK 3 takes 5
            // from the shared party HP bar.
            var damage = My.ATK - ParentScript.DeaATK;
            hp.value -= damage;
            ParentScript.RiskerHP_txt.text = hp.value + "/" + hp.maxValue;
            UnitySingleton<Switch_script>.Instance.BattleRecords(hp.transform, My.Name + "攻击" + target.Name + " -" + damage, Color.red);
            ParentScript.Death(true, hp.value);
        }
    }

    /// <summary>复活 brings the monster back to full HP once, when its HP reaches 0.</summary>
    public bool MonsterSkill(string skillName, float HP)
    {
        // This is the only skill handled. It fires only once HP is at or below 0, and only once
        // per monster; true tells the caller the monster came back.
        if (skillName == "复活" && HP <= 0 && !revived)
        {
            revived = true;
            MonsterHP_slid.value = MonsterHP_slid.maxValue;
            UnitySingleton<Switch_script>.Instance.BattleRecords(MonsterSkill_slider.transform, My.Name + "复活了", Color.red);
            return true;
        }
        return false;
    }

    public void ClearExceStates()
    {
        // Only the skill bar is reset; HP and the revive flag stay.
        MonsterSkill_slider.value = 0;
    }
}
