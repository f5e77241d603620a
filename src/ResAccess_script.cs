using UnityEngine;
using UnityEngine.UI;

/// <summary>The dialog: a title, a content and two buttons.</summary>
public class ResAccess_script : MonoBehaviour
{
    public Text Title_txt, Content_txt;
    public Button Enter_btn, Exit_btn;

    public void SetWindow(string title, string content)
    {
        gameObject.SetActive(true);
        Title_txt.text = title;
        Content_txt.text = content;
    }

    /// <summary>
    /// Enter retreats: one adventurer of the party stays behind and falls with a chance of one
    /// half. Exit goes back to the fight.
    /// </summary>
    public void BackSpace(Frighting_script frighting)
    {
        Enter_btn.onClick.RemoveAllListeners();
        Exit_btn.onClick.RemoveAllListeners();
        Enter_btn.onClick.AddListener(() =>
        {
            gameObject.SetActive(false);
            var party = System.Array.FindAll(UnitySingleton<Switch_script>.Instance.Riskers, risker => risker != null);
            var rearguard = party[Random.Range(0, party.Length)];
            if (Random.Range(0, 2) == 0)
            {
                UnitySingleton<DataManager>.Instance.userData.armyData[rearguard.ID] -= 1;
                UnitySingleton<DataManager>.Instance.userData.DeathRis.Add(rearguard.ID);
                UnitySingleton<TipsTextManager>.Instance.TipsText.Enqueue(rearguard.Name + "断后牺牲了");
            }
            frighting.Reado(false);
        });
        Exit_btn.onClick.AddListener(() =>
        {
            gameObject.SetActive(false);
        });
    }
}
