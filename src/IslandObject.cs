/*
 * Sets the colors and level-button states of one island. UpdateIsland first resets colors through
 * ColorizeIsland, then reads each level's stored score and unlock flag from GameManager data to
 * lock or unlock its button and light the way leading to it. When the island has a special island,
 * it also fills that island's bar, settles its lock animation and links the two through
 * SideIslandObject. GetIslandObjectById looks islands up in CameraMovement's island list.
 */
using UnityEngine;
using UnityEngine.UI;

public class IslandObject: MonoBehaviour
{
	[SerializeField]
	protected string m_Id = string.Empty;
	public Sweeper.Directions[] NavigationDirections;
	public IslandObject SideIslandObject = null;

	#region Level colors
	[Space]
	public bool UpdateEditor = false;
	[Header("Level Colors")]
	public Color Back;
	public string BackPath = "Back";
	public Color Pattern;
	public string PatternPath = "Flag";
	#endregion

	#region Button colors
	[Header("Button Colors")]
	public Color WayOn;
	public Color WayOff;
	public Color BtNotSelected;
	public Color TxtNotSelected;
	public Color BtSelected;
	public Color TxtSelected;

	[Space]
	public string WaysPath = "Ways";
	public string WayTestPath = "Ways/Way (0)";
	public string BtsPath = "Levels";
	public string BtTestPath = "Levels/Button Level (0)";
	public string BtBackPath = "Button BG";
	public string BtTxtPath = "Button BG/Number";
	#endregion

	public ScreenAnimator ScreenAnim;
	
	public virtual void UpdateIsland()
	{
        // An empty id makes UpdateIsland return before doing anything, ScreenAnim lookup included.
        if(m_Id.Equals(string.Empty))
			return;

		ScreenAnim = GetComponent<ScreenAnimator>();

        ColorizeIsland();

		GameManager.IslandIndexPair pair = GameManager.Instance.GetIslandById(m_Id);

		// A negative pair.Index skips all button and special-island work.
		if(pair.Index >= 0)
		{
			ButtonLevel[] levels = transform.Find("Levels").GetComponentsInChildren<ButtonLevel>();
            
            Level[] levelData = pair.Island.Levels;
            
            for(int i = 0; i < levelData.Length; i++)
            {
                // -1 is the no-score default; a level counts as unlocked when its flag is set or
                // any score of 0 or more is stored.
                int levelScore = PlayerPrefsWrapper.GetInt(PlayerPrefsKeys.GetLevelScoreKey(pair.Island.Id, levelData[i].Index), -1);
                bool unlockState = levelData[i].GetUnlocked();

                if(unlockState || levelScore >= 0)
                {
                    // Buttons are indexed by the 1-based level Index minus one, and the way lit is
                    // the button's Level minus one, so unlocking level 3 colors "Way (2)" with
                    // WayOn.
                    levels[levelData[i].Index-1].State = ButtonLevel.States.Unlocked;
                    levels[levelData[i].Index-1].Stars = levelScore;
                    HighlightWay(levels[levelData[i].Index-1].Level-1);
                }
                else
                {
                    levels[levelData[i].Index-1].State = ButtonLevel.States.Locked;
                }

                levels[levelData[i].Index-1].UpdateAppearance();
            }

            // Level bar displayed on island
            string specialIslandId = pair.Island.SpecialIslandId;
            if(specialIslandId.Equals(string.Empty) == false)
            {
                SpecialIslandObject specialIslandObject = IslandObject.GetIslandObjectById(specialIslandId) as SpecialIslandObject;
                specialIslandObject.SetBar(GameManager.Instance.GetIslandScore(pair.Island));

                Island specialIsland = GameManager.Instance.GetIslandById(specialIslandId).Island;
                if(specialIsland.GetUnlocked())
                {
                    // The lock animation is jumped to its end (normalized time 1.0) unless this
                    // special island went from locked to unlocked on the last level win and is the
                    // buffered one; in that case it is left as it is here.
                    bool specialUnlockedAndLockNotAnimated = GameManager.Instance.AdjacentSpecialIslandUnlockState_BEFORE_LastLevelWin == false && GameManager.Instance.AdjacentSpecialIslandUnlockState_AFTER_LastLevelWin == true && GameManager.Instance.BufferedAdjacentSpecialIsland == specialIsland;
                    if(specialUnlockedAndLockNotAnimated == false)
                    {
                        specialIslandObject.Lock.GetComponent<Animator>().Play("OpenSpecialLevel", 0, 1.0f);
                    }
                }

                // Links both islands to each other through SideIslandObject.
                SideIslandObject = specialIslandObject;
                specialIslandObject.SideIslandObject = this;
            }
		}
	}

	public string GetIslandId()
	{
		return m_Id;
	}

	private void HighlightWay(int wayId)
	{
        // A missing "Way (n)" child is ignored.
        Transform way = transform.Find("Ways").Find("Way (" + wayId + ")");
		if(way != null)
		{
			way.GetComponent<Image>().color = WayOn;
		}
	}
	
    public static IslandObject GetIslandObjectById(string setId)
    {
        // Scans in CameraMovement's island order and returns the first island with a matching id,
        // or null when none matches.
        IslandObject[] setIslands = CameraMovement.Instance.Islands;
        
        for (int i = 0; i < setIslands.Length; i++)
        {
            if (setIslands[i].GetIslandId() == setId)
                return setIslands[i];
        }
        return null;
    }

	/**
	 * Used in the editor, to fix level numbers (on buttons) when re-arranging the button list. 
	 */ 
	public void FixLevelIds()
	{
		// Only children named "Button Level (1)" through "Button Level (10)" are renumbered, each
		// to its own number; any others keep their Level.
		for(int i = 1; i <= 10; i++)
		{
			Transform buttonLevel = transform.Find("Levels").Find("Button Level ("+i+")");

			if(buttonLevel != null)
			{
				ButtonLevel level = buttonLevel.GetComponent<ButtonLevel>();
				level.Level = i;
			}
		}
	}

	/**
	 * Colors island appearance upon update.
	 */
	public void ColorizeIsland()
	{
		// Does nothing unless UpdateEditor is set; then every way is reset to WayOff and every
		// button to the not-selected colors, which UpdateIsland later overrides for unlocked ways.
		// The pattern child is optional.
		if(UpdateEditor)
		{
			transform.Find(BackPath).GetComponent<Image>().color = Back;
			if( transform.Find(PatternPath) != null )
				transform.Find(PatternPath).GetComponent<Image>().color = Pattern;

			Image[] ways = transform.Find(WaysPath).GetComponentsInChildren<Image>();

			foreach(Image way in ways)
				way.color = WayOff;

			ButtonLevel[] buttons = transform.Find(BtsPath).GetComponentsInChildren<ButtonLevel>();
			foreach(ButtonLevel button in buttons)
			{
				button.transform.Find(BtBackPath).GetComponent<Image>().color = BtNotSelected;
				button.transform.Find(BtTxtPath).GetComponent<Text>().color = TxtNotSelected;
			}
		}
	}
	/// <summary>
	/// Colors only the test way and test button given by WayTestPath and BtTestPath, using the on
	/// and selected colors.
	/// </summary>
	public void ColorizeExtras()
	{
		transform.Find(WayTestPath).GetComponent<Image>().color = WayOn;
		transform.Find(BtTestPath+"/"+BtBackPath).GetComponent<Image>().color = BtSelected;
		transform.Find(BtTestPath+"/"+BtTxtPath).GetComponent<Text>().color = TxtSelected;
	}

} // class
