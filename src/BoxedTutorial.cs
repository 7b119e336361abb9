/*
 * Runs a slide-based help window that opens from a thumb button. Clicking the thumb toggles Show
 * and Hide, which tween the header, box and OK button in or out over a darkening backdrop. Start
 * walks BoxedTutorialDict to find how many slides the player has reached, dims the page nodes past
 * that point, and pulses the thumb if the highest slide stored in PlayerPrefs is lower. The arrow
 * buttons, NavigateHorizontal and the context-menu commands change Page and then call UpdatePage.
 * UpdatePage sets the slide text, highlights the matching node, records the highest slide seen and
 * raises Evt_UpdatedPage.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;

using Extensions;

public class BoxedTutorial : MonoBehaviourSingleton<BoxedTutorial> {
    
    public RectTransform Header;
    public float HeaderHeight;
    public RectTransform Box;
    public float BoxHeight;
    public RectTransform BtOK;
    public float BtHeight;
    public RectTransform BlackBG;
    public float AnimTime;

    [Space]
    public Transform MobileNodes;
    public Transform TvNodes;

    public BoxedTutorialButton Thumb;
    public bool WindowActive, Unlocked;

#region - - - - - - SlidesWindow - - - - - -

    [Space]
    public Button BtLeft;
    public Button BtRight;
    public Text Text_;
    public int Page; //<---- SLIDE NUMBER
    /// <summary>
    /// Highest slide the player may view; it is set in Start from the unlocked levels and is the
    /// upper clamp for forward navigation.
    /// </summary>
    public int AvailablePages;
    public int NoPages;
    public RectTransform icon;
    #endregion

    private Transform Nodes;

    [Space]
    public float ButtonsTweenTime = .15f;

    public event Action Evt_UpdatedPage;
    
    private void Awake()
    {
        // Only the mobile page nodes are kept, and every later node lookup goes through Nodes.
        Destroy(TvNodes.gameObject);
        Nodes = MobileNodes;

        // Fixed at eight to match the slides UpdatePage can show, overriding any inspector value.
        NoPages = 8;
    }

    private void Start () {

        Thumb.Evt_Clicked += delegate {
            WindowActive = !WindowActive;

            if(WindowActive)
                Show();
            else Hide();
        };

        BtLeft.onClick.AddListener(delegate
        {
            // Navigation clamps rather than wraps: Left stops at slide 1 and Right stops at
            // AvailablePages.
            Page = Mathf.Max(Page - 1, 1);
            UpdatePage();
            SoundEffectsPlayer.Instance.Play("sfx-botao-generico");
        });

        BtRight.onClick.AddListener(delegate
        {
            Page = Mathf.Min(Page + 1, AvailablePages);
            UpdatePage();
            SoundEffectsPlayer.Instance.Play("sfx-botao-generico");
        });

        BtOK.GetComponentInChildren<Text>().text = GameTexts.TextualTutorial.OK;
        BtOK.GetComponent<Button>().onClick.AddListener(delegate {
            WindowActive = false;
            Hide();
        });

        // The window pieces start inactive; Show reactivates them before tweening them in.
        BtOK.gameObject.SetActive(false);
        Header.gameObject.SetActive(false);
        Box.gameObject.SetActive(false);

        //---- pesquisar os mundos e levels que já foram desbloqueados
        for (int i = 0; i < BoxedTutorialDict.Dict.Length && BoxedTutorialDict.Dict[i].ThisLevel.GetUnlocked(); i++)
        {
            // Entries are read in order and the scan stops at the first locked level, so
            // AvailablePages ends as the page of the last entry in an unbroken unlocked run. For
            // example, with the first two levels unlocked and the third locked it becomes 6. If
            // the first level is locked, it keeps its inspector value.
            AvailablePages = BoxedTutorialDict.Dict[i].UnlockedPage;
        }

        for (int i = AvailablePages + 1; i <= NoPages; i++)
        {
            // Pages past the reached one are tinted to half white, alpha included; with
            // AvailablePages 6 this dims Node (7) and Node (8). Children must be named exactly
            // Node (n) for Find to locate them.
            Transform page = Nodes.Find("Node (" + i + ")");
            page.GetComponent<Image>().color = (Color.white * 0.5f);
        }

        // A stored last slide below AvailablePages means a newly unlocked slide has not been
        // viewed yet, so the thumb starts pulsing.
        if (PlayerPrefsWrapper.GetInt(PlayerPrefsKeys.LAST_BOX_TUTORIAL_PAGE) < AvailablePages)
            StartNotification();

        // Shows the initial Page, which may also record it as seen.
        UpdatePage();
    }

    private void Update()
    {
        // Closes the window automatically once the end-of-level menu is active or the game is
        // over.
        if (MonoBehaviourSingleton<EndLevelMenu>.Instance.Active || Grid.instance.GameOver)
            if (WindowActive)
                Hide();
    }

    public void Hide()
    {
        WindowActive = false;
        // Header and box fly 2500 units sideways and the OK button 1920 units down, easing in with
        // a back-swing.
        LeanTween.move(Header, Vector3.up * HeaderHeight + Vector3.left * 2500, AnimTime).setEaseInBack();
        LeanTween.move(Box, Vector3.up * BoxHeight + Vector3.right * 2500, AnimTime).setEaseInBack();
        LeanTween.move(BtOK, Vector3.down * 1920, AnimTime).setEaseInBack();

        // Stops any backdrop fade still running from Show so it cannot fight this fade to clear.
        LeanTween.cancel(BlackBG);
        LeanTween.color(BlackBG, Color.clear, AnimTime)
            .setOnComplete(delegate
            {
                // Pieces are deactivated only after the fade ends, so their outgoing tweens stay
                // visible.
                BlackBG.gameObject.SetActive(false);
                BtOK.gameObject.SetActive(false);
                Header.gameObject.SetActive(false);
                Box.gameObject.SetActive(false);
            });

        SoundEffectsPlayer.Instance.Play("sfx-helper-window-close");
    }

    public void Show()
    {
        BtOK.gameObject.SetActive(true);
        Header.gameObject.SetActive(true);
        Box.gameObject.SetActive(true);

        WindowActive = true;
        LeanTween.move(Header, Vector3.up * HeaderHeight, AnimTime).setEaseOutBack();
        LeanTween.move(Box, Vector3.up * BoxHeight, AnimTime).setEaseOutBack();
        // Stops an unfinished Hide move on the OK button so it cannot pull the button back down.
        LeanTween.cancel(BtOK);
        LeanTween.move(BtOK, Vector3.up * BtHeight, AnimTime).setEaseOutBack();

        // Cancelling the backdrop tween also drops the pending Hide callback, which would
        // otherwise deactivate the pieces after the window reopens.
        LeanTween.cancel(BlackBG);
        BlackBG.gameObject.SetActive(true);
        LeanTween.color(BlackBG, Color.black * 0.7f, AnimTime); // ---- Window aberto: fundo mais escuro

        SoundEffectsPlayer.Instance.Play("sfx-helper-window-open");
    }

    //--- Pulse no Botão "i"
    private void StartNotification()
    {
        icon.gameObject.SetActive(true);

        Thumb.NotificationOn = true;
        // Loops the thumb between its original scale and 1.5 times that scale; NotificationOn
        // keeps the thumb's own press tweens from cancelling this loop.
        LeanTween.scale(Thumb.gameObject, Thumb.originScale * 1.5f, 0.4f).setLoopPingPong();
    }
    private void StopNotification()
    {
        Thumb.NotificationOn = false;
        // The loop must be cancelled before scaling back, or it would keep overriding the scale.
        LeanTween.cancel(Thumb.gameObject);
        LeanTween.scale(Thumb.gameObject, Thumb.originScale, 0.175f);

        icon.gameObject.SetActive(false);
    }

    public void NavigateHorizontal(int inc)
    {
        // Any inc of zero or more moves forward, with the same clamping as the arrow buttons but
        // no click sound.
        if (inc < 0)
            Page = Mathf.Max(Page - 1, 1);
        else Page = Mathf.Min(Page + 1, AvailablePages);

        UpdatePage();  
    }

    public void HideThumb()
    {
        RectTransform button = Thumb.GetComponent<RectTransform>();
        Vector3 waypoint = button.anchoredPosition3D;
        // Only x changes, to the thumb's hide position; y and z keep their current anchored
        // values.
        waypoint.x = Thumb.XHide;
        LeanTween.move(button, waypoint, 0.2f).setEaseOutQuad();
    }
    public void ShowThumb()
    {
        RectTransform button = Thumb.GetComponent<RectTransform>();
        Vector3 waypoint = button.anchoredPosition3D;
        waypoint.x = Thumb.XShow;
        LeanTween.move(button, waypoint, 0.25f).setEaseOutQuad();
    }

    [ContextMenu("(): Update Page")]
    private void UpdatePage()
    {
        Header.GetChild(0).GetComponent<Text>().text = GameTexts.TextualTutorial.HEADER;

        // Page values outside 1 to 8 leave the slide text unchanged.
        switch (Page)
        {
            case 1:  Text_.text = GameTexts.TextualTutorial.SLIDE_1; break;
            case 2:  Text_.text = GameTexts.TextualTutorial.SLIDE_2; break;
            case 3:  Text_.text = GameTexts.TextualTutorial.SLIDE_3; break;
            case 4:  Text_.text = GameTexts.TextualTutorial.SLIDE_4; break;
            case 5:  Text_.text = GameTexts.TextualTutorial.SLIDE_5; break;
            case 6:  Text_.text = GameTexts.TextualTutorial.SLIDE_6; break;
            case 7:  Text_.text = GameTexts.TextualTutorial.SLIDE_7; break;
            case 8:  Text_.text = GameTexts.TextualTutorial.SLIDE_8; break;
        }

        foreach (Transform page in Nodes)
        {
            // Only the node named after the current Page shows its highlight; every other node's
            // highlight is hidden.
            if (page.name.Equals("Node (" + Page + ")"))
            {
                Transform highlight = page.GetChild(0);
                highlight.gameObject.SetActive(true);

                RectTransform iconRect = highlight.GetChild(0).GetComponent<RectTransform>();
                // The icon inside the highlight is placed at minus its node's local x, cancelling
                // that node's horizontal offset.
                iconRect.anchoredPosition3D = new Vector3(page.localPosition.x * -1, iconRect.anchoredPosition3D.y, iconRect.anchoredPosition3D.z);
            }
            else page.GetChild(0).gameObject.SetActive(false);

            // Records the highest slide ever viewed. This check sits inside the loop but writes at
            // most once, because afterwards the stored value equals Page. Reaching AvailablePages
            // as a new maximum ends the pulse: with 5 stored and 6 available, moving to 6 saves 6
            // and stops it.
            if (!PlayerPrefsWrapper.HasKey(PlayerPrefsKeys.LAST_BOX_TUTORIAL_PAGE) || PlayerPrefsWrapper.GetInt(PlayerPrefsKeys.LAST_BOX_TUTORIAL_PAGE) < Page)
            {
                PlayerPrefsWrapper.SetInt(PlayerPrefsKeys.LAST_BOX_TUTORIAL_PAGE, Page);

                if(Page == AvailablePages)
                    StopNotification();
            }

        }

        // Raised after every refresh, including the first one from Start.
        if (Evt_UpdatedPage != null)
            Evt_UpdatedPage();
    }

    [ContextMenu("(): Next Page")]
    private void NextPage()
    {
        // Wraps forward: with AvailablePages 6, Page 6 becomes 1 and Page 3 becomes 4.
        Page = ((Page % AvailablePages) + 1);
        UpdatePage();
    }

    [ContextMenu("(): Previous Page")]
    private void PrevPage()
    {
        // Wraps backward: with AvailablePages 6, Page 1 gives 6, which is kept as is, while Page 3
        // gives 8, which is reduced to 2.
        Page = (Page - 1 + AvailablePages);
        if (Page > AvailablePages)
            Page %= AvailablePages;

        UpdatePage();
    }
}
