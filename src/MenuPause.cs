/*
 * Runs the pause overlay. Toggle fades a black background in or out and slides the menu content
 * into view or down off screen. Clicking the background also unpauses, and Update forces an
 * unpause once the end-level menu is active or the game is over.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuPause : MonoBehaviourSingleton<MenuPause>
{

    public enum States{Paused, Unpaused}
    public States State;
    public RectTransform BlackBg;
    public RectTransform MobileContent;
    public RectTransform tvOSContent;
    [Tooltip("Wait time between background fading and contents appearing.")]
    public float WaitTime;
    public float FadeDuration;
    [Range(0, 1)]
    public float BgAlpha;
    public float SlideDuration;
    public bool Enabled = true;

    //tvOS Selector
    [Header("tvOS Selector")]
    public bool Block;
    public RectTransform[] Row1;
    public RectTransform[] Row2;
    public RectTransform[] Row3;
    RectTransform m_Selected;
    int row_i;
    int button_i;
    RectTransform[][] m_Rows;

    RectTransform Content;
    Rewired.Player player;

	
    public void Awake()
    {
        player = Rewired.ReInput.players.GetPlayer(0);
        BlackBg.GetComponent<ImageClick>().act += Unpause;
        // The tvOS content is destroyed, and the mobile content becomes the single Content used by
        // every later tween.
        Destroy(tvOSContent.gameObject);
        Content = MobileContent;
        Content.gameObject.SetActive(false);
    }

    public void Start()
    {
        State = States.Unpaused;
    }

    void Update()
    {
        // Checked every frame, so a pause left open when the level ends gets closed.
        if(EndLevelMenu.Instance.Active || Grid.instance.GameOver)
        {
            if(State == States.Paused)
                Unpause();
            return;
        }
    }
    
    public void Toggle()
    {
        if (State == States.Paused)
            Unpause();
        else
        {
            // Enabled only gates pausing. An open pause can still be closed while disabled.
            if (Enabled) Pause();
        }
    }

    void Unpause ()
	{
        if (State == States.Unpaused) return;
        State = States.Unpaused;
        // The upper bar buttons and tutorial thumb come back only while the game is still running.
        if (!Grid.instance.GameOver) 
		{
			MonoBehaviourSingleton<UpperBar>.Instance.ShowButtons(FadeDuration);
            MonoBehaviourSingleton<BoxedTutorial>.Instance.ShowThumb();
		}


        LeanTween.cancel(BlackBg);   
        LeanTween.color(BlackBg, Color.clear, FadeDuration)
            .setEaseOutCirc()
            .setOnComplete(() => 
            {
                BlackBg.gameObject.SetActive(false);
            });

        LeanTween.cancel(Content);
        // Content is deactivated only after sliding 1600 units down. Cancelling first keeps an
        // unfinished pause slide from fighting this one.
        LeanTween.move(Content, Vector3.down * 1600, SlideDuration)
            .setEaseInBack()
            .setOnComplete(() =>
            {
                Content.gameObject.SetActive(false);
            });
        SoundEffectsPlayer.Instance.Play("sfx-ui-pause-out");

    }

    void Pause ()
    {
        if (State == States.Paused) return;
        State = States.Paused;
        Content.gameObject.SetActive(true);
		MonoBehaviourSingleton<UpperBar>.Instance.HideButtons();
        MonoBehaviourSingleton<BoxedTutorial>.Instance.HideThumb();
        // An inactive background has no tween to cancel, so it is reactivated instead, which makes
        // the fade visible.
        if (BlackBg.gameObject.activeInHierarchy) LeanTween.cancel(BlackBg);
        else BlackBg.gameObject.SetActive(true);
        LeanTween.color(BlackBg, Color.black * BgAlpha, FadeDuration)
                .setEaseOutCirc();

        LeanTween.cancel(Content);
        LeanTween.move(Content, Vector3.zero, SlideDuration)
            .setEaseOutBack();
        SoundEffectsPlayer.Instance.Play("sfx-ui-pause-in");
    }


}
