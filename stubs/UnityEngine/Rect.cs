// Stand-in for UnityEngine.Rect: x, y, width, height.
namespace UnityEngine
{
    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float inX, float inY, float inWidth, float inHeight)
        {
            x = inX;
            y = inY;
            width = inWidth;
            height = inHeight;
        }

        /// <summary>
        /// These are read-only here; Unity lets them be set.
        /// </summary>
        public float xMin { get { return x; } }
        public float yMin { get { return y; } }
        public float xMax { get { return x + width; } }
        public float yMax { get { return y + height; } }

        public bool Contains(Vector2 inPoint)
        {
            return inPoint.x >= xMin && inPoint.x < xMax && inPoint.y >= yMin && inPoint.y < yMax;
        }

        public bool Contains(Vector3 inPoint)
        {
            return Contains(new Vector2(inPoint.x, inPoint.y));
        }

        public override string ToString()
        {
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height);
        }
    }
}
