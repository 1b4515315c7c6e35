using System;
using System.Windows.Forms;

namespace ICHECKDBSDK
{
    /// <summary>
    /// The SDK's view: a plain borderless form shown inside the host window.
    /// </summary>
    public class FormChild : Form
    {
        /// <summary>
        /// When the host window is a managed control, the form takes that control's client area, in
        /// the host's own client coordinates: it fills the host once it is the host's child window.
        /// </summary>
        public FormChild(IntPtr hostHandle)
        {
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;

            Control host = Control.FromHandle(hostHandle);
            if (host != null)
            {
                Bounds = host.ClientRectangle;
            }
        }
    }
}
