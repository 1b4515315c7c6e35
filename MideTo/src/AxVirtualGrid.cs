/*
 * Declares the COM contract for a grid that is configured through a dual interface and fed through
 * IDispatch events. The host sets sizes, cell types, choice lists and images by column, and the
 * grid pulls counts, sizes, cell values, colors and alignment through Query events. The main
 * interface offers GetCellText but no setter for cell text, so cell contents reach the grid only
 * through QueryCellValue.
 */
using System;
using System.Runtime.InteropServices;

namespace MideTo
{
    /// <summary>
    /// Enabled, the colors, text, caption and border style use the same OLE stock DispIds as the
    /// editor. Visible and the grid options use custom ids from 1, and the methods start at 1001.
    /// </summary>
    [Guid("137560C4-A209-4360-B628-B626063B13B8")]
    public interface AxVirtualGrid
    {
        [DispId(1)]
        bool Visible { get; set; }

        [DispId(-514)]
        bool Enabled { get; set; }

        [DispId(-513)]
        int ForeColor { get; set; }

        [DispId(-501)]
        int BackColor { get; set; }

        [DispId(-517)]
        string WindowText { get; set; }

        [DispId(-518)]
        string WindowCaption { get; set; }

        [DispId(-504)]
        short WindowBorderStyle { get; set; }

        [DispId(5)]
        bool Readonly { get; set; }

        [DispId(6)]
        bool AllowResizeCols { get; set; }

        [DispId(7)]
        bool AllowResizeRows { get; set; }

        /// <summary>
        /// The header counts are get-only, while RowCount and ColCount can also be set through this
        /// interface.
        /// </summary>
        [DispId(8)]
        int RowsHeaderCount { get; }

        [DispId(9)]
        int ColsHeaderCount { get; }

        [DispId(10)]
        int RowCount { get; set; }

        [DispId(11)]
        int ColCount { get; set; }

        [DispId(12)]
        bool VerticalThumbTrack { get; set; }

        [DispId(13)]
        bool HorizontalThumbTrack { get; set; }

        [DispId(14)]
        int VisibleRowCount { get; }

        [DispId(15)]
        bool VerticalScrollTips { get; set; }

        [DispId(16)]
        int ResizeColsBehavior { get; set; }

        [DispId(17)]
        int ResizeRowsBehavior { get; set; }

        [DispId(18)]
        int FirstNoneHiddenColumn { get; set; }

        [DispId(19)]
        bool TransparentBackground { get; set; }

        [DispId(-550)]
        void Refresh();

        [DispId(1001)]
        void SetFont(string font);

        [DispId(1002)]
        void SetRowHeight(int fromRow, int toRow, int height);

        [DispId(1003)]
        void SetColWidth(int col, int width);

        [DispId(1004)]
        void SetCellType(int col, string cellType);

        [DispId(1005)]
        void SetChoiceList(int col, string choiseList);

        /// <summary>
        /// object parameters and out object results marshal as VARIANT, so image lists, image
        /// strips, selected rows and background images cross the boundary as untyped values.
        /// </summary>
        [DispId(1006)]
        void SetImageList(int col, object imageList);

        [DispId(1007)]
        string GetCellText(int row, int col);

        [DispId(1008)]
        void ResizeColWidthsToFit();

        [DispId(1009)]
        void SetColHidden(int col, bool value);

        /// <summary>
        /// setCurrentCellOptions is a plain int, so this declaration checks nothing about which
        /// flag values are passed.
        /// </summary>
        [DispId(1010)]
        bool SetCurrentCell(int row, int col, int setCurrentCellOptions);

        [DispId(1011)]
        bool GetCurrentCell(out int row, out int col);

        [DispId(1012)]
        void SetImageStrip(int col, int imageSize, object imageStrip);

        [DispId(1013)]
        bool GetSelectedRows(out object selectedRows);

        [DispId(1014)]
        bool FreezeRowRange(int fromRow, int toRow);

        [DispId(1015)]
        bool FreezeColRange(int fromCol, int toCol);

        [DispId(1016)]
        void ClearSelection();

        [DispId(1017)]
        void SetBackgroundImage(object image);
    }

    [Guid("E5469199-D270-4AEC-920B-9FD318035576")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface AxVirtualGridEvents
    {
        /// <summary>
        /// Event ids here start at 9000, not 36864 as in the other sink interfaces, so a handler
        /// copied from another control must be renumbered.
        /// </summary>
        [DispId(9000)]
        void Click();

        /// <summary>
        /// Each Query event returns an ok flag and the value through out parameters. A C# handler
        /// must assign both, while row and col are inputs only.
        /// </summary>
        [DispId(9001)]
        void QueryRowCount(out bool ok, out int rowCount);

        [DispId(9002)]
        void QueryColCount(out bool ok, out int colCount);

        [DispId(9003)]
        void QueryRowHeight(out bool ok, int row, out int rowHeight);

        [DispId(9004)]
        void QueryColWidth(out bool ok, int col, out int colWidth);

        [DispId(9005)]
        void QueryCellType(out bool ok, int row, int col, out string cellType);

        [DispId(9006)]
        void QueryCellValue(out bool ok, int row, int col, out string cellValue);

        [DispId(9007)]
        void QueryCellTextColor(out bool ok, int row, int col, out int textColor);

        [DispId(9008)]
        void QueryCellBackColor(out bool ok, int row, int col, out int backColor);

        [DispId(9009)]
        void QueryCellChoiceList(out bool ok, int row, int col, out string choiseList);

        [DispId(9010)]
        void QueryCellImageList(out bool ok, int row, int col, out object imageList);

        [DispId(9011)]
        void QueryScrollTipFeedback(out bool ok, int row, int col, out string feedback);

        [DispId(9012)]
        void RowHeightsChanging(int fromRow, int toRow, object rowHeights);

        [DispId(9013)]
        void ColWidthsChanging(int fromCol, int toCol, object colWidths);

        /// <summary>
        /// cancel is out, so a C# handler must assign it on every call.
        /// </summary>
        [DispId(9014)]
        void ColsHiding(int fromCol, int toCol, object values, out bool cancel);

        [DispId(9015)]
        void QueryCellHorizontalAlignment(out bool ok, int row, int col, out int alignment);

        [DispId(9016)]
        void QueryCellVerticalAlignment(out bool ok, int row, int col, out int alignment);
    }
}
