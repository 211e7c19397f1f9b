using System;
using UnityEngine;

namespace Example
{
	// Small helpers the scene builders share: plain objects, 3D buttons and text labels placed
	// where the menu camera (orthographic, looking along +z) sees them.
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
		public static ButtonComponent3D Button(Transform parent, string name, string buttonName, float x, float y)
		{
			GameObject go = Obj(parent, name, x, y, typeof(MeshRenderer), typeof(ButtonComponent3D));
			go.GetComponent<BoxCollider>().size = new Vector3(0.8f, 0.4f, 0.2f);
			go.GetComponent<TextureComponent3D>()._texture = "Textures/UI/" + name;
			ButtonComponent3D button = go.GetComponent<ButtonComponent3D>();
			button.buttonName = buttonName;
			return button;
		}

		public static TextMesh Text(Transform parent, string name, string text, float x = 0f, float y = 0f)
		{
			GameObject go = Obj(parent, name, x, y, typeof(MeshRenderer), typeof(TextMesh));
			TextMesh mesh = go.GetComponent<TextMesh>();
			mesh.text = text;
			return mesh;
		}

		// A plain textured quad, as the scenes' backgrounds and icons are.
		public static TextureComponent3D Picture(Transform parent, string name, float x = 0f, float y = 0f)
		{
			GameObject go = Obj(parent, name, x, y, typeof(MeshRenderer), typeof(TextureComponent3D));
			TextureComponent3D tex = go.GetComponent<TextureComponent3D>();
			tex._texture = "Textures/UI/" + name;
			return tex;
		}

		// A character model: the first clip loops and plays by itself, the others play once.
		public static Animation Model(Transform parent, string name, float x, float y, float length, params string[] clips)
		{
			GameObject go = Obj(parent, name, x, y, typeof(SkinnedMeshRenderer));
			Animation anim = Clips(go, length, clips);
			anim.clip = anim.GetClip(clips[0]);
			anim[clips[0]].wrapMode = WrapMode.Loop;
			return anim;
		}

		// An Animation with the named clips, each `length` seconds.
		public static Animation Clips(GameObject go, float length, params string[] names)
		{
			Animation anim = go.GetComponent<Animation>() ?? go.AddComponent<Animation>();
			foreach(string n in names)
			{
				AnimationClip clip = new AnimationClip();
				clip.name = n;
				clip.length = length;
				anim.AddClip(clip, n);
			}
			return anim;
		}
	}
}
