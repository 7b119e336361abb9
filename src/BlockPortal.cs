using UnityEngine;
using System;

/// <summary>
/// special block for teleportation
/// </summary>
public class BlockPortal : SpecialBlock
{
	public Type CellType;

	[HideInInspector]
	public GridCell m_PortalExit;
	[HideInInspector]
	public Vector2 TargetPosition;

	public ParticleSystem ParticleIn;
	public ParticleSystem ParticleOut;

	[Space]
	public Material WhiteMaterial;
	public Material SpriteMaterial;

	[Space]
	public Sprite SptPortalEntry;
	public Sprite SptPortalEntryUsed;
	public Sprite SptPortalExitUsed;

	// Just makes the cell teleport the player to its target cell OR get activated by the player.
	public override void Activate()
	{
		// An entrance only starts the teleport; an exit just activates the player's new block and
		// plays its particles.
		if (CellType == Type.Entrance)
		{
			System.Action swapToWhite = delegate
			{
				SwapPlayerMaterial(WhiteMaterial);
			};
			// The player turns white at 0.4 s and teleports at 0.5 s, so the white material shows
			// briefly before the jump.
			GameManager.Instance.CallDelayed(swapToWhite, 0.4f);
			GameManager.Instance.CallDelayed(delegate
			                                {
				Teleport();
			}, 0.5f);
			ParticleIn.Play(true);
		}
		else
		{
			Grid.instance.PlayerOnNewBlock();
			ParticleOut.Play(true);
		}
	}

	/// <summary>
	/// sets teleportation target and triggers command
	/// </summary>
	private void Teleport()
	{
		// sets the reference to this object's target cell (paired portal). Based on their target position
		m_PortalExit = Grid.instance.GetCell((int)TargetPosition.x, (int)TargetPosition.y);
		// creates and triggers the Portal command
		PortalCmd cmd = new PortalCmd(m_PortalExit);
		// The block under the player is activated only after the portal animation ends.
		cmd.animationEndedEvent += delegate
		{
			Grid.instance.PlayerOnNewBlock();
		};
		CmdManager.ExecCommand(cmd);

		System.Action swapToSprite = delegate
		{
			SwapPlayerMaterial(SpriteMaterial);
		};
		// The sprite material is restored 0.1 s after the teleport command starts.
		GameManager.Instance.CallDelayed(swapToSprite, 0.1f);
	}

	public override void LoadSprite()
	{
		switch (CellType)
		{
		case Type.Entrance:
			TopArrow.sprite = SptPortalEntry;
			BotArrow.sprite = SptPortalEntryUsed;
			break;
		case Type.Exit:
			// An exit has no top sprite, only its used sprite.
			TopArrow.sprite = null;
			BotArrow.sprite = SptPortalExitUsed;
			break;
		}
	}

	private void SwapPlayerMaterial(Material newMaterial)
	{
		SpriteRenderer[] spritesToSwitch = Grid.PlayerObject.GetComponentsInChildren<SpriteRenderer>();

		foreach (SpriteRenderer spr in spritesToSwitch)
		{
			// sharedMaterial is set so no per-renderer material copy is made.
			spr.sharedMaterial = newMaterial;
		}
	}

	public enum Type { Entrance, Exit }
}
