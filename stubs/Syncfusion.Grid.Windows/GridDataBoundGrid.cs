// Stand-in for the commercial grid library's data-bound grid: GridDataBoundGrid, its model over a DataTable, and the binder.
namespace Syncfusion.Windows.Forms.Grid
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Globalization;

    public class GridModelDataBinder
    {
        internal readonly List<DataRow> _editing = new List<DataRow>();

        public void EndEdit()
        {
            _editing.ForEach(row => row.EndEdit());
            _editing.Clear();
        }
    }

    /// <summary>
    /// A model over a DataTable: the header row holds the column names, and table row i is grid row i + 1.
    /// </summary>
    public class GridDataBoundGridModel : GridModel
    {
        public event GridCellsChangedEventHandler CellsChanged;

        internal DataTable Table { get; private set; }
        internal GridModelDataBinder Binder { get; } = new GridModelDataBinder();
        public override int RowCount => Table == null ? 0 : Table.Rows.Count;
        public override int ColCount => Table == null ? 0 : Table.Columns.Count;

        /// <summary>
        /// The style of a cell; setting its Text writes the cell (an edit until Binder.EndEdit) and
        /// raises CellsChanged.
        /// </summary>
        public GridStyleInfo this[int rowIndex, int colIndex]
        {
            get
            {
                GridStyleInfo style = new GridStyleInfo();
                GetCellInfo(rowIndex, colIndex, style);
                style._write = text => Write(rowIndex, colIndex, text);
                return style;
            }
        }

        public int NameToColIndex(string name) => Table != null && Table.Columns.Contains(name) ? Table.Columns.IndexOf(name) + 1 : -1;

        internal void Bind(DataTable table)
        {
            Table = table;
            Rows.Hidden._hidden.Clear();
            Cols.Hidden._hidden.Clear();
            RowHeights._sizes.Clear();
            ColWidths._sizes.Clear();
            Binder._editing.Clear();
            Refresh();
        }

        internal override void FillCell(GridStyleInfo style)
        {
            int row = style.CellIdentity.RowIndex, col = style.CellIdentity.ColIndex;
            if (col > 0)
                style.CellValue = row == 0 ? Table.Columns[col - 1].ColumnName : Table.Rows[row - 1][col - 1];
        }

        internal override void Write(int rowIndex, int colIndex, string text)
        {
            if (rowIndex < 1 || colIndex < 1 || rowIndex > RowCount || colIndex > ColCount)
                return;

            DataRow row = Table.Rows[rowIndex - 1];
            DataColumn column = Table.Columns[colIndex - 1];
            row.BeginEdit();
            row[column] = string.IsNullOrEmpty(text) ? DBNull.Value : Convert.ChangeType(text, column.DataType, CultureInfo.InvariantCulture);
            if (!Binder._editing.Contains(row))
                Binder._editing.Add(row);
            CellsChanged?.Invoke(this, new GridCellsChangedEventArgs());
            Refresh();
        }
    }

    public class GridDataBoundGrid : GridControlBase
    {
        public GridDataBoundGrid()
            : base(new GridDataBoundGridModel())
        {
        }

        public new GridDataBoundGridModel Model => (GridDataBoundGridModel)base.Model;
        public GridModelDataBinder Binder => Model.Binder;

        /// <summary>
        /// Setting it clears the current cell, the selection, the sizes and the hidden columns.
        /// </summary>
        public object DataSource
        {
            get { return Model.Table; }
            set
            {
                CurrentCell.Reset();
                Selections.Clear();
                Model.Bind(value as DataTable);
            }
        }

        public bool OptimizeInsertRemoveCells { get; set; }
        public bool UseListChangedEvent { get; set; }
        public bool AllowResizeToFit { get; set; }
        public bool EnableAddNew { get; set; }
        public bool EnableRemove { get; set; }
        public GridSortBehavior SortBehavior { get; set; }
    }
}
