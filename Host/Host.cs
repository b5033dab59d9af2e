/*
 * Runs the game without an engine window and drives it from text commands. Boot reads an optional
 * SCREEN size, registers the scenes built in code, starts loading CrossPromotion and steps one
 * frame. Main then passes each line of standard input to Run until input ends. Run turns each
 * command into input for PlayerLoop and then steps a fixed frame of 1/30 s. Show returns a
 * plain-text snapshot of status, stage nodes, cameras and root objects, which the tests search
 * with string checks.
 */
using System;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The start. Unity would load the scenes and run the frames; this does that and nothing more. It
/// loads "CrossPromotion", then reads one command a line from standard input; every command but
/// wait and show runs one frame after it.
/// </summary>
public static class Host
{
	/// <summary>
	/// Every step uses this fixed length, so a "wait 1" runs exactly 30 frames no matter how long a
	/// frame takes to compute.
	/// </summary>
	const float Frame = 1f / 30;

	static void Main()
	{
		Boot();
		string line;
		while ((line = Console.ReadLine()) != null)
			Run(line);
	}

	public static void Boot()
	{
		var screen = Environment.GetEnvironmentVariable("SCREEN")?.Split('x');
		// SCREEN must be two integers joined by 'x', such as "1080x1920"; any other form makes
		// int.Parse or the index throw.
		if (screen != null) Screen.SetResolution(int.Parse(screen[0]), int.Parse(screen[1]), true);
		Scenes.Register();
		SceneManager.LoadSceneAsync("CrossPromotion", LoadSceneMode.Single);
		// The first frame runs here, before any command is read.
		PlayerLoop.Step(Frame);
	}

	public static void Run(string line)
	{
		var words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return;
		// The invariant culture makes "0.5" parse as one half whatever the machine's locale.
		Func<int, float> number = i => float.Parse(words[i], CultureInfo.InvariantCulture);
		switch (words[0])
		{
			case "wait":
				// The frame count is round(seconds / Frame): "wait 0.1" gives round(3.0) = 3
				// frames, "wait 0.034" gives round(1.02) = 1, and anything under about 1/60 s
				// rounds to 0 and steps nothing.
				for (int frames = (int)Math.Round(number(1) / Frame); frames > 0; frames--) PlayerLoop.Step(Frame);
				return;
			// Show does not step a frame, so several shows in a row all see the same frame.
			case "show": Console.Write(Show()); return;
			// The key name must match a KeyCode member exactly, for example "Space" or "W";
			// Enum.Parse throws on anything else.
			case "press": PlayerLoop.Press((KeyCode)Enum.Parse(typeof(KeyCode), words[1])); break;
			case "release": PlayerLoop.Release((KeyCode)Enum.Parse(typeof(KeyCode), words[1])); break;
			case "touch": PlayerLoop.Touch(number(1), number(2)); break;
			case "untouch": PlayerLoop.Untouch(); break;
			case "tilt": PlayerLoop.Tilt(number(1)); break;
			case "click": PlayerLoop.Click(words[1]); break;
			// An unknown command is reported and returns before the frame step, so it never
			// advances the game.
			default: Console.WriteLine("unknown command: " + line); return;
		}
		// The input given above takes effect in this single frame and stays in force for later
		// frames until it is changed.
		PlayerLoop.Step(Frame);
	}

	/// <summary>Game.status, the Futile stage's nodes in draw order, the cameras, and the active root objects of the loaded scenes.</summary>
	public static string Show()
	{
		var text = new StringBuilder("status " + Game.status + "\n");
		if (Futile.stage != null) ShowNode(text, Futile.stage, "");
		var rig = UnityEngine.Object.FindObjectOfType<CameraController>();
		// With no CameraController found, no camera lines are printed. Otherwise each of the rig's
		// two cameras and Futile's camera gets one line with its rect to five decimals and its x
		// rotation as the tilt.
		foreach (var camera in rig == null ? new Camera[0] : new[] { rig.Camera1, rig.Camera2, Futile.instance.camera })
			text.AppendFormat(CultureInfo.InvariantCulture, "camera {0} {1} rect {2:0.#####} {3:0.#####} {4:0.#####} {5:0.#####} tilt {6:0.##}\n", camera.name, camera.enabled ? "on" : "off",
				camera.rect.x, camera.rect.y, camera.rect.width, camera.rect.height, camera.transform.eulerAngles.x);
		for (int i = 0; i < SceneManager.sceneCount; i++)
			foreach (var root in SceneManager.GetSceneAt(i).GetRootGameObjects())
				if (root.activeInHierarchy) text.Append("object " + root.name + " " + root.transform.position + "\n");
		return text.ToString();
	}

	static void ShowNode(StringBuilder text, FNode node, string indent)
	{
		var button = node as FButton;
		string shows = button != null ? button.sprite.element.name
			: node is FSprite ? ((FSprite)node).element.name
			: node is FLabel ? "\"" + ((FLabel)node).text + "\"" : "";
		// One line per node: indent, type name, sprite element name or quoted label text (empty
		// for other nodes), then x, y, alpha and scale to two decimals.
		text.AppendFormat(CultureInfo.InvariantCulture, "{0}{1} {2} {3:0.##} {4:0.##} {5:0.##} {6:0.##}\n", indent, node.GetType().Name, shows, node.x, node.y, node.alpha, node.scale);
		var container = node as FContainer;
		// A button is printed as a single line and its children are not walked. Any other
		// container prints its children two spaces deeper, in child index order.
		if (container != null && button == null)
			for (int i = 0; i < container.GetChildCount(); i++) ShowNode(text, container.GetChildAt(i), indent + "  ");
	}
}
