/*
 * Declares a minimal COM contract for a grid: four properties with custom DispIds 1–4, Refresh at
 * 4096, and a Click event delivered through an IDispatch-only sink.
 */
using System;
using System.Runtime.InteropServices;

namespace MideTo
{
    [Guid("1F9DEECC-F515-4E14-8149-88CF3EAF3E14")]
    public interface AxLogBookGrid
    {
        [DispId(1)]
        bool Visible { get; set; }

        [DispId(2)]
        bool Enabled { get; set; }

        [DispId(3)]
        int ForeColor { get; set; }

        [DispId(4)]
        int BackColor { get; set; }

        [DispId(4096)]
        void Refresh();
    }

    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [Guid("DF06CAE3-FE82-4C31-8B59-80DAB92DF020")]
    public interface AxLogBookGridEvents
    {
        [DispId(36864)]
        void Click();
    }
}
