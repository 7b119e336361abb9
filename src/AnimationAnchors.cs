/*
 * Exposes hooks for animation events that play particles, sounds and shadow clips, drive the
 * character's broom and body animators, and return pooled objects. Start picks the
 * CharacterAnimation to drive: the grid player in a level, or the level-select character
 * otherwise. Three events tell listeners about releases, snores and falling asleep; the snore and
 * asleep events are static and shared by every instance. AriWait and CrackWait use static fields
 * so that two animators can wait for each other.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using MEC;

public class AnimationAnchors : MonoBehaviour
{
    /// <summary>
    /// Used by the broom, dust, glass, wake, stuck, pooling and layer hooks.
    /// </summary>
    private CharacterAnimation m_CharAnimation;

    /// <summary>
    /// Set by a BroomIdle request and cleared by any other broom state, so repeated idle requests
    /// crossfade only once.
    /// </summary>
    private bool BroomAlreadyIdle;

    /// <summary>
    /// Indexed directly by the particle hooks, so an index must fall within the array.
    /// </summary>
    public ParticleSystem[] Particles;

    public Animation ShadowAnim;


    /// <summary>
    /// Raised only once; the handlers are cleared after being raised.
    /// </summary>
    public event Action OneTimeEvt_NewRelease
    {
        // Builds the combined delegate from a snapshot and swaps it in only if the field still
        // holds that snapshot, retrying otherwise, so concurrent adds are not lost.
        add
        {
            Action tmp = this.newReleaseHandlers;
            Action current;

            do
            {
                current = tmp;
                tmp = System.Threading.Interlocked.CompareExchange(ref this.newReleaseHandlers, current + value, current);
            }
            while (tmp != current);
        }
        remove
        {
            Action tmp = this.newReleaseHandlers;
            Action current;

            do
            {
                current = tmp;
                tmp = System.Threading.Interlocked.CompareExchange(ref this.newReleaseHandlers, current - value, current);
            }
            while (tmp != current);
        }
    }

    /// <summary>
    /// Static, so one handler list serves every instance; add and remove use the same
    /// compare-and-swap retry as the release event.
    /// </summary>
    public static event Action Evt_Snore
    {
        add
        {
            Action tmp = snoreHandlers;
            Action current;

            do
            {
                current = tmp;
                tmp = System.Threading.Interlocked.CompareExchange(ref snoreHandlers, current + value, current);
            }
            while (tmp != current);
        }
        remove
        {
            Action tmp = snoreHandlers;
            Action current;

            do
            {
                current = tmp;
                tmp = System.Threading.Interlocked.CompareExchange(ref snoreHandlers, current - value, current);
            }
            while (tmp != current);
        }
    }

    /// <summary>
    /// Same static pattern as Evt_Snore; it is raised by Ari_FellAsleep.
    /// </summary>
    public static event Action Evt_FellAsleep
    {
        add
        {
            Action tmp = fellAsleepHandlers;
            Action current;

            do
            {
                current = tmp;
                tmp = System.Threading.Interlocked.CompareExchange(ref fellAsleepHandlers, current + value, current);
            }
            while (tmp != current);
        }
        remove
        {
            Action tmp = fellAsleepHandlers;
            Action current;

            do
            {
                current = tmp;
                tmp = System.Threading.Interlocked.CompareExchange(ref fellAsleepHandlers, current - value, current);
            }
            while (tmp != current);
        }
    }


    /// <summary>
    /// Must run before the hooks that use m_CharAnimation; on the level-select path the scene must
    /// be a SceneLevelSelect.
    /// </summary>
    public void Start()
    {
        // Check if it is the normal game.
        if (Grid.instance != null)
        {
            this.m_CharAnimation = Grid.PlayerObject.GetComponent<CharacterAnimation>();
        }
        else // It is the level select animation.
        {
            this.m_CharAnimation = (MonoBehaviourSingleton<GameScene>.Instance as SceneLevelSelect).AriAnim;
        }
    }

    public void PlayParticle(int index)
    {
        this.Particles[index].Play();
    }

    public void PlayParticleUnparent(int index)
    {
        // Detached first, so the effect keeps its world position and is no longer moved or
        // disabled with this object.
        this.Particles[index].transform.SetParent(null);
        this.Particles[index].Play();
    }

    public void StopParticle(int index)
    {
        this.Particles[index].Stop();
    }

    /// <summary>
    /// Activates the particle object.
    /// </summary>
    /// <param name="index">The particle object index.</param>
    public void ActivateParticleObject(int index)
    {
        this.Particles[index].gameObject.SetActive(true);
    }

    public void PlayShadowAnim(string name)
    {
        // Play() with no name plays the component's clip, so the named clip is assigned first.
        this.ShadowAnim.clip = this.ShadowAnim.GetClip(name);
        this.ShadowAnim.Play();
    }

    public void StopShadowAnim(string name)
    {
        this.ShadowAnim.Stop(name);
    }

    public void PlaySound(string sfxId)
    {
        SoundEffectsPlayer.Instance.Play(sfxId, false, false, 0.9f, 1.1f);
    }

    public void PlayDelayedTeleportEndSound()
    {
        // Plays the teleport sound 0.1 s after this hook fires, through a MEC delayed call.
        const float VIBRATION_DURATION = 0.1f;
        Action playSoundMethod = () => SoundEffectsPlayer.Instance.Play("sfx-gameplay-ari-teleport-2", false, false, 0.9f, 1.1f);
        Timing.CallDelayed(VIBRATION_DURATION, playSoundMethod);
    }

    public void ShakeGrid()
    {
        // Expects the active scene to be a SceneLevel and starts its grid camera shake.
        SceneLevel levelRef = MonoBehaviourSingleton<GameScene>.Instance as SceneLevel;
        levelRef.GridCameraShake.StartShake();
    }

    public void ShakeTeleport()
    {
        SceneLevel levelRef = MonoBehaviourSingleton<GameScene>.Instance as SceneLevel;
        levelRef.GridCameraShake.StartTeleportShake();
    }

    public void SetSpeed(float val)
    {
        // A value of 0 freezes this object's Animator and 1 restores normal speed.
        GetComponent<Animator>().speed = val;
    }

    public void DisableThis()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Example: "BroomIdle" twice in a row crossfades once over 0.1 s; any other state in between
    /// clears the flag, so the next idle crossfades again.
    /// </summary>
    public void Char_SetBroomTrigger(string state)
    {
        if (state == "BroomIdle")
        {
            if (!this.BroomAlreadyIdle)
            {
                this.BroomAlreadyIdle = true;

                if (this.m_CharAnimation)
                {
                    this.m_CharAnimation.BroomAnimator.CrossFadeInFixedTime("BroomIdle", 0.1f, 0, 0f);
                }
            }
        }
        else
        {
            this.BroomAlreadyIdle = false;
            this.m_CharAnimation.BroomAnimator.SetTrigger(state);
        }
    }

    /// <summary>
    /// Holds the four special sound numbers; the first round plays 1, 2, 3, 4 in order and each
    /// later round plays them reordered.
    /// </summary>
    static List<int> SpecialAriSoundIndexList = new List<int>() { 1, 2, 3, 4 };
    private static void TryRefreshSpecialAriSoundIndexList()
    {
        if (SpecialAriSoundIndexList.IsEmpty())
        {
            SpecialAriSoundIndexList = new List<int>()
                {
                    1, 2, 3, 4
                };

            // The comparator returns -1, 0 or 1 at random, which reorders the refilled list.
            SpecialAriSoundIndexList.Sort(
                (int a, int b) =>
                    {
                        return UnityEngine.Random.Range(-1, 2);
                    }
                );
        }
    }

    public void OnPlaySpecialAriSound()
    {
        // Plays "sfx-ari-tile-especial-" plus the front number, e.g. "…-1", then removes it and
        // refills once all four are used, so no number repeats within a round.
        SoundEffectsPlayer.Instance.Play("sfx-ari-tile-especial-" + SpecialAriSoundIndexList[0], false, false, 0.9f, 1.1f);
        SpecialAriSoundIndexList.RemoveAt(0);
        TryRefreshSpecialAriSoundIndexList();
    }

    public void OnPlayEndingTeleportAriSound()
    {
        SoundEffectsPlayer.Instance.Play("sfx-ari-teleport-woohoo", false, false, 0.9f, 1.1f);
    }

    public void OnBecameAlertBeforeClawCloses()
    {
        SoundEffectsPlayer.Instance.Play("sfx-ari-garra-fechou", false, false, 0.9f, 1.1f);
    }

    public void OnIngameClawOpened()
    {
    }

    public void Char_PlayGlassParticle()
    {
        this.m_CharAnimation.GlassParticle.Play();
    }

    public void ToggleDust(bool state)
    {
        if (state)
        {
            this.m_CharAnimation.DustParticle.Play();
        }
        else
        {
            this.m_CharAnimation.DustParticle.Stop();
        }
    }

    public void WakeAri()
    {
        // Clears the sleep flag, fires the wake trigger and resets AwakeElapsed to 0.
        this.m_CharAnimation.Sleeping = false;
        this.m_CharAnimation.BodyAnimator.SetTrigger("WakeUpAnim");
        this.m_CharAnimation.AwakeElapsed = 0.0f;
    }

    public void AriGetStuck()
    {
        this.m_CharAnimation.BodyAnimator.SetTrigger("GetStuck");
    }

    public void AriReleaseStuck()
    {
        this.m_CharAnimation.BodyAnimator.SetTrigger("ReleaseStuck");
        if(newReleaseHandlers != null)
        {
            // Cleared before invoking, which makes this a one-shot event that a handler may join
            // again for the next release.
            Action handlers = newReleaseHandlers;
            newReleaseHandlers = null;
            handlers();
        }
    }

    public void Ari_ReturnToPool()
    {
        Player p = this.m_CharAnimation.GetComponent<Player>();
        // The death marker is spawned before the player returns to the pool.
        p.SpawnDeathMarker();
        p.ReturnToPool();
    }

    /// <summary>
    /// NOTE: On animation event this resets the sprite layer to 0.
    /// </summary>
    /// <param name="i"></param>
    public void Ari_SetLayer(int i)
    {
        Player p = this.m_CharAnimation.GetComponent<Player>();
        p.SetSpriteLayer(0);
    }

    public void Ari_Snore()
    {
        // The handlers are static, so every instance's snore hook notifies the same listeners.
        if (snoreHandlers != null)
        {
            snoreHandlers();
        }
    }

    public void Ari_FellAsleep()
    {
        if (fellAsleepHandlers != null)
        {
            fellAsleepHandlers();
        }
    }

    private void Cell_Crack()
    {
        // Plays the first child particle of the sibling BlockParticle, then returns the parent
        // BlockCrack to its pool.
        transform.parent.Find("BlockParticle").GetChild(0).GetComponent<ParticleSystem>().Play();
        GetComponentInParent<BlockCrack>().ReturnToPool();
    }

    /// <summary>
    /// Meets CrackWait through static fields: whichever of the two calls comes first pauses its own
    /// Animator and marks itself waiting, and the second resumes the stored one and carries on.
    /// E.g. AriWait first sets ari.speed to 0, then CrackWait sets it back to 1.
    /// </summary>
    public void AriWait()
    {
        if (crackWaiting)
        {
            crack.speed = 1f;
            crackWaiting = false;
        }
        else
        {
            ari = GetComponent<Animator>();
            ari.speed = 0f;
            ariWaiting = true;
        }
    }

    /// <summary>
    /// Mirror of AriWait; both flags are static, so only one ari–crack pair can wait at a time.
    /// </summary>
    public void CrackWait()
    {
        if (ariWaiting)
        {
            ari.speed = 1f;
            ariWaiting = false;
        }
        else
        {
            crack = GetComponent<Animator>();
            crack.speed = 0f;
            crackWaiting = true;
        }
    }

    public void Flag_GetBackToPool()
    {
        GetComponentInParent<Flag>().ReturnToPool();
    }

    /// <summary>
    /// True while the stored ari Animator is paused by AriWait.
    /// </summary>
    private static bool ariWaiting;

    /// <summary>
    /// True while the stored crack Animator is paused by CrackWait.
    /// </summary>
    private static bool crackWaiting;

    private static Animator crack;

    private static Animator ari;

    /// <summary>
    /// Handler list behind OneTimeEvt_NewRelease; it belongs to each instance, unlike the static
    /// snore and asleep lists.
    /// </summary>
    private System.Action newReleaseHandlers;
    private static Action snoreHandlers;
    private static Action fellAsleepHandlers;
}
