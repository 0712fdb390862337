// Stand-in for the Unity engine (UnityEngine): assets (Texture2D, Sprite, TextAsset) and Resources.Load.
using System;
using System.IO;
using System.Collections.Generic;

namespace UnityEngine {
	public class Texture2D : Object {
		/// <summary>
		/// Only the size is kept; unlike Unity, no pixels are allocated.
		/// </summary>
		public Texture2D (int width, int height) {
			this.width = width;
			this.height = height;
		}

		public int width { get; private set; }

		public int height { get; private set; }
	}

	public class Sprite : Object {
		internal Sprite (Texture2D texture) {
			this.texture = texture;
			// The rect carries only the texture's height, while Unity's textureRect also has a
			// position and a width.
			textureRect = new Rect { height = texture.height };
		}

		public Texture2D texture { get; private set; }

		public Rect textureRect { get; private set; }
	}

	public class TextAsset : Object {
		readonly byte[] m_bytes;

		internal TextAsset (byte[] bytes) {
			m_bytes = bytes;
		}

		public byte[] bytes { get { return m_bytes; } }
	}

	public static class Resources {
		// The "Resources" folder beside the running program.
		static readonly string m_root = Path.Combine (AppDomain.CurrentDomain.BaseDirectory, "Resources");
		static readonly Dictionary<string, Object> m_cache = new Dictionary<string, Object> ();

		// TextAsset: any file <path>.*; Sprite: <path>.png. Null when missing.
		public static T Load<T> (string path) where T : Object {
			string key = typeof (T).Name + ":" + path;
			Object asset;
			if (!m_cache.TryGetValue (key, out asset)) {
				asset = load (typeof (T), Path.Combine (m_root, path));
				if ((object)asset != null) {
					asset.name = Path.GetFileName (path);
					m_cache[key] = asset;
				}
			}
			return asset as T;
		}

		static Object load (Type type, string file) {
			if (type == typeof (Sprite)) {
				return loadSprite (file + ".png");
			}
			string dir = Path.GetDirectoryName (file), name = Path.GetFileName (file);
			// Only TextAsset and Sprite can be found, while Unity's Resources.Load also gives
			// textures, prefabs and other assets.
			if (type != typeof (TextAsset) || !Directory.Exists (dir)) {
				return null;
			}
			string[] files = Directory.GetFiles (dir);
			Array.Sort (files, StringComparer.Ordinal);
			foreach (string f in files) {
				if (Path.GetFileNameWithoutExtension (f) == name) {
					return new TextAsset (File.ReadAllBytes (f));
				}
			}
			return null;
		}

		// The size is read from the PNG header (IHDR width and height, big-endian, at bytes 16..23).
		static Sprite loadSprite (string file) {
			if (!File.Exists (file)) {
				return null;
			}
			byte[] h = new byte[24];
			using (FileStream s = File.OpenRead (file)) {
				if (s.Read (h, 0, 24) < 24 || h[1] != 'P' || h[2] != 'N' || h[3] != 'G') {
					return null;
				}
			}
			return new Sprite (new Texture2D (bigEndian (h, 16), bigEndian (h, 20)));
		}

		static int bigEndian (byte[] b, int i) {
			return b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3];
		}
	}
}
