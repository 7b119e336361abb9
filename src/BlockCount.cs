using UnityEngine;
using System.Collections.Generic;
using MEC;

/// <summary>
/// Radial block
/// </summary>
public class BlockCount : SpecialBlock
{
	public Sweeper.Directions direction = Sweeper.Directions.Down;
	public CountTypes CountType;
	public TextMesh Txt;

	public Sprite RadialOn;
	public Sprite RadialOff;
	private bool m_SpriteOn = false;

	// Activate the specified block, calculating the block count and arrow display
	public override void Activate()
	{
		switch (CountType)
		{
		case CountTypes.Surrounding:
			// Counts red cells in the surrounding cells of this block's cell.
			int count = Grid.instance.CountAround(Sweeper.Types.Red, GetComponentInParent<GridCell>());
			// Txt must already hold an integer, or int.Parse throws; the text is only re-animated
			// when the count changes.
			if (count != int.Parse(Txt.text)) {
				SetCount(count);
			}
			if (count > 0) {
				SetArrows();
			} else {
				NoArrows();
			}
			break;

		case CountTypes.Line:
			// The line count starts one cell past this block in the chosen direction, so the block
			// itself is never counted.
			Sweeper.Coord coord = GetComponentInParent<GridCell>().GridIndex;
			switch (direction)
			{
			case Sweeper.Directions.Up:
				coord.Y += 1;
				break;
			case Sweeper.Directions.Down:
				coord.Y -= 1;
				break;
			case Sweeper.Directions.Left:
				coord.X -= 1;
				break;
			case Sweeper.Directions.Right:
				coord.X += 1;
				break;
			}
			// Unlike the surrounding case, this always replays the count animation.
			SetCount(Grid.instance.CountOnLineUntil(Sweeper.Types.Red, direction, false, coord));
			break;
		}
	}

	private void SetCount(int number) {
		if (number == 0)
		{
			m_SpriteOn = false;
		}
		else
		{
			m_SpriteOn = true;
		}
		LoadSprite();

		LeanTween.cancel(Txt.gameObject);
		// Squashes the text to zero height, swaps the number while it is flat, then springs it
		// back.
		LeanTween.scale(Txt.gameObject, Vector3.one - Vector3.up, DURATION_SCALE_DOWN).setEaseOutExpo().setOnComplete(() =>
		{
			Txt.text = number.ToString ();
			LeanTween.scale(Txt.gameObject, Vector3.one, DURATION_SCALE_UP).setEaseSpring();
		});

		// Forces scale back to one after both tweens, in case a cancelled tween left it squashed.
		Timing.RunCoroutine(_ResetScale().CancelWith(gameObject));
	}

	const float DURATION_SCALE_DOWN = 0.25f;
	const float DURATION_SCALE_UP = 0.35f;
	private IEnumerator<float> _ResetScale()
	{
		// 0.25 + 0.35 = 0.6 seconds, the full down-and-up animation.
		yield return Timing.WaitForSeconds(DURATION_SCALE_DOWN + DURATION_SCALE_UP);

		Txt.transform.localScale = Vector3.one;
	}

	// Reconfigures all arrows around the radial
	private void SetArrows()
	{
		int x = GetComponentInParent<GridCell>().GridIndex.X;
		int y = GetComponentInParent<GridCell>().GridIndex.Y;

		ConfigureArrow(x, y + 1, "N");
		ConfigureArrow(x, y - 1, "S");
		ConfigureArrow(x + 1, y, "E");
		ConfigureArrow(x - 1, y, "W");
		ConfigureArrow(x + 1, y + 1, "NE");
		ConfigureArrow(x + 1, y - 1, "SE");
		ConfigureArrow(x - 1, y + 1, "NW");
		ConfigureArrow(x - 1, y - 1, "SW");
	}

	// Reconfigures one specific around the radial
	private void ConfigureArrow(int x, int y, string name)
	{
		// makes sure target exists
		if (Grid.instance.GetCell(x, y))
		{
			// makes sure target doesn't passed or passable by the player
			if (!Grid.instance.GetCell(x, y).IsSpecial() || (Grid.instance.GetCell(x, y).Type == Sweeper.Types.Portal && !Grid.instance.GetCell(x, y).IsEntry))
			{
				// Red neighbours keep their arrow even if passed; other neighbours show an arrow
				// only while the player has not passed them.
				if (!Grid.instance.GetCell(x, y).PlayerPassed || Grid.instance.GetCell(x, y).Type == Sweeper.Types.Red)
				{
					// sets this direction's arrow to active
					AnimateArrow(name, true);
					if (Grid.instance.GetCell(x, y).Type != Sweeper.Types.Red)
					{
						// A new handler is added on every call, so repeated refreshes stack
						// handlers on the same cell.
						Grid.instance.GetCell(x, y).Evt_Activated += delegate
						{
							AnimateArrow(name, false);
						};
					}
					return;
				}
			}
		}
		// else sets this direction's arrow to inactive
		AnimateArrow(name, false);
	}

	// Deactivates all radial direction arrows
	private void NoArrows()
	{
		string[] allArrows = new string[] { "N", "NE", "NW", "E", "W", "S", "SE", "SW" };
		for (int i = 0; i < allArrows.Length; i++)
		{
			AnimateArrow(allArrows[i], false);
		}
	}

	/// <summary>
	/// plays scale tweens on specified direction arrow
	/// </summary>
	/// <param name="name">Name.</param>
	/// <param name="active">If set to <c>true</c> active.</param>
	private void AnimateArrow(string name, bool active)
	{
		// Requires child objects named exactly N, S, E, W, NE, NW, SE and SW.
		GameObject arrow = transform.Find(name).gameObject;
		if (active)
		{
			LeanTween.scale(arrow, Vector3.one, DURATION_SCALE_DOWN).setEaseOutBack();
		}
		else
		{
			LeanTween.scale(arrow, Vector3.zero, DURATION_SCALE_DOWN).setEaseInExpo();
		}
	}

	public override void LoadSprite()
	{
		SpriteRenderer baseRender = transform.Find("Base").GetComponent<SpriteRenderer>();

		if (m_SpriteOn)
		{
			baseRender.sprite = RadialOn;
		}
		else
		{
			baseRender.sprite = RadialOff;
		}
		baseRender.flipX = false;
		baseRender.flipY = false;
	}

	/// <summary>
	/// clears block count and arrows
	/// </summary>
	public void ClearBlock()
	{
		SetCount(0);

		NoArrows();
	}

	/// <summary>
	/// un-clears an arrow
	/// </summary>
	/// <param name="x">x position of un-ccleared block</param>
	/// <param name="y">y position of un-cleared block</param>
	public void AddArrowFromCell(int x, int y)
	{
		// Only the eight neighbours of this cell are accepted; any other coordinate, including
		// this cell itself, throws.
		if (x == Cell.GridIndex.X)
		{
			if (y == Cell.GridIndex.Y + 1)
			{
				ConfigureArrow(x, y, "N");
			}
			else if (y == Cell.GridIndex.Y - 1)
			{
				ConfigureArrow(x, y, "S");
			}
			else
			{
				throw new System.Exception("Seta do radial de um lugar indevido!");
			}
		}
		else if (x == Cell.GridIndex.X + 1)
		{
			if (y == Cell.GridIndex.Y)
			{
				ConfigureArrow(x, y, "E");
			}
			else if (y == Cell.GridIndex.Y + 1)
			{
				ConfigureArrow(x, y, "NE");
			}
			else if (y == Cell.GridIndex.Y - 1)
			{
				ConfigureArrow(x, y, "SE");
			}
			else
			{
				throw new System.Exception("Seta do radial de um lugar indevido!");
			}
		}
		else if (x == Cell.GridIndex.X - 1)
		{
			if (y == Cell.GridIndex.Y)
			{
				ConfigureArrow(x, y, "W");
			}
			else if (y == Cell.GridIndex.Y + 1)
			{
				ConfigureArrow(x, y, "NW");
			}
			else if (y == Cell.GridIndex.Y - 1)
			{
				ConfigureArrow(x, y, "SW");
			}
			else
			{
				throw new System.Exception("Seta do radial de um lugar indevido!");
			}
		}
		else
		{
			throw new System.Exception("Seta do radial de um lugar indevido!");
		}
	}

	/// <summary>
	/// increases the counter of this radial by one
	/// </summary>
	public void IncreaseCountBy1()
	{
		// Reads the first child TextMesh, which is expected to be Txt.
		TextMesh txt = gameObject.GetComponentInChildren<TextMesh>();
		int counts = int.Parse(txt.text);
		SetCount (counts + 1);
	}

	/// <summary>
	/// enlarge animation trigger
	/// </summary>
	public void Enlarge()
	{
		GetComponent<Animator>().SetTrigger("Enlarge");
	}

	/// <summary>
	/// shrink animation trigger
	/// </summary>
	public void Shrink()
	{
		GetComponent<Animator>().SetTrigger("Shrink");
	}

	#region disabled methods

	/// <summary>
	/// The radial keeps its own look; the base fades are disabled.
	/// </summary>
	public override void Show(bool animate) {}
	public override void Hide(bool animate) {}

	#endregion

	public enum CountTypes { Surrounding, Line }
}
