/*
 * Special block that shifts only the line holding its parent cell, in MoveDirection, by running a
 * ShiftLineCmd through CmdManager. When the command raises animationEndedEvent, the player's
 * arrival on its new block is re-run, radials and guides are refreshed and the broom cross-fades
 * to idle over 0.1 seconds. LoadSprite sets the arrow and effect sprites for the direction.
 */
using UnityEngine;
/// <summary>
/// block of special block. Links to its own command to move one line of the grid.
/// </summary>
public class BlockMoveLine : SpecialBlock
{
	public Sweeper.Directions MoveDirection;

	#region line sprites
	
	[Space]
	public Sprite LineUp;
	public Sprite LineDown;
	public Sprite LineSide;

	public Sprite LineUpUsed;
	public Sprite LineDownUsed;
	public Sprite LineSideUsed;

	public Sprite LineUpFx;
	public Sprite LineDownFx;
	public Sprite LineSideFx;

	#endregion

	public override void Activate()
	{
		ShiftLine();
	}
	
	/// <summary>
	/// triggers the ShiftLineCmd command, which makes the direction changes.
	/// </summary>
	private void ShiftLine()
	{
		// The parent cell is looked up at activation time, so the command starts from the cell
		// this block sits in now, after any earlier shifts.
		ShiftLineCmd cmd = new ShiftLineCmd(GetComponentInParent<GridCell>(), MoveDirection);
		cmd.animationEndedEvent += delegate
		{
			Grid.instance.PlayerOnNewBlock();
			Grid.instance.RefreshRadials();
			Grid.instance.RefreshGuides();
			Grid.PlayerObject.GetComponent<CharacterAnimation>().BroomAnimator.CrossFadeInFixedTime("BroomIdle", 0.1f, 0, 0f);
		};
		CmdManager.ExecCommand(cmd);
		Anim.Stop();
		Anim.gameObject.SetActive(false);
	}

	public override void LoadSprite()
	{
		switch (MoveDirection)
		{
		case Sweeper.Directions.Up:
			TopArrow.sprite = LineUp;
			TopArrow.flipX = false;
			BotArrow.sprite = LineUpUsed;
			BotArrow.flipX = false;
			Anim.GetComponent<SpriteRenderer>().sprite = LineUpFx;
			break;
		case Sweeper.Directions.Down:
			TopArrow.sprite = LineDown;
			TopArrow.flipX = false;
			BotArrow.sprite = LineDownUsed;
			BotArrow.flipX = false;
			Anim.GetComponent<SpriteRenderer>().sprite = LineDownFx;
			break;
		case Sweeper.Directions.Left:
			TopArrow.sprite = LineSide;
			TopArrow.flipX = false;
			BotArrow.sprite = LineSideUsed;
			BotArrow.flipX = false;
			Anim.GetComponent<SpriteRenderer>().sprite = LineSideFx;
			Anim.GetComponent<SpriteRenderer>().flipX = false;
			break;
		// Right reuses the side sprites of Left, mirrored by flipX on all three renderers.
		case Sweeper.Directions.Right:
			TopArrow.sprite = LineSide;
			TopArrow.flipX = true;
			BotArrow.sprite = LineSideUsed;
			BotArrow.flipX = true;
			Anim.GetComponent<SpriteRenderer>().sprite = LineSideFx;
			Anim.GetComponent<SpriteRenderer>().flipX = true;
			break;
		}
	}
}
