namespace MideTo
{
    using System;
    using System.Drawing;
    using Microsoft.Win32;

    /// <summary>
    /// What every ActiveX control of this assembly shares: OLE_COLOR conversion and the registry
    /// keys that let a COM container list the control.
    /// </summary>
    internal static class ActiveXCtrlHelper
    {
        #region OLE colours
        /// <summary>
        /// Converts a colour to an OLE_COLOR (0x00BBGGRR, or a system colour index with the high bit set).
        /// </summary>
        public static int GetOleColorFromColor(Color color)
        {
            return ColorTranslator.ToOle(color);
        }

        /// <summary>
        /// Converts an OLE_COLOR from the host to a colour.
        /// </summary>
        public static Color GetColorFromOleColor(int oleColor)
        {
            return ColorTranslator.FromOle(oleColor);
        }
        #endregion

        #region Registration
        /// <summary>
        /// Writes HKEY_CLASSES_ROOT\CLSID\{guid} of the control: its name, the Control key and the
        /// Controls category (CATID_Control) by which containers list ActiveX controls, and MiscStatus.
        /// </summary>
        public static void RegasmRegisterControl(Type t)
        {
            using (RegistryKey clsid = Registry.ClassesRoot.CreateSubKey(ClsidKeyName(t)))
            {
                clsid.SetValue("", t.FullName);
                clsid.CreateSubKey("Control").Close();
                clsid.CreateSubKey(@"Implemented Categories\{40FC6ED4-2438-11CF-A3DB-080036F12502}").Close();
                using (RegistryKey miscStatus = clsid.CreateSubKey("MiscStatus"))
                {
                    // OLEMISC_RECOMPOSEONRESIZE | INSIDEOUT | ACTIVATEWHENVISIBLE | SETCLIENTSITEFIRST (0x20181)
                    miscStatus.SetValue("", "131457");
                }
            }
        }

        /// <summary>
        /// Deletes HKEY_CLASSES_ROOT\CLSID\{guid} of the control with all its subkeys.
        /// </summary>
        public static void RegasmUnregisterControl(Type t)
        {
            Registry.ClassesRoot.DeleteSubKeyTree(ClsidKeyName(t), false);
        }

        /// <summary>
        /// The control's key below HKEY_CLASSES_ROOT, e.g. CLSID\{CA5B5C6C-C659-4723-854E-3B3CD1E46E32}.
        /// </summary>
        private static string ClsidKeyName(Type t)
        {
            return @"CLSID\" + t.GUID.ToString("B");
        }
        #endregion
    }
}
