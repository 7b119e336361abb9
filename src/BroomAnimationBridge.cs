/*
 * Broom animation hooks: both sweep events pass the same two sweep sound ids to PlayRandomAudio,
 * and the end event crossfades the broom back to BroomIdle over 0.1 s.
 */
using UnityEngine;

public class BroomAnimationBridge : MonoBehaviour
{
    private Animator mBroomAnimator;

    void Awake()
    {
        mBroomAnimator = GetComponent<Animator>();
    }

    public void OnVarrida1()
    {
        SoundEffectsPlayer.Instance.PlayRandomAudio(
            new string[] { "sfx-gameplay-ari-varrendo-1", "sfx-gameplay-ari-varrendo-2" }, false, true, 1.15f, 1.3f);
    }

    public void OnVarrida2()
    {
        SoundEffectsPlayer.Instance.PlayRandomAudio(
            new string[] { "sfx-gameplay-ari-varrendo-1", "sfx-gameplay-ari-varrendo-2" }, false, true, 1.15f, 1.3f);
    }

    public void OnVarridasEnded()
    {
        this.mBroomAnimator.CrossFadeInFixedTime("BroomIdle", 0.1f, 0, 0f);
    }
}
