// Stand-in for the Unity engine's assets: Resources reads the files under Resources/ next to the
// program, PlayerPrefs keeps its values in a file under Application.persistentDataPath, JsonUtility
// reads fields from JSON.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
	public class Sprite : Object
	{
		internal Vector2 m_Size = Vector2.one;

		/// <summary>
		/// A sprite of that rectangle of the texture, pixelsPerUnit pixels making one world unit.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
		{
			// Unity's sprite bounds follow the pivot; here the pivot is dropped and only the world
			// size is kept: a 200 by 100 rect at 100 pixels per unit gives 2 by 1.
			return new Sprite { name = texture.name, m_Size = new Vector2(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit) };
		}
	}

	public class Material : Object { }

	public class AudioClip : Object { }

	public class TextAsset : Object
	{
		public byte[] bytes { get; internal set; }
		public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
	}

	public class Texture2D : Object
	{
		public int width { get; }
		public int height { get; }
		readonly Color[] m_Pixels;

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
			m_Pixels = new Color[width * height];
		}

		/// <summary>
		/// There is no frame buffer: what is read is a black screen.
		/// </summary>
		public void ReadPixels(Rect source, int destX, int destY)
		{
			for (int y = destY; y < Math.Min(height, destY + (int)source.height); y++)
				for (int x = destX; x < Math.Min(width, destX + (int)source.width); x++)
					m_Pixels[y * width + x] = Color.black;
		}

		public byte[] EncodeToPNG()
		{
			var raw = new MemoryStream();
			for (int y = height - 1; y >= 0; y--)
			{
				raw.WriteByte(0);
				for (int x = 0; x < width; x++)
				{
					Color c = m_Pixels[y * width + x];
					foreach (float v in new[] { c.r, c.g, c.b, c.a }) raw.WriteByte((byte)Mathf.Clamp(v * 255f, 0, 255));
				}
			}
			var zipped = new MemoryStream();
			using (var z = new System.IO.Compression.ZLibStream(zipped, System.IO.Compression.CompressionLevel.Fastest, true))
				raw.WriteTo(z);
			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
			var header = new byte[13];
			System.Buffers.Binary.BinaryPrimitives.WriteInt32BigEndian(header, width);
			System.Buffers.Binary.BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(4), height);
			header[8] = 8;
			header[9] = 6;
			WriteChunk(png, "IHDR", header);
			WriteChunk(png, "IDAT", zipped.ToArray());
			WriteChunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void WriteChunk(Stream png, string type, byte[] data)
		{
			var buffer = new byte[4];
			System.Buffers.Binary.BinaryPrimitives.WriteInt32BigEndian(buffer, data.Length);
			png.Write(buffer);
			byte[] typed = System.Text.Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
			png.Write(typed);
			System.Buffers.Binary.BinaryPrimitives.WriteUInt32BigEndian(buffer, Crc32(typed));
			png.Write(buffer);
		}

		static uint Crc32(byte[] data)
		{
			uint crc = 0xFFFFFFFF;
			foreach (byte b in data)
			{
				crc ^= b;
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
			}
			return ~crc;
		}
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();

		static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		public static Object Load(string path) { return Load<Object>(path); }

		public static T Load<T>(string path) where T : Object
		{
			string dir = Path.Combine(Root, Path.GetDirectoryName(path) ?? string.Empty);
			if (!Directory.Exists(dir)) return null;
			// The first file of that name is taken whatever its type; if it is not a T this gives
			// null, where Unity looks for an asset of type T.
			string file = Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path));
			return file == null ? null : Asset(file, typeof(T)) as T;
		}

		public static Object[] LoadAll(string path) { return LoadAll<Object>(path); }

		public static T[] LoadAll<T>(string path) where T : Object
		{
			string dir = Path.Combine(Root, path);
			if (!Directory.Exists(dir)) return new T[0];
			return Directory.GetFiles(dir, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal)
				.Select(f => Asset(f, typeof(T)) as T).Where(a => a != null).ToArray();
		}

		/// <summary>
		/// The asset a file holds, by its extension; loading it again gives the same object.
		/// </summary>
		static Object Asset(string file, Type wanted)
		{
			string ext = Path.GetExtension(file).ToLowerInvariant();
			bool texture = ext == ".png" && wanted == typeof(Texture2D);
			string key = file + (texture ? "#texture" : string.Empty);
			if (s_Loaded.TryGetValue(key, out Object asset)) return asset;
			string name = Path.GetFileNameWithoutExtension(file);
			switch (ext)
			{
				case ".wav": case ".ogg": case ".mp3": asset = new AudioClip(); break;
				// Unlike Unity, a texture loads as 1 by 1 and a sprite as one unit square,
				// whatever the image's size.
				case ".png": asset = texture ? (Object)new Texture2D(1, 1) : new Sprite(); break;
				default: asset = new TextAsset { bytes = File.ReadAllBytes(file) }; break;
			}
			asset.name = name;
			return s_Loaded[key] = asset;
		}
	}

	public static class PlayerPrefs
	{
		class Store
		{
			public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, float> Floats { get; set; } = new Dictionary<string, float>();
			public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
		}

		static Store s_Store;
		static string s_StorePath;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		static Store Data
		{
			get
			{
				if (s_StorePath != FilePath)
				{
					s_StorePath = FilePath;
					s_Store = File.Exists(s_StorePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(s_StorePath)) : new Store();
				}
				return s_Store;
			}
		}

		public static int GetInt(string key, int defaultValue = 0) { return Data.Ints.TryGetValue(key, out int v) ? v : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0f) { return Data.Floats.TryGetValue(key, out float v) ? v : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { return Data.Strings.TryGetValue(key, out string v) ? v : defaultValue; }

		/// <summary>
		/// Each setter writes the file at once, while Unity writes only on Save or on quit.
		/// </summary>
		public static void SetInt(string key, int value) { DeleteKey(key); Data.Ints[key] = value; Save(); }
		public static void SetFloat(string key, float value) { DeleteKey(key); Data.Floats[key] = value; Save(); }
		public static void SetString(string key, string value) { DeleteKey(key); Data.Strings[key] = value; Save(); }

		public static bool HasKey(string key) { return Data.Ints.ContainsKey(key) || Data.Floats.ContainsKey(key) || Data.Strings.ContainsKey(key); }

		public static void DeleteKey(string key)
		{
			Data.Ints.Remove(key);
			Data.Floats.Remove(key);
			Data.Strings.Remove(key);
		}

		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Data));
		}
	}

	public static class JsonUtility
	{
		static readonly JsonSerializerOptions s_Options = new JsonSerializerOptions { IncludeFields = true };

		/// <summary>
		/// Only public members are read, properties too, unlike Unity, which reads [SerializeField]
		/// private fields and no properties.
		/// </summary>
		public static T FromJson<T>(string json) { return JsonSerializer.Deserialize<T>(json, s_Options); }
	}
}
