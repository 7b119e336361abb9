using UnityEngine;

/// <summary>
/// end block that triggers the level win condition
/// </summary>
public class BlockEnd : SpecialBlock
{
	public override void Activate()
	{
		// Stepping on this block wins the level.
		Grid.instance.Win();
	}

	#region disabled methods

	/// <summary>
	/// The end block keeps its look; fades and sprite loading are disabled.
	/// </summary>
	public override void Show(bool animate) {}
	public override void Hide(bool animate) {}
	public override void LoadSprite() { }

	#endregion
}
