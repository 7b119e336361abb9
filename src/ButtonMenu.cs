/*
 * Runs a UI button whose action is chosen by the first word of its GameObject name when Start
 * runs. That action can toggle pause, toggle music or sound, advance to the next level, retry,
 * exit, or open a menu, and it is stored in m_Method. The pointer handlers grow and glow the
 * button while it is pressed. On release they invoke m_Method only if the pointer is still over
 * the button. The static CanClick flag is shared by every instance, so an action that starts a
 * scene change blocks clicks on all buttons at once.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ButtonMenu : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
{
	
	public Image Icon;
	public RectTransform Glow;
	public float Scaling = 1.2f;
	
	/// <summary>
	/// Set in Start from the name's first word. It stays null for an unmatched name, and then a
	/// click only animates.
	/// </summary>
	private System.Action m_Method;
	private bool m_Block;
	/// <summary>
	/// m_IsOn tracks whether the pointer is over the button, and m_IsClicking whether a press began
	/// here. Together they let a press dragged off and back on resume, while a release away from
	/// the button does nothing.
	/// </summary>
	private bool m_IsOn;
	private bool m_IsClicking;
	/// <summary>
	/// Shared by all buttons. Next, Retry and ExitButton clear it, so a second click cannot queue
	/// another scene change during the 0.15 second delay.
	/// </summary>
	public static bool CanClick;
	/// <summary>
	/// Static, so the search only runs until some instance finds a camera with that exact name.
	/// </summary>
	private static Camera m_UICam;
	private Vector3 originScale;

	void Start()
	{
		// Captured before any tween, so pressing scales relative to the authored size: with
		// Scaling 1.2, a scale of 1 grows to 1.2 and returns to 1.
		originScale = transform.localScale;
		if(m_UICam == null)
		{
			foreach(var cam in Camera.allCameras)
			{
				if(cam.name.Equals("UI Camera"))
				{
					m_UICam = cam;
					break;
				}
			}
		}
		var words = transform.name.Split();
		// The cast gives null when the current scene is not a SceneLevel. Only the Next and Retry
		// actions use it.
		var sceneLevel = MonoBehaviourSingleton<GameScene>.Instance as SceneLevel;
		switch(words[0])
		{
		case "Pause":
			m_Method = delegate
			{
				MenuPause.Instance.Toggle();
			};
			break;
		case "Play":
			m_Method = delegate
			{
				MenuPause.Instance.Toggle();
			};
			break;
		case "Music":
			// The stored flag defaults to 1, so music counts as on until 0 is saved. Color.white
			// times 0.5 also halves alpha, which dims the icon.
			if(PlayerPrefsWrapper.GetInt(PlayerPrefsKeys.IS_MUSIC_ENABLED, 1) == 0)
			{
				Icon.color = Color.white * 0.5f;
			}
			m_Method = delegate
			{
				if(PlayerPrefsWrapper.GetInt(PlayerPrefsKeys.IS_MUSIC_ENABLED, 1) == 0)
				{
					Icon.color = Color.white;
					MusicPlayer.Instance.PlayMusic("BGM-gameplay", true);
					PlayerPrefsWrapper.SetInt(PlayerPrefsKeys.IS_MUSIC_ENABLED, 1);
				}else{
					Icon.color = Color.white * 0.5f;
					MusicPlayer.Instance.Stop();
					PlayerPrefsWrapper.SetInt(PlayerPrefsKeys.IS_MUSIC_ENABLED, 0);
				}
				SoundEffectsPlayer.Instance.Play("sfx-botao-generico");
			};
			break;
		case "Audio":
		case "Sound":
			if(!SoundEffectsPlayer.Instance.Enabled)
			{
				Icon.color = Color.white * 0.5f;
			}
			m_Method = delegate
			{
				if(SoundEffectsPlayer.Instance.Enabled)
				{
					SoundEffectsPlayer.Instance.Mute();
					Icon.color = Color.white * 0.5f;
					PlayerPrefsWrapper.SetInt(PlayerPrefsKeys.IS_SOUND_ENABLED, 0);
				}
				else
				{
					SoundEffectsPlayer.Instance.Unmute();
					Icon.color = Color.white;
					PlayerPrefsWrapper.SetInt(PlayerPrefsKeys.IS_SOUND_ENABLED, 1);
				}
				SoundEffectsPlayer.Instance.Play("sfx-botao-generico");
			};
			break;
		case "Exit":
			m_Method = ExitButton;
			break;
		case "Next":
			m_Method = delegate 
			{
				var changeScene = new System.Action (delegate(){
					// On an island's last level, the next island decides the route. If it is
					// present, not special, and unlocked by this very win (locked before, unlocked
					// after), the player goes to the title with AnimateNextIsland set. If it is
					// present and not special but was already unlocked, the game advances. If it
					// is absent or special, the player returns to the title.
					if (GameManager.Instance.IsLastLevelOfCurrentIsland()) {
						if (GameManager.Instance.BufferedNextIsland != null && !GameManager.Instance.BufferedNextIsland.IsSpecial) {
							if (!GameManager.Instance.NextIslandUnlockState_BEFORE_LastLevelWin
								&& GameManager.Instance.NextIslandUnlockState_AFTER_LastLevelWin) {
								GameManager.Instance.AnimateNextIsland = true;
								sceneLevel.Exit(GameScene.GameScenes.Title);
							}
							else {
								GameManager.Instance.GoToNextLevel();
								if (GameManager.Instance.GetCurrentLevel().IsTutorial){
									sceneLevel.Exit(GameScene.GameScenes.Tutorial);
								}else{
									sceneLevel.Exit(GameScene.GameScenes.Game);
								}
							}
						} else {
							sceneLevel.Exit(GameScene.GameScenes.Title);
						}

					}else{
						GameManager.Instance.GoToNextLevel();
						if (GameManager.Instance.GetCurrentLevel().IsTutorial){
							sceneLevel.Exit(GameScene.GameScenes.Tutorial);
						}else{
							sceneLevel.Exit(GameScene.GameScenes.Game);
						}
					}
				});
				SoundEffectsPlayer.Instance.Play("sfx-botao-generico");
				// The scene change runs 0.15 seconds later. CanClick is cleared at once, so every
				// button stays locked until then.
				GameManager.Instance.CallDelayed(changeScene, 0.15f);
				CanClick = false;
			};
			break;
		case "Retry":
			m_Method = delegate 
			{
				SoundEffectsPlayer.Instance.Play("sfx-botao-generico");
				GameManager.Instance.CallDelayed(sceneLevel.Retry, 0.15f);
				CanClick = false;
			};
			break;
		case "Language":
			m_Method = delegate
			{
				if ((MonoBehaviourSingleton<GameScene>.Instance as SceneLevelSelect).CanPress)
				{
					if (LanguageMenu.Instance.Active)
					{
						LanguageMenu.Instance.Hide();
					}
					else
					{
						LanguageMenu.Instance.Show();
					}
				}
			};
			break;
		case "Tutorial":
			m_Method = delegate
			{
                BoxedTutorial.Instance.Show();
			};
			break;
        case "Achievement":
            m_Method = delegate
            {
				SoundEffectsPlayer.Instance.Play("sfx-botao-generico");
                AchievementInterface.ShowAchievementsDialog();
            };
            break;
		}
	}

	public void CallMethod()
	{
		// Applies the same m_Block and CanClick gates as OnPointerUp, but skips the m_IsOn check.
		if (m_Block || !CanClick)
			return;
		if (m_Method != null)
			m_Method();
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		if (!CanClick)
			return;
		m_IsClicking = true;
		m_IsOn = true;
		if(Glow)
		{
			LeanTween.cancel(Glow);
			LeanTween.color(Glow, Color.white, 0.1f).setEaseOutExpo();
		}
		LeanTween.cancel(gameObject);
		LeanTween.scale(gameObject, originScale * Scaling, 0.1f).setEaseOutExpo();
	}

	public void OnPointerUp(PointerEventData eventData)
	{
        // Cleared before the early return, so a rejected release still ends the press and stops
        // Enter and Exit from animating.
        m_IsClicking = false;
		// !m_IsOn rejects a release after the pointer has left the button, so dragging off cancels
		// the click.
		if (m_Block || !m_IsOn || !CanClick)
			return;
		if(Glow)
		{
			LeanTween.cancel(Glow);
			LeanTween.color(Glow, new Color(1, 1, 1, 0), 0.1f).setEaseInQuad();
		}
		LeanTween.cancel(gameObject);
		LeanTween.scale(gameObject, originScale, 0.1f).setEaseInQuad();
		if (m_Method != null)
			m_Method();
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		m_IsOn = true;
		if(m_IsClicking)
		{
			if(Glow)
			{
				LeanTween.cancel(Glow);
				LeanTween.color(Glow, Color.white, 0.1f).setEaseOutExpo();
			}
			LeanTween.cancel(gameObject);
			LeanTween.scale(gameObject, originScale * Scaling, 0.1f).setEaseOutExpo();
		}
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		m_IsOn = false;
		if(m_IsClicking)
		{
			if(Glow)
			{
				LeanTween.cancel(Glow);
				LeanTween.color(Glow, new Color(1, 1, 1, 0), 0.1f).setEaseInQuad();
			}
			LeanTween.cancel(gameObject);
			LeanTween.scale(gameObject, originScale, 0.1f).setEaseInQuad();
		}
	}

	public void SetGlow(bool active)
	{
        if (!Glow)
        {
            return;
        }
        if (active)
		{
			LeanTween.color(Glow, Color.white, 0.1f).setEaseOutExpo();
		}else{
			LeanTween.color(Glow, new Color(1, 1, 1, 0), 0.1f).setEaseInQuad();
		}
	}

	public void ReturnToSelector()
	{
		GameManager.Instance.LoadAsync(1);
	}

	public void DisableAnim()
	{
		var anim = GetComponent<Animator>();
		if(anim)
		{
			anim.enabled = false;
		}
	}

	public void EnableAnim()
	{
		var anim = GetComponent<Animator>();
		if(anim)
		{
			anim.enabled = true;
		}
	}

	/// <summary>
	/// Checks CanClick itself, so a direct call is gated too. Winning an island's last level sets
	/// AnimateNextIsland before the delayed return to the title.
	/// </summary>
	public static void ExitButton()
	{
		if (!CanClick)
			return;
		SoundEffectsPlayer.Instance.Play("sfx-botao-generico");
		var changeScene = new System.Action (delegate {
			if (GameManager.Instance.WonLastLevel && GameManager.Instance.IsLastLevelOfCurrentIsland())
			{
				GameManager.Instance.AnimateNextIsland = true;
			}
			MonoBehaviourSingleton<GameScene>.Instance.Exit(GameScene.GameScenes.Title); 
		});
		GameManager.Instance.CallDelayed(changeScene, 0.15f);
		CanClick = false;
	}
}
