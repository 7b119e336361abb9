/*
 * Special block whose activation and sprite loading both do nothing.
 */
using UnityEngine;

public class BlockSwitch : SpecialBlock
{
	public override void Activate()
	{
	}

	public override void LoadSprite()
	{
	}
}
