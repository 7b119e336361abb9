using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using MEC;
using SPStudios.Extensions;

/// <summary>
/// Singleton-style board controller: builds the cell grid, runs the drop and hint animations,
/// places the player, tracks lives and flags, and shows the win or retry screen. The last Grid to
/// run Awake becomes Grid.instance.
/// </summary>
public class Grid : MonoBehaviour
{
	public event Action Evt_PlayerDied;
	public event Action Evt_GridReady;
	public event Action Evt_ReachedEndTile;
	public event Action Evt_PlayerSweep;
	event Action Evt_Special;
	event Action Evt_GridWentOffScreen;
	event Action Evt_ShowScoreScreen;
	event Action Evt_StartBlockReady;

	GridCell[,] m_Cells;

	[HideInInspector]
	public GridGeneration.Cell[,] Board;

	public int Width;
	public int Height;
	public float SpacingX;
	public float SpacingY;
	public float TextSpacingX;
	public float TextSpacingY;
	public float Epsilon = 0.01f;
	[Space] public float CamDistX, CamDistY;
	public float MobileMinSize;
	public float TvMinSize = 6.4f;
	[HideInInspector]
	public TextSelector[] RowNumbers;
	[HideInInspector]
	public TextSelector[] ColumnNumbers;

	Sweeper.Coord m_StartBlock;

	public Text FlagCountText;
	[HideInInspector]
	public int FlagCount;

	[HideInInspector]
	public static GameObject PlayerObject;

	[HideInInspector]
	public List<GridCell> PossibleCellOptions;

	[HideInInspector]
	public List<BlockOverlay> ActiveCellOverlays;

	[Space]
	public bool IsTutorialStatic;
	public bool LastTutorial;

	[HideInInspector]
	public bool PlayerDied;
	public bool GameOver;

	[Space] public Transform Background;
	public Image Base;

	List<Sweeper.Coord> m_DeathPoints;
	List<GameObject> m_DeathObjects;

	[Header("NewGridAnim Timings")]
	public float DropWait = 0.1f;
	public float DropDuration = 1;
	public float HintWait = 0.05f;
	public float HintDuration = 0.4f;
	[Space] public float m_ShiftAnimDuration = 0.2f;

	List<GridCell> m_Radials;

	[HideInInspector]
	public bool BlockAdjList;

	public static Grid instance;

	int m_Lives = 3;

	void Awake()
	{
		m_Radials = new List<GridCell>();
		instance = this;
	}

	// NEW METHODS

	public void SetShown(bool value)
	{
		var renderers = gameObject.GetComponentsInChildren<SpriteRenderer>();

		foreach (var sr in renderers)
			sr.enabled = value;

		var texts = gameObject.GetComponentsInChildren<TextMesh>();

		foreach (var text in texts)
			text.GetComponent<MeshRenderer>().enabled = value;
	}

	/// <summary>
	/// Assigns rather than adds, so a new action replaces the previous one and passing null clears
	/// it.
	/// </summary>
	public void EvtSpecial_Set(Action a)
	{
		// necessario para permitir remover a ação
		Evt_Special = a;
	}

	public void EvtScoreScreen_Add(Action a)
	{
		Evt_ShowScoreScreen += a;
	}

	/// <summary>
	/// Assigns rather than adds; only one handler runs when the grid leaves the screen, and
	/// NextTutorial relies on replacing it.
	/// </summary>
	public void EvtOutOfScreen_Set(Action a)
	{
		Evt_GridWentOffScreen = a;
	}

	/// <summary>
	/// Order matters: cells must exist before ApplyBlocks reads Board, blocks must be applied
	/// before covers and flag count, and InitializeGame needs the start block and guides already in
	/// place.
	/// </summary>
	public void NewGrid()
	{
		GenerateEmptyGrid(false);

		NewGameConfig();

		ApplyBlocks(false);

		const bool HIDE = true;
		const bool ANIMATE = false;
		SetCovers(HIDE, ANIMATE);

		UpdateUI_FlagCount();

		InitializeGame();

		// Added with += every time NewGrid runs, so repeated calls on the same Grid stack one more
		// handler per call.
		Action callWhenReady = () =>
		{
			ToggleCellParticlesAndAnimations(true);
		};
		Evt_GridReady += callWhenReady;
	}

	/// <summary>
	/// Lives go back to 3 and death points are emptied only here, not in RestartGrid, so deaths
	/// persist across restarts within one game.
	/// </summary>
	void NewGameConfig()
	{
		const int INITIAL_LIVES = 3;
		m_Lives = INITIAL_LIVES;

		m_DeathPoints = new List<Sweeper.Coord>();
	}

	public void SetEvt_StartBlockReady(Action a)
	{
		Evt_StartBlockReady = a;
	}

	/// <summary>
	/// Clears commands, resets death flags, picks covers, locates the start cell, then recomputes
	/// row/column counts and re-arms count cells. Returns early without creating the overlay lists
	/// if no Start cell exists.
	/// </summary>
	void InitializeGame()
	{
		CmdManager.ClearList();

		PlayerDied = false;
		GameOver = false;

		RandomCovers();

		GetStartBlock();

		if (m_StartBlock == null)
		{
			Debug.LogError("There is no Start Block!");
			return;
		}

		PossibleCellOptions = new List<GridCell>();
		ActiveCellOverlays = new List<BlockOverlay>();

		RefreshGuides();
		RefreshRadials();
	}

	/// <summary>
	/// Walks every cell and starts or stops the animation and particles of its SpecialBlock child;
	/// cells without one are skipped.
	/// </summary>
	public void ToggleCellParticlesAndAnimations(bool on)
	{
		const string ANIM_NAME_CLOCK = "BlockBoardEffects";
		const string ANIM_NAME_MOVE = "BlockMoveEffects";
		const string ANIM_NAME_SWAP = "BlockSwapEffects";
		const string ANIM_NAME_JUMP = "BlockSkipEffects";

		for (int i = 0; i < Width; i++)
		{
			for (int j = 0; j < Height; j++)
			{
				// animations

				if (GetCell(i, j).GetComponentInChildren<SpecialBlock>() != null)
				{
					Animation anim = GetCell(i, j).GetComponentInChildren<SpecialBlock>().Anim;

					if (anim != null)
					{
						if (on)
						{
							anim.gameObject.SetActive(true);
							anim.Play();

							string animName;
							// Types not listed map to an empty name, so the indexer below receives
							// an empty clip name.
							switch (GetCell(i, j).Type)
							{
								case Sweeper.Types.MoveBoard: animName = ANIM_NAME_CLOCK; break;
								case Sweeper.Types.MoveLine: animName = ANIM_NAME_MOVE; break;
								case Sweeper.Types.Swap: animName = ANIM_NAME_SWAP; break;
								case Sweeper.Types.Throw: animName = ANIM_NAME_JUMP; break;
								default: animName = string.Empty; break;
							}

							// set random normalized time to avoid animations being sync

							float t = UnityEngine.Random.Range(0.0f, 1.0f);
							// A random phase per cell keeps identical special blocks from
							// animating in lockstep.
							anim[animName].normalizedTime = t;
						}
						else
						{
							anim.Stop();
							anim.gameObject.SetActive(false);
						}
					}

					// particles

					ParticleSystem particles = GetCell(i, j).GetComponentInChildren<SpecialBlock>().Particle;

					if (particles != null)
					{
						// portal de saida nao mostra particulas
						if (GetCell(i, j).Type != Sweeper.Types.Portal ||
							GetCell(i, j).IsEntry == true)
						{
							if (on)
							{
								// so play se nao estiver playing
								if (particles.isPlaying == false)
									particles.Play();
							}
							else
							{
								// so stop se estiver playing
								if (particles.isPlaying == true)
									particles.Stop();
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Covers are hidden before either entry animation so the board never appears uncovered while
	/// it moves in.
	/// </summary>
	public void NewGridAnimation(bool callReady, bool movefromright)
	{
		SetShown(true);

		const bool HIDE_COVER = true;
		SetCovers(HIDE_COVER, false);

		if (movefromright == false)
		{
			// CancelWith ties the coroutine to instance's GameObject, so it stops if that object
			// is destroyed.
			Timing.RunCoroutine(_AnimNewGrid(callReady).CancelWith(instance.gameObject));
		}
		else
		{
			MoveInFromRight(0.0f, callReady);
		}
	}

	/// <summary>
	/// Requires m_StartBlock; parents the player to the start cell one unit toward the camera
	/// (local -Z) so it renders in front of the cell.
	/// </summary>
	public void PreparePlayer()
	{
		InstantiatePlayer();

		PlayerObject.transform.SetParent(GetCell(m_StartBlock.X, m_StartBlock.Y).transform);
		PlayerObject.transform.localPosition = -Vector3.forward;

		CharacterAnimation ca = PlayerObject.GetComponent<CharacterAnimation>();
		ca.ResetAnimation();
		ReleasePlayer();
	}

	void ReleasePlayer()
	{
		Player.walkPitch = 1f;
		var ca = PlayerObject.GetComponent<CharacterAnimation>();
		// The handler is added on every release and never removed, so repeated releases stack
		// handlers on the same animation component.
		ca.RopeShrunk += () => ca.NewClaw.gameObject.SetActive(false);
		ca.ClawReleaseSequence();
	}

	/// <summary>
	/// All block events are cleared before count cells are re-activated, so only the cells in
	/// m_Radials end up with live events.
	/// </summary>
	public void RefreshRadials()
	{
		ClearAllBlockEvents();

		foreach (GridCell cell in m_Radials)
		{
			cell.ActivateBlock();
		}
	}

	public Player GetPlayer()
	{
		return PlayerObject.GetComponent<Player>();
	}

	void RandomCovers()
	{
		// Seeding with the instance ID makes the cover choice the same every time this Grid object
		// re-rolls, including after restarts.
		int seed = gameObject.GetInstanceID();
		System.Random rand = new System.Random(seed);

		// Next(1, 4) returns 1 to 3; index 0 is reserved for special cells other than exit
		// portals.
		const int MAX_COVER = 4;

		for (int i = 0; i < Width; i++)
		{
			for (int j = 0; j < Height; j++)
			{
				// Normal cells and exit portals get a random plain cover; every other special cell
				// gets cover 0.
				if (!GetCell(i, j).IsSpecial() || (GetCell(i, j).Type == Sweeper.Types.Portal && GetCell(i, j).IsEntry == false))
				{
					GetCell(i, j).Cover.GetComponent<SpriteRenderer>().sprite =
							GetCoverSprite(rand.Next(1, MAX_COVER));
				}
				else
				{
					GetCell(i, j).Cover.GetComponent<SpriteRenderer>().sprite =
							GetCoverSprite(0);
				}
			}
		}
	}

	Sprite[] covers;
	const string COVERS_MAIN_PATH = "GameSprites/NormalBlock0";
	/// <summary>
	/// Lazily loads and caches cover sprites by index; valid indices are 0 to 3 because the cache
	/// array has four slots.
	/// </summary>
	Sprite GetCoverSprite(int index)
	{
		if (covers == null)
			covers = new Sprite[4];
		if (covers[index] == null)
			covers[index] = Resources.Load<Sprite>(COVERS_MAIN_PATH + index);

		return covers[index];
	}

	/// <summary>
	/// Rebuilds "Block Holder" from scratch; for a static tutorial it first reads the existing
	/// cells into Board via FillCells, which must run before the old holder is destroyed.
	/// </summary>
	public void GenerateEmptyGrid(bool fromEditor)
	{
		if (IsTutorialStatic)
			FillCells();

		Transform blockHolder = transform.Find("Block Holder");

		// DestroyImmediate is used so the old holder is gone before the new one with the same name
		// is created and later found by name.
		if (blockHolder != null)
			DestroyImmediate(blockHolder.gameObject);

		blockHolder = new GameObject("Block Holder").transform;

		GameObject cellPrefab = null;

		Func<bool> WhileConditionPrepareForGridCreation = () =>
		{
			if (fromEditor)
			{
				const string GRID_CELL_PREFAB_NAME_IN_ASSET_MANAGM = "Grid Cell";
				cellPrefab = Resources.Load(GRID_CELL_PREFAB_NAME_IN_ASSET_MANAGM) as GameObject;
			}
			else cellPrefab = GlobalPrefabs.Prefabs["Grid Cell"];

			return cellPrefab != null;
		};

		// Cells are laid out centered on the grid: with Width 4 and SpacingX 2, x = 0 sits at (-2
		// + 0 + 0.5) * 2 = -3 and x = 3 at +3.
		Action WhenSucess_CreateGrid = () =>
		{
			m_Cells = new GridCell[Width, Height];

			for (int y = 0; y < Height; y++)
			{
				for (int x = 0; x < Width; x++)
				{
					var cell = Instantiate(cellPrefab, Vector3.zero, Quaternion.identity);

					cell.transform.SetParent(blockHolder.transform);
					cell.transform.localPosition = new Vector3(
							(-Width / 2f + x + .5f) * SpacingX,
							(-Height / 2f + y + .5f) * SpacingY,
							0
					);
					cell.name = "Grid Cell " + x + ":" + y;
					SetCell(x, y, cell.GetComponent<GridCell>());

					GetCell(x, y).GridIndex = new Sweeper.Coord(x, y);
				}
			}

			blockHolder.SetParent(this.transform);
			blockHolder.localPosition = Vector3.zero;


			// Tutorials use a fixed camera size; normal levels fit the camera to the board.
			if (IsTutorialStatic)
			{
				Camera.main.orthographicSize = MobileMinSize;
				MegaWideCompatibility.ChangeOrthoSizeIfMegaWide(Camera.main);
			}
			else
			{
				_CameraResize();
			}

			if (Base)
			{
				// sempre que muda o tamanho do grid, ajusta o tamanho da Base

				float side = 2 * (Width + 1) + .6f;
				float bottom = 2 * (Height + 1) + .6f;
				Base.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, side);
				Base.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, bottom);
				// Pushes the base off to the right; ScaleBase later tweens it back to x = 0.
				Base.rectTransform.parent.localPosition = Vector3.right * 15 + Vector3.forward * 10;

				// Aplicar cor da base para  cada island

				if (!fromEditor)
				{
					int currentIslandIndex = GameManager.Instance.GetCurrentIslandIndexPair().Index;

					if (GameManager.Instance.IslandColors != null)
						this.Base.color = GameManager.Instance.IslandColors[currentIslandIndex].c;
				}
			}

			if (Background && !fromEditor)
			{
				int currentIslandIndex = GameManager.Instance.GetCurrentIslandIndexPair().Index;

				if (GameManager.Instance.IslandColors != null)
				{
					Background.Find("Background").GetComponent<Image>().color = GameManager.Instance.IslandColors[currentIslandIndex].a;
					Background.Find("Tiled").GetComponent<Image>().color = GameManager.Instance.IslandColors[currentIslandIndex].b;
				}
			}

			InstantiateGuides(fromEditor);
		};

		// The return value is ignored, so the grid is built even if the prefab failed to load.
		WhileConditionPrepareForGridCreation();
		WhenSucess_CreateGrid();
	}

	public void ScaleBase()
	{
		if (Base)
		{
			if (IsTutorialStatic)
			{
				// Tutorial steps 1, 5, 8 and 9 play the base slide without the wind sound.
				bool specialNoSound = (MonoBehaviourSingleton<GameScene>.Instance as SceneLevel).CurrentTutorialStep == 1 ||
				(MonoBehaviourSingleton<GameScene>.Instance as SceneLevel).CurrentTutorialStep == 5 ||
				(MonoBehaviourSingleton<GameScene>.Instance as SceneLevel).CurrentTutorialStep == 8 ||
				(MonoBehaviourSingleton<GameScene>.Instance as SceneLevel).CurrentTutorialStep == 9;

				//sound on tutorial and level grid base
				if (!specialNoSound)
				{
					SoundEffectsPlayer.Instance.PlaySpecificPitch("audio-windy-2", 1.25f);
				}
			}

			LeanTween.moveLocal(Base.rectTransform.parent.gameObject, Vector3.forward * 10, 0.2f)
			.setEaseOutExpo();
		}
	}

	[ContextMenu("Cam Resize")]
	public void CallCameraResize()
	{
		_CameraResize();
	}

	/// <summary>
	/// Iteratively adjusts orthographicSize until the bottom-right corner of the bottom-right
	/// cell's cover sits at viewport point (CamDistX, CamDistY) within Epsilon.
	/// </summary>
	void _CameraResize()
	{
		int directionRefU = 0;		// determines which direction the camera has to move
		int directionRefV = 0;
		// Requires the grid to be built; reads cell (Width-1, 0), the bottom-right one.
		SpriteRenderer sr = GetCell(Width - 1, 0).transform.Find("Sprite/Cover").GetComponent<SpriteRenderer>();
		// The step shrinks by 1.25 each time the direction flips (for example 1 to 0.8 to 0.64),
		// so the size converges instead of oscillating.
		float change = 1.0f;        // camera.orthographicSize changes in a fixed value so it is smoother
		bool minChange = false;     // bounds more or less the sizing

		// only works if taking the most bottom right block (sr[0..Width-1])

		Vector3 point = sr.bounds.center;
		point.x += sr.bounds.extents.x;
		point.y -= sr.bounds.extents.y;

		do
		{
			// checks direction of point in relation to the camera viewport
			Vector2 p = Camera.main.WorldToViewportPoint(point);
			float x = p.x, y = p.y;

			if (x < this.CamDistX - this.Epsilon) directionRefU = 1;
			else if (x > this.CamDistX + this.Epsilon) directionRefU = -1;
			else directionRefU = 0;

			if (y < this.CamDistY - this.Epsilon) directionRefV = -1;
			else if (y > this.CamDistY + this.Epsilon) directionRefV = 1;
			else directionRefV = 0;

			// normalize values of sizing
			if (directionRefU > 0 && directionRefV > 0)
			{
				if (minChange)
				{
					change /= 1.25f;
					minChange = false;
				}

				Camera.main.orthographicSize -= change;
			}
			else if (directionRefU < 0 || directionRefV < 0)
			{
				if (!minChange)
				{
					change /= 1.25f;
					minChange = true;
				}

				Camera.main.orthographicSize += change;
			}

			// Leaves the loop once one axis is in tolerance and the other still says to shrink,
			// which prevents further zoom-in from pushing the aligned axis out.
			if (directionRefU == 0 && directionRefV > 0) break;
			if (directionRefU > 0 && directionRefV == 0) break;
		}
		while (directionRefU != 0 || directionRefV != 0);

		// Never goes below MobileMinSize regardless of the fit.
		Camera.main.orthographicSize = Mathf.Max(this.MobileMinSize, Camera.main.orthographicSize);

		if (GameManager.Instance.GetCurrentIslandIndexPair().Island.IsSpecial)
		{
			Camera.main.orthographicSize -= 1f;
			// Special islands zoom out by one unit, capped at 17.6.
			Camera.main.orthographicSize = Mathf.Min(Camera.main.orthographicSize, 17.6f); //limit the max zoom for special island
			MegaWideCompatibility.ChangeOrthoSizeIfMegaWide(Camera.main);
		}
	}

	/// <summary>
	/// Rebuilds "Text Holder" with one side counter per row and one top counter per column,
	/// positioned from the cells, so cells must already exist.
	/// </summary>
	public void InstantiateGuides(bool fromEditor)
	{
		Transform textHolder = transform.Find("Text Holder");

		if (textHolder != null)
			DestroyImmediate(textHolder.gameObject);

		textHolder = new GameObject("Text Holder").transform;

		UnityEngine.Object rowPrefab;

		if (fromEditor)
			rowPrefab = Resources.Load("Text Selector (Side)");
		else
			rowPrefab = GlobalPrefabs.Prefabs["Text Selector (Side)"];

		this.RowNumbers = new TextSelector[Height];

		int index;
		for (index = 0; index < Height; ++index)
		{
			RowNumbers[index] = (Instantiate(rowPrefab, Vector3.zero, Quaternion.identity) as GameObject).GetComponent<TextSelector>();
			RowNumbers[index].transform.localPosition = GetCell(0, index).transform.localPosition - Vector3.right * TextSpacingX
															   + new Vector3(-0.08f, 0.63f, 0f);
			RowNumbers[index].transform.name = "Text Selector Side " + index;
			RowNumbers[index].transform.SetParent(textHolder);
			// Lower rows get higher sorting order: row 0 gets Height - 1 and the top row gets 0.
			RowNumbers[index].SetLayerOrder(Height - 1 - index);
		}

		GameObject columnPrefab;
		const string TEXT_SELECTOR_TOP = "Text Selector (Top)";

		if (fromEditor)
			columnPrefab = Resources.Load(TEXT_SELECTOR_TOP) as GameObject;
		else
			columnPrefab = GlobalPrefabs.Prefabs[TEXT_SELECTOR_TOP];

		this.ColumnNumbers = new TextSelector[Width];

		for (int i = 0; i < Width; ++i)
		{
			ColumnNumbers[i] = Instantiate(columnPrefab, Vector3.zero,
												  Quaternion.identity).GetComponent<TextSelector>();
			ColumnNumbers[i].transform.localPosition = GetCell(i, Height - 1).transform.localPosition + Vector3.up * TextSpacingY
														   + new Vector3(0f, .44f, 0f);
			ColumnNumbers[i].transform.name = "Text Selector Top " + i;
			ColumnNumbers[i].transform.SetParent(textHolder);
			ColumnNumbers[i].SetLayerOrder(0);
		}

		textHolder.SetParent(this.transform);
		textHolder.localPosition = Vector3.zero;
	}

	void ClearAllBlockEvents()
	{
		for (int y = 0; y < Height; y++)
		{
			for (int x = 0; x < Width; x++)
			{
				// Count cells are skipped so their events survive; RefreshRadials re-activates
				// them afterwards.
				if (GetCell(x, y).Type != Sweeper.Types.Count)
					GetCell(x, y).ClearEvent();
			}
		}
	}

	/// <summary>
	/// Each column counter counts from row 0 upward and each row counter from column 0 rightward,
	/// over the whole line, for the type in its TextColor.
	/// </summary>
	public void RefreshGuides()
	{
		for (int i = 0; i < Width; ++i)
			ColumnNumbers[i].SetCount(CountOnLineUntil(ColumnNumbers[i].TextColor, Sweeper.Directions.Up, false, new Sweeper.Coord(i, 0)));

		for (int j = 0; j < Height; ++j)
			RowNumbers[j].SetCount(CountOnLineUntil(RowNumbers[j].TextColor, Sweeper.Directions.Right, false, new Sweeper.Coord(0, j)));
	}

	/// <summary>
	/// Counts the up to 8 neighbours of selector that match type, ignoring start and end cells and
	/// anything off the board.
	/// </summary>
	public int CountAround(Sweeper.Types type, GridCell selector)
	{
		int count = 0;

		int x = selector.GridIndex.X;
		int y = selector.GridIndex.Y;

		for (int i = -1; i <= 1; ++i)
		{
			for (int j = -1; j <= 1; ++j)
			{
				if (i == 0 && j == 0) continue;

				if (x + j >= 0 && x + j < Width && y + i >= 0 && y + i < Height && GetCell(x + j, y + i).Type == type
						&& GetCell(x + j, y + i).IsEnd == false && GetCell(x + j, y + i).IsStart == false) ++count;
			}
		}

		return count;
	}

	/// <summary>
	/// Counts cells of type from `from` (inclusive) to the board edge in the given direction,
	/// ignoring start and end cells. With partialCount, counting stops at the first Line-type count
	/// cell.
	/// </summary>
	public int CountOnLineUntil(Sweeper.Types type, Sweeper.Directions direction, bool partialCount, Sweeper.Coord from)
	{
		int num = 0;

		int x = from.X;
		int y = from.Y;

		switch (direction)
		{
			case Sweeper.Directions.Up:
			{
				for (int i = y; i < Height; ++i)
				{
					if (partialCount && GetCell(x, i).Type == Sweeper.Types.Count
							&& GetCell(x, i).GetComponentInChildren<BlockCount>().CountType == BlockCount.CountTypes.Line) break;

					if (GetCell(x, i).Type == type && GetCell(x, i).IsEnd == false && GetCell(x, i).IsStart == false) ++num;
				}

				break;
			}

			case Sweeper.Directions.Down:
			{
				for (int i = y; i >= 0; --i)
				{
					if (partialCount && GetCell(x, i).Type == Sweeper.Types.Count
							&& GetCell(x, i).GetComponentInChildren<BlockCount>().CountType == BlockCount.CountTypes.Line) break;

					if (GetCell(x, i).Type == type && GetCell(x, i).IsEnd == false && GetCell(x, i).IsStart == false) ++num;
				}

				break;
			}

			case Sweeper.Directions.Left:
			{
				for (int i = x; i >= 0; --i)
				{
					if (partialCount && GetCell(i, y).Type == Sweeper.Types.Count
							&& GetCell(i, y).GetComponentInChildren<BlockCount>().CountType == BlockCount.CountTypes.Line) break;

					if (GetCell(i, y).Type == type && GetCell(i, y).IsEnd == false && GetCell(i, y).IsStart == false) ++num;
				}

				break;
			}


			case Sweeper.Directions.Right:
			{
				for (int i = x; i < Width; ++i)
				{
					if (partialCount && GetCell(i, y).Type == Sweeper.Types.Count
							&& GetCell(i, y).GetComponentInChildren<BlockCount>().CountType == BlockCount.CountTypes.Line) break;

					if (GetCell(i, y).Type == type && GetCell(i, y).IsEnd == false && GetCell(i, y).IsStart == false) ++num;
				}

				break;
			}
		}

		return num;
	}

	public void ResetGuides()
	{
		for (int i = 0; i < Width; ++i)
			ColumnNumbers[i].SetCount(0);

		for (int j = 0; j < Height; ++j)
			RowNumbers[j].SetCount(0);

	}

	/// <summary>
	/// Skips cells whose origin is a death point so a tile where the player died stays revealed
	/// after restart.
	/// </summary>
	public void SetCovers(bool active, bool animate)
	{
		Transform blockHolder = transform.Find("Block Holder");

		if (blockHolder == null)
		{
			Debug.Log("[SWEEPER] There is no Block Holder");
			return;
		}

		for (int i = 0; i < Width; ++i)
		{
			for (int j = 0; j < Height; ++j)
			{
				GridCell cell = GetCell(i, j);

				// nao mostra o cover se o primeiro player ja morreu

				if (m_DeathPoints != null &&
						m_DeathPoints.Contains(cell.OriginGridIndex)) continue;

				if (active) cell.Hide(animate);
				else cell.Show(animate);
			}
		}
	}

	/// <summary>
	/// Finds the first Start cell scanning column by column; leaves null if none.
	/// </summary>
	void GetStartBlock()
	{
		m_StartBlock = null;

		for (int x = 0; x < Width && m_StartBlock == null; ++x)
		{
			for (int y = 0; y < Height && m_StartBlock == null; ++y)
			{
				if (GetCell(x, y).Type == Sweeper.Types.Start) m_StartBlock = new Sweeper.Coord(x, y);
			}
		}
	}

	void InstantiatePlayer()
	{
		// A pooled player is taken only when none is held; RestartGrid and NextTutorial null
		// PlayerObject to force a fresh pop.
		if (PlayerObject == null)
			PlayerObject = MonoBehaviourSingleton<PlayerPool>.Instance.Pop();

		PlayerObject.SetActive(true);

		PlayerObject.GetComponent<CharacterAnimation>().AssignAnimationEvents(
				PlayerObject.GetComponent<Player>(), this);
	}

	public void UpdateUI_FlagCount()
	{
		RectTransform rt = FlagCountText.GetComponent<RectTransform>();
		LeanTween.scale(rt, Vector3.zero, 0.12f).setOnComplete(() =>
		{
			// D2 pads to two digits, so 7 shows as "07". The text changes only after the shrink
			// tween completes, so the swap stays hidden.
			FlagCountText.text = FlagCount.ToString("D2");
			LeanTween.scale(rt, Vector3.one, 0.12f).setEaseSpring();
		});
	}

	/// <summary>
	/// Inverse of GridToWorld. The X and Y forms are algebraically equal: (Width - 1) / 2 and
	/// Height / 2 - 0.5 give the same offset.
	/// </summary>
	public Sweeper.Coord WorldToGrid(Vector3 worldPos)
	{
		int x = Mathf.RoundToInt((worldPos.x - transform.position.x) / SpacingX + (Width - 1) / 2f);
		int y = Mathf.RoundToInt((worldPos.y - transform.position.y) / SpacingY - 0.5f + Height / 2f);

		return new Sweeper.Coord(x, y);
	}

	public Vector3 GridToWorld(Sweeper.Coord coord)
	{
		// With Width 5 and SpacingX 2, column 0 lands at (0 - 2) * 2 = -4 relative to the grid,
		// and column 4 at +4.
		float worldX = (coord.X + (1 - Width) / 2f) * SpacingX + transform.position.x;
		float worldY = (coord.Y + (1 - Height) / 2f) * SpacingY + transform.position.y;

		return new Vector3(worldX, worldY, 0f);
	}

	/* ADJACENT VERSION */

	public void ClearAdjacentList()
	{
		// Relies on both lists being the same length, since each added option gets exactly one
		// overlay.
		for (int j = 0; j < PossibleCellOptions.Count; ++j)
		{
			ActiveCellOverlays[j].TurnOff(true);
		}

		PossibleCellOptions.Clear();
		ActiveCellOverlays.Clear();
	}

	/// <summary>
	/// Offers the four orthogonal neighbours that exist, haven't been passed and aren't count
	/// cells, each with a pooled overlay. Does nothing once the player has died.
	/// </summary>
	public void SetAdjacentBlocks(Sweeper.Coord pos)
	{
		if (PlayerDied) return;

		Sweeper.Coord[] offsets =
		     {
			    new Sweeper.Coord(0, 1) , new Sweeper.Coord(0, -1) , new Sweeper.Coord(1, 0) ,
			    new Sweeper.Coord(-1, 0)
		    };

		for (int i = 0; i < offsets.Length; ++i)
		{
			Sweeper.Coord sum = pos + offsets[i];

			GridCell cell = GetCell(sum.X, sum.Y);

			if (cell && cell.PlayerPassed == false && cell.Type != Sweeper.Types.Count)
			{
				PossibleCellOptions.Add(cell);
				 
				GameObject overlay = PoolManager.Instance.Pop("Block Overlay");
				BlockOverlay blockOverlay = overlay.GetComponent<BlockOverlay>();
				ActiveCellOverlays.Add(blockOverlay);
				blockOverlay.transform.SetParent(cell.transform.GetChild(0));
				blockOverlay.transform.localPosition = Vector3.back * 0.35f;
				blockOverlay.TurnOn();
			}
		}
	}

	public List<GridCell> SysalorTesting_GetAjacentCubes()
	{
		return PossibleCellOptions;
	}

	/// <summary>
	/// Finds the cell under worldPos by raycasting from the camera through that screen point;
	/// throws if no GridCell is hit.
	/// </summary>
	void SetPlayerToBlock(Vector3 worldPos)
	{
		RaycastHit[] hits = Physics.RaycastAll(Camera.main.ScreenPointToRay(Camera.main.WorldToScreenPoint(worldPos)));
		GridCell gridCell = null;

		for (int t = 0; t < hits.Length; t++)
		{
			gridCell = hits[t].transform.GetComponent<GridCell>();

			if (gridCell) break;
		}

		if (!gridCell) throw new Exception("Player não está em cell");

		// Jogor se vincula ao pai

		PlayerObject.transform.SetParent(gridCell.transform);
		PlayerObject.transform.localPosition = -Vector3.forward;


		if (gridCell.Type == Sweeper.Types.End)
		{
			// Para o caso de o jogador chagar em endcell
			// o offset em Y é determinado pelo script do player

			// offset vertical
			PlayerObject.transform.localPosition += Vector3.down * PlayerObject.GetComponent<Player>().EndCellYOffset;

			if (Evt_ReachedEndTile != null)
				Evt_ReachedEndTile();
		}

		// Habilida as celulas adjacentes
		PlayerObject.GetComponent<Player>().CurrentCell = gridCell;

		// Blue, start and already-passed cells are safe to stand on, so a stale flag is removed
		// and the next moves are offered unless BlockAdjList is set.
		if (gridCell.Type == Sweeper.Types.Blue ||
				gridCell.Type == Sweeper.Types.Start ||
				gridCell.PlayerPassed)
		{
			if (gridCell.IsFlagged) gridCell.ToggleFlag();
			if (!BlockAdjList)
				SetAdjacentBlocks(WorldToGrid(gridCell.transform.position));
		}

		// First visit only: triggers special effects and activation, then either the dying
		// animation for red or the sweep event.
		if (gridCell.PlayerPassed == false)
		{
			if (gridCell.IsSpecial() && gridCell.Type != Sweeper.Types.Start && Evt_Special != null)
				Evt_Special();

			gridCell.ActivateBlock();

			// inicia a animação de caminhar ou morrer

			CharacterAnimation ca = PlayerObject.GetComponent<CharacterAnimation>();

			if (gridCell.Type == Sweeper.Types.Red)
			{
				// morre
				ca.BodyAnimator.ActivateDefaultTransition("Dying", 0.1f);
			}
			else
			{
				// resetar animação quando anda
				if (gridCell.Type == Sweeper.Types.Blue)
				{
					ca.BodyAnimator.SetTrigger("Reset");
				}

				// ao final da jogada se o player andou e esta vivo
				// comeca o anim de sweep do jogador

				if (Evt_PlayerSweep != null)
					Evt_PlayerSweep();
			}


		}
	}

	public void PlayerOnNewBlock()
	{
		SetPlayerToBlock(PlayerObject.transform.position);
		CharacterAnimation ca = PlayerObject.GetComponent<CharacterAnimation>();
		ca.AwakeElapsed = 0;
		ca.Sleeping = false;
	}

	/// <summary>
	/// Returns null outside 0..Width-1 / 0..Height-1, so callers such as SetAdjacentBlocks can
	/// probe past the edges.
	/// </summary>
	public GridCell GetCell(int x, int y)
	{
		if (x >= 0 && x <= Width - 1 && y >= 0 && y <= Height - 1)
			return m_Cells[x, y];

		return null;
	}

	public void SetCell(int x, int y, GridCell cell)
	{
		if (x >= 0 && x <= Width - 1 && y >= 0 && y <= Height - 1)
			m_Cells[x, y] = cell;
	}

	/// <summary>
	/// Assumes "Block Holder" children are in row-major order with exactly Width * Height entries:
	/// child i maps to (i % Width, i / Width), so with Width 4 child 6 is (2, 1).
	/// </summary>
	void FillCells()
	{
		m_Cells = new GridCell[Width, Height];

		Transform[] cells = IEnumerableExtensions.ToArray(transform.Find("Block Holder").Cast<Transform>());

		// se nao for tutorial as celulas ja tao prontas (ja preenchidas pelo editor)

		if (this.IsTutorialStatic)
			Board = new GridGeneration.Cell[Width, Height];

		for (int i = 0; i < Width * Height; ++i)
		{
			GridCell gridCell = cells[i].GetComponent<GridCell>();
			m_Cells[i % Width, i / Width] = gridCell;

			// se for tutorial ...

			if (this.IsTutorialStatic)
			{
				this.Board[i % Width, i / Width] = new GridGeneration.Cell(gridCell.Type, new Vector2(i % Width, i / Width));
				this.Board[i % Width, i / Width].Direction = gridCell.Direction;
			}
		}
	}

	public GridCell[] GetAllCellsOfType(Sweeper.Types type)
	{
		var cellsInGrid = new List<GridCell>();

		for (int x = 0; x < Width; x++)
		{
			for (int y = 0; y < Height; y++)
			{
				if (GetCell(x, y).Type == type)
				{
					cellsInGrid.Add(GetCell(x, y));
				}
			}
		}

		return cellsInGrid.ToArray();
	}

	public GridCell[] GetSurroundingCells(int x, int y)
	{
		var cellList = new List<GridCell>();

		for (int i = -1; i <= 1; i++)
		{
			for (int j = -1; j <= 1; j++)
			{
				if (i + x < 0 || i + x >= Width || j + y < 0 || j + y >= Height || (i == 0 && j == 0))
					continue;

				cellList.Add(GetCell(i + x, j + y));
			}
		}

		return cellList.ToArray();
	}

	/// <summary>
	/// Requires Board to be filled with Width x Height entries. Resets count cells and the flag
	/// count, which ends up equal to the number of red cells.
	/// </summary>
	public void ApplyBlocks(bool fromEditor)
	{
		// limpar count blocks anteriores

		m_Radials = new List<GridCell>();

		// limpa atualiza numero de bandeiras

		FlagCount = 0;

		for (int x = 0; x < Width; x++)
		{
			for (int y = 0; y < Height; y++)
			{
				GridCell cell = GetCell(x, y);

				cell.ReplaceBlock(this.Board[x, y].Type, fromEditor);
				cell.Direction = Board[x, y].Direction;

				// validações
				if (cell.Type == Sweeper.Types.Throw)
					cell.NumOfSteps = 2;
				else if (cell.Type == Sweeper.Types.Count)
					m_Radials.Add(cell);
				else if (cell.Type == Sweeper.Types.Start)
					cell.IsStart = true;
				else if (cell.Type == Sweeper.Types.End)
					cell.IsEnd = true;
				else if (cell.Type == Sweeper.Types.Red)
					FlagCount++;

				cell.ApplyVariables();
			}
		}
	}

	public int GetLives()
	{
		return m_Lives;
	}

	/// <summary>
	/// Records the death at the cell's origin index, since RestartGrid moves cells back to their
	/// origins.
	/// </summary>
	public void Lose()
	{
		PlayerDied = true;
		if (Evt_PlayerDied != null)
			Evt_PlayerDied();

		// adiciona deathpoint na lista (guarda origin do grid que morreu)
		AddDeathPoint(PlayerObject.GetComponentInParent<GridCell>().OriginGridIndex);

		//Counter
		MonoBehaviourSingletonPersistent<FlurryMgr>.Instance.DiedOnLevel();

		if (IsTutorialStatic)
		{
			//Counter
			MonoBehaviourSingletonPersistent<FlurryMgr>.Instance.DiedOnTutorial();

			//HACK : propriedade usada pra esconder a flag de tutorial durante a morte
			if (TutorialFlag.Instance && TutorialFlag.Instance.gameObject.activeInHierarchy)
				TutorialFlag.Instance.Died = true;

			// A tutorial death restarts only if no tutorial call takes over.
			if (!GameManager.Instance.TryTutorialCall(true))
				GameManager.Instance.CallDelayed(RestartGrid, PlayerObject.GetComponent<CharacterAnimation>().DeadTime);
		}
		else
		{
			m_Lives--;

			// Reaching zero ends the game; otherwise the grid restarts after the death animation
			// time.
			if (m_Lives == 0)
			{
				// perdeu feioso
				HideUI();

				GameOver = true;
				Timing.RunCoroutine(_CallLoseScreen());
			}
			else
			{
				const bool NOT_TUTORIAL = false;
				if (!GameManager.Instance.TryTutorialCall(NOT_TUTORIAL))
				{
					// reinicia a grid de novo passando os pontos de morte

					// roda essa promessa de delayed call no animator do player
					LeanTween.delayedCall(PlayerObject.GetComponent<CharacterAnimation>().DeadTime, RestartGrid);
				}
			}
		}

		// Runs on every death, including game over.
		DecreaseFlagOnDeath();
	}

	void HideUI()
	{
		// hide power up buttons

		MonoBehaviourSingleton<UpperBar>.Instance.HideButtons();

		// hide thumb

		MonoBehaviourSingleton<BoxedTutorial>.Instance.HideThumb();

		// hide flags counter
		RectTransform rectTransform = FlagCountText.transform.parent.GetComponent<RectTransform>();

		LeanTween.move(rectTransform, rectTransform.anchoredPosition3D + Vector3.down * 200, 0.2f)
		.setEaseInBack();
	}

	/// <summary>
	/// Returns every cell to its OriginGridIndex slot and tweens it there, then after DropDuration
	/// re-initializes the game and re-marks death points as passed.
	/// </summary>
	public void RestartGrid()
	{
		// passa as cells para as origens
		GridCell[,] newCells = new GridCell[Width, Height];

		// desvincula as cells
		for (int j = 0; j < Width; ++j)
		{
			for (int k = 0; k < Height; ++k)
			{
				Sweeper.Coord originIndex = GetCell(j, k).OriginGridIndex;
				// Assumes origin indices form a permutation of the board; a duplicate would leave
				// a null slot and the next loop would fail on it.
				newCells[originIndex.X, originIndex.Y] = GetCell(j, k);
			}
		}

		// move as cells para suas posicoes corretas
		for (int j2 = 0; j2 < Width; ++j2)
		{
			for (int k2 = 0; k2 < Height; ++k2)
			{
				newCells[j2, k2].GridIndex = newCells[j2, k2].OriginGridIndex.Clone();

				// desmarca a marcaçao dos mortos
				newCells[j2, k2].PlayerPassed = false;

				// inicia anim que move a cell para sua posicao correta

				LeanTween.move(newCells[j2, k2].gameObject,
							   GridToWorld(newCells[j2, k2].GridIndex), DropDuration)
				.setEaseOutBack();
			}
		}

		// atualiza a atual cells pelas blocks organizadas
		m_Cells = newCells;

		PlayerObject = null;

		Action callAfter = () =>
		{
			InitializeGame();

			foreach (var deathPoint in m_DeathPoints)
				GetCell(deathPoint.X, deathPoint.Y).PlayerPassed = true;

			SetCovers(true, true);

			ToggleCellParticlesAndAnimations(true);  	//force update particle color

			PreparePlayer();
		};

		// roda esse delayed call sozinho pois --this-- este script
		// esta desabilitado
		LeanTween.delayedCall(DropDuration, callAfter);
	}

	/// <summary>
	/// The off-screen handler runs after the slide-out finishes, so the grid objects are pooled
	/// only once they are out of view.
	/// </summary>
	void NextTutorial()
	{
		EvtOutOfScreen_Set(() =>
		{
			ReturnGridObjectsToPool();

			//limpar o player do playerobj
			PlayerObject = null;

			// instancia proximo tutorial enquanto sai o grid
			(MonoBehaviourSingleton<GameScene>.Instance as SceneLevel).NextTutorial();
		});

		MoveOutLeft();
	}

	public void Win()
	{
		// A tutorial step that isn't the last moves straight on to the next step and skips the
		// results.
		if (IsTutorialStatic && LastTutorial == false)
		{
			Evt_Special = null;
			PlayerObject.GetComponent<CharacterAnimation>().BodyAnimator.SetTrigger("SpecialAnim");
			GameManager.Instance.CallDelayed(NextTutorial, 1f);
		}
		else
		{
			GameOver = true;

			if (IsTutorialStatic)
			{
				//Counter
				MonoBehaviourSingletonPersistent<FlurryMgr>.Instance.FinishedTutorial();
			}
			else
			{
				//Counter
				MonoBehaviourSingletonPersistent<FlurryMgr>.Instance.FinishedLevel();
			}

			// remove a UI relacionada a grid a entrar em fim de jogo
			HideUI();
			MonoBehaviourSingleton<BoxedTutorial>.Instance.Hide();

			// se won, desbloqueia proximo level se ele existir OU desbloqueia proxima ilha 
			// se o level era o ultimo de um ilha normal e a proxima ilha eh uma especial

			GameManager.Instance.Won(m_Lives);
			GameManager.Instance.UnlockNextLevel();
			GameManager.Instance.CurrentProgression.SaveState();

			MEC.Timing.RunCoroutine(_CallWinScreen());
		}
	}

	IEnumerator<float> _CallWinScreen()
	{
		// deixa o jogador na casa final para curtir sua vitoria

		PlayerObject.GetComponent<CharacterAnimation>().EndGameEffect();
		yield return Timing.WaitForSeconds(3f);

		MoveOutUp();
		yield return Timing.WaitForSeconds(0.3f);

		// assim nao deixa de ficar ativo vendo o jogador flutuar da casa final

		if (PlayerObject.activeInHierarchy)
			PlayerObject.SetActive(false);

		// Antes de chamar na Screen a lógica de quais icones ela deve aparecer
		// princípios mais importantes são
		// 1 um Boolean indicando se uma ilha especial foi desbloqueada
		// 2 se a proxima ilha eh especial dai mostra o play botao em vermelhor

		// 1
		bool callSpecial = false;
		Island currentIsland = GameManager.Instance.GetCurrentIslandIndexPair().Island;

		// nao repete a mensagem caso jogador saia a partir da tela de contato de contato secreto e termine adajacencia
		// de outra ilha secreta
		if (GameManager.Instance.AdjacentSpecialIslandUnlockState_BEFORE_LastLevelWin == false &&
				GameManager.Instance.AdjacentSpecialIslandUnlockState_AFTER_LastLevelWin == true &&
				!currentIsland.IsSpecial &&
				!currentIsland.SpecialIslandId.Equals(string.Empty))
		{
			callSpecial = true;
		}

		// nao chama se ja chamado pra ilha específica adjacente, provavelmente só retorna erro
		// pois indexPair eh null
		if (GameManager.Instance.NextIslandUnlockState_BEFORE_LastLevelWin == false &&
				GameManager.Instance.NextIslandUnlockState_AFTER_LastLevelWin == true)
		{
			callSpecial = true;
		}

		// dispara chamadas dependendo das condições lógicas
		Island nextIsland = GameManager.Instance.GetNextIsland();
		int currentLevelIndex = GameManager.Instance.GetCurrentLevel().Index;

		// verifica se é o último level
		if (currentLevelIndex == currentIsland.Levels.Length)
		{
			// verifica se existe proxima ilhar (pode não existir mais islhas)
			// verifica se a proxima island eh uma especial

			if (nextIsland == null || nextIsland.IsSpecial == true)
			{
				callSpecial = true;
			}
		}


		MonoBehaviourSingleton<EndLevelMenu>.Instance
		.Show((callSpecial)
						? EndLevelMenu.EndLevelTypes.Special
						: EndLevelMenu.EndLevelTypes.Next
			 );
	}

	IEnumerator<float> _CallLoseScreen()
	{
		// pausa para ver a animaçao do player morrendo

		// nao muda esse delay sem testar ligeiramente
		// deixa uma cadencia boa de movimento da tela
		// espere aparecer a tela de perdeu
		yield return Timing.WaitForSeconds(2.5f);

		MoveOutUp();
		yield return Timing.WaitForSeconds(0.3f);

		if (Evt_ShowScoreScreen != null)
			Evt_ShowScoreScreen();

		MonoBehaviourSingleton<EndLevelMenu>.Instance.Show(EndLevelMenu.EndLevelTypes.Retry);

		if (!IsTutorialStatic)
			GameManager.Instance.Lost();
	}

	public void ReturnGridObjectsToPool()
	{
		// cada celula retorna objs filhas, se tiver na pool
		for (int i = 0; i < Width; i++)
		{
			for (int j = 0; j < Height; j++)
			{
				GridCell gridCell = GetCell(i, j);

				var flag = gridCell.ThisFlag;

				if (flag != null)
					flag.ReturnToPool();

				var marker = gridCell.ThisMarker;

				if (marker != null)
					marker.ReturnToPool();
			}
		}

		// se o jogador saiu de uma jogada sem passar ou morrer em uma cell
		// retorna o overlay que indica a jogada valer

		for (int i = 0; i < this.ActiveCellOverlays.Count; i++)
		{
			this.ActiveCellOverlays[i].ReturnToPool();
		}

		if (PlayerObject)
			PlayerObject.GetComponent<Player>().ReturnToPool();
	}

	void AddDeathPoint(Sweeper.Coord point)
	{
		m_DeathPoints.Add(point);
	}

	// hardcoded de flag, reduz em 1 o count histórico e na UI caso morte ocorra  já com todas bandeiras fixas
	void DecreaseFlagOnDeath()
	{
		if (FlagCount == 0)
		{
			// revoga a bandeira colocadad anteriormente

			bool successGuard = false;

			for (int pX = 0; pX < Width && successGuard == false; pX++)
			{
				for (int pY = 0; pY < Height && successGuard == false; pY++)
				{
					if (GetCell(pX, pY).Type == Sweeper.Types.Blue)
						if (GetCell(pX, pY).IsFlagged)
						{
							GetCell(pX, pY).SetFlag(false);
							successGuard = true;
						}
				}
			}

			if (successGuard == false)
				Debug.LogError("erro impossivel: flag count");
		}

		FlagCount--;

		UpdateUI_FlagCount();
	}

	/// <summary>
	/// Parks guides and cells just beyond the top and left edges of the view, PAD_V units off
	/// screen, as start points for the drop animations.
	/// </summary>
	void PositionGridOnEdges()
	{
		// posiciona as beiradas da grid (determinadas por padding)

		// posicionou top edge

		const float PAD_V = 4;

		for (int i = 0; i < Width; i++)
		{
			Vector3 worldPos = ColumnNumbers[i].transform.position;

			// determina as bordas

			Vector3 vport = Camera.main.WorldToViewportPoint(worldPos);

			Vector3 edge = Camera.main.ViewportToWorldPoint(new Vector3(vport.x, 1, vport.z) /* topo */ ) + Vector3.up * PAD_V;

			ColumnNumbers[i].transform.position = edge;

			for (int j = 0; j < Height; j++)
			{
				// posicionou left edge

				if (i == 0)
				{
					worldPos = RowNumbers[j].transform.position;
					vport = Camera.main.WorldToViewportPoint(worldPos);
					RowNumbers[j].transform.position = Camera.main.ViewportToWorldPoint(new Vector3(0, vport.y, vport.z) /* left */ ) + Vector3.left * PAD_V;
				}

				/* o resultado final */
				GetCell(i, j).transform.position = edge;
			}
		}
	}

	/// <summary>
	/// Shuffles the drop order, forces the start cell into the first five, and drops cellsPerDrop
	/// cells per DropWait; then slides in the column and row guides.
	/// </summary>
	IEnumerator<float> _AnimNewGrid(bool callReady)
	{
		const float CELL_DURATION = 1f;

		// retorna quantos blocos ser caem em cada dropwait
		int cellsPerDrop = Mathf.CeilToInt(this.DropWait * Width * Height / CELL_DURATION);

		const float HINT_DURATION = 0.5f;
		// With HintWait 0.05 and Width 6, ceil(0.05 * 6 / 0.5) = 1 column per wait.
		int colHintsPerWait = Mathf.CeilToInt(this.HintWait * Width / HINT_DURATION);
		int rowHintsPerWait = Mathf.CeilToInt(this.HintWait * Height / HINT_DURATION);

		PositionGridOnEdges();

		// utilizado para fazer ordem aleatoria
		Sweeper.Coord[] coords = new Sweeper.Coord[Width * Height];

		int startK = 0; // guarda index da cell start para ser sorteada posicao random/embaralhada

		for (int i = 0; i < Width; i++)
		{
			for (int j = 0; j < Height; j++)
			{
				// Y as "linhas" X as colunas
				int index = i * Height + j;

				// coords initialized in the normal sort possition
				coords[index] = new Sweeper.Coord(i, j);
			}
		}

		// embaralha a ordem com que as celulas vao cair na grid
		Sweeper.ShuffleArrayUnity(coords);


		// encontra a cell Start no array das coords

		for (int g = 0; g < Width * Height; g++)
		{
			int i = coords[g].X;
			int j = coords[g].Y;

			if (GetCell(i, j).Type == Sweeper.Types.Start)
			{
				// armazena index da cell start
				startK = g;
			}
		}

		// se o start estiver depois da quinta cell, traz ele para
		// uma das primeiras posicoes
		if (startK >= 5)
		{
			// != 0 pois start deve ser antes da end cell e jogador nao pode estar na end cell

			var rdmIndex = UnityEngine.Random.Range(1, Mathf.Min(5, Width * Height));

			var tempCoord = coords[rdmIndex].Clone();

			coords[rdmIndex] = coords[startK].Clone();
			coords[startK] = tempCoord.Clone();
		}



		// ordena as cells em seu devido lugar
		for (int i = 0, w = 0; i < Width * Height; )
		{
			int x = coords[i].X;
			int y = coords[i].Y;

			if (GetCell(x, y).Type == Sweeper.Types.Start)
			{
				// must wait for the start cell move before showing the player
				
				System.Action callAfter = () =>
				{
					// call up the player instance - dependant on this game object

					if (Evt_StartBlockReady != null)
					{
						Evt_StartBlockReady();
						// Cleared after firing so the handler runs at most once per assignment.
						Evt_StartBlockReady = null;
					}
				};

				LeanTween
				.move(GetCell(x, y).gameObject, GridToWorld(new Sweeper.Coord(x, y)), DropDuration)
				.setEaseOutBack()
				.setOnComplete(callAfter);
			}
			else
			{
				LeanTween
				.move(GetCell(x, y).gameObject, GridToWorld(new Sweeper.Coord(x, y)), DropDuration)
				.setEaseOutBack()
				.setOnComplete( ()=>
				{
				});
			}

			w++;

			// w is reset after each wait, so the wait happens once every cellsPerDrop cells.
			if (w > 0 && w % cellsPerDrop == 0)
			{
				yield return Timing.WaitForSeconds(DropWait);
				w = 0;
			}

			++i;
		}

		// Animação de apresentar os hints na mesma ordem que causa efeito visual mais legal no spawn do grid

		// coluna

		for (int i = 0; i < Width; i++)
		{
			ColumnNumbers[i].TxtCanvas.gameObject.SetActive(true);

			Timing.RunCoroutine(_AnimShowGuides(ColumnNumbers[i], Sweeper.Directions.Down, i).CancelWith(ColumnNumbers[i].gameObject));

			if (i > 0 && i % colHintsPerWait == 0)
			{
				yield return Timing.WaitForSeconds(HintWait);
			}
		}

		// linha
		for (int j = 0; j < Height; j++)
		{
			Timing.RunCoroutine(_AnimShowGuides(RowNumbers[j], Sweeper.Directions.Right, j).CancelWith(RowNumbers[j].gameObject));

			if (j > 0 && j % rowHintsPerWait == 0)
			{
				yield return Timing.WaitForSeconds(HintWait);
			}
		}

		if (this.Evt_GridReady != null)
			if (callReady) this.Evt_GridReady();
	}

	/// <summary>
	/// Eases a guide from where it was parked to its final position next to the board; the end
	/// point uses the same offsets as InstantiateGuides.
	/// </summary>
	IEnumerator<float> _AnimShowGuides(TextSelector ts, Sweeper.Directions d, int index)
	{
		// similares ao movedrop only executam em elementos diff

		var trans = ts.transform;

		float elapsed = 0f;
		float duration = HintDuration;

		Vector3 startPos = trans.position;
		Vector3 endPos = Vector3.zero;

		if (d == Sweeper.Directions.Down)
		{
			endPos = GridToWorld(new Sweeper.Coord(index, Height - 1)) + Vector3.up * TextSpacingY
			+ new Vector3(0f, .44f, 0f);
		}
		else if (d == Sweeper.Directions.Right)
		{
			endPos = GridToWorld(new Sweeper.Coord(0, index)) - Vector3.right * TextSpacingX
			+ new Vector3(-0.08f, 0.63f, 0f);
		}

		ts.TxtCanvas.gameObject.SetActive(true);

		while (elapsed < duration)
		{
			elapsed = Mathf.Min(elapsed + Time.deltaTime, duration);

			float percent = Sweeper.ease_out_back(elapsed, 0, 1, duration);

			trans.position = Vector3.LerpUnclamped(startPos, endPos, percent);

			yield return Timing.WaitForOneFrame;
		}

		trans.position = endPos;
	}

	public void MoveOutUp()
	{
		SoundEffectsPlayer.Instance.Play("sfx-gameplay-grid-vai-embora");
		// CancelWith stops the slide coroutine if this object is destroyed before the off-screen
		// event fires.
		Timing.RunCoroutine(_AnimGridOutUp().CancelWith(gameObject));
	}
	IEnumerator<float> _AnimGridOutUp()
	{
		float offset = Height + 1;
		const float duration = 1;

		Vector3 startPos = transform.position;
		var vport = Camera.main.WorldToViewportPoint(startPos);

		/*new border points */
		Vector3 endPos = Camera.main.ViewportToWorldPoint(new Vector3(vport.x, 1, vport.z) /* upper extreme */ ) + Vector3.up * offset;

		LeanTween.move(gameObject, endPos, duration).setEaseOutExpo();

		yield return Timing.WaitForSeconds(duration);

		if (Evt_GridWentOffScreen != null)
		{
			Evt_GridWentOffScreen();
		}
	}

	public void MoveOutLeft()
	{
		SoundEffectsPlayer.Instance.PlaySpecificPitch("audio-windy-1", 1.25f);
		// Stops only Unity coroutines on this object, not MEC ones; those are tied to objects
		// through CancelWith.
		StopAllCoroutines();
		Timing.RunCoroutine(_AnimGridOutLeft().CancelWith(gameObject));
	}
	IEnumerator<float> _AnimGridOutLeft()
	{
		float offset = Width + 1;
		const float duration = 1;

		Vector3 startPos = transform.position;
		var vport = Camera.main.WorldToViewportPoint(startPos);

		/*new border points */
		Vector3 endPos = Camera.main.ViewportToWorldPoint(new Vector3(0, vport.y, vport.z) /* left extreme */ ) + Vector3.left * offset;

		LeanTween.move(gameObject, endPos, duration).setEaseOutExpo();

		yield return Timing.WaitForSeconds(duration);

		if (Evt_GridWentOffScreen != null)
		{
			Evt_GridWentOffScreen();
		}
	}

	public void MoveInFromRight(float delay, bool callReady)
	{
		Timing.RunCoroutine(_AnimGridInFromRight(delay, callReady).CancelWith(gameObject));
	}

	/// <summary>
	/// Moves the grid 20 units right instantly, then eases it back over one second after the delay.
	/// </summary>
	IEnumerator<float> _AnimGridInFromRight(float delay, bool callReady)
	{
		transform.Translate(Vector3.right * 20);

		yield return Timing.WaitForSeconds(delay);

		float elapsed = 0f;
		const float duration = 1;

		Vector3 startPos = transform.position;
		Vector3 endPos = startPos + Vector3.left * 20;
		while (elapsed < duration)
		{
			elapsed = Mathf.Min(elapsed + Time.deltaTime, duration);

			float percent = Sweeper.ease_out_expo(elapsed, 0, 1, duration);

			transform.position = Vector3.LerpUnclamped(startPos, endPos, percent);

			yield return Timing.WaitForOneFrame;
		}

		if (this.Evt_GridReady != null)
			if (callReady) this.Evt_GridReady();
	}

	/// <summary>
	/// Tutorial build-up: guides slide in, then cells drop one at a time from the top row down.
	/// Each red cell shakes if requested, bumps its row and column counters and nearby count cells.
	/// </summary>
	public IEnumerator<float> _AnimTutorial(bool callReady, bool shake)
	{
		// determina as bordas da grid
		PositionGridOnEdges();

		// anima a aparição das hints row e column

		for (int i = 0; i < Width; i++)
		{
			Timing.RunCoroutine(_AnimShowGuides(ColumnNumbers[i], Sweeper.Directions.Down, i).CancelWith(ColumnNumbers[i].gameObject).CancelWith(ColumnNumbers[i].gameObject));
			yield return Timing.WaitForSeconds(HintWait);
		}

		for (int j = 0; j < Height; j++)
		{
			Timing.RunCoroutine(_AnimShowGuides(RowNumbers[j], Sweeper.Directions.Right, j).CancelWith(RowNumbers[j].gameObject));
			yield return Timing.WaitForSeconds(HintWait);
		}

		yield return Timing.WaitForSeconds(HintDuration - HintWait);

		int[] cols = new int[Width];
		int[] rows = new int[Height];

		for (int j = Height - 1; j >= 0; j--)
		{
			for (int i = 0; i < Width; i++)
			{
				GridCell c = GetCell(i, j);

				Vector3 startPos = c.transform.position;
				Vector3 endPos = GridToWorld(new Sweeper.Coord(i, j));

				// (estende visualmente os avaliable buttons pra cima das outras peças)
				c.SetSpriteLayer(10);

				// Each cell waits for the previous one to land, so the drop is strictly one cell
				// at a time.
				yield return Timing.WaitUntilDone(Timing.RunCoroutine(_AnimMoveCell(c, startPos, endPos, true).CancelWith(c.gameObject)));

				c.SetSpriteLayer(0);

				// SE A PEÇA QUE CAIU FOR VERMELHA

				if (c.Type == Sweeper.Types.Red)
				{
					rows[j]++;
					cols[i]++;

					if (shake)
					{
						SoundEffectsPlayer.Instance.Play("sfx-tutorial-tile-vermelho");

						yield return Timing.WaitForSeconds(0.12f);

						c.SetSpriteLayer(10);
						c.Feedback("shake");
						yield return Timing.WaitForSeconds(0.5f);
						c.Feedback("reset");
					}
					else
					{
						yield return Timing.WaitForSeconds(0.12f);
					}

					// SCALE DA PECA
					LeanTween.scale(c.gameObject, Vector3.one * 1.2f, 0.2f).setEaseOutBack().setOnComplete(() =>
					{
						LeanTween.scale(c.gameObject, Vector3.one, 0.2f).setEaseInSine().setOnComplete(() =>
						{
							// volta layer da casa
							c.SetSpriteLayer(0);
						});
					});


					void IncreaseRowCount()
					{
						RowNumbers[j].IncreaseCount();
						RowNumbers[j].AnimShrink();
					}
					RowNumbers[j].AnimEnlarge(IncreaseRowCount);

					void IncreaseColumnCount()
					{
						ColumnNumbers[i].IncreaseCount();
						ColumnNumbers[i].AnimShrink();
					}
					ColumnNumbers[i].AnimEnlarge(IncreaseColumnCount);

					ActivateRadialsAround(i, j);

					yield return Timing.WaitForSeconds(0.45f);
				}
				// irremediavelmente  nao tem tempo pra ter um wait caso o block nao seja vermelho
			}
		}

		if (this.Evt_GridReady != null)
			if (callReady) this.Evt_GridReady();
	}

	/// <summary>
	/// Count cells drop together first, then the remaining cells drop one by one from the top row
	/// down. Every landed cell adds an arrow to nearby count cells, and red ones bump the counters.
	/// </summary>
	public IEnumerator<float> _AnimRadial(bool callReady, bool shake)
	{
		// determina as bordas da grid
		PositionGridOnEdges();

		// pega os "radials" antes da animação da grid toda (requere os ignorar quando o resto da grid cair)

		var radials = new List<GridCell>();

		for (int i = 0; i < Width; i++)
		{
			for (int j = 0; j < Height; j++)
			{
				if (GetCell(i, j).Type == Sweeper.Types.Count)
				{
					radials.Add(GetCell(i, j));
				}
			}
		}


		// anima a aparição das hints row e column

		for (int i = 0; i < Width; i++)
		{
			Timing.RunCoroutine(_AnimShowGuides(ColumnNumbers[i], Sweeper.Directions.Down, i).CancelWith(ColumnNumbers[i].gameObject));
			yield return Timing.WaitForSeconds(HintWait);
		}

		for (int j = 0; j < Height; j++)
		{
			Timing.RunCoroutine(_AnimShowGuides(RowNumbers[j], Sweeper.Directions.Right, j).CancelWith(RowNumbers[j].gameObject));
			yield return Timing.WaitForSeconds(HintWait);
		}



		// agora, por fim, os cubos radiais caem antes dos outros.

		foreach (var c in radials)
		{
			Vector3 startPos = c.transform.position;
			Vector3 endPos = GridToWorld(c.GridIndex);

			Timing.RunCoroutine(_AnimMoveCell(c, startPos, endPos, true).CancelWith(c.gameObject));
		}

		// espera os cubos radiais caírem antes de começar a iteração dos outros cubos
		// caem juntos

		yield return Timing.WaitForSeconds(DropDuration);


		yield return Timing.WaitForSeconds(0.35f);

		int[] cols = new int[Width];
		int[] rows = new int[Height];

		// começa de baixo pra cima para que cubos vermelhos apareçam depois de hints row radiais serem expandidos
		for (int j = Height - 1; j >= 0; j--)
		{
			for (int i = 0; i < Width; i++)
			{
				GridCell c = GetCell(i, j);

				// pula casa radial
				if (radials.Contains(c))
					continue;

				Vector3 startPos = c.transform.position;
				Vector3 endPos = GridToWorld(new Sweeper.Coord(i, j));

				c.SetSpriteLayer(10);
				yield return Timing.WaitUntilDone(Timing.RunCoroutine(_AnimMoveCell(c, startPos, endPos, true).CancelWith(c.gameObject)));
				c.SetSpriteLayer(0);


				// SE A PEÇA QUE CAIU FOR VERMELHA

				// se for red, expande o hint radial de acordo com expand layer

				if (c.Type == Sweeper.Types.Red)
				{
					rows[j]++;
					cols[i]++;

					// The shake runs only for reds that border a count cell.
					if (shake && ContainsRadialsAround(i, j))
					{
						SoundEffectsPlayer.Instance.Play("sfx-tutorial-tile-vermelho");

						yield return Timing.WaitForSeconds(0.12f);
						GetCell(i, j).SetSpriteLayer(10);

						// TREMIDA NAS FRENTES RED2RADIAL

						GetCell(i, j).Feedback("shake");
						yield return Timing.WaitForSeconds(.5f);
						GetCell(i, j).Feedback("reset");

						LeanTween.scale(GetCell(i, j).gameObject, Vector3.one * 1.2f, 0.2f).setEaseOutBack().setOnComplete(() =>
						{
							LeanTween.scale(GetCell(i, j).gameObject, Vector3.one, 0.2f).setEaseInSine().setOnComplete(() =>
							   {
								   GetCell(i, j).SetSpriteLayer(0);
							   });
						});
					}
					else
					{
						yield return Timing.WaitForSeconds(0.12f);
					}
				}

				// esses eventos acontecem depois do wait pois caso caia uma red os outros radials devem estar agrupados antes
				ActivateRadialsAround(i, j);

				if (GetCell(i, j).Type == Sweeper.Types.Red)
				{
					RowNumbers[j].IncreaseCount();
					ColumnNumbers[i].IncreaseCount();



					yield return Timing.WaitForSeconds(0.45f);
				}
			}
		}

		if (this.Evt_GridReady != null && callReady)
			this.Evt_GridReady();
	}

	bool ContainsRadialsAround(int x, int y)
	{
		for (int j = -1; j <= 1; j++)
		{
			for (int k = -1; k <= 1; k++)
			{
				if (x + j < 0 || x + j >= Width || y + k < 0 || y + k >= Height || (j == 0 && k == 0)) continue;

				if (GetCell(x + j, y + k).Type == Sweeper.Types.Count)
				{
					return true;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Adds an arrow from (x, y) to each neighbouring count cell and, if (x, y) is red, increments
	/// that count cell and plays its scale animation.
	/// </summary>
	void ActivateRadialsAround(int x, int y)
	{
		for (int j = -1; j <= 1; j++)
		{
			for (int k = -1; k <= 1; k++)
			{
				if (x + j < 0 || x + j >= Width || y + k < 0 || y + k >= Height || (j == 0 && k == 0)) continue;

				if (GetCell(x + j, y + k).Type == Sweeper.Types.Count)
				{
					BlockCount bc = GetCell(x + j, y + k).GetComponentInChildren<BlockCount>();
					bc.AddArrowFromCell(x, y);

					if (GetCell(x, y).Type == Sweeper.Types.Red)
					{
						// aumenta contado dessa tb!

						bc.IncreaseCountBy1();

						// player a animaçao no counter

						GetCell(x + j, y + k).transform.Find("Sprite").GetComponent<Animator>().SetTrigger("Scale");
					}
				}
			}
		}

	}

	IEnumerator<float> _AnimMoveCell(GridCell cell, Vector3 from, Vector3 to, bool playSound)
	{
		float elapsed = 0f;
		float duration = DropDuration;
		bool soundPlayed = false;

		while (elapsed < duration)
		{
			elapsed = Mathf.Min(elapsed + Time.deltaTime, duration);

			// The ease-out-back overshoots past the target and settles back on it, which is why
			// LerpUnclamped is used.
			float percent = Sweeper.ease_out_back(elapsed, 0, 1, duration, 0.5f);

			cell.transform.position = Vector3.LerpUnclamped(from, to, percent);

			// da um play no som quando ta prestes a parar

			if (playSound && percent > 0.85f && !soundPlayed)
			{
				soundPlayed = true;
				SoundEffectsPlayer.Instance.Play("sfx-tutorial-tile-caindo");
			}

			yield return Timing.WaitForOneFrame;
		}

		// garantir que nunca vai passar da posição final;

		cell.transform.position = to;
	}
}
