/*
 * Declares the COM contract for a control whose calls are addressed by a KameraNo passed first,
 * with paired Get and Set calls, a ManualTrigger and a Click event on an IDispatch-only sink. Its
 * basic properties use custom DispIds 1–4 rather than the OLE stock ids.
 */
using System;
using System.Runtime.InteropServices;

namespace MideTo
{
    [Guid("CAF39CAE-8FCE-465E-BDAF-063CB97BA22A")]
    public interface AxImation
    {
        [DispId(1)]
        bool Visible { get; set; }

        [DispId(2)]
        bool Enabled { get; set; }

        [DispId(3)]
        int ForeColor { get; set; }

        [DispId(4)]
        int BackColor { get; set; }

        [DispId(2457)]
        void CreateImation(int cx, int cy);

        [DispId(4096)]
        void Refresh();

        [DispId(8192)]
        int GetEvent(int KameraNo);

        [DispId(8193)]
        string GetNewProgram(int KameraNo);

        /// <summary>
        /// GetResult returns object and SetValue takes object, and interop marshals both as
        /// VARIANT, so the runtime type of the value depends on the ParamID and the control.
        /// </summary>
        [DispId(8194)]
        object GetResult(int KameraNo, string ParamID);

        [DispId(8195)]
        int GetState(int KameraNo);

        [DispId(8196)]
        void ManualTrigger(int KameraNo);

        [DispId(8197)]
        void SetEvent(int KameraNo, int Event);

        [DispId(8198)]
        void SetNewProgram(int KameraNo, string NewProgram);

        [DispId(8199)]
        void SetState(int KameraNo, int State);

        [DispId(8200)]
        void SetValue(int KameraNo, string ParamID, object Value);
    }

    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [Guid("EE205B04-90F4-457A-A0BE-B68B9DB8F7CA")]
    public interface AxImationEvents
    {
        [DispId(36864)]
        void Click();
    }
}
