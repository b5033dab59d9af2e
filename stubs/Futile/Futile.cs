// A small working replacement of Futile, written from its callers.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// Drives the node tree each frame: it numbers the nodes in draw order, turns the mouse into one
/// touch, then runs their update handlers; unlike Futile, nothing is rendered.
/// </summary>
public class Futile : MonoBehaviour
{
	public static Futile instance;
	public static FStage stage;
	public static FScreen screen;
	public static FAtlasManager atlasManager;

	public Camera camera;

	Vector2 origin;
	FSingleTouchableInterface touchTarget;

	void Awake()
	{
		instance = this;
	}

	public void Init(FutileParams futileParams)
	{
		origin = futileParams.origin;
		screen = new FScreen();
		atlasManager = new FAtlasManager();
		stage = new FStage();
		GameObject cameraObject = new GameObject("Futile Camera");
		cameraObject.transform.parent = transform;
		camera = cameraObject.AddComponent<Camera>();
	}

	void Update()
	{
		if (stage == null) return;
		// The listeners are the nodes on the stage at the start of the frame, in draw order.
		List<FNode> nodes = new List<FNode>();
		AddInDrawOrder(stage, nodes);
		UpdateTouch(nodes);
		foreach (FNode node in nodes)
		{
			if (node.updateHandler != null && node.isOnStage) node.updateHandler();
		}
	}

	static void AddInDrawOrder(FNode node, List<FNode> nodes)
	{
		node.drawIndex = nodes.Count;
		nodes.Add(node);
		FContainer container = node as FContainer;
		if (container == null) return;
		for (int i = 0; i < container.GetChildCount(); i++) AddInDrawOrder(container.GetChildAt(i), nodes);
	}

	// One finger (or the mouse) becomes touch 0, in stage points.
	void UpdateTouch(List<FNode> nodes)
	{
		Vector3 mouse = Input.mousePosition;
		FTouch touch = new FTouch();
		touch.fingerId = 0;
		touch.tapCount = 1;
		touch.position = new Vector2(mouse.x - Screen.width * origin.x, mouse.y - Screen.height * origin.y);

		if (Input.GetMouseButtonDown(0))
		{
			touch.phase = TouchPhase.Began;
			touchTarget = null;
			IEnumerable<FSingleTouchableInterface> targets = nodes.OfType<FSingleTouchableInterface>().OrderByDescending(t => t.touchPriority);
			foreach (FSingleTouchableInterface target in targets.ToList())
			{
				if (target.HandleSingleTouchBegan(touch))
				{
					touchTarget = target;
					break;
				}
			}
		}
		else if (touchTarget != null && Input.GetMouseButton(0))
		{
			touch.phase = TouchPhase.Moved;
			touchTarget.HandleSingleTouchMoved(touch);
		}
		if (touchTarget != null && Input.GetMouseButtonUp(0))
		{
			touch.phase = TouchPhase.Ended;
			FSingleTouchableInterface target = touchTarget;
			touchTarget = null;
			target.HandleSingleTouchEnded(touch);
		}
	}
}

public class FutileParams
{
	public Vector2 origin = new Vector2(0.5f, 0.5f);
	public int targetFrameRate = 60;

	/// <summary>
	/// The orientation flags are ignored, and AddResolutionLevel below does nothing, so no display
	/// or resource scale is chosen as Futile would.
	/// </summary>
	public FutileParams(bool supportsLandscapeLeft, bool supportsLandscapeRight, bool supportsPortrait, bool supportsPortraitUpsideDown)
	{
	}

	public void AddResolutionLevel(float maxLength, float displayScale, float resourceScale, string resourceSuffix)
	{
	}
}

// One point is one screen pixel.
public class FScreen
{
	public float width { get { return Screen.width; } }
	public float height { get { return Screen.height; } }
}

public class FAtlasElement
{
	public string name;
	public Vector2 sourceSize;
}

public class FAtlasManager
{
	Dictionary<string, FAtlasElement> elements = new Dictionary<string, FAtlasElement>();

	// The data file holds one element a line: name width height.
	public void LoadAtlas(string path)
	{
		string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
		foreach (string line in File.ReadAllLines(file))
		{
			string[] parts = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length != 3) continue;
			FAtlasElement element = new FAtlasElement();
			element.name = parts[0];
			element.sourceSize = new Vector2(float.Parse(parts[1], CultureInfo.InvariantCulture), float.Parse(parts[2], CultureInfo.InvariantCulture));
			elements[element.name] = element;
		}
	}

	public void LoadFont(string name, string elementName, string configPath, float offsetX, float offsetY)
	{
	}

	public FAtlasElement GetElementWithName(string name)
	{
		FAtlasElement element;
		if (!elements.TryGetValue(name, out element)) throw new Exception("Futile: no element named " + name);
		return element;
	}
}

public class FSoundManager
{
	static bool muted;
	static GameObject soundObject;
	static AudioSource clickSource;

	public static bool isMuted
	{
		get { return muted; }
		set
		{
			muted = value;
			AudioListener.volume = value ? 0 : 1;
		}
	}

	public static GameObject gameObject
	{
		get
		{
			if (soundObject == null)
			{
				soundObject = new GameObject("FSoundManager");
				UnityEngine.Object.DontDestroyOnLoad(soundObject);
			}
			return soundObject;
		}
	}

	public static void PlaySound(string name)
	{
		if (clickSource == null) clickSource = gameObject.AddComponent<AudioSource>();
		// The clip is empty and carries only the name, where Futile loads the sound from
		// Resources.
		AudioClip clip = new AudioClip();
		clip.name = name;
		clickSource.PlayOneShot(clip);
	}
}

public static class RectExtensions
{
	public static Rect CloneWithExpansion(this Rect rect, float expansion)
	{
		return new Rect(rect.x - expansion, rect.y - expansion, rect.width + 2 * expansion, rect.height + 2 * expansion);
	}
}
