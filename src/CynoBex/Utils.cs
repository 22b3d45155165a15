/*
 * Returns new Vector and Point values with X and Y exchanged, e.g. (210, 297) becomes (297, 210);
 * the int overload exchanges two variables through ref.
 */
using System.Windows;

namespace CynoBex
{
    /// <summary>
    /// 縦横の入れ替え
    /// </summary>
    public static class Utils
    {
        public static Vector Swap(Vector value)
        {
            return new Vector(value.Y, value.X);
        }

        public static Point Swap(Point value)
        {
            return new Point(value.Y, value.X);
        }

        public static void Swap(ref int a, ref int b)
        {
            int temp = a;
            a = b;
            b = temp;
        }
    }
}
