/*
 * Drives one level button on the level-select map: it shows locked, unlocked or selected looks,
 * moves a shared level token over the selected button, and starts the level on a second tap.
 * Pointer handlers scale the button while it is pressed and call ClickButton on release, unless
 * CameraMovement has flagged the press as a camera drag through IsDraggingCamera and Dragged. The
 * static SelectedButton holds the single selection across all buttons. The static ClickedButton
 * tells the camera which button a press began on. Once a level launches, the static Blocked flags
 * here and on CameraMovement stop further input.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using UnityEngine.EventSystems;

public class ButtonLevel : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler, IPointerEnterHandler
{
    public enum States
    {
        Locked,
        Unlocked,
        Selected
    }

    public States State;
    [Header("Appearance Values")]
    public int Level;
    /// <summary>
    /// Added to Level for the displayed number when Label is empty.
    /// </summary>
    public int LevelOffset;
    public int Stars;
    public string Label = string.Empty;
    [HideInInspector]
    public IslandObject IslandObj;

    [Header("General Sprites")]
    public Sprite SpriteLocked, SpriteUnlocked, SpriteSelected;

    [HideInInspector]
    public bool m_IsOn;
    private bool m_IsClicking;
    /// <summary>
    /// Shared by all buttons; set once a level is launched, and nothing in this class clears it.
    /// </summary>
    public static bool Blocked;

    /// <summary>
    /// Set by CameraMovement when a press on this button turns into a camera drag, so the release
    /// is not taken as a click.
    /// </summary>
    public bool IsDraggingCamera, Dragged;

    public static ButtonLevel SelectedButton;
    public static ButtonLevel ClickedButton;

    private void Awake()
    {
        IslandObj = GetComponentInParent<IslandObject>();
    }

    /// <summary>
    /// The previous selection is cleared first, so SelectedButton is null on the unlocked branch
    /// and the token grows from zero. UpdateAppearance runs before SelectedButton is reassigned,
    /// and its zero-scale reset depends on that order.
    /// </summary>
    public void SelectButton()
    {
        if (State == States.Locked)
        {
            print("stage locked!");
            return;
        }

        if (SelectedButton != null && SelectedButton != this)
        {
            ButtonLevel other = SelectedButton;
            other.State = States.Unlocked;
            (GameScene.Instance as SceneLevelSelect).LevelToken.enabled = false;
            other.UpdateAppearance();
            SelectedButton = null;
        }

        switch (State)
        {
            case States.Unlocked:
                State = States.Selected;
                UpdateAppearance();
                if (SelectedButton != this)
                {
                    LeanTween.cancel((GameScene.Instance as SceneLevelSelect).LevelToken.gameObject);
                    LeanTween.scale((GameScene.Instance as SceneLevelSelect).LevelToken.gameObject, Vector3.one, 0.35F).setEaseOutBack();
                }

                SelectedButton = this;
                break;

            case States.Selected:
                // A second select on an already selected button launches the level, but only the
                // first launch gets through Blocked.
                if (Blocked == false)
                {
                    CallLevel();

                    Blocked = true;
                    CameraMovement.Blocked = true;
                }
                break;
        }

    }

    void ClickButton()
    {
        // An unlocked button gets two calls: the first makes it Selected, the second sees Selected
        // and launches. So one tap on an unlocked button both selects it and starts the level.
        if (State == States.Unlocked)
        {
            SelectButton();
        }

        SelectButton();
    }

    public static ButtonLevel GetButton(string setId, int level)
    {
        IslandObject island = IslandObject.GetIslandObjectById(setId);

        // Every direct child of the island's Levels object is expected to carry a ButtonLevel. If
        // no level number matches, the method returns null.
        Transform[] children = island.transform.Find("Levels").Cast<Transform>().ToArray();

        foreach (Transform child in children)
        {
            if (child.GetComponent<ButtonLevel>().Level == level)
                return child.GetComponent<ButtonLevel>();
        }

        return null;
    }

    public void UpdateAppearance()
    {
        Text text = transform.Find("Text").GetComponent<Text>();
        Image back = transform.Find("Back").GetComponent<Image>();

        Transform stars = transform.Find("Info");

        // Every image under Info, the lock included, is hidden first, so each state only turns on
        // what it needs.
        Image[] starList = stars.GetComponentsInChildren<Image>().ToArray();

        foreach (Image star in starList)
            star.enabled = false;

        // For example, Level 4 with LevelOffset 10 and an empty Label shows "14".
        text.text = (Label == string.Empty) ? (Level + LevelOffset).ToString() : Label;

        switch (State)
        {
            case States.Locked:
                back.sprite = SpriteLocked;
                back.color = Color.white;
                text.color = Color.white;

                stars.Find("Lock").GetComponent<Image>().enabled = true;
                break;

            case States.Unlocked:
                back.sprite = SpriteSelected;
                back.color = IslandObj.BtNotSelected;
                text.color = IslandObj.TxtNotSelected;

                DrawStars(stars);
                stars.Find("Lock").GetComponent<Image>().enabled = false;
                break;
            case States.Selected:
                back.sprite = SpriteSelected;
                back.color = IslandObj.BtSelected;
                text.color = IslandObj.TxtSelected;

                (GameScene.Instance as SceneLevelSelect).LevelToken.enabled = true;

                // SelectedButton is still the old value here when this is a fresh selection, so
                // the token starts at zero scale and the tween in SelectButton grows it to full
                // size.
                if (SelectedButton != this)
                    (GameScene.Instance as SceneLevelSelect).LevelToken.transform.localScale = Vector3.zero;
                (GameScene.Instance as SceneLevelSelect).LevelToken.transform.position = transform.position + Vector3.up * 145F + Vector3.back * 100F;

                DrawStars(stars);
                stars.Find("Lock").GetComponent<Image>().enabled = false;
                break;
        }
    }

    public static ButtonLevel GetSelectedButton()
    {
        return SelectedButton;
    }

    /// <summary>
    /// Star values other than 1 to 3 show no stars, because UpdateAppearance has already hidden
    /// them all.
    /// </summary>
    void DrawStars(Transform info)
    {
        switch (Stars)
        {
            case 1:
                info.Find("Star 1").GetComponent<Image>().enabled = true;
                info.Find("Star 1").GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
                break;
            case 2:
                info.Find("Star 2").GetComponent<Image>().enabled = true;
                info.Find("Star 2").GetComponent<RectTransform>().anchoredPosition3D = Vector3.left * 25F;

                info.Find("Star 3").GetComponent<Image>().enabled = true;
                info.Find("Star 3").GetComponent<RectTransform>().anchoredPosition3D = Vector3.right * 25F;
                break;
            case 3:
                info.Find("Star 2").GetComponent<Image>().enabled = true;
                info.Find("Star 2").GetComponent<RectTransform>().anchoredPosition3D = Vector3.left * 50F;

                info.Find("Star 3").GetComponent<Image>().enabled = true;
                info.Find("Star 3").GetComponent<RectTransform>().anchoredPosition3D = Vector3.right * 50F;
                // Three stars use the outer pair at ±50 and then fall into case 1 to add the
                // centered star.
                goto case 1;
        }
    }

    private void CallLevel()
    {
        // The play call is delayed by 0.25 seconds while the selection sound plays.
        LeanTween.delayedCall(0.25F, (GameScene.Instance as SceneLevelSelect).Button_Play);
        SoundEffectsPlayer.Instance.Play("sfx-lvlselect-fase-selecionada", false, false, 0.9F, 1.1F);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // A press during a camera drag, while input is blocked, or on a locked button is ignored.
        // In those cases nothing is recorded as clicked.
        if (IsDraggingCamera || Blocked || State == States.Locked)
            return;

        m_IsClicking = true;
        ClickedButton = this;

        LeanTween.cancel(gameObject);
        LeanTween.scale(gameObject, Vector3.one * 1.2F, 0.1F).setEaseOutExpo();
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        m_IsClicking = false;
        Shrink();

        // Dragged is cleared on every rejected release, so the next plain tap is not mistaken for
        // a drag.
        if (Blocked || !m_IsOn || IsDraggingCamera || Dragged || State == States.Locked)
        {
            Dragged = false;
            return;
        }
        ClickButton();
    }

    public void Shrink()
    {
        LeanTween.cancel(gameObject);
        LeanTween.scale(gameObject, Vector3.one, 0.1F).setEaseInQuad();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (IsDraggingCamera)
            return;

        m_IsOn = true;


        // Sliding back onto the button while it is still pressed grows it again. Leaving it
        // shrinks it and clears m_IsOn, which cancels the click.
        if (m_IsClicking)
        {
            LeanTween.cancel(gameObject);
            LeanTween.scale(gameObject, Vector3.one * 1.2F, 0.1F).setEaseOutExpo();
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        m_IsOn = false;

        if (m_IsClicking)
            Shrink();
    }
}
