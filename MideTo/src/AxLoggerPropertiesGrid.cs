/*
 * Declares the COM contract for a grid that is opened on an SQLite file name plus a visibleColumns
 * string. Its IDispatch-only event interface returns strings to the control through out parameters
 * and reports an int rid with a bool state.
 */
using System;
using System.Runtime.InteropServices;

namespace MideTo
{
    [Guid("0AC70745-5140-48CE-9B09-39E1288129DF")]
    public interface AxLoggerPropertiesGrid
    {
        [DispId(1)]
        bool Visible { get; set; }

        [DispId(2)]
        bool Enabled { get; set; }

        [DispId(3)]
        int ForeColor { get; set; }

        [DispId(4)]
        int BackColor { get; set; }

        [DispId(5)]
        string Culture { get; set; }

        [DispId(4096)]
        void Refresh();

        [DispId(8192)]
        bool OpenDatabase(string sqliteFilename, string visibleColumns);

        [DispId(8193)]
        void DestroyWindow();

        [DispId(8194)]
        void SetFont(string font);
    }

    [Guid("791440DD-44FB-47FE-90E8-C9063EAAC7A9")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface AxLoggerPropertiesGridEvents
    {
        [DispId(36864)]
        void Click();

        /// <summary>
        /// value is out, unlike the editor's ref version, so the handler gets no incoming value and
        /// must assign one before returning.
        /// </summary>
        [DispId(36865)]
        void GetValue(string name, out string value);

        [DispId(36880)]
        void Translate(string text, out string translatedText);

        [DispId(37120)]
        void EnableLogging(int rid, bool state);

        [DispId(37121)]
        void EnableOnCallService(int rid, bool state);

        [DispId(37122)]
        void EnablePrinting(int rid, bool state);
    }
}
