/*
 * Exposes a Windows Forms user control as an ActiveX control. Registration hooks register and
 * unregister it, its WinForms Click is raised again as a COM event, and its colors are converted
 * to and from OLE color integers. A client must call CreateImation first, because it sets the size
 * and creates the SDK object on the control's window handle. Every other AxImation method forwards
 * its arguments to that object, and before that call it would find _sdk null.
 */
namespace MideTo
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;
    using ICHECKDBSDK;

    /// <summary>
    /// The camera-check view: CreateImation creates the camera-check SDK on this control's window,
    /// and every other AxImation call is handed on to that SDK.
    /// </summary>
    [Guid("E2EC42D1-4D56-433B-96AD-B369493846C9")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces(typeof(AxImationEvents))]
    public class Imation : UserControl, AxImation
    {
        #region clsVariabls
        /// <summary>
        /// The camera-check SDK, created by CreateImation.
        /// </summary>
        i_checkDBSDK _sdk;
        #endregion

        #region Construct
        /// <summary>
        /// The default constructor
        /// </summary>
        public Imation()
        {
            // Hooks the base Click, which the new Click event below hides, so that a WinForms
            // click can be raised as the COM event.
            base.Click += new EventHandler(CSActiveXCtrl_Click);
        }
        #endregion

        #region DllRegistrationFunctions
        [ComRegisterFunction()]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Register(Type t)
        {
            // The error is printed and then rethrown, so a failure still propagates to the
            // registration tool.
            try { ActiveXCtrlHelper.RegasmRegisterControl(t); }
            catch (Exception e) { Console.WriteLine(e.Message); throw; }
        }

        [ComUnregisterFunction()]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Unregister(Type t)
        {
            try { ActiveXCtrlHelper.RegasmUnregisterControl(t); }
            catch (Exception e) { Console.WriteLine(e.Message); throw; }
        }
        #endregion

        #region Events
        [ComVisible(false)]
        public delegate void ClickEventHandler();
        /// <summary>
        /// WinForms Event handling => ActiveX Event firing
        /// </summary>
        public new event ClickEventHandler Click;
        private void CSActiveXCtrl_Click(object sender, EventArgs e)
        {
            // Nothing is attached until a client subscribes, so the null check keeps an
            // unsubscribed click from throwing.
            if (Click != null)
            {
                Click();
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Sizes the control to cx by cy and creates the SDK on the control's window.
        /// </summary>
        public void CreateImation(int cx, int cy)
        {
            Size = new Size(cx, cy);
            // Reading Handle creates the control's window if it does not exist yet, so the SDK
            // gets a created window already sized by the line above.
            _sdk = new i_checkDBSDK(Handle);
        }

        /// <summary>
        /// This method and the other camera methods pass KameraNo and their other arguments to the
        /// SDK unchanged and return whatever it returns.
        /// </summary>
        public int GetEvent(int KameraNo)
        {
            return _sdk.GetEvent(KameraNo);
        }

        public string GetNewProgram(int KameraNo)
        {
            return _sdk.GetNewProgram(KameraNo);
        }

        public object GetResult(int KameraNo, string ParamID)
        {
            return _sdk.GetResult(KameraNo, ParamID);
        }

        public int GetState(int KameraNo)
        {
            return _sdk.GetState(KameraNo);
        }

        public void ManualTrigger(int KameraNo)
        {
            _sdk.ManualTrigger(KameraNo);
        }

        public void SetEvent(int KameraNo, int Event)
        {
            _sdk.SetEvent(KameraNo, Event);
        }

        public void SetNewProgram(int KameraNo, string NewProgram)
        {
            _sdk.SetNewProgram(KameraNo, NewProgram);
        }

        public void SetState(int KameraNo, int State)
        {
            _sdk.SetState(KameraNo, State);
        }

        public void SetValue(int KameraNo, string ParamID, object Value)
        {
            _sdk.SetValue(KameraNo, ParamID, Value);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Hides Control.ForeColor with an int so COM clients see an OLE color, with conversions
        /// both ways through ActiveXCtrlHelper.
        /// </summary>
        public new int ForeColor
        {
            get { return ActiveXCtrlHelper.GetOleColorFromColor(base.ForeColor); }
            set { base.ForeColor = ActiveXCtrlHelper.GetColorFromOleColor(value); }
        }

        /// <summary>
        /// Uses the same conversion as ForeColor, here for the background.
        /// </summary>
        public new int BackColor
        {
            get { return ActiveXCtrlHelper.GetOleColorFromColor(base.BackColor); }
            set { base.BackColor = ActiveXCtrlHelper.GetColorFromOleColor(value); }
        }

        /// <summary>
        /// Implemented explicitly so that the interface's Visible and Enabled map straight onto the
        /// control's own properties.
        /// </summary>
        bool AxImation.Visible
        {
            get { return this.Visible; }
            set { this.Visible = value; }
        }

        bool AxImation.Enabled
        {
            get { return this.Enabled; }
            set { this.Enabled = value; }
        }
        #endregion
    }
}
