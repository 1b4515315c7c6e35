/*
 * Declares the COM contract for an editor control. The host calls properties and methods on a dual
 * interface, and the control raises events into the host through an IDispatch-only interface.
 * Late-bound calls are routed by DispId, so those numbers must agree with the control. Several
 * events take ref parameters, so a handler can pass a string or flag back during the call.
 */
using System;
using System.Runtime.InteropServices;

namespace MideTo
{
    /// <summary>
    /// The Guid is the interface id that the control is queried for. There is no InterfaceType
    /// attribute, so interop treats the interface as dual, and early-bound calls also depend on
    /// member order matching the control's vtable.
    /// </summary>
    [Guid("A2D761D6-2E5B-46FB-A6D5-877854DFA7C5")]
    public interface AxCplEdit
    {
        [DispId(1)]
        bool Visible { get; set; }

        /// <summary>
        /// The negative DispIds in this interface are the standard OLE stock ids for enabled, fore
        /// color, font, back color, text, caption and border style. Visible is not a stock property
        /// and uses the custom id 1.
        /// </summary>
        [DispId(-514)]
        bool Enabled { get; set; }

        [DispId(-513)]
        int ForeColor { get; set; }

        [DispId(-512)]
        System.Drawing.Font Font { get; set; }

        [DispId(-501)]
        int BackColor { get; set; }

        [DispId(-517)]
        string WindowText { get; set; }

        [DispId(-518)]
        string WindowCaption { get; set; }

        [DispId(-504)]
        short WindowBorderStyle { get; set; }

        [DispId(5)]
        string Culture { get; set; }

        [DispId(6)]
        bool Modified { get; set; }

        [DispId(7)]
        bool ReadOnly { get; set; }

        [DispId(8)]
        bool CanRedo { get; }

        [DispId(9)]
        bool CanUndo { get; }

        [DispId(16)]
        string SelectedText { get; set; }

        [DispId(17)]
        string CurrentWordText { get; }

        [DispId(18)]
        string CodeSnippetFolder { get; set; }

        [DispId(19)]
        bool MultilineMode { get; set; }

        [DispId(-550)]
        void Refresh();

        /// <summary>
        /// Custom ids are grouped in hexadecimal blocks starting at 0x1001 = 4097. After 4105
        /// (0x1009) the next id is 4112 (0x1010), so a new member needs an id the control really
        /// defines.
        /// </summary>
        [DispId(4097)]
        bool AddGlobalVar(string name);

        [DispId(4098)]
        bool AddConstant(string name);

        [DispId(4099)]
        bool AddConstantGroup(string prefix);

        [DispId(4100)]
        bool AddSystemFunc(string name, string paras, string description);

        [DispId(4101)]
        bool AddSystemFuncGroup(string prefix);

        [DispId(4102)]
        bool AddFunc(string name, string paras, string sourceCode);

        [DispId(4103)]
        bool RenameFunc(string oldName, string newName, string newParas);

        [DispId(4104)]
        bool RemoveFunc(string name);

        [DispId(4105)]
        bool EditFunc(string name);

        [DispId(4112)]
        string GetFunc(string name);

        [DispId(4113)]
        string GetFuncAsHtml(string name);

        [DispId(4114)]
        bool ClearSystemFunc();

        [DispId(4115)]
        bool ClearSystemFuncGroup();

        [DispId(4116)]
        string CurrentFunc();

        [DispId(4117)]
        void RenameSelectedText();

        [DispId(5376)]
        string FontName { get; set; }

        [DispId(5377)]
        float FontSize { get; set; }

        [DispId(8192)]
        bool EditSource(string sourceCode);

        [DispId(8193)]
        string GetSource();

        [DispId(12288)]
        bool ToggleBreakpoint(out int lineToggled);

        [DispId(12289)]
        void SetBreakpoint(string name, int line);

        [DispId(12290)]
        void ClearAllBreakpoints();

        [DispId(12291)]
        void SetCurrentLine(string name, int line);

        [DispId(12292)]
        void ClearCurrentLine();

        [DispId(12293)]
        void Undo();

        [DispId(12294)]
        void Redo();

        [DispId(12295)]
        void PasteFromClipboard();

        [DispId(12296)]
        void CopyToClipboard();

        [DispId(12297)]
        void CutToClipboard();

        [DispId(12304)]
        void Delete();

        [DispId(12305)]
        void SelectAll();

        [DispId(12309)]
        void ToggleComment();

        [DispId(12320)]
        void GoToLine(int line);

        [DispId(12321)]
        void SelectLine(int line);

        [DispId(12336)]
        bool ShowInsertSnippetPopup();

        [DispId(12337)]
        bool ShowIntelliPromptMemberList();

        [DispId(12352)]
        void FindReplace();

        [DispId(36864)]
        void SendPushNotification(string guid, string tagName, string message);

        [DispId(36880)]
        int CreateGuid(string licence, string tagName, out string guid);

        [DispId(36881)]
        int CreateAccessKey(string guid, out string accessKey);

        [DispId(36882)]
        int DeleteGuid(string guid);
    }

    /// <summary>
    /// Events arrive through IDispatch Invoke using these DispIds, so a handler declared with a
    /// different id never receives its event.
    /// </summary>
    [Guid("28FE6744-C16A-482E-B2C6-8FDC537B6F0E")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface AxCplEditEvents
    {
        /// <summary>
        /// Event ids start at 36864 (0x9000), the same number as SendPushNotification. This is
        /// allowed because each interface has its own id space.
        /// </summary>
        [DispId(36864)]
        void Click();

        /// <summary>
        /// value is passed by reference: the handler sees the incoming string, and whatever it
        /// assigns is what the control reads after the event returns.
        /// </summary>
        [DispId(36865)]
        void GetValue(string name, ref string value);

        [DispId(36866)]
        void IdentifierUnderMouseChanging(string identifier);

        [DispId(36867)]
        void FocusLost();

        [DispId(36868)]
        void DocumentModified();

        [DispId(36869)]
        void RenameVariable(string name, ref string value);

        [DispId(36870)]
        void Search(string name);

        [DispId(36871)]
        void IsVarName(string name, ref bool result);

        [DispId(36872)]
        void GotoImplementation(string name);

        /// <summary>
        /// newName and newSource are both ref, so one handler can return a replacement name and a
        /// rewritten source in the same event. LineNr, Position and name are inputs only.
        /// </summary>
        [DispId(36873)]
        void RenameVariableEx(int LineNr, int Position, string name, ref string newName, ref string newSource);
    }
}
