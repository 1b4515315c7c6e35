/*
 * Embeds a child form in a host window given by its handle, and keeps one set of event, state,
 * program and result values that callers set and read back. Every method takes a camera number but
 * ignores it, so all cameras share the same fields.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ICHECKDBSDK
{
    public class i_checkDBSDK
    {
        Form ChildForm;

        [DllImport("user32.dll", EntryPoint = "SetParent")]
        static extern IntPtr SetParent(IntPtr hWndChild, IntPtr hWndNewParent);

        public i_checkDBSDK(IntPtr Handle)
        {
            ChildForm = new FormChild(Handle);

            // The Win32 SetParent call places the child form's window inside the host window
            // passed in, before the form is shown.
            SetParent(ChildForm.Handle, Handle);
            ChildForm.Show();
        }

        int iEvent = 0;
        int iState = 0;
        string sNewProgram = "";
        string sParam = "sample-text";
        double dParam = 28.2948672;
        int iParam = 38;

        public void SetEvent(int KameraNo, int Event)
        {
            iEvent = Event;
        }

        public int GetEvent(int KameraNo)
        {
            return iEvent;
        }
        public void SetState(int KameraNo, int State)
        {
            iState = State;
        }

        public int GetState(int KameraNo)
        {
            return iState;
        }

        public object GetResult(int KameraNo, string ParamID)
        {
            // ParamID matches exactly and case-sensitively; any other ID returns a text message
            // instead of a value.
            if (ParamID == "String") return sParam;
            if (ParamID == "Double") return dParam;
            if (ParamID == "Integer") return iParam;
            return "versch. Objekttypen durch ResultID='String', 'Double' oder 'Integer'";
        }

        public void SetValue(int KameraNo, string ParamID, object Value)
        {
            // Only Value's runtime type picks the field, and ParamID is ignored: 5 sets iParam,
            // but 5L sets nothing. A null Value throws on GetType.
            if (Value.GetType() == typeof(int)) iParam = (int)Value;
            if (Value.GetType() == typeof(string)) sParam = (string)Value;
            if (Value.GetType() == typeof(double)) dParam = (double)Value;
        }

        public void SetNewProgram(int KameraNo, string NewProgram)
        {
            sNewProgram = NewProgram;
        }
        public string GetNewProgram(int KameraNo)
        {
            return sNewProgram;
        }

        public void ManualTrigger(int Kamera)
        {
        }

    }
}
