using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;
using Utils;
using Object = UnityEngine.Object;

namespace Example
{
	// The start: registers the scenes, opens the splash and plays the host's part, reading typed
	// commands from stdin (or from the file named as the first argument) and printing what the
	// game logs and what the screen shows.
	public static class Program
	{
		// Frames run after each command, so the game sees what it did.
		const int FRAMES_AFTER = 5;
		// Frames a drag takes to move from its start to its end.
		const int DRAG_FRAMES = 4;

		public static void Main(string[] args)
		{
			WebPage.Open();
			Scenes.RegisterAll();
			Host.Start(Scenes.SplashScene);
			Host.Step();
			TextReader input = args.Length > 0 ? File.OpenText(args[0]) : Console.In;
			string line;
			while((line = input.ReadLine()) != null)
			{
				line = line.Trim();
				if(line.Length == 0 || line.StartsWith("#"))
					continue;
				Console.WriteLine("> " + line);
				if(!Command(line))
					break;
			}
		}

		// Runs one command; false on quit.
		public static bool Command(string line)
		{
			string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			string rest = line.Substring(words[0].Length).Trim();
			KeyCode key;
			TouchPhase phase;
			float x, y, seconds;
			switch(words[0].ToLowerInvariant())
			{
				case "quit":
					return false;
				case "screen":
					Console.Write(Describe());
					return true;
				case "wait":
					if(!float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
						break;
					Wait(seconds);
					return true;
				case "click":
					if(!Click(rest))
						Console.WriteLine("no button \"" + rest + "\" on the screen");
					Host.Run(FRAMES_AFTER);
					return true;
				case "key":
					if(words.Length != 3 || !Enum.TryParse(words[1], true, out key) || (words[2] != "down" && words[2] != "up"))
						break;
					if(words[2] == "down")
						Host.KeyDown(key);
					else
						Host.KeyUp(key);
					Host.Run(FRAMES_AFTER);
					return true;
				case "touch":
					if(words.Length != 4 || !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
						|| !float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out y) || !Enum.TryParse(words[3], true, out phase))
						break;
					// One frame, so that taps fit the game's combo windows; `wait` runs more.
					Host.Touches(new Touch { fingerId = 0, position = new Vector2(x, y), phase = phase, tapCount = 1 });
					Host.Step();
					return true;
				case "drag":
					float[] p = new float[4];
					if(words.Length != 5 || Enumerable.Range(0, 4).Any(i => !float.TryParse(words[i + 1], NumberStyles.Float, CultureInfo.InvariantCulture, out p[i])))
						break;
					Drag(new Vector3(p[0], p[1], 0f), new Vector3(p[2], p[3], 0f));
					Host.Run(FRAMES_AFTER);
					return true;
			}
			Console.WriteLine("commands: click NAME | key NAME down|up | touch X Y Began|Moved|Stationary|Ended | drag X1 Y1 X2 Y2 | wait SECONDS | screen | quit");
			return true;
		}

		// Runs the frames of `seconds`, at ten times real speed, so that web requests can answer.
		public static void Wait(float seconds)
		{
			for(float t = 0f; t < seconds; t += Host.FrameTime)
			{
				Host.Step();
				Thread.Sleep((int)(Host.FrameTime * 100f));
			}
		}

		// A mouse drag (pixels, y up): press at `from`, move to `to` over DRAG_FRAMES frames, release.
		public static void Drag(Vector3 from, Vector3 to)
		{
			Host.MouseMove(from);
			Host.MouseDown(0);
			Host.Step();
			for(int i = 1; i <= DRAG_FRAMES; i++)
			{
				Host.MouseMove(Vector3.Lerp(from, to, i / (float)DRAG_FRAMES));
				Host.Step();
			}
			Host.MouseUp(0);
			Host.Step();
		}

		// Clicks an active 3D button by its buttonName (or object name) where its camera shows it,
		// through the button's own raycast; else a GUI button of the last frame by its label (or
		// texture). False when neither is on the screen.
		public static bool Click(string name)
		{
			Vector3? point = ButtonPoint(name) ?? GuiButtonPoint(name);
			if(point == null)
				return false;
			Host.Click(point.Value);
			return true;
		}

		// The screen point of the named button, preferring one that nothing covers.
		static Vector3? ButtonPoint(string name)
		{
			Vector3? covered = null;
			foreach(ButtonComponent3D button in Object.FindObjectsOfType<ButtonComponent3D>())
			{
				Camera cam = View(button);
				if(!button.enabled || cam == null || (button.buttonName != name && button.name != name))
					continue;
				Vector3 p = cam.WorldToScreenPoint(button.collider.bounds.center);
				p.z = 0f;
				RaycastHit hit;
				if(Physics.Raycast(cam.ScreenPointToRay(p), out hit, 100) && hit.transform == button.transform)
					return p;
				covered = covered ?? p;
			}
			return covered;
		}

		static Camera View(ButtonComponent3D button)
		{
			Camera[] all = Camera.allCameras;
			return button.renderingCamIndex > 0 ? (button.renderingCamIndex < all.Length ? all[button.renderingCamIndex] : null) : Camera.main;
		}

		// GUI rects measure y from the top; the mouse from the bottom.
		static Vector3? GuiButtonPoint(string label)
		{
			foreach(GUI.DrawCall d in GUI.FrameDraws.Reverse())
				if(d.kind == "Button" && (d.text == label || d.texture == label))
					return new Vector3(d.rect.x + d.rect.width / 2f, UnityEngine.Screen.height - (d.rect.y + d.rect.height / 2f), 0f);
			return null;
		}

		// The game state, the hero and the camera, the frame's GUI draws and the 3D objects that show.
		public static string Describe()
		{
			StringBuilder sb = new StringBuilder();
			sb.AppendFormat(CultureInfo.InvariantCulture, "scene {0} \"{1}\", frame {2}, {3:0.00} s\n", Application.loadedLevel, Application.loadedLevelName, Time.frameCount, Time.time);
			GameManager gm = Object.FindObjectOfType<GameManager>();
			if(gm != null)
				sb.AppendFormat("state {0} (before {1}), hero {2}{3}\n", gm.GetGameState(), gm.prevState, gm.selectedChar != null ? gm.selectedChar.name : "none", gm.IsPopupShown() ? ", popup shown" : string.Empty);
			sb.AppendFormat("money {0}, total score {1}, unlocked level {2}, music {3}, effects {4}, ads {5}, banner {6}\n",
				PlayerPrefManager.GetInt(PlayerVariable.Money), PlayerPrefManager.GetInt(PlayerVariable.TotalScore), PlayerPrefManager.GetInt(PlayerVariable.LastUnlockedLevel),
				PlayerPrefManager.GetInt(PlayerVariable.MusicMute) == 1 ? "off" : "on", PlayerPrefManager.GetInt(PlayerVariable.SFXMute) == 1 ? "off" : "on",
				AdManger.isAdsEnabled ? "on" : "removed", AdMobAndroid.BannerVisible ? "shown" : "hidden");
			PlayerManager player = PlayerManager.GetInstance();
			if(player.playerObject != null)
				sb.AppendFormat(CultureInfo.InvariantCulture, "hero at {0:0.0},{1:0.0}{2}, health {3}/{4}\n", player.playerObject.transform.position.x, player.playerObject.transform.position.y,
					player.pControl != null ? ", " + player.pControl.GetCurrentPlayerState() : string.Empty, player.playerHealth, player.maxHealth);
			if(Camera.main != null)
				sb.AppendFormat(CultureInfo.InvariantCulture, "camera at {0:0.0},{1:0.0}\n", Camera.main.transform.position.x, Camera.main.transform.position.y);
			sb.Append("GUI:\n");
			foreach(GUI.DrawCall d in GUI.FrameDraws)
				sb.Append("  " + d + "\n");
			foreach(Transform root in Object.FindObjectsOfType<Transform>().Where(t => t.parent == null))
			{
				StringBuilder lines = new StringBuilder();
				Describe(root, root.name, lines);
				if(lines.Length > 0)
					sb.Append(root.name + ":\n").Append(lines);
			}
			return sb.ToString();
		}

		static void Describe(Transform t, string path, StringBuilder sb)
		{
			if(!t.gameObject.activeInHierarchy)
				return;
			ButtonComponent3D button = t.GetComponent<ButtonComponent3D>();
			TextMesh text = t.GetComponent<TextMesh>();
			Camera cam = button != null ? View(button) : null;
			if(button != null && cam != null)
			{
				Vector3 p = cam.WorldToScreenPoint(button.collider.bounds.center);
				sb.AppendFormat(CultureInfo.InvariantCulture, "  button {0} ({1}{4}) at {2:0},{3:0}\n", button.buttonName, path, p.x, p.y,
					button.renderer.material.mainTexture != null ? ", shows " + button.renderer.material.mainTexture.name : string.Empty);
			}
			else if(text != null)
				sb.AppendFormat("  text {0}: \"{1}\"\n", path, string.Join(" / ", text.text.Split('\n').Where(l => l.Trim().Length > 0)));
			else if(t.GetComponent<TextureComponent3D>() != null)
				sb.AppendFormat("  picture {0}\n", path);
			if(t.GetComponent<Animation>() != null)
				foreach(AnimationState s in t.GetComponent<Animation>())
					if(s.enabled || s.time > 0f)
						sb.AppendFormat(CultureInfo.InvariantCulture, "  anim {0}: {1} {2:0.00}/{3:0.00} s, speed {4}{5}\n", path, s.name, s.time, s.length, s.speed, s.enabled ? ", playing" : string.Empty);
			foreach(Transform child in t)
				Describe(child, t.parent == null ? child.name : path + "/" + child.name, sb);
		}
	}
}
