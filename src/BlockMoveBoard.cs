/*
 * Special block that, when activated, shifts the whole board in MoveDirection by running a
 * ShiftAllCmd through CmdManager, and whose LoadSprite picks direction sprites for the TopArrow,
 * BotArrow and Anim renderers inherited from SpecialBlock. When the command raises
 * animationEndedEvent, the handler re-runs the player's arrival on its new block, refreshes
 * radials and guides, and cross-fades the broom to idle. Left and Right share the side sprites,
 * with Right mirrored by flipX.
 */
using UnityEngine;

/// <summary>
/// block of special block. Links to its own command to move everything
/// </summary>
public class BlockMoveBoard : SpecialBlock
{
	public Sweeper.Directions MoveDirection;

	#region board sprites

	[Space, Header("Sprites")]
	public Sprite BoardUp;
	public Sprite BoardDown;
	public Sprite BoardSide;

	public Sprite BoardUpUsed;
	public Sprite BoardDownUsed;
	public Sprite BoardSideUsed;

	public Sprite BoardUpEffect;
	public Sprite BoardDownEffect;
	public Sprite BoardSideEffect;

	#endregion

	public override void Activate()
	{
		ShiftGrid();
	}

	/// <summary>
	/// triggers the ShiftAllCmd command, which makes the direction changes.
	/// </summary>
	private void ShiftGrid()
	{
		ShiftAllCmd cmd = new ShiftAllCmd(MoveDirection);
		// The handler is attached before ExecCommand so it is in place whenever the command raises
		// the event.
		cmd.animationEndedEvent += delegate
		{
			Grid.instance.PlayerOnNewBlock();
			Grid.instance.RefreshRadials();
			Grid.instance.RefreshGuides();
			Grid.PlayerObject.GetComponent<CharacterAnimation>().BroomAnimator.CrossFadeInFixedTime("BroomIdle", 0.1f, 0, 0f);
		};
		CmdManager.ExecCommand(cmd);
		// The effect animation is stopped and hidden once the command has been issued.
		Anim.Stop();
		Anim.gameObject.SetActive(false);
	}

	public override void LoadSprite()
	{
		switch (MoveDirection)
		{
		case Sweeper.Directions.Up:
			TopArrow.sprite = BoardUp;
			TopArrow.flipX = false;
			BotArrow.sprite = BoardUpUsed;
			BotArrow.flipX = false;
			Anim.GetComponent<SpriteRenderer>().sprite = BoardUpEffect;
			break;
		case Sweeper.Directions.Down:
			TopArrow.sprite = BoardDown;
			TopArrow.flipX = false;
			BotArrow.sprite = BoardDownUsed;
			BotArrow.flipX = false;
			Anim.GetComponent<SpriteRenderer>().sprite = BoardDownEffect;
			break;
		case Sweeper.Directions.Left:
			TopArrow.sprite = BoardSide;
			TopArrow.flipX = false;
			BotArrow.sprite = BoardSideUsed;
			BotArrow.flipX = false;
			Anim.GetComponent<SpriteRenderer>().sprite = BoardSideEffect;
			Anim.GetComponent<SpriteRenderer>().flipX = false;
			break;
		case Sweeper.Directions.Right:
			TopArrow.sprite = BoardSide;
			TopArrow.flipX = true;
			BotArrow.sprite = BoardSideUsed;
			BotArrow.flipX = true;
			Anim.GetComponent<SpriteRenderer>().sprite = BoardSideEffect;
			Anim.GetComponent<SpriteRenderer>().flipX = true;
			break;
		}
	}
}
