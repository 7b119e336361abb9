/*
 * Animates an island's small screen. Awake collects the move types used across the island's levels
 * and sets the name label. Start then runs a loop that shows static for a random time, then shows
 * the icon of one collected type. The loop repeats while Active and is cancelled together with the
 * game object.
 */
using System.Collections.Generic;
using MEC;
using UnityEngine;
using UnityEngine.UI;

public class ScreenAnimator : UnityEngine.MonoBehaviour
{
    public UnityEngine.UI.Image ScreenImage;
    public Sweeper.Types[] Elements;
    public bool Active;

    void Awake() {
        RetrieveElements();
        UpdateNameScreen();
    }

    void Start() {
        ActivateScreen();
    }

    #region ScreenName

    [Header("ScreenName")]
    public Image Bg;
    public Text TxtName;

    /// <summary>
    /// Each type is added once, in the order first met; for example, level 1 with Swap and level 2
    /// with MoveBoard give [Swap, MoveBoard].
    /// </summary>
    void RetrieveElements() {
        var typesList = new List<Sweeper.Types>();
        var islandId = GetComponent<IslandObject>().GetIslandId();
        var island = GameManager.Instance.GetIslandById(islandId).Island;

        foreach (var item in island.Levels) {
            if (item.MoveBoard > 0 && !typesList.Contains(Sweeper.Types.MoveBoard)) typesList.Add(Sweeper.Types.MoveBoard);

            if (item.MoveLine > 0 && !typesList.Contains(Sweeper.Types.MoveLine)) typesList.Add(Sweeper.Types.MoveLine);

            if (item.Swap > 0 && !typesList.Contains(Sweeper.Types.Swap)) typesList.Add(Sweeper.Types.Swap);

            if (item.Throw > 0 && !typesList.Contains(Sweeper.Types.Throw)) typesList.Add(Sweeper.Types.Throw);
        }

        Elements = typesList.ToArray();
    }

    void UpdateNameScreen() {
        var islandObj = GetComponent<IslandObject>();
        Bg.color = islandObj.BtNotSelected;
        TxtName.text = islandObj.GetIslandId();
    }

    #endregion

    #region Animation

    [Header("Static Attr.")]
    public Sprite[] AllSprites;
    public Sprite[] StaticSprites;

    public float MinTime;
    public float MaxTime;

    [Range(0, 99)]
    public int ChanceOfSwapping;

    /// <summary>
    /// Number of frames each static sprite is held; it must not be zero, since it divides the frame
    /// count.
    /// </summary>
    public int FrameDuration = 1;

    public void ActivateScreen() {
        Active = true;
        Timing.RunCoroutine(_Animate().CancelWith(gameObject));
    }

    IEnumerator<float> _Animate() {
        int n = 0;

        // With no collected types, only the static phase repeats.
        while (Active) {
            int static_n = 0;
            int frame_count = 0;

            float elapsed = 0;
            float duration = Random.Range(MinTime, MaxTime);
            while (elapsed < duration) {
                elapsed = Mathf.Min(duration, elapsed + Time.deltaTime);

                // Alternates 0 and 1 every FrameDuration frames; with 2 this gives 0, 0, 1, 1, 0,
                // so StaticSprites needs two entries.
                static_n = frame_count / FrameDuration % 2;
                ScreenImage.sprite = StaticSprites[static_n];
                ++frame_count;

                yield return Timing.WaitForOneFrame;
            }

            if (Elements.Length > 0) {
                // AllSprites is indexed by the type's enum value.
                ScreenImage.sprite = AllSprites[(int)Elements[n]];

                yield return Timing.WaitForSeconds(MaxTime);

                // Range(0, 100) yields 0 to 99, so a ChanceOfSwapping of 30 advances to the next
                // type 30% of the time; otherwise the same icon returns next cycle.
                if (Random.Range(0, 100) < ChanceOfSwapping) {
                    n = (n + 1) % Elements.Length;
                }
            }
        }

    }

    #endregion

}
