/*
 * Sets a UI Text's auto-size bounds for the current language. It uses a per-language pack when one
 * exists and the component's authored sizes otherwise, and it reapplies them on every language
 * change.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SetLanguageSize : MonoBehaviour
{
    [SerializeField]
    private List<LanguageSizePack> _languageSizePacks;

    private Text mMyText;
    private int mStartingMinSize;
    private int mStartingMaxSize;

    private void Awake()
    {
        mMyText = this.GetComponent<Text>();

        // Captured before the first change, so languages without a pack fall back to the original
        // bounds.
        mStartingMinSize = mMyText.resizeTextMinSize;
        mStartingMaxSize = mMyText.resizeTextMaxSize;

        ChangeToLanguageSize(GameTexts.GetLanguage());
        GameTexts.LanguageChanged += HandleLanguageChanged;
    }

    private void OnDestroy()
    {
        // Unsubscribing keeps the static event from calling into this destroyed component.
        GameTexts.LanguageChanged -= HandleLanguageChanged;
    }

    private void HandleLanguageChanged(LanguageCode languageCode)
    {
        ChangeToLanguageSize(languageCode);   
    }

    private void ChangeToLanguageSize(LanguageCode languageCode)
    {
        int minSize, maxSize;
        if (_languageSizePacks.Where(pacote => pacote.LanguageCode == languageCode).Count() == 0)
        {
            minSize = mStartingMinSize;
            maxSize = mStartingMaxSize;
        }
        else
        {
            // If one language has duplicate packs, the first in list order wins.
            var languageSizePack = _languageSizePacks.Where(pacote => pacote.LanguageCode == languageCode).ElementAt(0);
            minSize = languageSizePack.MinSize;
            maxSize = languageSizePack.MaxSize;
        }
        
        // fontSize also takes the maximum, alongside resizeTextMaxSize.
        mMyText.fontSize = mMyText.resizeTextMaxSize = maxSize;
        mMyText.resizeTextMinSize = minSize;
    }
	
    [System.Serializable]
    private class LanguageSizePack
    {
        public LanguageCode LanguageCode;
        public int MinSize;
        public int MaxSize;
    }
}
