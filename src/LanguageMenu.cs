/*
 * Lets the player pick one of nine languages through flag buttons and shows the choice as the
 * current icon. Awake builds the icon list, hides the dimmer and window, and applies the saved
 * code or, when none is saved, one derived from GameTexts' current language. ChangeLanguage sets
 * GameTexts, highlights the chosen icon, refreshes the header and saves the code. Show and Hide
 * tween the dimmer and window in and out and block camera movement while the menu is open.
 */
using UnityEngine;
using UnityEngine.UI;

public class LanguageMenu : MonoBehaviourSingleton<LanguageMenu>
{
    public Image Icon;
    public Image Black;

    public float Alpha = 0.5f;

    public RectTransform Window;
    public Vector3 WindowOffset;

    public Text TextHeader;

    public Button BtOK;
    public Button IconUS;
    public Button IconFR;
    public Button IconIT;
    public Button IconDE;
    public Button IconES;
    public Button IconBR;
    public Button IconRU;
    public Button IconCH;
    public Button IconJP;

    public bool Active;

    /// <summary>
    /// Icon images in the order US, FR, IT, DE, ES, BR, RU, CH, JP; ChangeLanguage dims all of them
    /// before highlighting one.
    /// </summary>
    public Image[] AllIcons { get; private set; }

    public void Awake()
    {
        AllIcons = new Image[]
        {
            IconUS.image, IconFR.image, IconIT.image, IconDE.image, IconES.image,
            IconBR.image, IconRU.image, IconCH.image, IconJP.image
        };

        BtOK.onClick.AddListener(Hide);

        // The dimmer starts able to catch raycasts but transparent and inactive, so Show only has
        // to enable it and fade it in.
        Black.enabled = true;
        Black.raycastTarget = true;
        Black.color = Color.clear;
        Black.gameObject.SetActive(false);


        // An empty string means no language has been saved yet.
        string value = PlayerPrefsWrapper.GetString(PlayerPrefsKeys.SELECTED_LANGUAGE, string.Empty);

        if(value.Equals(string.Empty) == false)
        {
            ChangeLanguage(value);
        }
        else
        {
            // Automatic "Language" selection
            switch(GameTexts.GetLanguage())
            {
                case LanguageCode.FR: ChangeLanguage("FR"); break;
                case LanguageCode.IT: ChangeLanguage("IT"); break;
                case LanguageCode.DE: ChangeLanguage("DE"); break;
                case LanguageCode.ES: ChangeLanguage("ES"); break;
                case LanguageCode.PT: ChangeLanguage("BR"); break;
                case LanguageCode.RU: ChangeLanguage("RU"); break;
                case LanguageCode.ZH: ChangeLanguage("CH"); break;
                case LanguageCode.JA: ChangeLanguage("JP"); break;
                default: ChangeLanguage("US"); break;
            }
        }

        Window.gameObject.SetActive(false);
    }

    /// <summary>
    /// Entry point for the flag buttons; the string must match a code in ChangeLanguage, otherwise
    /// English is used.
    /// </summary>
    public void ButtonChangeLanguage(string lang)
    {
        SoundEffectsPlayer.Instance.Play("sfx-botao-generico", false, false, 0.9f, 1.1f);
        
        ChangeLanguage(lang);
    }

    private void ChangeLanguage(string lang)
    {
        for (int i = 0; i < AllIcons.Length; i++)
        {
            // White minus 0.6 of black keeps RGB at 1 and drops alpha to 0.4, so unselected icons
            // are drawn at 40 percent opacity.
            AllIcons[i].color = Color.white - (Color.black * 0.6f);
        }

        switch (lang)
        {
            case "FR":
                GameTexts.SetLanguage(LanguageCode.FR);
                Icon.sprite = IconFR.image.sprite;
                IconFR.image.color = Color.white;
                break;
            case "IT":
                GameTexts.SetLanguage(LanguageCode.IT);
                Icon.sprite = IconIT.image.sprite;
                IconIT.image.color = Color.white;
                break;
            case "DE":
                GameTexts.SetLanguage(LanguageCode.DE);
                Icon.sprite = IconDE.image.sprite;
                IconDE.image.color = Color.white;
                break;
            case "ES":
                GameTexts.SetLanguage(LanguageCode.ES);
                Icon.sprite = IconES.image.sprite;
                IconES.image.color = Color.white;
                break;
            case "BR":
                GameTexts.SetLanguage(LanguageCode.PT);
                Icon.sprite = IconBR.image.sprite;
                IconBR.image.color = Color.white;
                break;
            case "RU":
                GameTexts.SetLanguage(LanguageCode.RU);
                Icon.sprite = IconRU.image.sprite;
                IconRU.image.color = Color.white;
                break;
            case "CH":
                GameTexts.SetLanguage(LanguageCode.ZH);
                Icon.sprite = IconCH.image.sprite;
                IconCH.image.color = Color.white;
                break;
            case "JP":
                GameTexts.SetLanguage(LanguageCode.JA);
                Icon.sprite = IconJP.image.sprite;
                IconJP.image.color = Color.white;
                break;
            // Any unmatched code, including "US", falls back to English, but the code itself is
            // what gets saved below.
            default: 
                GameTexts.SetLanguage(LanguageCode.EN);
                Icon.sprite = IconUS.image.sprite;
                IconUS.image.color = Color.white; 
                break;
        }

        // Read after SetLanguage so the header shows the newly set language.
        TextHeader.text = GameTexts.LanguageMenu.HEADER_LANGUAGE_MENU;

        PlayerPrefsWrapper.SetString(PlayerPrefsKeys.SELECTED_LANGUAGE, lang);
    }

    public void Show()
    {
        Active = true;
        CameraMovement.Blocked = true;

        // If the dimmer is still active, for instance mid-fade from Hide, its tween is cancelled
        // so Hide's completion callback cannot deactivate it; otherwise it is activated first.
        if(Black.gameObject.activeInHierarchy)
        {
            LeanTween.cancel(Black.rectTransform);
        }
        else
        {
            Black.gameObject.SetActive(true);
        }
        // With Alpha at 0.5 the dimmer fades to (0, 0, 0, 0.5) over 0.3 seconds.
        LeanTween.color(Black.rectTransform, Color.black * Alpha, 0.3f);

        GameObject windowGameObject = Window.gameObject;

        if(windowGameObject.activeInHierarchy)
        {
            LeanTween.cancel(Window);
        }
        else
        {
            windowGameObject.SetActive(true);
        }
        // The window slides to the zero position; Hide sends it back to WindowOffset.
        LeanTween.move(Window, Vector3.zero, 0.34f).setEaseOutExpo();

        SoundEffectsPlayer.Instance.Play("sfx-ui-pause-in", false, false, 0.9f, 1.1f);
    }

    public void Hide()
    {
        Active = false;
        CameraMovement.Blocked = false;

        // Running tweens are cancelled first so an unfinished Show tween does not compete with
        // these; the objects are deactivated only when the fade and slide complete.
        LeanTween.cancel(Black.rectTransform);
        LeanTween.color(Black.rectTransform, Color.clear, 0.3f).setOnComplete(()=>
            {
                Black.gameObject.SetActive(false);
            });

        LeanTween.cancel(Window);
        LeanTween.move(Window, WindowOffset, 0.34f).setEaseInBack().setOnComplete(()=>{
                Window.gameObject.SetActive(false);
            });

        
        SoundEffectsPlayer.Instance.Play("sfx-ui-pause-out", false, false, 0.9f, 1.1f);
    }
} // class
