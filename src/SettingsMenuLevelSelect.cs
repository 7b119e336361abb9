/*
 * Drives the level-select settings menu. Awake sends Close to every item animator, resets the
 * background, disables the arrow and shows the hamburger icon. Start wires the main button to
 * toggle between open and closed through IsOn, and wires the arrow to close only. Items can be
 * opened or closed by index, and all item animators can be enabled or disabled together.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsMenuLevelSelect : MonoBehaviourSingleton<SettingsMenuLevelSelect> {

    /// <summary>
    /// Tracks whether the menu is open; both click handlers keep it in step with the triggers they
    /// send.
    /// </summary>
    public bool IsOn;

    #region //--------------------------------------------- Initialization

    public Animator Anim;

    public Button Butt;
    public Button Arrow;

    [Header("Icons")]
    public Image IconOK;
    public Image IconGlow;
    public Sprite Hamburger;
    public Sprite HamburgerGlow;
    public Sprite PlayPause;
    public Sprite PlayPauseGlow;

    [Header("MenuSettings Coords")]
    public Vector3 PhoneCoords;
    public Vector3 TvCoords;

    [Space]
    public Animator[] MenuItems;

    #endregion

    #region //--------------------------------------------- Initialization

    void Awake () {

        foreach (var item in MenuItems) {
            item.SetTrigger("Close");
        }
        foreach (var item in MenuItems) {
            item.SetTrigger("Close");
        }

        // Reset BG
        this.Anim.SetTrigger("Reset");

        // The arrow stays disabled while the menu is closed and is enabled only when the menu
        // opens.
        this.Arrow.enabled = false;

        IconOK.sprite = Hamburger;
        IconGlow.sprite = HamburgerGlow;

        // Resized after the sprite swap so each image matches its new sprite.
        IconOK.SetNativeSize();
        IconGlow.SetNativeSize();
    }

    void Start()
    {
        this.Butt.onClick.AddListener(() =>
        {
            // Speed is set to 1 before each trigger, so a menu whose speed was changed elsewhere
            // still animates.
            Anim.speed = 1f;
            if (IsOn)
            {
                // MenuOpen -> MenuClosed
                Anim.SetTrigger("Close");
                IsOn = false;
                Arrow.enabled = false;
                SoundEffectsPlayer.Instance.Play("sfx-lvlselect-soundmenu-close");
            }
            else
            {
                // MenuClosed -> MenuOpen
                Anim.SetTrigger("Open");
                IsOn = true;
                Arrow.enabled = true;
                SoundEffectsPlayer.Instance.Play("sfx-lvlselect-soundmenu-open");
            }
        });

        this.Arrow.onClick.AddListener(() =>
        {
            this.Anim.SetTrigger("Close");
            IsOn = false;
            Arrow.enabled = false;
            SoundEffectsPlayer.Instance.Play("sfx-lvlselect-soundmenu-close");
        });
    }

    #endregion


    /// <summary>
    /// index must be within MenuItems.
    /// </summary>
    public void ShowMenuItem(int index) {
        this.MenuItems[index].SetTrigger("Open");
    }
    public void HideMenuItem(int index) {
        this.MenuItems[index].SetTrigger("Close");
    }

    
    public void EnableAnimators() {
        foreach (var item in MenuItems) {
            item.enabled = true;
        }
    }
    public void DisableAnimators() {
        foreach (var item in MenuItems) {
            item.enabled = false;
        }
    }


    public void _CallHover() {
    }
}
