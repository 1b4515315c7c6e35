// Stand-in for the commercial grid library's grid model: counts, sizes, hidden and frozen rows and columns, and cell info.
namespace Syncfusion.Windows.Forms.Grid
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;

    public class GridRowColHiddenFlags
    {
        internal readonly HashSet<int> _hidden = new HashSet<int>();

        public bool this[int index]
        {
            get { return _hidden.Contains(index); }
            set
            {
                if (value)
                    _hidden.Add(index);
                else
                    _hidden.Remove(index);
            }
        }
    }

    /// <summary>
    /// The rows or the columns of a model. Only row (column) 0 is a header; 1 to FrozenCount stay in
    /// view while the rest scrolls.
    /// </summary>
    public class GridModelRowColOperations
    {
        readonly GridModel _model;

        internal GridModelRowColOperations(GridModel model)
        {
            _model = model;
        }

        /// <summary>
        /// HeaderCount is fixed at 0 in this stub, so only row or column 0 is a header. The library
        /// lets it be set to add more header rows.
        /// </summary>
        public int HeaderCount => 0;
        public GridRowColHiddenFlags Hidden { get; } = new GridRowColHiddenFlags();
        internal int FrozenCount { get; private set; }

        public void FreezeRange(int fromIndex, int toIndex)
        {
            FrozenCount = toIndex >= fromIndex ? Math.Max(0, toIndex) : 0;
            _model.Refresh();
        }
    }

    public class GridRowColDefaults
    {
        public int DefaultSize { get; set; }
    }

    /// <summary>
    /// Row heights or column widths: the QueryRowHeight (QueryColWidth) answer, else the stored
    /// size, else RowColObject.DefaultSize.
    /// </summary>
    public class GridModelRowColSizes
    {
        readonly GridModel _model;
        readonly bool _rows;
        internal readonly Dictionary<int, int> _sizes = new Dictionary<int, int>();

        internal GridModelRowColSizes(GridModel model, bool rows, int defaultSize)
        {
            _model = model;
            _rows = rows;
            RowColObject.DefaultSize = defaultSize;
        }

        public GridRowColDefaults RowColObject { get; } = new GridRowColDefaults();

        internal int this[int index]
        {
            get
            {
                int size;
                return _model.QuerySize(_rows, index, _sizes.TryGetValue(index, out size) ? size : RowColObject.DefaultSize);
            }
        }

        GridRowColHiddenFlags Hidden => (_rows ? _model.Rows : _model.Cols).Hidden;

        public int GetTotal(int fromIndex, int toIndex)
        {
            int total = 0;
            for (int i = fromIndex; i <= toIndex; i++)
                total += Hidden[i] ? 0 : this[i];
            return total;
        }

        /// <summary>
        /// Sizes each shown row (column) of range to its largest text plus a margin; the header column
        /// (row) is measured only with IncludeHeaders.
        /// </summary>
        public void ResizeToFitOptimized(GridRangeInfo range, GridResizeToFitOptions options)
        {
            GridModel m = _model;
            int first = (options & GridResizeToFitOptions.IncludeHeaders) != 0 ? 0 : 1;
            int to = Math.Min(_rows ? m.RowCount : m.ColCount, _rows ? range.Bottom : range.Right);
            int otherFrom = Math.Max(first, _rows ? range.Left : range.Top), otherTo = Math.Min(_rows ? m.ColCount : m.RowCount, _rows ? range.Right : range.Bottom);
            GridRowColHiddenFlags otherHidden = (_rows ? m.Cols : m.Rows).Hidden;
            GridStyleInfo style = new GridStyleInfo();
            for (int i = Math.Max(0, _rows ? range.Top : range.Left); i <= to; i++)
            {
                int size = 0;
                for (int j = otherFrom; j <= otherTo && !Hidden[i]; j++)
                {
                    int row = _rows ? i : j;
                    if (!otherHidden[j] && m.GetCellInfo(row, _rows ? j : i, style))
                    {
                        var text = TextRenderer.MeasureText(m.GetFormattedText(style), m.ActiveGridView.CellFont(row, style));
                        size = Math.Max(size, _rows ? text.Height + 6 : text.Width + 8);
                    }
                }
                if (size > 0)
                    _sizes[i] = size;
            }
            m.Refresh();
        }
    }

    /// <summary>
    /// The data and layout of a grid. Row 0 is the header row and column 0 the row header; data
    /// cells start at 1. The cells are filled through QueryCellInfo.
    /// </summary>
    public class GridModel
    {
        int _rowCount, _colCount;

        internal GridModel()
        {
            RowHeights = new GridModelRowColSizes(this, true, 20);
            ColWidths = new GridModelRowColSizes(this, false, 64);
            Rows = new GridModelRowColOperations(this);
            Cols = new GridModelRowColOperations(this);
        }

        #region Events
        public event GridQueryCellInfoEventHandler QueryCellInfo;
        public event GridRowColCountEventHandler QueryRowCount;
        public event GridRowColCountEventHandler QueryColCount;
        public event GridRowColSizeEventHandler QueryRowHeight;
        public event GridRowColSizeEventHandler QueryColWidth;
        public event GridRowColSizeChangingEventHandler RowHeightsChanging;
        public event GridRowColSizeChangingEventHandler ColWidthsChanging;
        public event GridRowColHidingEventHandler ColsHiding;
        public event GridCellTextEventHandler QueryCellText;
        public event GridCellTextEventHandler QueryCellFormattedText;
        #endregion

        #region Properties
        public GridControlBase ActiveGridView { get; internal set; }

        public GridModelRowColSizes RowHeights { get; }
        public GridModelRowColSizes ColWidths { get; }
        public GridModelRowColOperations Rows { get; }
        public GridModelRowColOperations Cols { get; }

        public virtual int RowCount
        {
            get { return QueryCount(QueryRowCount, _rowCount); }
            set
            {
                _rowCount = value;
                Refresh();
            }
        }

        public virtual int ColCount
        {
            get { return QueryCount(QueryColCount, _colCount); }
            set
            {
                _colCount = value;
                Refresh();
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Resets style and fills it for the cell by raising QueryCellInfo. False, with style
        /// untouched, for a cell outside the grid.
        /// </summary>
        public bool GetCellInfo(int rowIndex, int colIndex, GridStyleInfo style)
        {
            if (rowIndex < 0 || colIndex < 0 || rowIndex > RowCount || colIndex > ColCount)
                return false;

            style.Reset(this, rowIndex, colIndex);
            FillCell(style);
            QueryCellInfo?.Invoke(this, new GridQueryCellInfoEventArgs { RowIndex = rowIndex, ColIndex = colIndex, Style = style });
            return true;
        }

        public void Refresh()
        {
            ActiveGridView?.UpdateScrollBars();
            ActiveGridView?.Invalidate();
        }

        internal virtual void FillCell(GridStyleInfo style)
        {
        }

        /// <summary>
        /// Writes a cell's text; a model that holds no data ignores it.
        /// </summary>
        internal virtual void Write(int rowIndex, int colIndex, string text)
        {
        }

        /// <summary>
        /// The text of the style's value (GridStyleInfo.Text), as QueryCellText may give it.
        /// </summary>
        internal string GetCellText(GridStyleInfo style) => RaiseText(QueryCellText, style, Convert.ToString(style.CellValue));

        internal string GetFormattedText(GridStyleInfo style) => RaiseText(QueryCellFormattedText, style, style.Text);

        string RaiseText(GridCellTextEventHandler handler, GridStyleInfo style, string text)
        {
            GridCellTextEventArgs e = new GridCellTextEventArgs { Style = style, Value = style.CellValue ?? string.Empty, Text = text };
            handler?.Invoke(this, e);
            return e.Handled ? e.Text : text;
        }

        int QueryCount(GridRowColCountEventHandler handler, int count)
        {
            GridRowColCountEventArgs e = new GridRowColCountEventArgs { Count = count };
            handler?.Invoke(this, e);
            return e.Handled ? e.Count : count;
        }

        internal int QuerySize(bool rows, int index, int size)
        {
            GridRowColSizeEventArgs e = new GridRowColSizeEventArgs { Index = index, Size = size };
            (rows ? QueryRowHeight : QueryColWidth)?.Invoke(this, e);
            return e.Handled ? e.Size : size;
        }

        internal bool SetSizes(bool rows, int fromIndex, int toIndex, int size)
        {
            GridRowColSizeChangingEventArgs e = new GridRowColSizeChangingEventArgs { From = fromIndex, To = toIndex, Values = Enumerable.Repeat(size, Math.Max(0, toIndex - fromIndex + 1)).ToArray() };
            (rows ? RowHeightsChanging : ColWidthsChanging)?.Invoke(this, e);
            for (int i = fromIndex; i <= toIndex && !e.Cancel; i++)
                (rows ? RowHeights : ColWidths)._sizes[i] = e.Values[i - fromIndex];
            Refresh();
            return !e.Cancel;
        }

        internal void SetColsHidden(int fromIndex, int toIndex, bool hide)
        {
            GridRowColHidingEventArgs e = new GridRowColHidingEventArgs { From = fromIndex, To = toIndex, Values = Enumerable.Repeat(hide, Math.Max(0, toIndex - fromIndex + 1)).ToArray() };
            ColsHiding?.Invoke(this, e);
            for (int i = fromIndex; i <= toIndex && !e.Cancel; i++)
                Cols.Hidden[i] = e.Values[i - fromIndex];
            Refresh();
        }
        #endregion
    }
}
