using UnityEngine;

/// <summary>
/// blue blocks don't have add-on scripts, all their behaviors are defined in Block
/// </summary>
public class BlockBlue : Block
{
	/// <summary>
	/// Intentionally empty: stepping on a blue block has no effect.
	/// </summary>
	public override void Activate()
	{
	}
}
