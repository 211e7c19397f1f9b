// Engine stand-in: Unity's Application -- level loading, the web page call-out, URLs, platform facts.
using System;

namespace UnityEngine
{
	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaLocalAreaNetwork
	}

	public static class Application
	{
		public static int loadedLevel { get; internal set; }
		public static string loadedLevelName { get; internal set; } = string.Empty;

		// Set by the host: what the page that hosts the web player answers to Application.ExternalCall.
		public static Action<string, object[]> ExternalCallHandler;
		public static bool isWebPlayer { get; set; }
		public static bool isEditor { get { return false; } }
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

		public static void LoadLevel(int index)
		{
			Host.pendingLevel = index;
		}

		public static void LoadLevel(string name)
		{
			int index = Host.SceneIndex(name);
			if(index < 0)
				Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
			else
				Host.pendingLevel = index;
		}

		public static void ExternalCall(string functionName, params object[] args)
		{
			if(ExternalCallHandler != null)
				ExternalCallHandler(functionName, args);
			else
				Debug.Log("ExternalCall " + functionName + ": no page hosts the player");
		}

		public static void OpenURL(string url)
		{
			Debug.Log("OpenURL " + url);
		}
	}
}
