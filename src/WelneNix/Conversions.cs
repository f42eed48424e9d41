/*
 * Maps between AutoCAD lineweights and small pixel widths, derives layer or block names with
 * certain characters replaced, and packs colours into a single int with red in the low byte, green
 * next and blue above. Lineweights are grouped into five pixel bands, and the reverse mapping
 * returns one fixed weight for each band. The colour helpers use the same byte layout in both
 * directions.
 */
using System;
using System.Text;
using System.Drawing;

namespace WelneNix
{
    public class Conversions
    {
        /// <summary>
        /// Bands by the enum's numeric value in hundredths of a millimetre: 0 to 30 is 1, 31 to 60
        /// is 2, 61 to 90 is 3, 91 to 106 is 4 and above 106 is 5; LineWeight050 gives 2. Negative
        /// values such as ByLayer fall through to 1.
        /// </summary>
        public static int LineWeightToPixels(Autodesk.AutoCAD.DatabaseServices.LineWeight lw)
        {
            int lwToInt = (int)lw;
            if (lwToInt >= 0 && lwToInt <= (int)Autodesk.AutoCAD.DatabaseServices.LineWeight.LineWeight030)
                return 1;
            if (lwToInt > (int)Autodesk.AutoCAD.DatabaseServices.LineWeight.LineWeight030 && lwToInt <= (int)Autodesk.AutoCAD.DatabaseServices.LineWeight.LineWeight060)
                return 2;
            if (lwToInt > (int)Autodesk.AutoCAD.DatabaseServices.LineWeight.LineWeight060 && lwToInt <= (int)Autodesk.AutoCAD.DatabaseServices.LineWeight.LineWeight090)
                return 3;
            if (lwToInt > (int)Autodesk.AutoCAD.DatabaseServices.LineWeight.LineWeight090 && lwToInt <= (int)Autodesk.AutoCAD.DatabaseServices.LineWeight.LineWeight106)
                return 4;
            if (lwToInt > (int)Autodesk.AutoCAD.DatabaseServices.LineWeight.LineWeight106)
                return 5;

            return 1;
        }
        /// <summary>
        /// Returns the top weight of each band, so a round trip is not exact: LineWeight050 becomes
        /// 2 pixels and comes back as LineWeight060. Negative pixel counts give LineWeight030 and
        /// anything above 5 gives LineWeight200.
        /// </summary>
        public static Autodesk.AutoCAD.DatabaseServices.LineWeight LineWeightFromPixels(int pixels)
        {
            switch (pixels)
            {
                case 0:
                case 1:
                    return Autodesk.AutoCAD.DatabaseServices.LineWeight.LineWeight030;
                case 2:
                    return Autodesk.AutoCAD.DatabaseServices.LineWeight.LineWeight060;
                case 3:
                    return Autodesk.AutoCAD.DatabaseServices.LineWeight.LineWeight090;
                case 4:
                    return Autodesk.AutoCAD.DatabaseServices.LineWeight.LineWeight106;
                case 5:
                    return Autodesk.AutoCAD.DatabaseServices.LineWeight.LineWeight140;
                default:
                    if (pixels > 5)
                        return Autodesk.AutoCAD.DatabaseServices.LineWeight.LineWeight200;
                    return Autodesk.AutoCAD.DatabaseServices.LineWeight.LineWeight030;
            }
        }
        
        
        
        public enum IEObjectTypeWithName
        {
            OnBlock = 0,
            OnLayer = 1,
            OnNoFilter = 2
        }
        /// <summary>
        /// Filters only when bSetEmptyStrToZero is true: an empty name then becomes "0", and
        /// otherwise each listed character is replaced by an underscore, so "A/B" on a layer
        /// becomes "A_B". With the flag false the name comes back untouched, and OnNoFilter also
        /// leaves it unchanged.
        /// </summary>
        public  string CreateCorrectCADName(IEObjectTypeWithName type, string name, bool bSetEmptyStrToZero)
        {
            if (bSetEmptyStrToZero && name == string.Empty)
            {
                return "0";
            }
            if (!bSetEmptyStrToZero)
            {
                return name;
            }
            string strchars = string.Empty;
            switch(type)
            {
                case IEObjectTypeWithName.OnBlock:
                    strchars = "! .,?%*@#$%^&'\"\\/|~;[]{}()<>`\t\r\n+=";
                    break;
                case IEObjectTypeWithName.OnLayer:
                    strchars = "<>\\/\":?*|,+=";
                    break;
                case IEObjectTypeWithName.OnNoFilter:
                    break;
            }

            StringBuilder safeName = new StringBuilder(name);
            int i;
            for (i = 0; i < strchars.Length; i++)
                safeName.Replace(strchars[i], '_');
            return safeName.ToString();
        }
        // convert double word value to system color type
        public static System.Drawing.Color ConvertFromWin32Color(int color)
        {
            // Red sits in the low byte and blue in the third, so 0x00FF8040 gives r 0x40, g 0x80,
            // b 0xFF; the top byte is ignored and FromArgb makes the colour fully opaque.
            int r = color & 0x000000FF;
            int g = (color & 0x0000FF00) >> 8;
            int b = (color & 0x00FF0000) >> 16;
            return Color.FromArgb(r, g, b);
        }
        // convert System color to double word value
        public static int ConvertFromSystemColor(System.Drawing.Color color)
        {

            // Inverse of ConvertFromWin32Color; the alpha channel is dropped, so the top byte is
            // always zero.
            int iout = (color.B << 16) |
                        (color.G << 8) |
                        color.R;
            return iout;
        }

        // convert AcadAcCmColor type to double word value
        public static int ConvertFromAcadAcCmColor(Autodesk.AutoCAD.Interop.Common.AcadAcCmColor color)
        {
            // Same byte layout built from the AutoCAD colour's red, green and blue parts.
            int iout = (color.Blue << 16) |
                        (color.Green << 8) |
                        color.Red;
            return iout;
        }
    }
}
