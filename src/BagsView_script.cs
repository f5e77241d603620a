/*
 * Shows the expedition bag, kept in Switch_script.BagItems, as one button per stack. AddItem adds
 * one unit, merging by Id, and ReFiled rebuilds every button after each change. A button click
 * moves one unit back to fallingView_.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>The bag: one button a stack; a click puts one unit back on the ground.</summary>
public class BagsView_script : MonoBehaviour
{
    public FallingView_script fallingView_;
    public GameObject BagBtn;

    public void AddItem(BagItem bagItem)
    {
        var switchScript = UnitySingleton<Switch_script>.Instance;
        var index = switchScript.FindBagItemIndex(bagItem.Id);
        // -1 means no stack has this Id; the new stack starts at 1 whatever bagItem.Amount holds.
        if (index != -1)
        {
            switchScript.BagItems[index].Amount += 1;
        }
        else
        {
            switchScript.BagItems.Add(new BagItem(bagItem.Id, bagItem.Name, 1));
        }
        // BagRAM counts units rather than stacks: three units of one item take three.
        switchScript.BagRAM += 1;
        ReFiled();
    }

    public void ReFiled()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            // Destroy is deferred to the end of the frame, so childCount and GetChild stay valid
            // through this loop, and the old buttons vanish on the next frame.
            Destroy(transform.GetChild(i).gameObject);
        }
        foreach (var item in UnitySingleton<Switch_script>.Instance.BagItems)
        {
            // Stacks that reach 0 stay in BagItems but get no button.
            if (item.Amount > 0)
            {
                var btn = Instantiate(BagBtn);
                btn.transform.parent = transform;
                btn.GetComponent<BtnData_script>().SetData(item);
                // Each listener captures its own item from the foreach, so a click takes a unit
                // from that stack only.
                btn.GetComponent<Button>().onClick.AddListener(() =>
                {
                    UnitySingleton<AudioManager>.Instance.PlayEffectMusic("click");
                    item.Amount -= 1;
                    UnitySingleton<Switch_script>.Instance.BagRAM -= 1;
                    fallingView_.AddItem(item);
                    ReFiled();
                });
            }
        }
    }
}
