/*
 * Special block that throws the player from its parent cell in MoveDirection, passing NoOfSteps,
 * through a ThrowPlayerCmd run by CmdManager. When the command raises animationEndedEvent, the
 * player's arrival on its new block is re-run and the broom cross-fades to idle; unlike the
 * shifting blocks, radials and guides are not refreshed here. LoadSprite picks the arrow and
 * effect sprites for the direction.
 */
using UnityEngine;

/// <summary>
/// block of special block. Links to a command to throw the character before it can walk
/// </summary>
public class BlockThrow : SpecialBlock
{
	/// <summary>
	/// Number of steps handed to ThrowPlayerCmd along with the direction; defaults to 1.
	/// </summary>
	[ReadOnly]
	public int NoOfSteps = 1;

	[ReadOnly]
	public Sweeper.Directions MoveDirection;

	#region throw sprite references

	[Space]
	public Sprite ThrowUp;
	public Sprite ThrowUpUsed;
	public Sprite ThrowUpFx;

	public Sprite ThrowDown;
	public Sprite ThrowDownUsed;
	public Sprite ThrowDownFx;

	public Sprite ThrowSide;
	public Sprite ThrowSideUsed;
	public Sprite ThrowSideFx;

	#endregion

	public override void Activate()
	{
		ThrowPlayer();
	}

	/// <summary>
	/// triggers throw command
	/// </summary>
	private void ThrowPlayer()
	{
		ThrowPlayerCmd cmd = new ThrowPlayerCmd(GetComponentInParent<GridCell>(), MoveDirection, NoOfSteps);
		cmd.animationEndedEvent += delegate
		{
			Grid.instance.PlayerOnNewBlock();
			Grid.PlayerObject.GetComponent<CharacterAnimation>().BroomAnimator.CrossFadeInFixedTime("BroomIdle", 0.1f, 0, 0f);
		};
		CmdManager.ExecCommand(cmd);
		// Stops and hides the effect animation once the throw command has been issued.
		Anim.Stop();
		Anim.gameObject.SetActive(false);
	}

	public override void LoadSprite()
	{
		switch (MoveDirection)
		{
		case Sweeper.Directions.Up:
			TopArrow.sprite = ThrowUp;
			TopArrow.flipX = false;
			BotArrow.sprite = ThrowUpUsed;
			BotArrow.flipX = false;
			Anim.GetComponent<SpriteRenderer>().sprite = ThrowUpFx;
			break;
		case Sweeper.Directions.Down:
			TopArrow.sprite = ThrowDown;
			TopArrow.flipX = false;
			BotArrow.sprite = ThrowDownUsed;
			BotArrow.flipX = false;
			Anim.GetComponent<SpriteRenderer>().sprite = ThrowDownFx;
			break;
		case Sweeper.Directions.Left:
			TopArrow.sprite = ThrowSide;
			TopArrow.flipX = false;
			BotArrow.sprite = ThrowSideUsed;
			BotArrow.flipX = false;
			Anim.GetComponent<SpriteRenderer>().sprite = ThrowSideFx;
			Anim.GetComponent<SpriteRenderer>().flipX = false;
			break;
		// Right uses the side sprites with flipX set, mirroring Left.
		case Sweeper.Directions.Right:
			TopArrow.sprite = ThrowSide;
			TopArrow.flipX = true;
			BotArrow.sprite = ThrowSideUsed;
			BotArrow.flipX = true;
			Anim.GetComponent<SpriteRenderer>().sprite = ThrowSideFx;
			Anim.GetComponent<SpriteRenderer>().flipX = true;
			break;
		}
	}
}
