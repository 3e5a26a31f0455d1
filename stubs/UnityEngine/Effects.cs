// Stand-ins for Unity's effect and text components: they keep what the scripts set (text, vertices, particles
// emitted) so that `look` can show it; nothing is drawn.
namespace UnityEngine
{
    public enum TextAlignment
    {
        Left,
        Center,
        Right
    }

    public class TextMesh : Component
    {
        public string text = "";
    }

    public class GUIText : Behaviour
    {
        public string text = "";
        public TextAlignment alignment;
    }

    public class ParticleEmitter : Component
    {
        public bool emit;
        /// <summary>
        /// The count only grows until ClearParticles, while Unity's count is read-only and drops as
        /// particles die.
        /// </summary>
        public int particleCount;

        public void Emit()
        {
            // Adds exactly one particle, whereas Unity's legacy emitter emits a random count
            // between its minEmission and maxEmission.
            particleCount++;
        }

        public void Emit(int inCount)
        {
            particleCount += inCount;
        }

        public void ClearParticles()
        {
            particleCount = 0;
        }
    }

    public class EllipsoidParticleEmitter : ParticleEmitter
    {
    }

    public class LineRenderer : Renderer
    {
        public Vector3[] positions = new Vector3[0];
        public Color startColor = Color.white;
        public Color endColor = Color.white;

        public void SetVertexCount(int inCount)
        {
            System.Array.Resize(ref positions, inCount);
        }

        public void SetPosition(int inIndex, Vector3 inPosition)
        {
            positions[inIndex] = inPosition;
        }

        public void SetColors(Color inStart, Color inEnd)
        {
            startColor = inStart;
            endColor = inEnd;
        }
    }

    public class TrailRenderer : Renderer
    {
        public float time = 1f;
    }

    public class TextAsset : Object
    {
        public string text = "";

        public TextAsset()
        {
        }

        public TextAsset(string inName, string inText)
        {
            name = inName;
            text = inText;
        }
    }

    public static class RenderSettings
    {
        public static bool fog;
        public static Color fogColor = Color.grey;
        public static float fogDensity = 0.01f;
        public static Color ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
    }
}
