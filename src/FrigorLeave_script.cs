/*
 * Shows the panel offered before a fight, with fight and leave buttons. The fight button asks
 * IsGenPoint first: cemetery, shop and diffuse-point types open their own views instead of a
 * fight. Other types enable the Frighting object, or call FrightWin at once when there is no
 * trigger room. Leave resets the trigger room's monster index and level, or refills the bag view
 * when there is no room, and IsTrigger can put an attack-halving prompt before one monster's
 * fight.
 */
using UnityEngine;
using UnityEngine.UI;

public class FrigorLeave_script : MonoBehaviour
{
    public TataGai_script ParentScript;
    public Text Envi_txt, MonNumber_txt, Describe_txt;
    public Button Fright_btn, Leave_btn;

    private void Awake()
    {
        Fright_btn.onClick.AddListener(() =>
        {
            Frighting();
        });

        Leave_btn.onClick.AddListener(() =>
        {
            Leave();
        });
    }

    private void OnDisable()
    {
        // Re-shows the fight button each time the panel is closed, so the next use starts with it
        // visible.
        Fright_btn.gameObject.SetActive(true);
    }

    public void Frighting()
    {
        UnitySingleton<AudioManager>.Instance.PlayEffectMusic("click");
        if (ParentScript.FrightingScript.TriggerScript != null)
        {
            // IsTrigger runs only when IsGenPoint allows a fight. When IsTrigger returns true, its
            // prompt buttons start the fight instead of this line.
            if (IsGenPoint(ParentScript.BuiType) && !IsTrigger(ParentScript.FrightingScript.FrigMonster.ID, "112"))
            {
                ParentScript.FrightingScript.gameObject.SetActive(true);
            }
        }
        else
        {
            if (IsGenPoint(ParentScript.BuiType))
            {
                // With no trigger room there is no monster to fight, so the point counts as won at
                // once.
                ParentScript.FrightWin();
            }
        }
    }

    public void Leave()
    {
        UnitySingleton<AudioManager>.Instance.PlayEffectMusic("click");
        if (ParentScript.FrightingScript.TriggerScript != null)
        {
            // Leaving resets the room to its first monster before the fight view is closed.
            ParentScript.FrightingScript.TriggerScript.MonIDindex = 0;
            ParentScript.FrightingScript.TriggerScript.SetLevel(false);
            ParentScript.FrightingScript.Reado(false);
        }
        else
        {
            ParentScript.BagsViewScript.ReFiled();
        }
    }

    public void SetEnvi(string str)
    {
        Envi_txt.text = str;
    }

    bool IsGenPoint(BuiType buiType)
    {
        switch (buiType)
        {
            case BuiType.Cemetery:
                ParentScript.cemetery_Script.Show();
                return false;
            case BuiType.Shops:
                ParentScript.Shops_Script.Show();
                return false;
            case BuiType.DiffusePoint:
                ParentScript.DiffusePoint();
                return false;
            default:
                return true;
        }
    }

    bool IsTrigger(string monid, string itemid)
    {
        // The prompt applies only when the player holds at least one of the item and the monster
        // is "60"; in every other case the caller starts the fight directly.
        if (UnitySingleton<Switch_script>.Instance.PlayerHaveItem(itemid, 1))
        {
            if (monid == "60")
            {
                ParentScript.ResAccess_Script.gameObject.SetActive(true);
                ParentScript.ResAccess_Script.SetWindow("提示", "使用" + Singleton<CfgController>.Instance.ReadItemCfg(itemid).Name + "可以使" + Singleton<CfgController>.Instance.ReadMonster(monid).Name + "攻击力-50%");
                // The confirm window is reused, so its old listeners are removed first; otherwise
                // handlers from an earlier use would also run on the next click.
                ParentScript.ResAccess_Script.Enter_btn.onClick.RemoveAllListeners();
                ParentScript.ResAccess_Script.Exit_btn.onClick.RemoveAllListeners();
                ParentScript.ResAccess_Script.Enter_btn.onClick.AddListener(() =>
                {
                    ParentScript.ResAccess_Script.gameObject.SetActive(false);
                    ParentScript.FrightingScript.gameObject.SetActive(true);
                    // Halves the monster's attack: for ATK 75 this gives 37.5.
                    ParentScript.FrightingScript.DeaATK = (Singleton<CfgController>.Instance.ReadMonster(monid).ATK * 50) / 100;
                    // The item is consumed only on accept. Declining starts the same fight without
                    // changing DeaATK.
                    UnitySingleton<DataManager>.Instance.userData.packeageData[itemid] -= 1;
                });
                ParentScript.ResAccess_Script.Exit_btn.onClick.AddListener(() =>
                {
                    UnitySingleton<AudioManager>.Instance.PlayEffectMusic("click");
                    ParentScript.ResAccess_Script.gameObject.SetActive(false);
                    ParentScript.FrightingScript.gameObject.SetActive(true);
                });
                return true;
            }
            return false;
        }
        return false;
    }
}
