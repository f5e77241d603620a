/*
 * Runs a cooldown button that eats one bag item "4" during a fight to heal the party's shared HP
 * bar. The slider is the cooldown: OnEnable fills it to 2, Update drains it while the fight's
 * onReading flag is set, and a click only works once it reaches zero. Bag counts, BagRAM and the
 * heal amount live on the Switch_script singleton.
 */
using UnityEngine;
using UnityEngine.UI;

public class EatReHP_btn_script : MonoBehaviour
{
    public Slider EatReHP_slider;
    public TataGai_script tataGai_Script;
    public Frighting_script frighting_Script;
    public Text FrishAmound_txt;

    // Update is called once per frame
    void Update()
    {
        if (EatReHP_slider.value > 0 && frighting_Script.onReading)
        {
            // Draining 1.3 per second from a maximum of 2 makes the cooldown last about 1.54
            // seconds of running fight.
            EatReHP_slider.value -= Time.deltaTime * 1.3f;
        }
    }

    private void OnEnable()
    {
        var fishIndex = UnitySingleton<Switch_script>.Instance.FindBagItemIndex("4");
        // FindBagItemIndex gives -1 when the item is not in the bag, and the label then shows 0.
        FrishAmound_txt.text = "鱼干X" + (fishIndex != -1 ? NonNegative(UnitySingleton<Switch_script>.Instance.BagItems[fishIndex].Amount) : 0);

        EatReHP_slider.maxValue = 2;
        EatReHP_slider.value = EatReHP_slider.maxValue;
    }

    private void OnDisable()
    {
        EatReHP_slider.value = 0;
    }

    public void EatReHP_btnClick()
    {
        // Both conditions are needed: the cooldown must be empty and the fight still running.
        if (EatReHP_slider.value <= 0 && frighting_Script.onReading)
        {
            UnitySingleton<AudioManager>.Instance.PlayEffectMusic("click");
            var fishIndex = UnitySingleton<Switch_script>.Instance.FindBagItemIndex("4");
            if (fishIndex != -1 && UnitySingleton<Switch_script>.Instance.BagItems[fishIndex].Amount >= 1)
            {
                // The item's own count and the bag's total usage BagRAM drop by one together,
                // keeping the two in step.
                UnitySingleton<Switch_script>.Instance.BagItems[fishIndex].Amount -= 1;
                FrishAmound_txt.text = "鱼干X" + NonNegative(UnitySingleton<Switch_script>.Instance.BagItems[fishIndex].Amount);
                UnitySingleton<Switch_script>.Instance.BagRAM -= 1;

                // Unity's Slider clamps value to maxValue, so with 90/100 HP and a heal of 20 the
                // bar stops at 100.
                frighting_Script.RiskerHP_slid.value += UnitySingleton<Switch_script>.Instance.EatReHP;
                frighting_Script.RiskerHP_txt.text = frighting_Script.RiskerHP_slid.value + "/" + frighting_Script.RiskerHP_slid.maxValue;

                UnitySingleton<Switch_script>.Instance.BattleRecords(frighting_Script.RiskerHP_slid.transform, "+" + UnitySingleton<Switch_script>.Instance.EatReHP, Color.green);

                // The cooldown restarts only after a successful eat, so a click with no fish
                // leaves the button ready.
                EatReHP_slider.value = EatReHP_slider.maxValue;
            }
        }
    }

    /// <summary>
    /// Clamps counts for display: zero or negative gives 0, and 2.9 is truncated to 2.
    /// </summary>
    int NonNegative(double val)
    {
        if (val <= 0)
        {
            return 0;
        }
        return (int)val;
    }
}
