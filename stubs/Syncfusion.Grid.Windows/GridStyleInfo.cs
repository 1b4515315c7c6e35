// Stand-in for the commercial grid library's cell styles: GridStyleInfo, GridFontInfo and the base styles.
namespace Syncfusion.Windows.Forms.Grid
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Drawing;

    public class GridCellIdentity
    {
        public int RowIndex { get; internal set; }
        public int ColIndex { get; internal set; }
    }

    /// <summary>
    /// Everything the grid knows about one cell; GetCellInfo resets it and fills it anew.
    /// </summary>
    public class GridStyleInfo
    {
        /// <summary>
        /// The model that filled the style (its QueryCellText gives Text), and for the styles of
        /// Model[row, col] the writer of the cell's text.
        /// </summary>
        internal GridModel _model;
        internal Action<string> _write;
        string _text;

        public GridStyleInfo()
        {
            Reset(null, -1, -1);
        }

        #region Properties
        public GridCellIdentity CellIdentity { get; } = new GridCellIdentity();
        public string CellType { get; set; }
        public object CellValue { get; set; }
        public StringCollection ChoiceList { get; set; }
        public Color TextColor { get; set; }
        public Color BackColor { get; set; }
        public GridHorizontalAlignment HorizontalAlignment { get; set; }
        public GridVerticalAlignment VerticalAlignment { get; set; }
        public bool ReadOnly { get; set; }
        public int ImageIndex { get; set; }
        public Image[] ImageList { get; set; }
        public GridImageSizeMode ImageSizeMode { get; set; }

        public GridFontInfo Font { get; set; }

        /// <summary>
        /// The text set here, else the text of CellValue. For a style of Model[row, col], setting it
        /// writes the cell.
        /// </summary>
        public string Text
        {
            get { return _text ?? (_model != null ? _model.GetCellText(this) : Convert.ToString(CellValue)); }
            set
            {
                if (_write != null)
                    _write(value);
                else
                    _text = value;
            }
        }
        #endregion

        internal void Reset(GridModel model, int rowIndex, int colIndex)
        {
            _model = model;
            _write = null;
            _text = null;
            CellIdentity.RowIndex = rowIndex;
            CellIdentity.ColIndex = colIndex;
            CellType = null;
            CellValue = null;
            ChoiceList = null;
            TextColor = BackColor = Color.Empty;
            HorizontalAlignment = GridHorizontalAlignment.Left;
            VerticalAlignment = GridVerticalAlignment.Top;
            ReadOnly = false;
            ImageIndex = -1;
            ImageList = null;
            ImageSizeMode = GridImageSizeMode.None;
            Font = null;
        }
    }

    public class GridFontInfo
    {
        readonly string _family;
        readonly float _size;
        FontStyle _style;
        Font _font;

        public GridFontInfo(Font font)
        {
            _family = font.FontFamily.Name;
            _size = font.SizeInPoints;
            _style = font.Style;
        }

        public bool Bold
        {
            get { return (_style & FontStyle.Bold) != 0; }
            set
            {
                _style = value ? _style | FontStyle.Bold : _style & ~FontStyle.Bold;
                _font = null;
            }
        }

        internal Font GetFont() => _font ?? (_font = new Font(_family, _size, _style, GraphicsUnit.Point));
    }

    public class GridBaseStyle
    {
        public GridStyleInfo StyleInfo { get; } = new GridStyleInfo();
    }

    /// <summary>
    /// The base styles the cells start from: "Standard" for data cells, "Column Header" for the header row.
    /// </summary>
    public class GridBaseStylesMap
    {
        readonly Dictionary<string, GridBaseStyle> _styles = new Dictionary<string, GridBaseStyle>
        {
            { "Standard", new GridBaseStyle() },
            { "Column Header", new GridBaseStyle() }
        };

        public GridBaseStyle this[string name] => _styles[name];
        public GridBaseStyle Standard => _styles["Standard"];
        public GridBaseStyle ColumnHeader => _styles["Column Header"];
    }
}
