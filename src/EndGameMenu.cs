/*
 * Runs the end-of-game screen as a singleton. Show fills the four labels, enables the camera and
 * the content, slides the content to the origin and raises a blocking overlay. It also fades a
 * visible overlay to dark, then raises Evt_ShowEndGame. Hide reverses this with tweens whose
 * completion callbacks disable the objects. Both buttons share the Returned flag, so only the
 * first press after a Show calls Hide.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class EndGameMenu : MonoBehaviourSingleton<EndGameMenu>
{
    public Camera Cam;
    public RectTransform Content;
    public Animator AriHead;
    public RectTransform BlackVisible, BlackInvisible;

    [Header("Text")]
    public Text TxtYouWon;
    public Text TxtThankYou, TxtComment, TxtExit;

    public bool Active;
    public bool Returned { get; private set; }

    public event Action Evt_ShowEndGame;

    public void Show()
    {
        Returned = false;

        Active = true;

        TxtYouWon.text = GameTexts.GameEnd.HEADER_GAME_END;
        TxtThankYou.text = GameTexts.GameEnd.THANK_YOU;
        TxtComment.text = GameTexts.GameEnd.BT_COMMENT;
        TxtExit.text = GameTexts.GameEnd.BT_EXIT;

        Cam.gameObject.SetActive(true);
        Content.gameObject.SetActive(true);
        LeanTween.move(Content, Vector3.zero, 1f).setEaseOutBack();

        BlackInvisible.gameObject.SetActive(true);
        // Blocks pointer input to anything behind the menu while it is shown.
        BlackInvisible.GetComponent<Image>().raycastTarget = true;

        BlackVisible.gameObject.SetActive(true);
        BlackVisible.GetComponent<Image>().raycastTarget = false;
        // Multiplying scales alpha too, so this fades to black at 0.91 alpha.
        LeanTween.color(BlackVisible, Color.black * 0.91f, 0.7f);

        AriHead.SetTrigger("Excellent");

        if (Evt_ShowEndGame != null) Evt_ShowEndGame();
    }

    public void Hide()
    {
        Active = false;

        //Blacks
        LeanTween.color(BlackVisible, Color.clear, 1f).setOnComplete(() =>
        {
            BlackInvisible.gameObject.SetActive(false);
            BlackVisible.GetComponent<Image>().raycastTarget = true;
            BlackVisible.gameObject.SetActive(false);
        });

        // Input blocking ends at once, though both overlays stay active until the fade completes.
        BlackInvisible.GetComponent<Image>().raycastTarget = false;

        LeanTween.move(Content, Vector3.down * 2030, 0.7f).setEaseInBack().setOnComplete(() =>
        {
            Cam.gameObject.SetActive(false);
            Content.gameObject.SetActive(false);
        });
    }

    public void Bt_Comment()
    {
        // Ignored once a button has acted; only Show resets Returned.
        if (Returned) return;

        Application.OpenURL("market://details?id=com.example.sweepergenius");

        Hide();

        Returned = true;

        SoundEffectsPlayer.Instance.Play("sfx-botao-generico", false, false,
            0.9f, 1.1f);
    }

    public void Bt_Exit()
    {
        if (Returned) return;

        Hide();

        Returned = true;

        SoundEffectsPlayer.Instance.Play("sfx-botao-generico", false, false,
            0.9f, 1.1f);
    }
}
