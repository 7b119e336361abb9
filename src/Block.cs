using UnityEngine;

/// <summary>
/// blocks are the "tiles" that compose the game board
/// </summary>
public abstract class Block : MonoBehaviour
{
	/// <summary>
	/// reference to the block's parent cell
	/// </summary>
	[HideInInspector]
	public GridCell Cell;
	
	/// <summary>
	/// spriterenderer of this block's base (required)
	/// </summary>
	public SpriteRenderer Base;

	/// <summary>
	/// this object's main activation function, called when player is on this block
	/// </summary>
	public abstract void Activate();

	/// <summary>
	/// Shared by the animated Show and Hide fades.
	/// </summary>
	protected const float FadeDuration = 0.175f;

	/// <summary>
	/// Show the specified block, animating its fade-in process or not
	/// </summary>
	/// <param name="animate">If set to <c>true</c> do an animated block fade in.</param>
	public virtual void Show(bool animate)
	{
		// A pending hide fade is cancelled so its end cannot deactivate the base again. Activated
		// first so the fade-in is visible from its first frame.
		LeanTween.cancel(Base.gameObject);
		Base.gameObject.SetActive(true);

		if (animate) {
			LeanTween.color(Base.gameObject, Color.white, FadeDuration);
		} else {
			Base.color = Color.white;
		}
	}

	/// <summary>
	/// Hide the specified block, animating its fade-out process or not
	/// </summary>
	/// <param name="animate">If set to <c>true</c>animate.</param>
	public virtual void Hide(bool animate)
	{
		if (animate) {
			// The base is deactivated only once the fade finishes, so it stays visible while
			// fading.
			LeanTween.color(Base.gameObject, Sweeper.Colors.whiteClear, FadeDuration).setOnComplete(() => {
				Base.gameObject.SetActive(false);
			});
		} else {
			// Color is reset too, so a later animated Show starts fading in from clear.
			Base.color = Sweeper.Colors.whiteClear;
			Base.gameObject.SetActive(false);
		}
	}
}
