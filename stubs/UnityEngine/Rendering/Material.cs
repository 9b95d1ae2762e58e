// Stand-in for Unity's Material and Shader (UnityEngine): a shader name and properties by name (colors, floats, textures with offset and scale).
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Shader : Object
	{
		static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();
		/// <summary>
		/// Any name gives a shader here, made once and reused; Unity returns null for a name it
		/// cannot find.
		/// </summary>
		public static Shader Find(string name)
		{
			Shader s;
			if (!found.TryGetValue(name, out s)) found[name] = s = new Shader { name = name };
			return s;
		}
	}

	public sealed class Material : Object
	{
		Shader _shader;
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
		readonly Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();

		public Material(Shader shader) { _shader = shader; colors["_Color"] = Color.white; textures["_MainTex"] = null; }
		public Material(Material source)
		{
			name = source.name;
			CopyPropertiesFromMaterial(source);
		}

		/// <summary>
		/// True only for names set on or copied into this material; Unity checks the shader's
		/// declared properties.
		/// </summary>
		public bool HasProperty(string propertyName)
		{
			return colors.ContainsKey(propertyName) || floats.ContainsKey(propertyName) || textures.ContainsKey(propertyName);
		}
		public Color GetColor(string propertyName) { Color c; return colors.TryGetValue(propertyName, out c) ? c : new Color(0f, 0f, 0f, 0f); }
		public void SetColor(string propertyName, Color color) { colors[propertyName] = color; }
		public float GetFloat(string propertyName) { float f; return floats.TryGetValue(propertyName, out f) ? f : 0f; }
		public void SetFloat(string propertyName, float value) { floats[propertyName] = value; }
		public Texture GetTexture(string propertyName) { Texture t; return textures.TryGetValue(propertyName, out t) ? t : null; }
		public void SetTexture(string propertyName, Texture texture) { textures[propertyName] = texture; }
		public void SetTextureOffset(string propertyName, Vector2 offset) { offsets[propertyName] = offset; }
		public Vector2 GetTextureOffset(string propertyName) { Vector2 v; return offsets.TryGetValue(propertyName, out v) ? v : Vector2.zero; }
		public void SetTextureScale(string propertyName, Vector2 scale) { scales[propertyName] = scale; }
		public Vector2 GetTextureScale(string propertyName) { Vector2 v; return scales.TryGetValue(propertyName, out v) ? v : Vector2.one; }
		/// <summary>
		/// Does nothing and returns true; Unity activates that pass for drawing.
		/// </summary>
		public bool SetPass(int pass) { return true; }

		public void CopyPropertiesFromMaterial(Material mat)
		{
			_shader = mat._shader;
			Copy(mat.colors, colors); Copy(mat.floats, floats); Copy(mat.textures, textures); Copy(mat.offsets, offsets); Copy(mat.scales, scales);
		}
		static void Copy<T>(Dictionary<string, T> from, Dictionary<string, T> to) { to.Clear(); foreach (KeyValuePair<string, T> p in from) to[p.Key] = p.Value; }
	}
}
