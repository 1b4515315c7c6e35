/*
 * Exposes a Windows Forms user control to COM hosts as an ActiveX control. When regasm registers
 * or unregisters the assembly, the static functions hand the type to ActiveXCtrlHelper. The
 * interface members map COM integer colours, visibility and enabled state onto the control's own
 * properties. Each WinForms click is forwarded to a parameterless Click event that hosts receive
 * through the AxLogBookGridEvents source interface.
 */
namespace MideTo
{
    using System;
    using System.ComponentModel;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;

    /// <summary>
    /// The log-book grid: its interface gives it no data, so it is the COM surface of AxLogBookGrid
    /// (visibility, enabled state, colours, Refresh) and the Click event.
    /// </summary>
    [Guid("EB9850A6-1669-4A83-9A85-2E7CE69925CF")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces(typeof(AxLogBookGridEvents))]
    public class LogBookGrid : UserControl, AxLogBookGrid
    {
        #region Construct
        /// <summary>
        /// The default constructor
        /// </summary>
        public LogBookGrid()
        {
            // Routes every WinForms click through CSActiveXCtrl_Click, which fires the COM-visible
            // Click event below; without this subscription hosts would never see a click.
            base.Click += new EventHandler(CSActiveXCtrl_Click);
        }
        #endregion

        #region DllRegistrationFunctions
        /// <summary>
        /// Runs when regasm registers the assembly; any error is printed to the console and then
        /// rethrown, so registration reports the failure.
        /// </summary>
        [ComRegisterFunction()]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Register(Type t)
        {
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
        /// <summary>
        /// Hidden from COM, since hosts receive the event through AxLogBookGridEvents; having no
        /// parameters, it drops the sender and EventArgs of the WinForms click.
        /// </summary>
        [ComVisible(false)]
        public delegate void ClickEventHandler();
        /// <summary>
        /// WinForms Event handling => ActiveX Event firing
        /// </summary>
        public new event ClickEventHandler Click;
        private void CSActiveXCtrl_Click(object sender, EventArgs e)
        {
            // Click is null while no handler is attached, and invoking it then would throw
            // NullReferenceException.
            if (Click != null)
            {
                Click();
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Hides Control.ForeColor behind an int so COM callers pass colour integers; the helper
        /// converts in each direction.
        /// </summary>
        public new int ForeColor
        {
            get { return ActiveXCtrlHelper.GetOleColorFromColor(base.ForeColor); }
            set { base.ForeColor = ActiveXCtrlHelper.GetColorFromOleColor(value); }
        }

        public new int BackColor
        {
            get { return ActiveXCtrlHelper.GetOleColorFromColor(base.BackColor); }
            set { base.BackColor = ActiveXCtrlHelper.GetColorFromOleColor(value); }
        }

        /// <summary>
        /// Explicit interface member: COM callers reach the inherited Visible through it, and it
        /// just forwards to the control's property.
        /// </summary>
        bool AxLogBookGrid.Visible
        {
            get { return this.Visible; }
            set { this.Visible = value; }
        }

        bool AxLogBookGrid.Enabled
        {
            get { return this.Enabled; }
            set { this.Enabled = value; }
        }
        #endregion
    }
}
