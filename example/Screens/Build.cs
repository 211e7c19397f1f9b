using System;
using UnityEngine;

namespace Example
{
	// Small helpers the scene builders share: plain objects, 3D buttons, text labels and pictures
	// placed where the menu camera (orthographic, looking along +z) sees them; animation clips and
	// their events; art.
	public static partial class Scenes
	{
		public static GameObject Obj(Transform parent, string name, params Type[] components)
		{
			GameObject go = new GameObject(name, components);
			if(parent != null)
				go.transform.parent = parent;
			go.transform.localPosition = Vector3.zero;
			return go;
		}

		public static GameObject Obj(Transform parent, string name, float x, float y, params Type[] components)
		{
			GameObject go = Obj(parent, name, components);
			go.transform.localPosition = new Vector3(x, y, 0f);
			return go;
		}

		// A 3D button: a box the camera's ray hits, a texture and the name it reports when clicked.
		static ButtonComponent3D Button(Transform parent, string name, string buttonName, float x, float y)
		{
			GameObject go = Obj(parent, name, x, y, typeof(MeshRenderer), typeof(ButtonComponent3D));
			go.GetComponent<BoxCollider>().size = new Vector3(0.8f, 0.4f, 0.2f);
			go.GetComponent<TextureComponent3D>()._texture = "Textures/UI/" + name;
			ButtonComponent3D button = go.GetComponent<ButtonComponent3D>();
			button.buttonName = buttonName;
			return button;
		}

		static TextMesh Text(Transform parent, string name, string text, float x = 0f, float y = 0f)
		{
			GameObject go = Obj(parent, name, x, y, typeof(MeshRenderer), typeof(TextMesh));
			TextMesh mesh = go.GetComponent<TextMesh>();
			mesh.text = text;
			return mesh;
		}

		// A plain textured quad, as the scenes' panels and icons are.
		static TextureComponent3D Picture(Transform parent, string name, float x = 0f, float y = 0f)
		{
			GameObject go = Obj(parent, name, x, y, typeof(MeshRenderer), typeof(TextureComponent3D));
			TextureComponent3D tex = go.GetComponent<TextureComponent3D>();
			tex._texture = "Textures/UI/" + name;
			return tex;
		}

		// A character model: the first clip loops and plays by itself, the others play once.
		static Animation Model(Transform parent, string name, float x, float y, float length, params string[] clips)
		{
			GameObject go = Obj(parent, name, x, y, typeof(SkinnedMeshRenderer));
			Animation anim = Clips(go, length, clips);
			anim.clip = anim.GetClip(clips[0]);
			anim[clips[0]].wrapMode = WrapMode.Loop;
			return anim;
		}

		// A new Animation with the named clips, each `length` seconds, played once.
		static Animation Clips(GameObject go, float length, params string[] names)
		{
			Animation anim = go.AddComponent<Animation>();
			Once(anim, length, names);
			return anim;
		}

		static void Loop(Animation anim, params string[] names)
		{
			foreach(string name in names)
				anim.AddClip(new AnimationClip(name, 1f) { wrapMode = WrapMode.Loop }, name);
		}

		static void Once(Animation anim, float length, params string[] names)
		{
			foreach(string name in names)
				anim.AddClip(new AnimationClip(name, length) { wrapMode = WrapMode.Once }, name);
		}

		static void Event(Animation anim, string clip, float time, string function, string parameter = "")
		{
			AnimationEvent e = new AnimationEvent();
			e.time = time;
			e.functionName = function;
			e.stringParameter = parameter;
			anim.GetClip(clip).AddEvent(e);
		}

		static Texture2D Art(string name)
		{
			return Resources.Load("Textures/UI/" + name) as Texture2D;
		}

		// A touch button's art: "<name>N" when up, "<name>H" while held.
		static void ButtonArt(string name, out Texture2D normal, out Texture2D touch)
		{
			normal = Art(name + "N");
			touch = Art(name + "H");
		}

		// Gives the art as the texture itself rather than as a path, which Start would load over
		// the texture a script set first (SetMainTexture in an OnEnable).
		static TextureComponent3D Fixed(TextureComponent3D picture)
		{
			picture.texture = Resources.Load(picture._texture) as Texture2D;
			picture._texture = string.Empty;
			return picture;
		}
	}
}
