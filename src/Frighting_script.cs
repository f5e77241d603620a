/*
 * Runs one fight between the adventurer party and a monster. SetMonster and SetPlayer load the two
 * sides: the monster's animator, description and drop list, and the party's summed HP on one
 * shared slider. Death is called with either side's HP; at zero it clears onReading, records map
 * progress and rewards for a monster kill, and schedules Win or Defeat through Invoke. Those
 * methods then call back into ParentScript after one second. IsDodge rolls whether a hit misses,
 * and Reado handles retreat or closing the view.
 */
using UnityEngine;
using UnityEngine.UI;

public class Frighting_script : MonoBehaviour
{
    public TataGai_script ParentScript;
    /// <summary>
    /// Map coordinates of the fight point; they are passed to SaveMapData when the monster falls.
    /// </summary>
    public Vector2 TriggerV2;
    /// <summary>
    /// The room that started this fight; null when the fight did not come from a room.
    /// </summary>
    public Room_script TriggerScript;
    public Text Describe_txt;
    public Button Break_btn;
    public MonsterReading_script monsterReading_;
    /// <summary>
    /// onReading marks the fight as running; canEnd guards against scheduling Win or Defeat more
    /// than once.
    /// </summary>
    public bool onReading = true;
    bool canEnd = true;
    public MonsterCfg FrigMonster;
    public Risker_obj_script RiskerObjScript;
    public Slider RiskerHP_slid;
    public Text RiskerHP_txt;
    public RisSkillName_script[] risSkillName_s;
    /// <summary>
    /// Drops parsed from the monster's Falling list. Entries stay null where an id was empty.
    /// </summary>
    public BagItem[] MFDItem;
    /// <summary>
    /// Running total of party HP. SetPlayer adds each risker's HP to it, and nothing in this class
    /// sets it back to zero.
    /// </summary>
    public float AllHP;
    public Toggle AutoMode_togg;
    public GameObject EatReHPbtn_obj;
    public Animator MonAnima;

    public float DeaATK, DeaDEF;

    public RuntimeAnimatorController[] MonAniCons;

    void Start()
    {
        Break_btn.onClick.AddListener(() =>
        {
            Reado(true);
        });
        onShow(RiskerHP_slid, RiskerHP_txt);
        AutoMode_togg.onValueChanged.AddListener((bool isOn) =>
        {
            UnitySingleton<AudioManager>.Instance.PlayEffectMusic("click");
            if (isOn)
            {
                AutoMode_togg.transform.GetChild(1).GetComponent<Text>().color = Color.white;
            }
            else
            {
                AutoMode_togg.transform.GetChild(1).GetComponent<Text>().color = Color.gray;
            }
        });
    }

    private void OnEnable()
    {
        // The eat-to-heal button is hidden in the terr scene and shown in any other scene.
        if (UnitySingleton<Switch_script>.Instance.IsTerrScene)
        {
            EatReHPbtn_obj.SetActive(false);
        }
        else
        {
            EatReHPbtn_obj.SetActive(true);
        }
    }

    public void Death(bool isPlayer, float HP)
    {
        if (isPlayer)
        {
            if (HP <= 0)
            {
                onReading = false;
                UnitySingleton<Switch_script>.Instance.BattleRecords(RiskerHP_slid.transform, "战败", Color.red);
                if (canEnd)
                {
                    canEnd = false;
                    Invoke("Defeat", 1);
                }
            }
        }
        else
        {
            // The monster's skill handling gets the first look at its HP; the death check runs
            // only when MonsterSkill returns false.
            if (!monsterReading_.MonsterSkill(FrigMonster.SkillName, HP))
            {
                if (HP <= 0)
                {
                    // A value of 0.75 always passes the gate in SetMonAnima(float), so the stop
                    // animation overrides any current status.
                    SetMonAnima(0.75f);//停止
                    onReading = false;
                    monsterReading_.ClearExceStates();

                    UnitySingleton<Switch_script>.Instance.BattleRecords(monsterReading_.MonsterSkill_slider.transform, monsterReading_.My.Name + "倒下了", Color.red);
                    if (TriggerScript != null)
                    {
                        // When IsLast returns nonzero, the point is saved and loot dropped.
                        // Otherwise only the monster index advances within the room.
                        if (TriggerScript.IsLast() != 0)
                        {
                            TriggerScript.MonIDindex += 1;
                            if (UnitySingleton<Switch_script>.Instance.IsTerrScene)
                            {
                                // In the terr scene the point is saved with state 2 and an item
                                // reward is added to TerrItems. Outside it, the point is saved
                                // with state 1.
                                UnitySingleton<DataManager>.Instance.SaveMapData(UnitySingleton<DataManager>.Instance.userData.Close, TriggerV2.x, TriggerV2.y, 2);
                                var itID = TriggerScript.ReitemID(TriggerScript.ThisType);
                                var amount = TriggerScript.ReitemAmount(Singleton<CfgController>.Instance.ReadItemCfg(itID).Level);
                                // Accumulates into an existing entry or creates it, so repeated
                                // kills of the same reward type add up.
                                if (UnitySingleton<DataManager>.Instance.userData.TerrItems.ContainsKey(itID))
                                {
                                    UnitySingleton<DataManager>.Instance.userData.TerrItems[itID] += amount;
                                }
                                else
                                {
                                    UnitySingleton<DataManager>.Instance.userData.TerrItems.Add(itID, amount);
                                }
                            }
                            else
                            {
                                UnitySingleton<DataManager>.Instance.SaveMapData(UnitySingleton<DataManager>.Instance.userData.Close, TriggerV2.x, TriggerV2.y, 1);
                            }
                            PointFalling();
                        }
                        else
                        {
                            TriggerScript.MonIDindex += 1;
                        }
                    }
                    // Win resets canEnd, so one monster death schedules exactly one Win even if
                    // Death is called again within that second.
                    if (canEnd)
                    {
                        canEnd = false;
                        Invoke("Win", 1);
                    }
                }
            }
        }
    }

    public void Reado(bool isClose = false)
    {
        // Does nothing while a Win or Defeat is pending, so retreat and close cannot race the
        // scheduled end.
        if (canEnd)
        {
            if (isClose)
            {
                UnitySingleton<AudioManager>.Instance.PlayEffectMusic("click");
                ParentScript.ResAccess_Script.SetWindow("提示", "撤退需要留下一部分冒险者断后，断后的冒险者可能因此牺牲，\n\n是否撤退？");
                // A retreat only opens a confirm window and hands this fight to it; the closing
                // itself is left to that window.
                ParentScript.ResAccess_Script.BackSpace(this);
            }
            else
            {
                // A plain close clears the building type before resetting the parent view.
                ParentScript.BuiType = BuiType.Null;
                ParentScript.CloseAnReset();
            }
        }
    }

    void onShow(Slider slider, Text HP_txt = null)
    {
        slider.value = slider.maxValue;
        if (HP_txt != null)
        {
            HP_txt.text = slider.value + "/" + slider.maxValue;
        }
    }

    public void SetMonster(MonsterCfg monster)
    {
        FrigMonster = monster;
        SetMonAnima(FrigMonster.ID);
        monsterReading_.SetMonster(monster);
        Describe_txt.text = monster.Description;
        // A trailing comma leaves an empty last element that is dropped from the length: "3,7,"
        // splits to three parts but gives 2 drops. An empty Falling gives 0 drops.
        var ids = monster.Falling.Trim().Split(',');
        if (ids[ids.Length - 1] == "")
        {
            MFDItem = new BagItem[ids.Length - 1];
        }
        else
        {
            MFDItem = new BagItem[ids.Length];
        }
        for (int i = 0; i < MFDItem.Length; i++)
        {
            if (ids[i] != "")
            {
                MFDItem[i] = new BagItem(ids[i], Singleton<CfgController>.Instance.ReadItemCfg(ids[i]).Name, 1);
            }
        }
        for (int i = 0; i < risSkillName_s.Length; i++)
        {
            risSkillName_s[i].Target = monster;
        }
    }

    public void SetPlayer(RiskerCfg risker, int index = 0)
    {
        risSkillName_s[index].SetRisker(risker);
        // The chained assignment first adds to AllHP and then sets both max and current HP to the
        // new total. Riskers with 50 and 80 HP give 130/130, refilling the bar on each call.
        RiskerHP_slid.maxValue = RiskerHP_slid.value = AllHP += risker.HP;
        // One skill-name row is shown per filled Riskers slot, so risSkillName_s must be at least
        // as long as Riskers.
        for (int i = 0; i < UnitySingleton<Switch_script>.Instance.Riskers.Length; i++)
        {
            if (UnitySingleton<Switch_script>.Instance.Riskers[i] != null)
            {
                risSkillName_s[i].gameObject.SetActive(true);
            }
            else
            {
                risSkillName_s[i].gameObject.SetActive(false);
            }
        }
        onShow(RiskerHP_slid, RiskerHP_txt);
    }

    /// <summary>
    /// Returns true when the attack is dodged. With equal hit and dodge, a roll from 1 up to hit+dodge
    /// must reach 1.5 times hit; with hit 10 and dodge 10, that means a roll of at least 15 out of
    /// 1..20.
    /// </summary>
    public bool IsDodge(float tardod, float myhit)//反闪避率
    {
        float diff = myhit - tardod;
        if (diff == 0)
        {
            if (Random.Range(1, myhit + tardod) >= myhit * 1.5f)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        else if (diff < 0)
        {
            // When dodge exceeds hit, the float roll from 1 to hit+dodge-2 must reach hit. Hit 8
            // and dodge 12 means 8 or more out of 1..18.
            if (Random.Range(1, myhit + tardod - 2) >= myhit)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            // When hit exceeds dodge, the roll from 1 to hit+dodge+2 must stay at or below dodge.
            // Hit 12 and dodge 8 means 8 or less out of 1..22.
            if (Random.Range(1, myhit + tardod + 2) <= tardod)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }

    void Win()
    {
        // canEnd is reset before the parent is told, so the next fight can end again.
        canEnd = true;
        ParentScript.FrightWin();
    }

    void Defeat()
    {
        canEnd = true;
        ParentScript.FrightDefeat("全军覆没");
    }
    void PointFalling()
    {
        // Gives one of each listed task item when this point's event has drops; an empty Falling
        // string gives nothing.
        if (TriggerScript.eventPoint.Falling != "")
        {
            var ids = TriggerScript.eventPoint.Falling.Trim().Split(',');
            for (int i = 0; i < ids.Length; i++)
            {
                FallTaskItem(ids[i]);
            }
        }
    }

    public void SetMonAnima(float val)
    {
        // The Status float changes only when it is 0 or the new value is at least 0.75. From 0.5,
        // a request for 0.3 is ignored, but 0.75 is accepted.
        if (MonAnima.GetFloat("Status") == 0 || val >= 0.75f)
        {
            MonAnima.SetFloat("Status", val);
        }
    }

    /// <summary>
    /// Picks an animator controller by monster id; several ids share one controller index.
    /// </summary>
    void SetMonAnima(string monid)
    {
        switch (monid)
        {
            case "1":
            case "2":
            case "36":
            case "37":
                MonAnima.runtimeAnimatorController = MonAniCons[12];
                break;
            case "3":
            case "23":
            case "33":
            case "34":
            case "35":
            case "53":
            case "54":
            case "58":
            case "61":
            case "62":
            case "70":
            case "74":
            case "75":
                MonAnima.runtimeAnimatorController = MonAniCons[2];
                break;
            case "4":
            case "31":
                MonAnima.runtimeAnimatorController = MonAniCons[1];
                break;
            case "5":
            case "6":
            case "51":
                MonAnima.runtimeAnimatorController = MonAniCons[4];
                break;
            case "7":
            case "8":
            case "41":
            case "42":
            case "49":
            case "50":
            case "60":
            case "63":
                MonAnima.runtimeAnimatorController = MonAniCons[0];
                break;
            case "9":
            case "10":
            case "11":
            case "29":
            case "30":
            case "57":
            case "79":
                MonAnima.runtimeAnimatorController = MonAniCons[6];
                break;
            case "12":
            case "26":
            case "38":
            case "39":
            case "40":
            case "44":
            case "55":
            case "56":
            case "66":
            case "71":
            case "72":
            case "73":
                MonAnima.runtimeAnimatorController = MonAniCons[5];
                break;
            case "13":
            case "43":
                MonAnima.runtimeAnimatorController = MonAniCons[3];
                break;
            case "14":
            case "21":
            case "22":
                MonAnima.runtimeAnimatorController = MonAniCons[10];
                break;
            case "15":
            case "28":
                MonAnima.runtimeAnimatorController = MonAniCons[9];
                break;
            case "16":
                MonAnima.runtimeAnimatorController = MonAniCons[4];
                break;
            case "18":
            case "64":
            case "65":
            case "67":
            case "68":
            case "69":
            case "20":
            case "32":
                MonAnima.runtimeAnimatorController = MonAniCons[3];
                break;
            case "52":
            case "24":
                MonAnima.runtimeAnimatorController = MonAniCons[11];
                break;
            case "46":
            case "47":
            case "48":
            case "80":
            case "25":
                MonAnima.runtimeAnimatorController = MonAniCons[7];
                break;
            case "27":
            case "59":
            case "45":
            case "78":
                MonAnima.runtimeAnimatorController = MonAniCons[8];
                break;
            default:
                // Ids with no case get a random controller; the int Random.Range excludes its
                // maximum, so the index stays inside the array.
                MonAnima.runtimeAnimatorController = MonAniCons[Random.Range(0, MonAniCons.Length)];
                break;
        }
    }

    void FallTaskItem(string id)//掉落任务道具
    {
        // Adds one unit, creating the bag entry when the id is new.
        if (UnitySingleton<DataManager>.Instance.userData.packeageData.ContainsKey(id))
        {
            UnitySingleton<DataManager>.Instance.userData.packeageData[id] += 1;
        }
        else
        {
            UnitySingleton<DataManager>.Instance.userData.packeageData.Add(id, 1);
        }

        UnitySingleton<Switch_script>.Instance.BattleRecords(ParentScript.transform, "获得：" + Singleton<CfgController>.Instance.ReadItemCfg(id).Name, new Color(1, 0, 0.7f), TextAnchor.MiddleCenter);
    }
}
