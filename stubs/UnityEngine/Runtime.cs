// Stand-in for the game engine (Unity 5): application, time, input, screen, logging, scenes and settings.
// Values marked "set by the host" are what a device would report; the example and tests set them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine
{
	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaCarrierDataNetwork,
		ReachableViaLocalAreaNetwork
	}

	public static class Application
	{
		/// <summary>Set by the host.</summary>
		public static string persistentDataPath = Path.Combine(Path.GetTempPath(), "VRTour");
		/// <summary>Set by the host: where the bundled clips lie.</summary>
		public static string streamingAssetsPath = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
		/// <summary>Set by the host.</summary>
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static int targetFrameRate = -1;

		public static void Quit()
		{
			Debug.Log("Application.Quit");
			Host.quitRequested = true;
		}
	}

	public static class Time
	{
		static readonly System.Diagnostics.Stopwatch sClock = System.Diagnostics.Stopwatch.StartNew();

		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }

		public static float unscaledDeltaTime
		{
			get { return deltaTime; }
		}

		public static float realtimeSinceStartup
		{
			get { return (float)sClock.Elapsed.TotalSeconds; }
		}
	}

	public enum KeyCode
	{
		None = 0,
		Escape = 27
	}

	public static class Input
	{
		/// <summary>Set by the host.</summary>
		public static Vector3 mousePosition;

		public static bool GetKeyUp(KeyCode key)
		{
			return Host.keysUp.Contains(key);
		}

		public static bool GetMouseButtonUp(int button)
		{
			return Host.keysUp.Contains(button);
		}
	}

	public struct Resolution
	{
		public int width;
		public int height;
	}

	public static class Screen
	{
		public static int width { get; internal set; } = 1920;
		public static int height { get; internal set; } = 1080;

		public static Resolution currentResolution
		{
			get { return new Resolution { width = width, height = height }; }
		}
	}

	public class Logger
	{
		public bool logEnabled = true;
	}

	public static class Debug
	{
		public static readonly Logger logger = new Logger();

		public static void Log(object message)
		{
			Print("", message);
		}

		public static void LogError(object message)
		{
			Print("Error: ", message);
		}

		public static void LogException(Exception exception)
		{
			Print("Exception: ", exception);
		}

		static void Print(string kind, object message)
		{
			if (logger.logEnabled)
			{
				string line = kind + message;
				lock (Host.Log)
				{
					Host.Log.Add(line);
				}
				Console.WriteLine(line);
			}
		}
	}

	public static class SystemInfo
	{
		public static string deviceModel
		{
			get { return Environment.MachineName; }
		}

		public static string operatingSystem
		{
			get { return RuntimeInformation.OSDescription; }
		}
	}

	public enum QualityLevel
	{
		Fastest,
		Fast,
		Simple,
		Good,
		Beautiful,
		Fantastic
	}

	public static class QualitySettings
	{
		static int sLevel = (int)QualityLevel.Simple;

		public static string[] names
		{
			get { return Enum.GetNames(typeof(QualityLevel)); }
		}

		public static int GetQualityLevel()
		{
			return sLevel;
		}

		public static void SetQualityLevel(int index, bool applyExpensiveChanges)
		{
			sLevel = Math.Max(0, Math.Min(names.Length - 1, index));
		}

		public static void IncreaseLevel(bool applyExpensiveChanges)
		{
			SetQualityLevel(sLevel + 1, applyExpensiveChanges);
		}

		public static void DecreaseLevel(bool applyExpensiveChanges)
		{
			SetQualityLevel(sLevel - 1, applyExpensiveChanges);
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		/// <summary>Loads the scene at the end of the frame.</summary>
		public static void LoadScene(string sceneName)
		{
			Host.RequestScene(sceneName);
		}
	}
}

namespace UnityEngine.VR
{
	public static class VRSettings
	{
		public static float renderScale = 1f;
		public static bool enabled;
	}

	/// <summary>Head tracking is not rebuilt: recentring is logged.</summary>
	public static class InputTracking
	{
		public static void Recenter()
		{
			Debug.Log("InputTracking.Recenter");
		}
	}
}

namespace UnityEngine.Analytics
{
	public enum AnalyticsResult
	{
		Ok
	}

	/// <summary>The analytics service is not rebuilt: an event is logged with its parameters.</summary>
	public static class Analytics
	{
		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			string line = "Analytics " + customEventName;
			foreach (KeyValuePair<string, object> pair in eventData)
			{
				line += " " + pair.Key + "=" + pair.Value;
			}
			Debug.Log(line);
			return AnalyticsResult.Ok;
		}
	}
}

namespace UnityEngine.UI
{
	// The scripts name this namespace but use none of its types.
	static class Namespace
	{
	}
}
