/*
 * Show opens the panel, drops its previous children and adds one Dearis copy per entry in
 * DeathRis, so an id listed twice gets two copies.
 */
using UnityEngine;

/// <summary>The cemetery lists the fallen adventurers, one Dearis copy each.</summary>
public class Cemetery_script : MonoBehaviour
{
    public GameObject Dearis_obj;

    public void Show()
    {
        gameObject.SetActive(true);
        for (int i = 0; i < transform.childCount; i++)
        {
            Destroy(transform.GetChild(i).gameObject);
        }
        foreach (var id in UnitySingleton<DataManager>.Instance.userData.DeathRis)
        {
            var dearis = Instantiate(Dearis_obj);
            dearis.transform.parent = transform;
            dearis.GetComponent<Dearis_script>().SetData(id);
        }
    }
}
