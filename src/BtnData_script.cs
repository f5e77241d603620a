/*
 * Remembers the stack a button stands for and labels it name + "X" + amount; for example, an
 * amount of 2.5 shows as NameX2.5.
 */
using UnityEngine;
using UnityEngine.UI;

public class BtnData_script : MonoBehaviour
{
    public BagItem item;
    public Text Name_txt;

    public void SetData(BagItem bagItem)
    {
        item = bagItem;
        Name_txt.text = item.Name + "X" + item.Amount;
    }
}
