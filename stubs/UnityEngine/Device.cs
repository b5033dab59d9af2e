// Stand-in for the Unity engine, not Unity itself: the device (screen, network, storage, log,
// sound, cameras, downloads and the Android plug-in bridge), headless. It prints what a device
// would show or play. The plug-in's rewarded video is never watched: it answers "false".
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get; private set; } = 480;
		public static int height { get; private set; } = 800;
		public static int sleepTimeout { get; set; }
		public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; }
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		/// <summary>The setting OFFLINE=1 makes the device report no network.</summary>
		public static NetworkReachability internetReachability
		{
			get { return Environment.GetEnvironmentVariable("OFFLINE") == "1" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork; }
		}

		public static void OpenURL(string url) { Console.WriteLine("open url: " + url); }
	}

	public static class Debug
	{
		/// <summary>The setting RELEASE=1 makes this a release build.</summary>
		public static bool isDebugBuild { get { return Environment.GetEnvironmentVariable("RELEASE") != "1"; } }
		public static void Log(object message) { Console.WriteLine(message); }
	}

	/// <summary>Kept in the plain file PlayerPrefs.txt in the working folder, one key=value a line.</summary>
	public static class PlayerPrefs
	{
		const string File = "PlayerPrefs.txt";
		static Dictionary<string, int> s_values;

		static Dictionary<string, int> Values
		{
			get
			{
				return s_values ?? (s_values = System.IO.File.Exists(File)
					? System.IO.File.ReadAllLines(File).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
					: new Dictionary<string, int>());
			}
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out var v) ? v : defaultValue; }

		public static void SetInt(string key, int value)
		{
			Values[key] = value;
			System.IO.File.WriteAllLines(File, Values.Select(p => p.Key + "=" + p.Value));
		}

		public static void DeleteAll()
		{
			Values.Clear();
			System.IO.File.Delete(File);
		}
	}

	public class Camera : Behaviour
	{
		public Rect rect = new Rect(0, 0, 1, 1);
		public bool useOcclusionCulling = true, allowHDR = true, allowMSAA = true;
	}

	public class Canvas : Behaviour { }

	public class AudioClip : Object { }

	public static class AudioListener
	{
		public static float volume = 1;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float pitch = 1;
		public bool isPlaying { get; private set; }

		static void Print(string what, AudioClip clip)
		{
			if (AudioListener.volume > 0) Console.WriteLine("sound: " + what + " " + clip?.name);
		}

		public void Play() { isPlaying = true; Print("play", clip); }
		public void Stop() { isPlaying = false; Print("stop", clip); }
		public void PlayOneShot(AudioClip clip) { Print("once", clip); }
	}

	public enum ThreadPriority { Low, BelowNormal, Normal, High }

	/// <summary>A real HTTP GET, run in the background.</summary>
	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient s_client = new HttpClient();
		internal static int downloading;
		readonly Task<byte[]> m_download;

		public WWW(string url)
		{
			Interlocked.Increment(ref downloading);
			m_download = s_client.GetByteArrayAsync(url);
			m_download.ContinueWith(t => Interlocked.Decrement(ref downloading));
		}

		public ThreadPriority threadPriority { get; set; }
		public bool isDone { get { return m_download.IsCompleted; } }
		public override bool keepWaiting { get { return !isDone; } }
		public string error { get { return m_download.IsFaulted ? m_download.Exception.InnerException.Message : null; } }
		public string text { get { return System.Text.Encoding.UTF8.GetString(m_download.Result); } }
		public Texture2D texture { get { return new Texture2D(m_download.Result); } }
		public void Dispose() { }
	}

	/// <summary>The downloaded bytes of a JPEG or PNG image, with its size read from the header.</summary>
	public class Texture2D : Object
	{
		public readonly byte[] bytes;
		public int width, height;

		internal Texture2D(byte[] bytes)
		{
			this.bytes = bytes;
			if (bytes.Length > 24 && bytes[0] == 0x89)
			{
				width = bytes[16] << 24 | bytes[17] << 16 | bytes[18] << 8 | bytes[19];
				height = bytes[20] << 24 | bytes[21] << 16 | bytes[22] << 8 | bytes[23];
				return;
			}
			// JPEG: walk the segments to a start-of-frame marker (C0 to CF, less C4, C8 and CC).
			for (int i = 2; i + 8 < bytes.Length; i += 2 + (bytes[i + 2] << 8 | bytes[i + 3]))
			{
				int marker = bytes[i + 1];
				if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
				{
					height = bytes[i + 5] << 8 | bytes[i + 6];
					width = bytes[i + 7] << 8 | bytes[i + 8];
					return;
				}
			}
		}
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture }; }
	}

	/// <summary>
	/// The Android plug-in bridge: prints the class and the method called. A rewarded video answers
	/// at once as not watched, sending "false" to AdsController's VideoRewardResult as the plug-in's
	/// UnitySendMessage does.
	/// </summary>
	public class AndroidJavaClass : IDisposable
	{
		readonly string m_className;
		public AndroidJavaClass(string className) { m_className = className; }

		// No Java reference is held here, so there is nothing to release.
		public void Dispose() { }

		public void CallStatic(string methodName, params object[] args)
		{
			Console.WriteLine("android: " + m_className + "." + methodName);
			if (methodName == "ShowVideoRewardUnity") PlayerLoop.Send(GameObject.Find("AdsController"), "VideoRewardResult", "false");
		}
	}
}
