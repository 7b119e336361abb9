/*
 * Holds the ordered list of levels whose unlocking grants a tutorial slide. Dict stays null until
 * Initialize runs, and Initialize needs GameManager ready because each entry looks up its island.
 */
using UnityEngine;

public static class BoxedTutorialDict  {

    public static BoxedTutorialKeyValue[] Dict { get; private set; }

    public static void Initialize()
    {
        Dict = new BoxedTutorialKeyValue[] {
            new BoxedTutorialKeyValue("A", 1, 5),
            new BoxedTutorialKeyValue("A", 7, 6),
            new BoxedTutorialKeyValue("B", 1, 7),
            new BoxedTutorialKeyValue("C", 1, 8)
        };
    }
}

public struct BoxedTutorialKeyValue
{
    public Island ThisIsland;
    public Level ThisLevel;
    public int UnlockedPage;

    public BoxedTutorialKeyValue(string islandId, int levelIndex, int page)
    {
        ThisIsland = GameManager.Instance.GetIslandById(islandId).Island;
        // The index is 1-based, so level 7 reads Levels[6].
        ThisLevel = ThisIsland.Levels[levelIndex - 1]; //---- o numero expressado é o index NA ILHA
        UnlockedPage = page;
    }
}
