// Does the engine's part to start the game: builds the base scene, whose InitializationScript starts
// everything, and steps frames until the level map (build index 1) has loaded. The game's log is
// printed as it comes.
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
	public static int Main()
	{
		Engine.Build(() => BaseScene.Build());

		bool loaded = Engine.RunUntil(() => SceneManager.sceneCount == 2 && SceneManager.GetActiveScene().buildIndex == 1);

		Debug.Log(loaded ? "Level map (build index 1) loaded after " + Time.time.ToString("F2") + " s." : "The level map did not load.");
		return loaded ? 0 : 1;
	}
}
