/*
 * Each Update dequeues at most one tip into Tips_txt, which keeps showing it until the next tip
 * arrives.
 */
using System.Collections.Generic;
using UnityEngine.UI;

public class TipsTextManager : UnitySingleton<TipsTextManager>
{
    public Text Tips_txt;
    public Queue<string> TipsText = new Queue<string>();

    void Update()
    {
        if (TipsText.Count > 0)
        {
            Tips_txt.text = TipsText.Dequeue();
        }
    }
}
