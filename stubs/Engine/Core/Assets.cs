// Stand-in for the Unity engine: assets (TextAsset, Texture, Texture2D, Sprite, AudioClip, Mesh) as plain placeholders.
using System;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        internal byte[] _bytes = new byte[0];
        public TextAsset() { }
        public string text => System.Text.Encoding.UTF8.GetString(_bytes);
        public override string ToString() => text;
    }

    public class Texture : Object
    {
        internal int _w = 100, _h = 100;
        public virtual int width { get => _w; set => _w = value; }
        public virtual int height { get => _h; set => _h = value; }
    }

    public sealed class Texture2D : Texture
    {
        internal Color[] px;
        public Texture2D(int width, int height) { _w = Math.Max(1, width); _h = Math.Max(1, height); Fill(); }
        void Fill() { px = new Color[_w * _h]; for (int i = 0; i < px.Length; i++) px[i] = new Color(1, 1, 1, 1); }
        public override int width { get => _w; set { _w = Math.Max(1, value); Fill(); } }
        public override int height { get => _h; set { _h = Math.Max(1, value); Fill(); } }
        /// <summary>
        /// Out-of-range coordinates are always clamped to the edge here, whereas Unity clamps or
        /// repeats them by the texture's wrap mode.
        /// </summary>
        int Idx(int x, int y) => Math.Clamp(y, 0, _h - 1) * _w + Math.Clamp(x, 0, _w - 1);
        public Color GetPixel(int x, int y) => px[Idx(x, y)];
        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            var r = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++) for (int i = 0; i < blockWidth; i++) r[j * blockWidth + i] = GetPixel(x + i, y + j);
            return r;
        }
        public void SetPixels(Color[] colors) { if (colors != null) Array.Copy(colors, px, Math.Min(colors.Length, px.Length)); }
        /// <summary>
        /// Does nothing in this stub; Unity uploads the set pixels to the GPU.
        /// </summary>
        public void Apply() { }
    }

    public sealed class Sprite : Object
    {
        internal Texture2D tex;
        internal Rect r;
        public Texture2D texture => tex;
        public Rect rect => r;
        public Rect textureRect => r;
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { tex = texture, r = rect, _name = texture != null ? texture.name : "" };
    }

    public sealed class AudioClip : Object
    {
        internal float _length = 1f;
        public float length => _length;
    }

    public sealed class Mesh : Object
    {
        Bounds _b = new Bounds(new Vector3(0, 0, 0), new Vector3(1, 1, 1));
        public Bounds bounds { get => _b; set => _b = value; }
    }
}
