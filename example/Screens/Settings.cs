using UnityEngine;

namespace Example
{
	public static partial class Scenes
	{
		// The Prefabs/UI/Settings prefab MainMenu puts in front of the camera: Settings finds the
		// on/off pairs by name; the "On" button shows while the sound plays and mutes it.
		static GameObject BuildSettings()
		{
			GameObject root = Obj(null, "Settings", typeof(Settings));
			Button(root.transform, "musicBtn_on", "Settings_musicOn", -1.5f, 0.8f);
			Button(root.transform, "musicBtn_off", "Settings_musicOff", -1.5f, 0.8f);
			Button(root.transform, "sfxBtn_on", "Settings_sfxOn", 1.5f, 0.8f);
			Button(root.transform, "sfxBtn_off", "Settings_sfxOff", 1.5f, 0.8f);
			Button(root.transform, "backBtn", "Back", 0f, -1.5f);
			return root;
		}
	}
}
