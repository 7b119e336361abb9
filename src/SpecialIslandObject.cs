/*
 * Island with a lock, a message object and three bars that show a star score.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpecialIslandObject : IslandObject {

    [Header("Special Island Attributes")]
    public GameObject Lock;

    public GameObject Message;

    public Text StarText;

    public Image Bar1;
    public int SizeBar1;

    public Image Bar2;
    public int SizeBar2;

    public Image Bar3;
    public int SizeBar3;

    /// <summary>
    /// The bars fill in sequence. With sizes 10, 20, 30 and a score of 25, Bar1 gets 2.5, which
    /// fillAmount clamps to 1; Bar2 gets 0.75; Bar3 gets 0.
    /// </summary>
    public void SetBar(int score) {
        this.StarText.text = score.ToString();

        this.Bar1.fillAmount = (float)score / SizeBar1;
        this.Bar2.fillAmount = (score <= SizeBar1) ? 0 : (float)(score - SizeBar1) / SizeBar2;
        this.Bar3.fillAmount = (score <= SizeBar1 + SizeBar2) ? 0 : (float)(score - SizeBar1 - SizeBar2) / SizeBar3;
    }
}
