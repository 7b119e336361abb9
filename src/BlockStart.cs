/// <summary>
/// Start block whose activation does nothing; showing, hiding and sprite loading are disabled too.
/// </summary>
public class BlockStart : SpecialBlock
{
	public override void Activate()
	{
		// does nothing, on purpose
	}

	#region disabled methods

	public override void Show(bool animate) { }
	public override void Hide(bool animate) { }
	public override void LoadSprite() { }

	#endregion
}
