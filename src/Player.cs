using System;
using UnityEngine;

/// <summary>
/// The walker: a tap on one of the tiles the grid offers walks there, a hold on a tile toggles its
/// flag. Taps and holds are read from the mouse, the main camera and the tiles' colliders.
/// </summary>
public class Player : MonoBehaviour
{
	/// <summary>
	/// Pitch of the step sound; it rises a little with every step and the grid sets it back on release.
	/// </summary>
	public static float walkPitch = 1f;

	const float MAX_WALK_PITCH = 1.3f;
	const float WALK_PITCH_STEP = 0.02f;

	public float HoldTime = 0.5f;
	public float EndCellYOffset = 0.3f;

	[HideInInspector]
	public GridCell CurrentCell;
	[HideInInspector]
	public GridCell nextCell;

	public event Action Evt_PlayerMoving;
	public event Action<Vector3> Evt_PlayerClick;

	bool m_CanWalk = true;
	bool m_Moving;
	GridCell m_PressedCell;
	float m_PressTime;
	bool m_Held;

	/// <summary>
	/// With walking off, taps only click; holds still place flags.
	/// </summary>
	public void ToggleWalk(bool value)
	{
		m_CanWalk = value;
	}

	void Update()
	{
		// only the walker on the board takes input, and not while it dies, moves, the level is over or
		// the pause menu or the help window lies in front of the board
		if (Grid.instance == null || Grid.PlayerObject != gameObject || Grid.instance.GameOver || Grid.instance.PlayerDied || m_Moving
			|| MenuPause.Instance.State == MenuPause.States.Paused || BoxedTutorial.Instance.WindowActive)
		{
			m_PressedCell = null;
			return;
		}

		if (Input.GetMouseButtonDown(0))
		{
			m_PressedCell = CellUnderMouse();
			m_PressTime = 0f;
			m_Held = false;
		}
		else if (Input.GetMouseButton(0) && m_PressedCell != null && !m_Held)
		{
			m_PressTime += Time.deltaTime;

			if (m_PressTime >= HoldTime && CellUnderMouse() == m_PressedCell)
			{
				m_Held = true;
				m_PressedCell.ToggleFlag();
			}
		}

		if (Input.GetMouseButtonUp(0) && m_PressedCell != null)
		{
			if (!m_Held && CellUnderMouse() == m_PressedCell)
				Tap(m_PressedCell);

			m_PressedCell = null;
		}
	}

	void Tap(GridCell cell)
	{
		if (Evt_PlayerClick != null)
			Evt_PlayerClick(cell.transform.position);

		cell.CellClicked();

		if (m_CanWalk && Grid.instance.PossibleCellOptions.Contains(cell))
			MoveTo(cell);
	}

	void MoveTo(GridCell cell)
	{
		nextCell = cell;

		if (Evt_PlayerMoving != null)
			Evt_PlayerMoving();

		Grid.instance.ClearAdjacentList();

		SoundEffectsPlayer.Instance.PlaySpecificPitch("sfx-gameplay-tile-azul-" + UnityEngine.Random.Range(1, 4), walkPitch);
		walkPitch = Mathf.Min(walkPitch + WALK_PITCH_STEP, MAX_WALK_PITCH);

		m_Moving = true;
		MovePlayerCmd cmd = new MovePlayerCmd(transform.position, cell.transform.position - Vector3.forward);
		cmd.animationEndedEvent += delegate
		{
			m_Moving = false;
			Grid.instance.PlayerOnNewBlock();
		};
		CmdManager.ExecCommand(cmd);
	}

	GridCell CellUnderMouse()
	{
		RaycastHit[] hits = Physics.RaycastAll(Camera.main.ScreenPointToRay(Input.mousePosition));

		foreach (RaycastHit hit in hits)
		{
			GridCell cell = hit.transform.GetComponent<GridCell>();
			if (cell)
				return cell;
		}

		return null;
	}

	public void ReturnToPool()
	{
		m_Moving = false;
		MonoBehaviourSingleton<PlayerPool>.Instance.Push(gameObject);
	}

	/// <summary>
	/// Leaves a death marker on the tile under the walker.
	/// </summary>
	public void SpawnDeathMarker()
	{
		GridCell cell = GetComponentInParent<GridCell>();
		GameObject marker = PoolManager.Instance.Pop("Death Marker");
		marker.transform.SetParent(cell.transform.GetChild(0));
		marker.transform.localPosition = Vector3.back * 0.4f;
		cell.ThisMarker = marker.GetComponent<DeathMarker>();
	}

	public void SetSpriteLayer(int layer)
	{
		foreach (SpriteRenderer sprite in GetComponentsInChildren<SpriteRenderer>(true))
			sprite.sortingOrder = layer;
	}
}
