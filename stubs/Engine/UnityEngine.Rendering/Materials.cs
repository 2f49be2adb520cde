// Stand-in for the Unity engine's materials and drawing (UnityEngine, CoreModule): Material, Shader.Find, Graphics.Blit,
// Light, Gizmos and the stencil CompareFunction. Nothing is drawn, so nothing reads a material's values back.

namespace UnityEngine
{
    public partial class Shader
    {
        /// <summary>A shader by name; the stand-in has no shader files, so each name gives a blank shader of that name.</summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public partial class Material
    {
        internal Material() { }
        public Material(Shader shader) { }

        public void SetFloat(string name, float value) { }
        public void SetInt(string name, int value) { }
        public void SetTexture(string name, Texture value) { }
    }

    public static class Graphics
    {
        /// <summary>Nothing is rendered, so there is nothing to copy.</summary>
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
    }

    public sealed class Light : Behaviour
    {
        public float intensity { get; set; } = 1f;
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }
}

namespace UnityEngine.Rendering
{
    public enum CompareFunction { Disabled = 0, Never = 1, Less = 2, Equal = 3, LessEqual = 4, Greater = 5, NotEqual = 6, GreaterEqual = 7, Always = 8 }
}
