using UnityEngine;

/// <summary>
/// red blocks kill the player
/// </summary>
public class BlockRed : Block
{
	public override void Activate()
	{
		// Plays the tile sound with pitch varied between 0.9 and 1.1, then ends the run.
		SoundEffectsPlayer.Instance.Play("sfx-gameplay-tile-generico", false, false, 0.9f, 1.1f);
		Grid.instance.Lose();
	}
}
