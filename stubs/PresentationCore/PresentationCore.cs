// STAND-IN for WPF's PresentationCore assembly, for running under Mono (which has no WPF).
// The test tree (004) keeps WPF view-model state on every node (TestUserInterfaceProperties):
// a Visibility field, a FontWeight field, and its constructor formats Colors.Transparent and
// Colors.Black. Only those types are here, with the members used; WPF itself is not rebuilt.
// 004 is compiled against the real reference assembly; this file is what runs.

namespace System.Windows
{
    public enum Visibility
    {
        Visible = 0,
        Hidden = 1,
        Collapsed = 2
    }

    /// <summary>
    /// Weight of a font; only held as a field by the test tree.
    /// </summary>
    public struct FontWeight
    {
        private int weight;

        public override string ToString()
        {
            return weight.ToString();
        }
    }
}

namespace System.Windows.Media
{
    /// <summary>
    /// An ARGB colour; ToString gives "#AARRGGBB" as WPF does.
    /// </summary>
    public struct Color
    {
        public byte A;
        public byte R;
        public byte G;
        public byte B;

        public static Color FromArgb(byte a, byte r, byte g, byte b)
        {
            Color c = new Color();
            c.A = a;
            c.R = r;
            c.G = g;
            c.B = b;
            return c;
        }

        public override string ToString()
        {
            return string.Format("#{0:X2}{1:X2}{2:X2}{3:X2}", A, R, G, B);
        }
    }

    public static class Colors
    {
        public static Color Transparent
        {
            get { return Color.FromArgb(0x00, 0xFF, 0xFF, 0xFF); }
        }

        public static Color Black
        {
            get { return Color.FromArgb(0xFF, 0x00, 0x00, 0x00); }
        }
    }
}
