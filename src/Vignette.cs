/*
 * Keeps one persistent loading screen, and Awake destroys any duplicate. Initialize must run
 * before Activate, because it selects the mobile panel and bar and destroys the TV panel.
 * Activate(true) shows the panel and replays its animations from the start. Activate(false) fills
 * the bar to full width and hands the caller's action to the panel's VignetteAnimation, which runs
 * it before switching the camera and panel off. LoadBar animates the bar toward a fraction of its
 * 1000-unit width.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MEC;
using UnityEngine.Events;
using UnityEngine.UI;

public class Vignette : MonoBehaviour {
    [SerializeField] private Transform MobileLoading;
    [SerializeField] private Image MobileBar;
    [SerializeField] private Transform TvLoading;
    [SerializeField] private Image TvBar;

    [SerializeField] private Transform BowlMid;
    [SerializeField] private Transform BowlLeft;
    [SerializeField] private Transform BowlRight;

    [SerializeField] private Camera VignetteCamera;

    public static Vignette Instance {
        get;
        private set;
    }
    public bool Active {
        get;
        private set;
    }
    [SerializeField] int OrderInLayer;

    Image m_LoadingBar;
    Transform m_PanelTransform;
    Animator m_PanelAnimator;
    CoroutineHandle mLoadRoutine;
   
    void Awake() {
        // The count includes this object, so only a later copy sees more than one and removes its
        // whole root; Instance stays on the first.
        if (FindObjectsOfType<Vignette>().Length > 1) {
            Destroy(transform.root.gameObject);
            return;
        }
        DontDestroyOnLoad(transform.root.gameObject);
        Instance = this;
    }
    public void Initialize() {
        Destroy(TvLoading.gameObject);
        m_PanelTransform = MobileLoading;
        m_LoadingBar = MobileBar;
        m_PanelAnimator = m_PanelTransform.GetComponent<Animator>();
        // Speed 0 freezes the panel until Activate or _OpenTransition sets it back to 1.
        m_PanelAnimator.speed = 0;
    }
    public void Activate(bool show, System.Action action) {
        if (show) {
            VignetteCamera.enabled = true;

            m_PanelTransform.gameObject.SetActive(true);
            // The raw action is stored here; only the hide path wraps it with camera and panel
            // shutdown.
            m_PanelTransform.GetComponent<VignetteAnimation>().SetEvent(action);
            m_LoadingBar.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 0);

            transform.localPosition = new Vector3(0, 65, 150);
            m_PanelAnimator.speed = 1;
            m_PanelAnimator.Play("LoadingAnimation", 0, 0);

            BowlMid.GetComponentInChildren<Animator>().Play("BrainAnimation", 0, 0);
            BowlLeft.GetComponentInChildren<Animator>().Play("BrainAnimation02", 0, 0);
            BowlRight.GetComponentInChildren<Animator>().Play("BrainAnimation03", 0, 0);

            Active = true;

        } else {
            m_PanelTransform.GetComponent<VignetteAnimation>().SetEvent(() => {
                if (action != null)
                    action();
                VignetteCamera.enabled = false;
                m_PanelTransform.gameObject.SetActive(false);
            });
            Timing.RunCoroutine(_OpenTransition());
        }
    }
    public void LoadBar(float percent) {
        // Killing the previous run keeps one bar tween at a time; for example, percent 0.5 targets
        // a width of 500.
        Timing.KillCoroutines(mLoadRoutine);
        mLoadRoutine = Timing.RunCoroutine(_CoroutLoad(1000 * percent));
    }
    IEnumerator<float> _CoroutLoad(float targetSize) {
        float elapsed = 0;
        float duration = 0.2f;

        float current = m_LoadingBar.rectTransform.rect.width;
        // Interpolates linearly from the width at the start: going from 200 to 500, after 0.1 s of
        // the 0.2 s the width is 350.
        float sizeDelta = targetSize - current;

        while (elapsed < duration) {
            elapsed = Mathf.Min(elapsed + Time.deltaTime, duration);
            m_LoadingBar.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, current + (sizeDelta * (elapsed / duration)));
            yield return Timing.WaitForOneFrame;
        }
    }

    IEnumerator<float> _OpenTransition() {
        // Waits for the bar to reach full width before resuming the bowl and panel animators and
        // clearing Active.
        yield return Timing.WaitUntilDone(Timing.RunCoroutine(_CoroutLoad(1000)));

        BowlMid.GetComponentInChildren<Animator>().speed = 1;
        BowlLeft.GetComponentInChildren<Animator>().speed = 1;
        BowlRight.GetComponentInChildren<Animator>().speed = 1;
        m_PanelAnimator.speed = 1;
        Active = false;
    }

    [ContextMenu("Apply Order in Layer")]
    public void ApplySpriteLayer() {
        SpriteRenderer[] renderers = GetComponentsInChildren<SpriteRenderer>();

        foreach (SpriteRenderer rend in renderers)
            rend.sortingOrder = OrderInLayer;
    }

}
