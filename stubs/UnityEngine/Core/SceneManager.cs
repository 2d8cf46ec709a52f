// Stand-in for UnityEngine.SceneManagement (scenes are the host's registered builders, loaded at the end of the frame).

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		private readonly int index;
		private readonly string sceneName;

		internal Scene(int index, string name)
		{
			this.index = index;
			sceneName = name;
		}

		public int buildIndex
		{
			get { return index; }
		}

		public string name
		{
			get { return sceneName; }
		}
	}

	public static class SceneManager
	{
		public static Scene GetActiveScene()
		{
			return new Scene(EngineHost.ActiveSceneIndex, EngineHost.ActiveSceneName);
		}

		public static void LoadScene(int sceneBuildIndex)
		{
			if (!EngineHost.HasScene(sceneBuildIndex))
			{
				Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded");
				return;
			}
			EngineHost.RequestScene(sceneBuildIndex);
		}
	}
}
