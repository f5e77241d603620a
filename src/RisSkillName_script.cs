/*
 * SetRisker binds a RiskerCfg and empties the ready bar. Target must hold the current MonsterCfg
 * before any attack, since Attack reads its DOD and Name. A hit subtracts the adventurer's ATK
 * from the monster's HP bar and reports the new value through Death(false, ...).
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One adventurer's row: while the fight runs, the reading bar fills; when full, the adventurer
/// attacks at once in auto mode, else when the row's button is clicked.
/// </summary>
public class RisSkillName_script : MonoBehaviour
{
    public Frighting_script ParentScript;
    public MonsterCfg Target;
    public Text Name_txt;
    public Slider Reading_slid;
    public Button Skill_btn;
    RiskerCfg risker;

    void Awake()
    {
        // The manual listener is added once, in Awake, and does nothing unless the fight is
        // running and the bar is full, so early clicks are ignored.
        Skill_btn.onClick.AddListener(() =>
        {
            if (ParentScript.onReading && Reading_slid.value >= Reading_slid.maxValue)
            {
                Attack();
            }
        });
    }

    public void SetRisker(RiskerCfg risker)
    {
        this.risker = risker;
        Name_txt.text = risker.Name;
        Reading_slid.value = 0;
    }

    void Update()
    {
        if (ParentScript.onReading)
        {
            Reading_slid.value += Time.deltaTime;
            // In auto mode the attack fires in the same frame the bar fills, which is once a
            // second with maxValue 1.
            if (ParentScript.AutoMode_togg.isOn && Reading_slid.value >= Reading_slid.maxValue)
            {
                Attack();
            }
        }
    }

    void Attack()
    {
        // The bar resets before the dodge check, so a miss costs the full wait too.
        Reading_slid.value = 0;
        var hp = ParentScript.monsterReading_.MonsterHP_slid;
        if (ParentScript.IsDodge(Target.DOD, risker.HIT))
        {
            UnitySingleton<Switch_script>.Instance.BattleRecords(hp.transform, risker.Name + "未命中", Color.white);
        }
        else
        {
            hp.value -= risker.ATK;
            UnitySingleton<Switch_script>.Instance.BattleRecords(hp.transform, risker.Name + "攻击" + Target.Name + " -" + risker.ATK, Color.red);
            ParentScript.Death(false, hp.value);
        }
    }
}
