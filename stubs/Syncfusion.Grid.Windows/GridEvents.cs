// Stand-in for the commercial grid library's grid enumerations, event arguments and event handlers.
namespace Syncfusion.Windows.Forms.Grid
{
    using System;
    using System.ComponentModel;

    #region Enumerations
    [Flags]
    public enum GridResizeCellsBehavior
    {
        None = 0, ResizeSingle = 1, ResizeAll = 2, InsideGrid = 4
    }

    /// <summary>
    /// What a click may select: rows (a row header), the table (the corner cell), more ranges (Ctrl),
    /// a span of rows (Shift); AlphaBlend draws the selection see-through.
    /// </summary>
    [Flags]
    public enum GridSelectionFlags
    {
        Row = 1, Table = 2, Multiple = 4, Shift = 8, Keyboard = 16, AlphaBlend = 32
    }

    [Flags]
    public enum GridSetCurrentCellOptions
    {
        None = 0, ScrollInView = 1
    }

    [Flags]
    public enum GridResizeToFitOptions
    {
        IncludeHeaders = 1
    }

    public enum GridHorizontalAlignment
    {
        Left, Center, Right
    }

    public enum GridVerticalAlignment
    {
        Top, Middle, Bottom
    }

    public enum GridImageSizeMode
    {
        None
    }

    public enum GridSerializeCellsBehavior
    {
        SerializeIntoCode
    }

    public enum GridShowCurrentCellBorder
    {
        ThickBorder
    }

    public enum GridSortBehavior
    {
        DoubleClick
    }

    public static class GridCellTypeName
    {
        public const string Static = "Static";
    }
    #endregion

    #region Event arguments and handlers
    public class GridQueryCellInfoEventArgs : EventArgs
    {

        public int RowIndex { get; internal set; }
        public int ColIndex { get; internal set; }
        public GridStyleInfo Style { get; internal set; }
        public bool Handled { get; set; }
    }

    public class GridRowColCountEventArgs : EventArgs
    {

        public int Count { get; set; }
        public bool Handled { get; set; }
    }

    /// <summary>
    /// Raised for a row's height (a column's width); a Handled answer replaces the stored size.
    /// </summary>
    public class GridRowColSizeEventArgs : EventArgs
    {

        public int Index { get; internal set; }
        public int Size { get; set; }
        public bool Handled { get; set; }
    }

    /// <summary>
    /// Raised before rows (columns) From to To get the sizes Values; Cancel keeps the old ones.
    /// </summary>
    public class GridRowColSizeChangingEventArgs : CancelEventArgs
    {

        public int From { get; internal set; }
        public int To { get; internal set; }
        public int[] Values { get; internal set; }
    }

    /// <summary>
    /// Raised before columns From to To are hidden (Values true) or shown; Cancel leaves them.
    /// </summary>
    public class GridRowColHidingEventArgs : CancelEventArgs
    {

        public int From { get; internal set; }
        public int To { get; internal set; }
        public bool[] Values { get; internal set; }
    }

    public class GridCellTextEventArgs : EventArgs
    {

        public GridStyleInfo Style { get; internal set; }
        public object Value { get; internal set; }
        public string Text { get; set; }
        public bool Handled { get; set; }
    }

    public class GridCellsChangedEventArgs : EventArgs
    {
    }

    public delegate void GridQueryCellInfoEventHandler(object sender, GridQueryCellInfoEventArgs e);
    public delegate void GridRowColCountEventHandler(object sender, GridRowColCountEventArgs e);
    public delegate void GridRowColSizeEventHandler(object sender, GridRowColSizeEventArgs e);
    public delegate void GridRowColSizeChangingEventHandler(object sender, GridRowColSizeChangingEventArgs e);
    public delegate void GridRowColHidingEventHandler(object sender, GridRowColHidingEventArgs e);
    public delegate void GridCellTextEventHandler(object sender, GridCellTextEventArgs e);
    public delegate void GridCellsChangedEventHandler(object sender, GridCellsChangedEventArgs e);
    #endregion
}
