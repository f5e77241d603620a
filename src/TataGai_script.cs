/*
 * Ends a point visit. FrightWin shows the drops and reopens the trigger room, or closes everything
 * when there is none. FrightDefeat records every party member as fallen and closes. DiffusePoint
 * moves the bag into the saved package. CloseAnReset hides every panel and is the shared exit.
 */
using UnityEngine;

/// <summary>
/// The point's panels: the point itself, the fight, the drops, the bag, the dialog, the cemetery and the shop.
/// </summary>
public class TataGai_script : MonoBehaviour
{
    public BuiType BuiType;
    public FrigorLeave_script FrigorLeaveScript;
    public Frighting_script FrightingScript;
    public FallingView_script FallingViewScript;
    public BagsView_script BagsViewScript;
    public ResAccess_script ResAccess_Script;
    public Cemetery_script cemetery_Script;
    public Shops_script Shops_Script;

    public void FrightWin()
    {
        FrightingScript.gameObject.SetActive(false);
        // TriggerScript is set by Room_script.SetLevel(true); without it, no room waits for the
        // next monster, so everything closes.
        if (FrightingScript.TriggerScript != null)
        {
            FallingViewScript.gameObject.SetActive(true);
            BagsViewScript.gameObject.SetActive(true);
            FallingViewScript.FallingItem(FrightingScript.MFDItem);
            // SetLevel(true) reads MonIDindex again and reopens the room with its current monster,
            // or with no monster.
            FrightingScript.TriggerScript.SetLevel(true);
        }
        else
        {
            CloseAnReset();
        }
    }

    public void FrightDefeat(string reason)
    {
        var userData = UnitySingleton<DataManager>.Instance.userData;
        UnitySingleton<TipsTextManager>.Instance.TipsText.Enqueue(reason);
        // Each filled slot loses one in armyData and is added to DeathRis; the Riskers slots
        // themselves are left as they are.
        foreach (var risker in UnitySingleton<Switch_script>.Instance.Riskers)
        {
            if (risker != null)
            {
                userData.armyData[risker.ID] -= 1;
                userData.DeathRis.Add(risker.ID);
            }
        }
        // The point type is cleared before the panels close.
        BuiType = BuiType.Null;
        CloseAnReset();
    }

    public void CloseAnReset()
    {
        FallingViewScript.ClearItem(true);
        FrigorLeaveScript.gameObject.SetActive(false);
        FrightingScript.gameObject.SetActive(false);
        FallingViewScript.gameObject.SetActive(false);
        BagsViewScript.gameObject.SetActive(false);
        ResAccess_Script.gameObject.SetActive(false);
        cemetery_Script.gameObject.SetActive(false);
        Shops_Script.gameObject.SetActive(false);
    }

    /// <summary>The bag is carried home: each stack goes into the saved package and the bag is emptied.</summary>
    public void DiffusePoint()
    {
        var switchScript = UnitySingleton<Switch_script>.Instance;
        foreach (var item in switchScript.BagItems)
        {
            // Amounts are truncated for the package: 2.5 units add 2.
            UnitySingleton<DataManager>.Instance.userData.packeageData[item.Id] += (int)item.Amount;
            UnitySingleton<TipsTextManager>.Instance.TipsText.Enqueue("带回" + item.Name + "X" + (int)item.Amount);
        }
        // The bag is emptied only after the loop, since changing the list inside foreach would
        // throw.
        switchScript.BagItems.Clear();
        switchScript.BagRAM = 0;
        // ReFiled removes the now-stale bag buttons.
        BagsViewScript.ReFiled();
    }
}
