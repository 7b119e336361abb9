/*
 * Starts at three stars and, in a non-tutorial level, fades out and drops the last remaining star
 * half a second after each player death.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelStars : MonoBehaviourSingleton<LevelStars>
{
    public RectTransform[] Stars;

    private int m_StarCount;

    // Use this for initialization
    public void Start ()
    {
        m_StarCount = 3;

		if(Grid.instance.IsTutorialStatic == false)
        	Grid.instance.Evt_PlayerDied += () =>
        	{
                GameManager.Instance.CallDelayed(AnimLoseStar, 0.5f);
        	};
    }

    /// <summary>
    /// The count is decremented first, so the first death animates Stars[2] and the second
    /// Stars[1].
    /// </summary>
    private void AnimLoseStar()
    {   
        m_StarCount--;
        LeanTween.color(Stars[m_StarCount], new Color(1, 1, 1, 0), 0.5f).setEaseInExpo();
        LeanTween.move(Stars[m_StarCount], Stars[m_StarCount].anchoredPosition3D + (Vector3.down * 175), 0.7f).setEaseOutCubic();
    }
}
