/*
 * Shows the end-of-level panel in three variants, Next, Retry and Special, where Next and Special
 * count as a win. Show picks the text and button group and slides the panel in. When the slide
 * ends, coroutines pop the buttons in and, on a win, fly one star per remaining life from the
 * level's star bar into the panel's empty slots. A separate half-second delayed call plays the
 * result sound and character trigger, and the won event reports the life count.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System;
using System.Collections;
using MEC;


public class EndLevelMenu : MonoBehaviourSingleton<EndLevelMenu>
{

	public event System.Action<int> Evt_EndLevelMenuWon;
	
	public RectTransform Content;
	public Animator Ari;
	public RectTransform BtShare;
	public GameObject NextBtsGroup;
	public GameObject RetryBtsGroup;
	public GameObject SpecialBtsGroup;
	public UnityEngine.UI.Text Txt;

	public RectTransform[] VoidStars;
	public GameObject UIStarPrefab;
	public Vector2 StarNativeSize;

	public bool Active;
	public bool AnimDone = false;

	[Header("tvOS Selector")]
	RectTransform[] Row1;
	public RectTransform m_Selected;
	public int row_i;
	public int button_i;
	RectTransform[][] m_Rows;
	public bool Block;
	public bool AllowControl;

	
	void Start()
	{
		Content.gameObject.SetActive(false);
	}
	
	public enum EndLevelTypes{Next, Retry, Special}
	public void Show (EndLevelTypes type)
	{
		Active = true;
		Content.gameObject.SetActive(true);
		Ari.gameObject.SetActive(true);
		BtShare.localScale = Vector3.zero;
		UnityEngine.UI.Button[] bts = null;
        bool won = type == EndLevelTypes.Next || type == EndLevelTypes.Special;
		switch (type)
		{
		case EndLevelTypes.Next:
			Txt.text = GameTexts.LevelEnd.CLEAR;
			NextBtsGroup.SetActive(true);
			RetryBtsGroup.SetActive(false);
			SpecialBtsGroup.SetActive(false);
            bts = NextBtsGroup.GetComponentsInChildren<UnityEngine.UI.Button>();
			break;
		case EndLevelTypes.Retry:
			Txt.text = GameTexts.LevelEnd.FAIL;
			NextBtsGroup.SetActive(false);
			RetryBtsGroup.SetActive(true);
			SpecialBtsGroup.SetActive(false);
            bts = RetryBtsGroup.GetComponentsInChildren<UnityEngine.UI.Button>();
			break;
		case EndLevelTypes.Special:
			Txt.text = GameTexts.LevelEnd.CLEAR;
			NextBtsGroup.SetActive(false);
			RetryBtsGroup.SetActive(false);
			SpecialBtsGroup.SetActive(true);
            bts = SpecialBtsGroup.GetComponentsInChildren<UnityEngine.UI.Button>();
			break;
		}
		SoundEffectsPlayer.Instance.Play("sfx-endscreen-in");
		// AnimDone is set, and the button and star coroutines start, when the 0.75 second slide
		// completes, so they begin after the panel arrives.
		LeanTween.move(gameObject, Vector3.zero, 0.75f).setEaseOutBack().setOnComplete(() => 
              {
                  AnimDone = true;
                  Timing.RunCoroutine(_AnimButtons(bts, won));
                  if (won) Timing.RunCoroutine(_AnimStars());
              });
		LeanTween.delayedCall(gameObject, 0.5f, () =>
		                      {
									switch (type)
									{
									case EndLevelTypes.Next:

										// The life count picks the sound and trigger: 1 or 2 play
										// their star sound with Good, 3 plays Excellent, and any
										// other count plays neither.
										switch (Grid.instance.GetLives())
										{
										case 1:
											SoundEffectsPlayer.Instance.Play("sfx-endscreen-bg-1star");
											Ari.SetTrigger("Good");
											break;
										case 2:
											SoundEffectsPlayer.Instance.Play("sfx-endscreen-bg-2star");
											Ari.SetTrigger("Good");
											break;
										case 3:
											SoundEffectsPlayer.Instance.Play("sfx-endscreen-bg-3star");
											Ari.SetTrigger("Excellent");
											break;
										}

										
										break;
									case EndLevelTypes.Retry:
			                          Ari.SetTrigger("Failed");
			                          break;
									case EndLevelTypes.Special:
										// Special reuses the Next branch, so it gets the same
										// life-based sound and trigger.
										goto case EndLevelTypes.Next;
			                          
									}
		                      });


        // Raised only on a win, with the remaining lives, for example 2 after clearing with two
        // lives. Retry raises nothing.
        if (Evt_EndLevelMenuWon != null) 
        {
            if (won)
            {
                Evt_EndLevelMenuWon(Grid.instance.GetLives());
            }
        }

	}
	
	private IEnumerator<float> _AnimButtons (UnityEngine.UI.Button[] bts, bool showShare)
	{

        // Buttons scale to one at 0.1 second intervals, with no wait after the last, so three
        // buttons all start within 0.2 seconds.
        for (int i = 0; i < bts.Length; i++)
        {
            LeanTween.scale(bts[i].GetComponent<RectTransform>(), Vector3.one, 0.4f).setEaseSpring();
            if (i < bts.Length - 1)
				yield return Timing.WaitForSeconds(0.1f);
        }
	}
	
	private IEnumerator<float> _AnimStars ()
	{
        
		int lives = Grid.instance.GetLives();
		// Reset so that each run's sounds are numbered from 1. With 3 lives the start sounds are
		// star1, star2 and star3, and the stop sounds count up in arrival order.
		starStartI = starStopI = 0;
        for (int i = 0; i < lives; i++)
        {
            // Each flying star starts on its bar star, which is then hidden. VoidStars needs at
            // least as many entries as there are lives.
            var star = Instantiate(UIStarPrefab, transform).GetComponent<RectTransform>();
            star.position = MonoBehaviourSingleton<LevelStars>.Instance.Stars[i].position;
            MonoBehaviourSingleton<LevelStars>.Instance.Stars[i].gameObject.SetActive(false);
            star.GetChild(0).gameObject.SetActive(true);
            PlayStarSound(true);
            Timing.RunCoroutine(_SlerpStar(star.gameObject, VoidStars[i].transform.position, 0.85f));
            LeanTween.size(star, StarNativeSize, 0.85f).setEaseOutBack();
			yield return Timing.WaitForSeconds(0.25f);
        }
		MonoBehaviourSingleton<UpperBar>.Instance.HideStars();
	}

	private int starStartI, starStopI;
	private void PlayStarSound(bool start)
    {
		if (start)
		{
			SoundEffectsPlayer.Instance.Play("sfx-endscreen-star" + ++starStartI + "-start");
		}
		else
		{
			SoundEffectsPlayer.Instance.Play("sfx-endscreen-star" + ++starStopI + "-stop");
		}
    }

    private IEnumerator<float> _SlerpStar(GameObject starObj, Vector3 target, float duration)
    {
        var starPos = starObj.transform.position;

        float elapsed = 0.0f;
        float acceleration = 0.025f;
        float velocity = 1.0f;

        // Integer Random.Range excludes the upper bound, so this is a coin flip that bends the arc
        // two units left or right of the midpoint.
        var centerOffset = UnityEngine.Random.Range(0, 2) != 0 ? Vector3.left * 2.0f : Vector3.right * 2.0f; 
        var center = ((starPos + target) * 0.5f) + centerOffset;
        var riseRelCenter = starPos - center;
        var setRelCenter = target - center;

        while (elapsed < duration)
        {
            // Slerp runs on positions relative to center and then adds center back, so the star
            // traces an arc around that point instead of a straight line.
            starObj.transform.position = Vector3.Slerp(riseRelCenter, setRelCenter, elapsed / duration) + center;
            // Elapsed advances by deltaTime times a velocity that grows by 0.025 each frame. After
            // 40 frames the star moves at twice real time, so it lands in under 0.85 real seconds.
            elapsed = Mathf.Min(elapsed + Time.deltaTime * velocity, duration);
            velocity += acceleration;
            yield return Timing.WaitForOneFrame;
        }
        // The loop exits before drawing t equals 1, so this snap closes the last gap before the
        // stop sound, camera shake and end effect.
        starObj.transform.position = target;
        PlayStarSound(false);
        (MonoBehaviourSingleton<GameScene>.Instance as SceneLevel).UICameraShake.StartShake();
        var star = starObj.GetComponent<EndLevelStar>();
        star.Trail.Stop(true, ParticleSystemStopBehavior.StopEmitting);
        star.End.Play(true);
    }
}
