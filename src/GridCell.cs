using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// Holds one board cell's state and its single child Block: ReplaceBlock swaps the block, Show and
/// Hide fade the cover sprite over it, and SetFlag trades flags with the shared count on
/// Grid.instance.
/// </summary>
public class GridCell : MonoBehaviour {
    [ReadOnly]
    public Sweeper.Types Type;
    [ReadOnly]
    public bool PlayerPassed = false;

    [ReadOnly]
    public Sweeper.Coord GridIndex;
    [ReadOnly]
    public Sweeper.Coord OriginGridIndex;
    [ReadOnly]
    public bool IsStart;
    [ReadOnly]
    public bool IsEnd;
    [ReadOnly]
    public bool IsFlagged;
    [ReadOnly]
    public bool HasActivated;
    [ReadOnly]
    public bool IsEntry;
    [ReadOnly]
    public bool IsCovered;



    public bool AllowFlagging = true;
    [Space]
    public Sprite RadialShadow;

    [HideInInspector]
    public Flag ThisFlag;
    [HideInInspector]
    public DeathMarker ThisMarker;

    public SpriteRenderer Cover;
    GameObject CoverGO { get { return Cover.gameObject; } }
    Block Block;
    /// <summary>
    /// The two OneTimeEvt events are set to null right after they fire, so each subscriber runs at
    /// most once; Evt_Activated stays subscribed until ClearEvent.
    /// </summary>
    public event Action OneTimeEvt_CellClick;
    public event Action Evt_Activated;
    public event Action OneTimeEvt_FlagOn;

    /// <summary>
    /// Static, so one subscription hears flag changes on every cell, with the cell passed as the
    /// argument.
    /// </summary>
    public static event Action<GridCell> Evt_PlacedFlag;
    public static event Action<GridCell> Evt_RemovedFlag;

    #region BlockVariables
    [Space]
    [Header("Block Variables")]
    public BlockCount.CountTypes CountType;
    public Sweeper.Directions Direction;
    public int NumOfSteps;
    #endregion

    #region Functions
    void Start() {
        // Records the index the cell holds when Start runs, before any later change to GridIndex.
        OriginGridIndex = GridIndex.Clone();
    }

    public void ClearEvent() {
        Evt_Activated = null;
    }

    /// <summary>
    /// Passing true to GetComponentInChildren finds the old block even when it is inactive, and
    /// DestroyImmediate removes it at once so the lookups below cannot return it.
    /// </summary>
    public void ReplaceBlock(Sweeper.Types newType, bool fromEditor) {
        Block _block = gameObject.GetComponentInChildren<Block>(true);
        if(_block) {
            DestroyImmediate(_block.gameObject);
        }

        Type = newType;
        GameObject newBlock = null;
        // The editor path loads the prefab from Resources by name; at runtime it is looked up in
        // the GlobalPrefabs table under a key such as "Block Red".
        if(fromEditor) {
            newBlock = Instantiate(Resources.Load(string.Format("Blocks/Block {0}", newType)) as GameObject);
        }
        else {
            newBlock = Instantiate(GlobalPrefabs.Prefabs[string.Format("Block {0}", newType)]);
        }

        newBlock.transform.SetParent(transform.Find("Sprite"));

        // Scale and local position are set after parenting, so the new block sits at the Sprite
        // child's origin whatever its world placement was.
        newBlock.transform.localScale = Vector3.one;

        // Block variables go back to their defaults for every new block, so earlier settings do
        // not carry over to a different type.
        CountType = BlockCount.CountTypes.Surrounding;
        Direction = Sweeper.Directions.Up;
        NumOfSteps = 1;

        Block = newBlock.GetComponent<Block>();
        Block.Cell = this;
        if(newType == Sweeper.Types.End) {
            newBlock.transform.localPosition = Vector3.up * 0.1f;
        }
        else {
            newBlock.transform.localPosition = Vector3.zero;
        }

        // Every type except Count is uncovered at once without animation.
        if(Type != Sweeper.Types.Count) {
            Show(false);
        }
    }

    public void ActivateBlock() {
        // The flag is cleared and refunded before PlayerPassed is set; afterwards SetFlag ignores every call.
        SetFlag(false);
        PlayerPassed = true;

        Block _block = transform.GetComponentInChildren<Block>();
        // IsSpecial is true for every type except Red and Blue, so the block is read as a
        // SpecialBlock and its particle is stopped when it has one.
        if(IsSpecial() && (_block as SpecialBlock).Particle) {
            ParticleSystem particle = (_block as SpecialBlock).Particle;
            particle.Stop();
        }

        // Handlers run before the block's own Activate.
        if(Evt_Activated != null) {
            Evt_Activated();
        }

        _block.Activate();
        if(Type == Sweeper.Types.Red) {
            // A Red cell gets a crack from the pool instead of being revealed, and its animation
            // starts 20 frames later.
            GameObject crackGO = PoolManager.Instance.Pop("Block Crack");
            crackGO.transform.SetParent(transform.GetChild(0));
            crackGO.transform.localPosition = new Vector3(0, 0, -0.334f);
            BlockCrack bc = crackGO.GetComponent<BlockCrack>();
            GameManager.Instance.CallAfterFrames(() => {
                bc.Crack.SetActive(true);
                bc.ThisAnimator.SetTrigger("Crack");
            }, 20);
        }
        else if(Type != Sweeper.Types.Start
        && Type != Sweeper.Types.Count) {
            Show(true);
        }
    }

    public void Show(bool animate) {
        // Show fades the cover when animated; otherwise it disables the cover and sets it clear at
        // once.
        IsCovered = false;
        if(animate) {
            CoverOff();
        }
        else {
            CoverGO.SetActive(false);
            Cover.color = Sweeper.Colors.whiteClear;
        }

        Block.Show(animate);
    }

    public void Hide(bool animate) {
        // End, Count and Start cells are never covered.
        if(Type == Sweeper.Types.End ||
        Type == Sweeper.Types.Count ||
        Type == Sweeper.Types.Start ){ return; }

        IsCovered = true;
        if(animate) {
            CoverOn();
        }
        else {
            CoverGO.SetActive(true);
            Cover.color = Color.white;
        }

        Block.Hide(animate);
    }

    void CoverOn() {
        // An active cover may still be running a CoverOff fade, whose completion callback would
        // disable it, so that tween is cancelled first.
        if(CoverGO.activeInHierarchy) {
            LeanTween.cancel(CoverGO);
        }
        else { CoverGO.SetActive(true); }

        // The cover fades from clear to opaque white over 0.175 seconds.
        LeanTween.color(CoverGO, Color.white, 0.175f).setFromColor(Sweeper.Colors.whiteClear);
    }

    void CoverOff() {
        LeanTween.cancel(CoverGO);
        // The cover snaps to opaque before fading, so the fade-out always starts from full white,
        // and it is disabled once the fade ends.
        Cover.color = Color.white;
        LeanTween.color(CoverGO, Sweeper.Colors.whiteClear, 0.175f).setOnComplete(() => {
            CoverGO.SetActive(false);
        });
    }

    public bool IsSpecial() {
        return Type != Sweeper.Types.Red && Type != Sweeper.Types.Blue;
    }

    /// <summary>
    /// Copies the inspector block variables onto the child block of the matching type: Throw takes
    /// Direction and NumOfSteps, Count takes CountType and Direction, and MoveBoard, MoveLine and
    /// Swap take Direction only.
    /// </summary>
    public void ApplyVariables() {
        switch(Type) {
            case Sweeper.Types.Throw:
                transform.GetComponentInChildren<BlockThrow>().MoveDirection = Direction;
                transform.GetComponentInChildren<BlockThrow>().NoOfSteps = NumOfSteps;
                break;
            case Sweeper.Types.MoveBoard:
                transform.GetComponentInChildren<BlockMoveBoard>().MoveDirection = Direction;
                break;
            case Sweeper.Types.MoveLine:
                transform.GetComponentInChildren<BlockMoveLine>().MoveDirection = Direction;
                break;
            case Sweeper.Types.Swap:
                transform.GetComponentInChildren<BlockSwap>().MoveDirection = Direction;
                break;
            case Sweeper.Types.Count:
                transform.GetComponentInChildren<BlockCount>().CountType = CountType;
                transform.GetComponentInChildren<BlockCount>().direction = Direction;
                break;
            default: break;
        }

        transform.GetComponentInChildren<Block>().transform.localScale = Vector3.one;
        if(IsSpecial()) {
            (transform.GetComponentInChildren<Block>() as SpecialBlock).LoadSprite();
        }
    }

    public void ToggleFlag() {
        // Only the player toggle checks AllowFlagging; direct SetFlag calls such as the one in
        // ActivateBlock do not.
        if(!AllowFlagging) return;

        SetFlag(!IsFlagged);
    }

    public void SetFlag(bool active) {
        // Once the player has stepped here the cell can never gain or lose a flag; ActivateBlock
        // clears its flag before setting PlayerPassed.
        if(PlayerPassed) return;
        // Count, Start and End cells cannot hold flags.
        if(Type == Sweeper.Types.Count ||
            Type == Sweeper.Types.Start ||
            Type == Sweeper.Types.End) return;

        // A request for the state the cell already has does nothing, so the shared count is never
        // moved twice.
        if(IsFlagged != active) {
            if(active) {
                //If No of flag is not enough
                if(Grid.instance.FlagCount == 0) return;

                IsFlagged = true;

                // Grid.instance.FlagCount is a shared pool: with 3 left, placing leaves 2 and
                // removing returns it to 3, and at 0 placement is refused above.
                Grid.instance.FlagCount--;
                Grid.instance.UpdateUI_FlagCount();

                ThisFlag = PoolManager.Instance.Pop("Flag").GetComponent<Flag>();
                ThisFlag.ThisCell = this;
                ThisFlag.transform.SetParent(transform.GetChild(0));
                ThisFlag.transform.localPosition = new Vector3(0, 0.46f, -0.5f);
                ThisFlag.ThisAnimator.SetTrigger("Arrive");

                if(Evt_PlacedFlag != null) {
                    Evt_PlacedFlag(this);
                }

                // Fires on the first flag placed here only, then is cleared.
                if(OneTimeEvt_FlagOn != null) {
                    OneTimeEvt_FlagOn();
                    OneTimeEvt_FlagOn = null;
                }
            }
            else {
                IsFlagged = false;

                Grid.instance.FlagCount++;
                Grid.instance.UpdateUI_FlagCount();

                // The flag plays its Cancel animation and the cell drops its reference.
                ThisFlag.ThisAnimator.SetTrigger("Cancel");
                ThisFlag = null;

                if(Evt_RemovedFlag != null) {
                    Evt_RemovedFlag(this);
                }
            }
        }
    }

    /// <summary>
    /// Maps a keyword to a trigger on the Sprite child's Animator; any other string throws.
    /// </summary>
    public void Feedback(string feedback) {
        Animator animator = transform.Find("Sprite").GetComponent<Animator>();
        switch(feedback) {
            case "up": animator.SetTrigger("Lifted"); break;
            case "down": animator.SetTrigger("Touched"); break;
            case "shake": animator.SetTrigger("Shake"); break;
            case "scale": animator.SetTrigger("Scale"); break;
            case "reset": animator.SetTrigger("Reset"); break;
            default: throw new System.Exception();
        }
    }

    public void CellClicked() {
        if(OneTimeEvt_CellClick != null) {
            OneTimeEvt_CellClick();
            OneTimeEvt_CellClick = null;
        }
    }

    public void SetSpriteLayer(int layer) {
        // GetComponentsInChildren without arguments skips inactive objects, so a disabled cover
        // keeps its old sorting order.
        SpriteRenderer[] _sprites = GetComponentsInChildren<SpriteRenderer>();
        foreach(SpriteRenderer _sprite in _sprites) {
            _sprite.sortingOrder = layer;
        }
    }
    #endregion
}
