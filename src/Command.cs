using UnityEngine;
using System.Collections;
using System;
using MEC;
using System.Collections.Generic;
using peldador.Utils;
using peldador.Utils.Animations;


/// <summary>
/// Each command does its work in Execute; the shared helpers below let subclasses slide or rescale
/// objects.
/// </summary>
public abstract class Command : UnityEngine.Object {
    public abstract void Execute();


    public void MoveObject(GameObject obj, Vector3 start, Vector3 finish, float duration, Action animationEndedEvent = null)
	{
		// Note that startValue is the first received parameter,
		// because startValue is also the first (and unique) value 
		// whose parameter is going to be animated
		GameobjectPositionAnimation anim = new GameobjectPositionAnimation(
			new float[] {0f, duration},
			new ValueType[] {start, finish},
			start,
			false);
		
		// Event will be triggered when the animation ends
        EventHandler<AbstractCodeAnimation.AnimationEndedEventArgs> evt = (sender, e) => {
            if (animationEndedEvent != null)
                animationEndedEvent();
        };

        // The handler is never detached, so it fires once per animation and only calls the
        // callback when one was given.
        anim.AnimationEnded += evt;

        CodeAnimationManager.Instance.ActivateAnimation(anim, new object[] { obj }, false, 1f);
	}

    public IEnumerator<float> _ChangeScale(Transform t, Vector3 finalScale)
    {
        var originalScale = t.localScale;
        float elapsedTime = 0;
        float duration = 0.25f;
        while (elapsedTime < duration)
        {
            // At a delta of 0.1s, the scale reaches 40% of the way after four frames.
            t.localScale = Vector3.Lerp(originalScale, finalScale, elapsedTime / duration);
            elapsedTime += Time.deltaTime;
            yield return Timing.WaitForOneFrame;
        }
        // The loop stops before reaching exactly 1, so the final scale is set explicitly.
        t.localScale = finalScale;
    }


}
