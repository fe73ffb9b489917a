// A stand-in for the Unity engine's rendering types: renderers, sprites, meshes, fonts, materials, text meshes,
// text assets and particle systems. Nothing is drawn; they hold what the scripts set and read.
using System;
using System.Text;

namespace UnityEngine
{
    public class Renderer : Component
    {
        static readonly string[] sortingLayers = { "Background", "Default", "Main", "GUI", "Dialog" };
        const int DefaultLayer = 1;

        public bool enabled = true;
        public int sortingOrder;
        Material assigned;
        int layerId = DefaultLayer;

        /// <summary>The renderer's material; one named "Default-Material" stands in when none was assigned.</summary>
        public Material material { get { return assigned ?? (assigned = new Material("Default-Material")); } set { assigned = value; } }

        /// <summary>
        /// Here the ID is an index into the fixed list above, whereas in Unity it is the layer's
        /// unique id, not its index.
        /// </summary>
        public int sortingLayerID { get { return layerId; } set { layerId = value >= 0 && value < sortingLayers.Length ? value : DefaultLayer; } }
        public string sortingLayerName
        {
            get { return sortingLayers[layerId]; }
            set { int i = Array.IndexOf(sortingLayers, value); layerId = i >= 0 ? i : DefaultLayer; }
        }

        public Bounds bounds
        {
            get
            {
                if (this is SpriteRenderer sr && sr.sprite != null)
                {
                    Vector3 s = transform.lossyScale;
                    // Here one pixel is one world unit and rotation is ignored; Unity's default is
                    // 100 pixels per unit, and its renderer bounds enclose the rotated sprite.
                    return new Bounds(transform.position, new Vector3(sr.sprite.rect.width * Math.Abs(s.x), sr.sprite.rect.height * Math.Abs(s.y), 0f));
                }
                Mesh mesh = this is MeshRenderer ? GetComponent<MeshFilter>()?.mesh : null;
                if (mesh != null)
                {
                    Bounds local = mesh.bounds;
                    Vector3 lo = Vector3.zero, hi = Vector3.zero;
                    for (int i = 0; i < 8; i++)
                    {
                        Vector3 corner = local.center + Vector3.Scale(local.extents, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
                        Vector3 w = transform.TransformPoint(corner);
                        lo = i == 0 ? w : new Vector3(Math.Min(lo.x, w.x), Math.Min(lo.y, w.y), Math.Min(lo.z, w.z));
                        hi = i == 0 ? w : new Vector3(Math.Max(hi.x, w.x), Math.Max(hi.y, w.y), Math.Max(hi.z, w.z));
                    }
                    return new Bounds((lo + hi) * 0.5f, hi - lo);
                }
                return new Bounds(transform.position, Vector3.zero);
            }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class MeshRenderer : Renderer { }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class Mesh : Object
    {
        Vector3[] verts = new Vector3[0];
        public Vector3[] normals = new Vector3[0];
        public Vector2[] uv = new Vector2[0];
        public int[] triangles = new int[0];
        public Bounds bounds;

        public Mesh() { name = ""; }

        /// <summary>The vertices; setting them recalculates the bounds, as Unity does.</summary>
        public Vector3[] vertices { get { return (Vector3[])verts.Clone(); } set { verts = (Vector3[])(value ?? new Vector3[0]).Clone(); RecalculateBounds(); } }

        public void RecalculateBounds()
        {
            if (verts.Length == 0) { bounds = new Bounds(Vector3.zero, Vector3.zero); return; }
            Vector3 lo = verts[0], hi = verts[0];
            foreach (var v in verts)
            {
                lo = new Vector3(Math.Min(lo.x, v.x), Math.Min(lo.y, v.y), Math.Min(lo.z, v.z));
                hi = new Vector3(Math.Max(hi.x, v.x), Math.Max(hi.y, v.y), Math.Max(hi.z, v.z));
            }
            bounds = new Bounds((lo + hi) * 0.5f, hi - lo);
        }
    }

    public class Sprite : Object
    {
        public Rect rect { get; private set; }

        /// <summary>A sprite cut from a sheet: its rect in pixels (one world unit per pixel, pivot at the centre).</summary>
        public Sprite(string name, Rect rect) { this.name = name; this.rect = rect; }

        /// <summary>A blank placeholder sprite of the given size.</summary>
        public static Sprite Blank(string name, float width = 100, float height = 100) { return new Sprite(name, new Rect(0, 0, width, height)); }
    }

    public class Font : Object
    {
        public Font(string name) { this.name = name; }
    }

    public class Material : Object
    {
        public Material(string name) { this.name = name; }
    }

    [RequireComponent(typeof(MeshRenderer))]
    public class TextMesh : Component
    {
        public string text = "";
        public Font font;
        public float lineSpacing = 1f;
    }

    public class TextAsset : Object
    {
        readonly byte[] data;

        /// <summary>A text asset holding the given bytes (text decodes them as UTF-8).</summary>
        public TextAsset(string name, byte[] bytes) { this.name = name; data = bytes ?? new byte[0]; }

        public byte[] bytes { get { return (byte[])data.Clone(); } }
        public string text { get { return Encoding.UTF8.GetString(data).TrimStart('\uFEFF'); } }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
    }
}

namespace UnityEngine.UI { internal class NamespaceMarker { } }

namespace UnityEngine.EventSystems { internal class NamespaceMarker { } }
