// Stand-in for the commercial grid library's ranges, current cell and selections.
namespace Syncfusion.Windows.Forms.Grid
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// A range of cells, whole rows, whole columns or the whole table.
    /// </summary>
    public class GridRangeInfo
    {
        enum Kind
        {
            Cells, Rows, Cols, Table
        }

        readonly Kind _kind;

        GridRangeInfo(Kind kind, int top, int left, int bottom, int right)
        {
            _kind = kind;
            Top = Math.Min(top, bottom);
            Bottom = Math.Max(top, bottom);
            Left = Math.Min(left, right);
            Right = Math.Max(left, right);
        }

        public int Top { get; }
        public int Bottom { get; }
        internal int Left { get; }
        internal int Right { get; }
        public bool IsRows => _kind == Kind.Rows;
        internal bool IsTable => _kind == Kind.Table;

        public static GridRangeInfo Rows(int top, int bottom) => new GridRangeInfo(Kind.Rows, top, 0, bottom, int.MaxValue);

        public static GridRangeInfo Cols(int left, int right) => new GridRangeInfo(Kind.Cols, 0, left, int.MaxValue, right);

        public static GridRangeInfo Auto(int top, int left, int bottom, int right) => new GridRangeInfo(Kind.Cells, top, left, bottom, right);

        internal static GridRangeInfo Table() => new GridRangeInfo(Kind.Table, 1, 1, int.MaxValue, int.MaxValue);

        internal bool Contains(int rowIndex, int colIndex) => rowIndex >= Top && rowIndex <= Bottom && colIndex >= Left && colIndex <= Right;
    }

    public class GridRangeInfoList : List<GridRangeInfo>
    {
    }

    public class GridSelections
    {
        readonly GridControlBase _grid;

        internal GridSelections(GridControlBase grid)
        {
            _grid = grid;
        }

        public GridRangeInfoList Ranges { get; } = new GridRangeInfoList();

        public void Clear()
        {
            Ranges.Clear();
            _grid.Invalidate();
        }

        /// <summary>
        /// Adds the row range unless a selected row range already holds it.
        /// </summary>
        internal void AddRows(GridRangeInfo rows)
        {
            if (!Ranges.Exists(range => range.IsRows && range.Top <= rows.Top && range.Bottom >= rows.Bottom))
                Ranges.Add(rows);
        }

        /// <summary>
        /// The selected row ranges; with tableAsRows the selected table counts for all rows.
        /// </summary>
        public GridRangeInfoList GetSelectedRows(bool cellsAsRows, bool tableAsRows)
        {
            GridRangeInfoList rows = new GridRangeInfoList();
            foreach (GridRangeInfo range in Ranges)
            {
                // This stub ignores cellsAsRows, so selected cell ranges never add their rows. The
                // library returns those rows when cellsAsRows is true.
                if (range.IsRows)
                    rows.Add(GridRangeInfo.Rows(range.Top, range.Bottom));
                else if (range.IsTable && tableAsRows && _grid.Model.RowCount > 0)
                    rows.Add(GridRangeInfo.Rows(1, _grid.Model.RowCount));
            }
            return rows;
        }

        internal bool Contains(int rowIndex, int colIndex) => Ranges.Exists(range => range.Contains(rowIndex, colIndex));
    }

    /// <summary>
    /// The cell with the focus frame; RowIndex and ColIndex are -1 while there is none.
    /// </summary>
    public class GridCurrentCell
    {
        readonly GridControlBase _grid;

        internal GridCurrentCell(GridControlBase grid)
        {
            _grid = grid;
            Reset();
        }

        public int RowIndex { get; private set; }
        public int ColIndex { get; private set; }

        public bool MoveTo(int rowIndex, int colIndex, GridSetCurrentCellOptions options)
        {
            if (rowIndex < 1 || colIndex < 1 || rowIndex > _grid.Model.RowCount || colIndex > _grid.Model.ColCount)
                return false;

            RowIndex = rowIndex;
            ColIndex = colIndex;
            if ((options & GridSetCurrentCellOptions.ScrollInView) != 0)
            {
                _grid.ScrollInView(true, rowIndex);
                _grid.ScrollInView(false, colIndex);
            }
            _grid.Invalidate();
            return true;
        }

        public bool GetCurrentCell(out int rowIndex, out int colIndex)
        {
            rowIndex = RowIndex;
            colIndex = ColIndex;
            return RowIndex >= 0;
        }

        internal void Reset()
        {
            RowIndex = ColIndex = -1;
        }
    }
}
