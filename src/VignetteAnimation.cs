using System;
using UnityEngine;
using MEC;

public class VignetteAnimation : MonoBehaviour {

    public Animator MyAnimator;
    
    event Action Evt;
    public void StopAnimation() {
        MyAnimator.speed = 0;
    }

    public void SetEvent(Action action) {
        Evt = action;
    }

    /// <summary>
    /// Runs the stored action once and clears it; later calls do nothing until SetEvent is called
    /// again.
    /// </summary>
    public void CallEvent() {
        if (Evt != null) {
            // Cleared before it runs, so an event that the action sets stays for the next call.
            Action evt = Evt;
            Evt = null;
            evt();
        }
    }
    public void PlaySfx(string sfxId) { 
		SoundEffectsPlayer.Instance.Play(sfxId, false, false, 0.9f, 1.1f);
    }
}
