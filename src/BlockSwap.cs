/*
 * Special block that runs a SwapLineCmd built from its parent cell and MoveDirection through
 * CmdManager. When the command raises animationEndedEvent, radials and guides are refreshed before
 * the player's arrival on its new block is re-run, then the broom cross-fades to idle. LoadSprite
 * selects the arrow and effect sprites for the direction, mirroring the side sprites for Right.
 */
using UnityEngine;

/// <summary>
/// Block of special blocks, links to a swap command to swap a line and its parallel line
/// </summary>
public class BlockSwap : SpecialBlock
{
	public Sweeper.Directions MoveDirection;

	#region swap sprite references

	[Space]
	public Sprite SwapUp;
	public Sprite SwapDown;
	public Sprite SwapSide;

	public Sprite SwapUpUsed;
	public Sprite SwapDownUsed;
	public Sprite SwapSideUsed;

	public Sprite SwapUpEffect;
	public Sprite SwapDownEffect;
	public Sprite SwapSideEffect;

	#endregion

	public override void Activate()
	{
		SwapLine();
	}

	/// <summary>
	/// triggers the command for swapping the line
	/// </summary>
	private void SwapLine()
	{
		SwapLineCmd cmd = new SwapLineCmd(transform.GetComponentInParent<GridCell>(), MoveDirection);
		// Attached before ExecCommand so the handler exists whenever the event fires; here radials
		// and guides update ahead of PlayerOnNewBlock.
		cmd.animationEndedEvent += delegate
		{
			Grid.instance.RefreshRadials();
			Grid.instance.RefreshGuides();
			Grid.instance.PlayerOnNewBlock();
			Grid.PlayerObject.GetComponent<CharacterAnimation>().BroomAnimator.CrossFadeInFixedTime("BroomIdle", 0.1f, 0, 0f);
		};
		CmdManager.ExecCommand(cmd);
		// After issuing the command, the effect animation is stopped and its object deactivated.
		Anim.Stop();
		Anim.gameObject.SetActive(false);
	}

	public override void LoadSprite()
	{
		switch (MoveDirection)
		{
		case Sweeper.Directions.Up:
			TopArrow.sprite = SwapUp;
			TopArrow.flipX = false;
			BotArrow.sprite = SwapUpUsed;
			BotArrow.flipX = false;
			Anim.GetComponent<SpriteRenderer>().sprite = SwapUpEffect;
			break;
		case Sweeper.Directions.Down:
			TopArrow.sprite = SwapDown;
			TopArrow.flipX = false;
			BotArrow.sprite = SwapDownUsed;
			BotArrow.flipX = false;
			Anim.GetComponent<SpriteRenderer>().sprite = SwapDownEffect;
			break;
		case Sweeper.Directions.Left:
			TopArrow.sprite = SwapSide;
			TopArrow.flipX = false;
			BotArrow.sprite = SwapSideUsed;
			BotArrow.flipX = false;
			Anim.GetComponent<SpriteRenderer>().sprite = SwapSideEffect;
			Anim.GetComponent<SpriteRenderer>().flipX = false;
			break;
		// Right mirrors the Left side sprites through flipX.
		case Sweeper.Directions.Right:
			TopArrow.sprite = SwapSide;
			TopArrow.flipX = true;
			BotArrow.sprite = SwapSideUsed;
			BotArrow.flipX = true;
			Anim.GetComponent<SpriteRenderer>().sprite = SwapSideEffect;
			Anim.GetComponent<SpriteRenderer>().flipX = true;
			break;
		}
	}
}
