/*
 * Coordinates add component-wise or by a side's offset and scale by an integer. Equality and
 * hashing both follow x and y, so equal coordinates land on the same dictionary key.
 */
namespace Berry.Utils
{
    /// <summary>
    /// Integer board coordinate. A class, so a field can hold null ("none"); equality is by value,
    /// so it serves as a grid key.
    /// </summary>
    [System.Serializable]
    public class int2
    {
        public static readonly int2 Null = new int2(-1, -1);

        public int x;
        public int y;

        public int2()
        {
        }

        public int2(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        public static int2 operator +(int2 a, int2 b)
        {
            return new int2(a.x + b.x, a.y + b.y);
        }

        public static int2 operator +(int2 a, Side side)
        {
            // Adds the int2 that Utils.SideOffset returns for the given side.
            return a + Utils.SideOffset(side);
        }

        /// <summary>
        /// Scales both components, so 2 * (1, -1) gives (2, -2).
        /// </summary>
        public static int2 operator *(int k, int2 a)
        {
            return new int2(k * a.x, k * a.y);
        }

        public static bool operator ==(int2 a, int2 b)
        {
            // The same reference is equal, including two nulls. Exactly one null is unequal.
            // Otherwise the components decide.
            if (ReferenceEquals(a, b))
            {
                return true;
            }
            if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
            {
                return false;
            }
            return a.x == b.x && a.y == b.y;
        }

        public static bool operator !=(int2 a, int2 b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            // A null or non-int2 argument becomes null here, so it compares unequal to this
            // instance.
            return this == obj as int2;
        }

        public override int GetHashCode()
        {
            // Example: (3, 5) hashes to 3005. Equal coordinates always hash alike, which keeps
            // dictionary lookups consistent with ==.
            return x * 1000 + y;
        }

        public override string ToString()
        {
            return "(" + x + ", " + y + ")";
        }
    }
}
