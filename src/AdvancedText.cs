/*
 * Sets the assigned Text to the advanced-levels title on Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class AdvancedText : MonoBehaviour
{
    public Text Txt;

    void Awake()
    {
        this.Txt.text = GameTexts.AdvancedLevels.ADVANCED_LEVELS_TITLE;
    }
}
