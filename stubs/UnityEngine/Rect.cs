// Stand-in of the Unity engine: 2D rectangles (position and size).
using System.Globalization;

namespace UnityEngine
{
    public struct Rect
    {
        private float m_X;
        private float m_Y;
        private float m_Width;
        private float m_Height;

        public Rect(float pX, float pY, float pWidth, float pHeight)
        {
            m_X = pX;
            m_Y = pY;
            m_Width = pWidth;
            m_Height = pHeight;
        }

        public float x
        {
            get { return m_X; }
            set { m_X = value; }
        }

        public float y
        {
            get { return m_Y; }
            set { m_Y = value; }
        }

        public float width
        {
            get { return m_Width; }
            set { m_Width = value; }
        }

        public float height
        {
            get { return m_Height; }
            set { m_Height = value; }
        }

        // Setting keeps xMax.
        public float xMin
        {
            get { return m_X; }
            set
            {
                float oldXMax = xMax;
                m_X = value;
                m_Width = oldXMax - m_X;
            }
        }

        // Setting keeps yMax.
        public float yMin
        {
            get { return m_Y; }
            set
            {
                float oldYMax = yMax;
                m_Y = value;
                m_Height = oldYMax - m_Y;
            }
        }

        // Setting changes width.
        public float xMax
        {
            get { return m_X + m_Width; }
            set { m_Width = value - m_X; }
        }

        // Setting changes height.
        public float yMax
        {
            get { return m_Y + m_Height; }
            set { m_Height = value - m_Y; }
        }

        public static bool operator ==(Rect pA, Rect pB)
        {
            return pA.m_X == pB.m_X && pA.m_Y == pB.m_Y && pA.m_Width == pB.m_Width && pA.m_Height == pB.m_Height;
        }

        public static bool operator !=(Rect pA, Rect pB)
        {
            return !(pA == pB);
        }

        public override bool Equals(object pOther)
        {
            if (!(pOther is Rect))
            {
                return false;
            }
            Rect r = (Rect)pOther;
            return m_X.Equals(r.m_X) && m_Y.Equals(r.m_Y) && m_Width.Equals(r.m_Width) && m_Height.Equals(r.m_Height);
        }

        public override int GetHashCode()
        {
            return m_X.GetHashCode() ^ (m_Width.GetHashCode() << 2) ^ (m_Y.GetHashCode() >> 2) ^ (m_Height.GetHashCode() >> 1);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})",
                m_X, m_Y, m_Width, m_Height);
        }
    }
}
