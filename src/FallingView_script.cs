/*
 * Holds the loot dropped after a fight, as one child button per item stack. FallingItem rolls an
 * amount for each drop and spawns its button. ItemBtn and PickingUp_btnClick move loot out: item
 * "1" goes straight into packeageData as gold, and other items go into the bag view one unit at a
 * time while BagRAM is below BagROM. ClearItem then destroys stacks that have run out, and each
 * button's BtnData_script holds the BagItem that its label and handlers read.
 */
using UnityEngine;
using UnityEngine.UI;

public class FallingView_script : MonoBehaviour
{
    public TataGai_script ParentScript;
    public GameObject FallingBtn;
    public BagsView_script bagsView_;
    public Button PickingUp_btn;

    void Awake()
    {
        PickingUp_btn.onClick.AddListener(() =>
        {
            PickingUp_btnClick();
        });
    }

    public void FallingItem(BagItem[] bagItems)
    {
        for (int i = 0; i < bagItems.Length; i++)
        {
            // Null entries come from empty ids in the monster's drop list and are skipped.
            if (bagItems[i] != null)
            {
                // The int overload of Random.Range excludes its maximum, so item Level 3 and Close
                // 2 give an amount from 3 to 19.
                var amount = Random.Range((int)Singleton<CfgController>.Instance.ReadItemCfg(bagItems[i].Id).Level, UnitySingleton<DataManager>.Instance.userData.Close * 10);
                var btn = Instantiate(FallingBtn);
                btn.transform.parent = transform;
                btn.transform.localScale = Vector3.one;
                // The amount is written into the passed BagItem object itself, so the caller's
                // array element changes too.
                bagItems[i].Amount = amount;
                btn.transform.GetComponentInChildren<BtnData_script>().SetData(bagItems[i]);
                // The handler looks up the BtnData_script at click time, so it acts on the stack's
                // current item and amount.
                btn.GetComponent<Button>().onClick.AddListener(() =>
                {
                    UnitySingleton<AudioManager>.Instance.PlayEffectMusic("click");
                    ItemBtn(btn.transform.GetComponentInChildren<BtnData_script>());
                });
            }
        }
    }

    public void ClearItem(bool allC = false)
    {
        // Unity's Destroy takes effect at the end of the frame, so the children stay in place
        // during the loop and indices stay valid. With allC every stack goes; otherwise only
        // stacks at zero or below are removed.
        for (int i = 0; i < transform.childCount; i++)
        {
            if (transform.GetChild(i).GetComponent<BtnData_script>().item.Amount <= 0 || allC)
            {
                Destroy(transform.GetChild(i).gameObject);
            }
        }
    }

    public void ItemBtn(BtnData_script btnData_)//接收物品
    {
        // Gold is credited in full on one click; its amount is then set to 0 so the next ClearItem
        // removes the button.
        if (btnData_.item.Id == "1")
        {
            UnitySingleton<DataManager>.Instance.userData.packeageData[btnData_.item.Id] += (int)btnData_.item.Amount;
            UnitySingleton<TipsTextManager>.Instance.TipsText.Enqueue("获得 " + btnData_.item.Amount + " 金币");
            btnData_.item.Amount = 0;
            btnData_.SetData(btnData_.item);
        }
        else
        {
            // Other items move one unit per click, and only while the bag has room.
            if (UnitySingleton<Switch_script>.Instance.BagRAM < UnitySingleton<Switch_script>.Instance.BagROM)
            {
                btnData_.item.Amount -= 1;
                btnData_.SetData(btnData_.item);
                bagsView_.AddItem(btnData_.item);
            }
            else
            {
                UnitySingleton<TipsTextManager>.Instance.TipsText.Enqueue("超出背包容量");
            }
        }
    }

    /// <summary>
    /// Linear search over the child buttons; returns the first stack with a matching id, or null.
    /// </summary>
    BtnData_script FindItem(string id)
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            if (transform.GetChild(i).GetComponent<BtnData_script>().item.Id == id)
            {
                return transform.GetChild(i).GetComponent<BtnData_script>();
            }
        }
        return null;
    }

    /// <summary>
    /// Adds one unit to an existing stack with the same id. Otherwise it creates a new stack of 1
    /// from a fresh BagItem, so the stack never shares the caller's object.
    /// </summary>
    public void AddItem(BagItem bagItem)//追加掉落物品
    {
        var btnDat = FindItem(bagItem.Id);
        if (btnDat != null)
        {
            btnDat.item.Amount += 1;
            btnDat.SetData(btnDat.item);
        }
        else
        {
            var btn = Instantiate(FallingBtn);
            btn.transform.parent = transform;
            btn.transform.localScale = Vector3.one;
            BagItem newBag = new BagItem(bagItem.Id, bagItem.Name, 1);
            btn.transform.GetComponentInChildren<BtnData_script>().SetData(newBag);
            btn.GetComponent<Button>().onClick.AddListener(() =>
            {
                UnitySingleton<AudioManager>.Instance.PlayEffectMusic("click");
                ItemBtn(btn.transform.GetComponentInChildren<BtnData_script>());
            });
        }
    }

    public void PickingUp_btnClick()
    {
        UnitySingleton<AudioManager>.Instance.PlayEffectMusic("click");
        for (int i = 0; i < transform.childCount; i++)
        {
            var btnDat = transform.GetChild(i).GetComponent<BtnData_script>();
            // Gold stacks are credited and destroyed directly, without any bag capacity check.
            if (btnDat.item.Id == "1")
            {
                UnitySingleton<DataManager>.Instance.userData.packeageData[btnDat.item.Id] += (int)btnDat.item.Amount;
                UnitySingleton<TipsTextManager>.Instance.TipsText.Enqueue("获得 " + btnDat.item.Amount + " 金币");
                Destroy(transform.GetChild(i).gameObject);
            }
            else
            {
                // The count is fixed before the loop because Amount shrinks as units move out. The
                // loop stops at the first full-bag message and leaves the remaining units on the
                // stack.
                var count = btnDat.item.Amount;
                for (int n = 0; n < count; n++)
                {
                    if (UnitySingleton<Switch_script>.Instance.BagRAM < UnitySingleton<Switch_script>.Instance.BagROM)
                    {
                        bagsView_.AddItem(btnDat.item);
                        btnDat.item.Amount -= 1;
                        btnDat.SetData(btnDat.item);
                    }
                    else
                    {
                        UnitySingleton<TipsTextManager>.Instance.TipsText.Enqueue("超出背包容量");
                        break;
                    }
                }
            }
        }
        // Removes only the stacks that were emptied; partly moved stacks stay for a later pick-up.
        ClearItem();
    }
}
