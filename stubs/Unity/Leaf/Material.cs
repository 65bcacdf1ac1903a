// Stand-in for Unity's UnityEngine.Material (headless: holds its main texture).
namespace UnityEngine
{
    public class Material : Object
    {
        public Texture mainTexture { get; set; }
    }
}
