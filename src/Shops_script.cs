/*
 * Opening the shop only shows its panel, which Scene fills with a single text.
 */
using UnityEngine;

public class Shops_script : MonoBehaviour
{
    public void Show()
    {
        gameObject.SetActive(true);
    }
}
