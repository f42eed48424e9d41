// Stand-in for the CAD program's colour type (the host cannot be had here): a colour is ByLayer,
// an index into the CAD palette, or a true colour.
namespace Autodesk.AutoCAD.Colors
{
    public enum ColorMethod
    {
        ByLayer = 192,
        ByBlock = 193,
        ByColor = 194,
        ByAci = 195
    }

    public sealed class Color
    {
        // The first ten palette entries; other indices are shown white.
        private static readonly System.Drawing.Color[] Palette =
        {
            System.Drawing.Color.FromArgb(0, 0, 0), System.Drawing.Color.FromArgb(255, 0, 0),
            System.Drawing.Color.FromArgb(255, 255, 0), System.Drawing.Color.FromArgb(0, 255, 0),
            System.Drawing.Color.FromArgb(0, 255, 255), System.Drawing.Color.FromArgb(0, 0, 255),
            System.Drawing.Color.FromArgb(255, 0, 255), System.Drawing.Color.FromArgb(255, 255, 255),
            System.Drawing.Color.FromArgb(128, 128, 128), System.Drawing.Color.FromArgb(192, 192, 192)
        };

        private Color(ColorMethod method, short index, System.Drawing.Color value)
        {
            ColorMethod = method;
            ColorIndex = index;
            ColorValue = value;
        }

        public ColorMethod ColorMethod { get; private set; }
        public short ColorIndex { get; private set; }
        public System.Drawing.Color ColorValue { get; private set; }
        public bool IsByLayer { get { return ColorMethod == ColorMethod.ByLayer; } }

        public static Color FromColor(System.Drawing.Color value)
        {
            return new Color(ColorMethod.ByColor, 0, System.Drawing.Color.FromArgb(value.R, value.G, value.B));
        }

        public static Color FromColorIndex(ColorMethod method, short index)
        {
            System.Drawing.Color value = index >= 0 && index < Palette.Length ? Palette[index] : Palette[7];
            return new Color(method, index, value);
        }
    }
}
