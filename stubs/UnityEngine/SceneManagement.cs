// Stand-in for the Unity engine's scene manager: scenes by build index, whose objects the host
// defines with Engine.DefineScene; loads and unloads finish on the next frame.
using System.Linq;

namespace UnityEngine
{
	public class AsyncOperation
	{
		public bool isDone { get; internal set; }
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		internal readonly Engine.SceneData m_Data;

		internal Scene(Engine.SceneData data) { m_Data = data; }

		public int buildIndex { get { return m_Data.BuildIndex; } }

		public bool isLoaded { get { return m_Data != null && m_Data.IsLoaded; } }
	}

	public static class SceneManager
	{
		public static int sceneCount { get { return Engine.s_Scenes.Count; } }

		public static Scene GetSceneAt(int index) { return new Scene(Engine.s_Scenes[index]); }

		public static Scene GetActiveScene() { return new Scene(Engine.ActiveScene); }

		public static bool SetActiveScene(Scene scene)
		{
			if (!scene.isLoaded) return false;
			Engine.ActiveScene = scene.m_Data;
			return true;
		}

		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode)
		{
			return Engine.LoadScene(sceneBuildIndex);
		}

		public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex)
		{
			return Engine.UnloadScene(sceneBuildIndex);
		}
	}
}
