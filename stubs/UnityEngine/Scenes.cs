// Stand-in for the Unity engine, not Unity itself: scenes are built by code that the start
// registers with PlayerLoop.RegisterScene, and loaded additively on the next frame.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
	internal class SceneData
	{
		public string name;
		public bool loaded;
		public readonly List<GameObject> roots = new List<GameObject>();
	}

	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		internal SceneData data;
		public bool isLoaded { get { return data != null && data.loaded; } }
		public GameObject[] GetRootGameObjects() { return data == null ? new GameObject[0] : data.roots.ToArray(); }
	}

	public static class SceneManager
	{
		public static int sceneCount { get { return PlayerLoop.scenes.Count; } }
		public static Scene GetSceneAt(int index) { return new Scene { data = PlayerLoop.scenes[index] }; }
		public static Scene GetSceneByName(string name) { return new Scene { data = PlayerLoop.scenes.FirstOrDefault(s => s.name == name) }; }
		public static void SetActiveScene(Scene scene) { PlayerLoop.activeScene = scene.data; }

		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			var op = new AsyncOperation();
			PlayerLoop.pendingLoads.Add((sceneName, op));
			return op;
		}

		/// <summary>The scene's objects are destroyed at the end of the frame.</summary>
		public static AsyncOperation UnloadSceneAsync(string sceneName)
		{
			PlayerLoop.pendingUnloads.Add(sceneName);
			return new AsyncOperation { isDone = true };
		}
	}
}

namespace UnityEngine.UI
{
	public class Image : Behaviour
	{
		public Sprite sprite;
		public Color color = Color.white;
		public bool raycastTarget = true;
	}
}

namespace UnityEngine.EventSystems
{
	public class PointerEventData { }

	public interface IPointerClickHandler
	{
		void OnPointerClick(PointerEventData eventData);
	}
}
