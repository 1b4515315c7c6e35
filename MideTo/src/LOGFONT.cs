namespace MideTo
{
    using System;
    using System.Globalization;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The Windows LOGFONT structure, which SetFont fills from the host's font string and passes to
    /// Font.FromLogFont.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    public class LOGFONT
    {
        #region Fields
        public int lfHeight;
        public int lfWidth;
        public int lfEscapement;
        public int lfOrientation;
        public int lfWeight;
        public byte lfItalic;
        public byte lfUnderline;
        public byte lfStrikeOut;
        public byte lfCharSet;
        public byte lfOutPrecision;
        public byte lfClipPrecision;
        public byte lfQuality;
        public byte lfPitchAndFamily;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string lfFaceName;
        #endregion

        /// <summary>
        /// Reads the fields, in their declared order, from a comma-separated string such as
        /// "-16,0,0,0,700,0,0,0,0,0,0,0,0,Arial". Returns false, and changes nothing, for a wrong
        /// field count, a field that is not a number of its type, or an empty face name.
        /// </summary>
        public bool FromString(string font)
        {
            string[] parts = (font ?? "").Split(',');
            if (parts.Length != 14 || parts[13].Trim().Length == 0)
                return false;

            int[] ints = new int[5];
            byte[] bytes = new byte[8];
            for (int i = 0; i < 13; i++)
            {
                string part = parts[i].Trim();
                bool ok = i < 5
                    ? int.TryParse(part, NumberStyles.Integer, CultureInfo.InvariantCulture, out ints[i])
                    : byte.TryParse(part, NumberStyles.Integer, CultureInfo.InvariantCulture, out bytes[i - 5]);
                if (!ok)
                    return false;
            }

            lfHeight = ints[0];
            lfWidth = ints[1];
            lfEscapement = ints[2];
            lfOrientation = ints[3];
            lfWeight = ints[4];
            lfItalic = bytes[0];
            lfUnderline = bytes[1];
            lfStrikeOut = bytes[2];
            lfCharSet = bytes[3];
            lfOutPrecision = bytes[4];
            lfClipPrecision = bytes[5];
            lfQuality = bytes[6];
            lfPitchAndFamily = bytes[7];
            lfFaceName = parts[13].Trim();
            return true;
        }
    }
}
