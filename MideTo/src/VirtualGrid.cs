namespace MideTo
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Collections.Generic;
    using System.IO;
    using System.Collections.Specialized;
    using System.Runtime.InteropServices;
    using System.Security.Permissions;
    using Syncfusion.Windows.Forms.Grid;


    /// <summary>
    /// Summary description for VirtualGrid.
    /// </summary>
    [Guid("CA5B5C6C-C659-4723-854E-3B3CD1E46E32")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces(typeof(AxVirtualGridEvents))]
    public class VirtualGrid : System.Windows.Forms.UserControl, AxVirtualGrid
    {
        private System.ComponentModel.IContainer components;

        #region clsVariabls
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        GridControl _grid;
        /// <summary> 
        /// Is this ReadOnly or editable
        /// </summary>
        bool _readonly;

        /// <summary> 
        /// Store set cell type value
        /// </summary>
        Dictionary<int, string> _cellType;  //col, type

        /// <summary> 
        /// Store set choise list
        /// </summary>
        Dictionary<int, StringCollection> _choiseList;//col, choiselist

        /// <summary> 
        /// Store set image list
        /// </summary>
        Dictionary<int, System.Drawing.Image[]> _imageList;//col, imagelist

        /// <summary>
        /// Columns 1 up to this value minus 1 are hidden and kept hidden by _grid_ColsHiding.
        /// </summary>
        int _firstNoneHiddenColumn;

        /// <summary>
        /// Per column, the same images at different sizes, kept sorted ascending by Size.
        /// </summary>
        private Dictionary<int, List<ImageStrip>> _imageStripes;

        private class ImageStrip
        {
            public int Size { get; set; }
            public Image Strip { get; set; }
        }
        #endregion

        #region Construct / Destructor
        /// <summary>
        /// The default constructor
        /// </summary>
        public VirtualGrid()
        {
            // InitializeComponent creates _grid, so it must run before any of the _grid settings
            // below.
            InitializeComponent();
            _imageStripes = new Dictionary<int, List<ImageStrip>>();

            // 0 hides nothing, because the setter touches columns only when the value is above 0.
            FirstNoneHiddenColumn = 0;
            this.OnCreateControl();
            _cellType = new Dictionary<int, string>();
            _choiseList = new Dictionary<int, StringCollection>();
            _imageList = new Dictionary<int, Image[]>();
            _grid.AllowDragSelectedCols = false;
            _grid.AllowDrop = false;
            // Resizing starts off until AllowResizeRows, AllowResizeCols or the ResizeRowsBehavior
            // and ResizeColsBehavior properties turn it on.
            _grid.ResizeColsBehavior = GridResizeCellsBehavior.None;
            _grid.ResizeRowsBehavior = GridResizeCellsBehavior.None;
            _grid.BorderStyle = BorderStyle.Fixed3D;

            this.SizeChanged += new EventHandler(VirtualGrid_SizeChanged);
            _grid.Click += new EventHandler(CSActiveXCtrl_Click);

            _grid.RowHeightsChanging += new GridRowColSizeChangingEventHandler(_grid_RowHeightsChanging);
            _grid.ColWidthsChanging += new GridRowColSizeChangingEventHandler(_grid_ColWidthsChanging);
            _grid.ColsHiding += new GridRowColHidingEventHandler(_grid_ColsHiding);

            _grid.QueryCellInfo += new GridQueryCellInfoEventHandler(_grid_QueryCellInfo);
            _grid.QueryRowCount += new GridRowColCountEventHandler(_grid_QueryRowCount);
            _grid.QueryColCount += new GridRowColCountEventHandler(_grid_QueryColCount);
            _grid.QueryRowHeight += new GridRowColSizeEventHandler(_grid_QueryRowHeight);
            _grid.QueryColWidth += new GridRowColSizeEventHandler(_grid_QueryColWidth);

            _grid.ScrollTipFeedback += new Syncfusion.Windows.Forms.ScrollTipFeedbackEventHandler(_grid_ScrollTipFeedback);

            // The name registered here is the cell type string that QueryCellInfo assigns to
            // image-strip cells, so both must match.
            _grid.CellModels.Add("ImageCellVG", new ImageCellModel(_grid.Model));
            _grid.AllowSelection = GridSelectionFlags.Row | GridSelectionFlags.Table | GridSelectionFlags.Multiple
                | GridSelectionFlags.Shift | GridSelectionFlags.Keyboard | GridSelectionFlags.AlphaBlend;
        }


        private void _grid_ColsHiding(object sender, GridRowColHidingEventArgs e)
        {
            if (ColsHiding != null)
            {
                // Requests that start at or after FirstNoneHiddenColumn, or that touch only column
                // 0, go to the application. Anything starting inside the protected range
                // 1..FirstNoneHiddenColumn-1 is decided here and never forwarded. Nothing is
                // checked at all when ColsHiding has no handler.
                if (e.From >= FirstNoneHiddenColumn || (e.From == 0 && e.To == 0))
                {
                    bool cancel;
                    ColsHiding(e.From, e.To, e.Values, out cancel);
                    e.Cancel = cancel;
                }
                else // user wants to hide a column that is not allowed to hide, and has thus not been thrown to the application
                {
                    // A false first value means the range would be shown. Showing a range that
                    // lies wholly inside the protected columns is cancelled, so those columns stay
                    // hidden. A hide request inside that range is neither forwarded nor cancelled.
                    if (e.From < FirstNoneHiddenColumn && e.To < FirstNoneHiddenColumn && e.Values.Length > 0 && e.Values[0] == false)
                    {
                        // Made so that the column to be hidden reshows even if the pressed column is not hidden. So the column is always visible
                        e.Cancel = true;

                        // Column 0 is outside the protected range, so it may still be reshown on
                        // its own.
                        if (e.From == 0)
                            _grid.SetColHidden(0, 0, false);
                    }
                    else if (e.From < FirstNoneHiddenColumn && e.To >= FirstNoneHiddenColumn && e.Values.Length > 0 && e.Values[0] == false)
                    {
                        // Made so that the column to be hidden reshows and the next columns reshow if the
                        // user tries to remove hide from the last none visible columns.
                        e.Cancel = true;
                        // When the range crosses into the free columns, the whole request is
                        // cancelled and then only column 0 and FirstNoneHiddenColumn..To are
                        // shown. Example: with FirstNoneHiddenColumn 3, a range 0..5 shows 0, 3, 4
                        // and 5 and leaves 1 and 2 hidden.
                        _grid.SetColHidden(0, 0, false);
                        _grid.SetColHidden(FirstNoneHiddenColumn, e.To, false);
                    }

                }
            }
        }


        private void _grid_RowHeightsChanging(object sender, GridRowColSizeChangingEventArgs e)
        {
            if (this.RowHeightsChanging != null)
            {
                this.RowHeightsChanging(e.From, e.To, e.Values);
            }
        }

        private void _grid_ColWidthsChanging(object sender, GridRowColSizeChangingEventArgs e)
        {
            if (ColWidthsChanging != null)
            {
                this.ColWidthsChanging(e.From, e.To, e.Values);
            }
        }

        void _grid_ScrollTipFeedback(object sender, Syncfusion.Windows.Forms.ScrollTipFeedbackEventArgs e)
        {
            if (this.QueryScrollTipFeedback != null)
            {
                // The size is set before asking, so the grid's own text is sized correctly when
                // the application declines.
                e.Size = _grid.ScrollTip.GetPreferredSize(e.Text);
                // " Position " is ten characters, so Substring(9) keeps one leading space, which
                // Convert.ToInt32 accepts: " Position 42" gives 42. A non-numeric tail throws.
                if (e.Text.StartsWith(" Position "))
                {
                    string sFeedback;
                    bool ok;
                    // Only the row position is reported; the column argument is always -1.
                    QueryScrollTipFeedback(out ok, Convert.ToInt32(e.Text.Substring(9)), -1, out sFeedback);
                    if (ok)
                    {
                        e.Text = sFeedback;
                        e.Size = _grid.ScrollTip.GetPreferredSize(e.Text);
                    }
                }
            }
        }


        private void _grid_QueryColWidth(object sender, GridRowColSizeEventArgs e)
        {
            if (QueryColWidth != null)
            {
                bool ok;
                int width;
                QueryColWidth(out ok, e.Index, out width);
                if (ok)
                {
                    e.Size = width;
                    e.Handled = true;
                }
            }
        }

        // Storage variable for changes in Common Row Height
        private int _commonRowHeight = -1; // Default row height can vary from this

        private void _grid_QueryRowHeight(object sender, GridRowColSizeEventArgs e)
        {
            // Check if we are detecting a change in Common Row Height and fire event to AX if so - important for maintaining the row plan.
            if (this.RowHeightsChanging != null && (this.ResizeRowsBehavior & (int)GridResizeCellsBehavior.ResizeSingle) == (int)GridResizeCellsBehavior.ResizeSingle 
                && _commonRowHeight != _grid.RowHeights.RowColObject.DefaultSize)
            {
                // Each row-height query compares the grid's default row height with the last one
                // reported. A change is sent as RowHeightsChanging(-1, -1, [height]), the same
                // negative-range form SetRowHeight takes to set the default. _commonRowHeight
                // starts at -1, so the first such query reports once.
                _commonRowHeight = _grid.RowHeights.RowColObject.DefaultSize;
                this.RowHeightsChanging(-1, -1, new int[] { _commonRowHeight });
            }

            if (this.QueryRowHeight != null)
            {
                bool ok;
                int height;
                QueryRowHeight(out ok, e.Index, out height);
                if (ok)
                {
                    e.Size = height;
                    e.Handled = true;
                }
            }
        }


        private void _grid_QueryCellInfo(object sender, GridQueryCellInfoEventArgs e)
        {
            #region Handle Cell Type
            // A type set through SetCellType overrides QueryCellType for the whole column, headers
            // included. Choice lists and image lists below follow the same rule.
            if (_cellType.ContainsKey(e.ColIndex))
            {
                e.Style.CellType = _cellType[e.ColIndex];
                e.Handled = true;
            }
            else if (QueryCellType != null)
            {
                bool ok;
                string type;
                QueryCellType(out ok, e.RowIndex, e.ColIndex, out type);
                if (ok)
                {
                    e.Style.CellType = type;
                    e.Handled = true;
                }
            }
            #endregion

            #region Handle Cell Value
            // Below row 0, image-strip columns take priority over plain values: the cell becomes
            // an ImageCellVG and the returned value is its image index. Convert.ToInt16 throws on
            // non-numeric text and on values outside -32768..32767. Row 0 of such a column takes
            // the plain value path.
            if (e.RowIndex > 0 && _imageStripes.ContainsKey(e.ColIndex))
            {
                e.Style.CellType = "ImageCellVG";
                e.Handled = true;
                if (QueryCellValue != null)
                {
                    bool ok;
                    string value;
                    QueryCellValue(out ok, e.RowIndex, e.ColIndex, out value);
                    if (ok)
                    {
                        e.Style.ImageIndex = Convert.ToInt16(value);
                    }
                }
            }
            else if (QueryCellValue != null)
            {
                bool ok;
                string queryValue;
                QueryCellValue(out ok, e.RowIndex, e.ColIndex, out queryValue);
                if (ok)
                {
                    e.Style.CellValue = queryValue;
                    e.Handled = true;
                }
            }
            #endregion

            #region Handle CChoiseList
            if (_choiseList.ContainsKey(e.ColIndex))
            {
                e.Style.ChoiceList = _choiseList[e.ColIndex];
                e.Handled = true;
            }
            else if (this.QueryCellChoiceList != null)
            {
                bool ok;
                string choiseList;
                QueryCellChoiceList(out ok, e.RowIndex, e.ColIndex, out choiseList);
                if (ok)
                {
                    StringCollection c = new StringCollection();
                    // Entries are split on '\n' only: "a\r\nb" keeps the '\r' on "a", and an empty
                    // string yields one empty entry.
                    c.AddRange(choiseList.Split('\n'));
                    e.Style.ChoiceList = c;
                    e.Handled = true;
                }
            }
            #endregion

            #region Handle ImageList
            if (_imageList.ContainsKey(e.ColIndex))
            {
                e.Style.ImageList = _imageList[e.ColIndex];
                e.Handled = true;
            }
            else if (this.QueryCellImageList != null)
            {
                bool ok;
                object imageList;
                QueryCellImageList(out ok, e.RowIndex, e.ColIndex, out imageList);
                if (ok)
                {
                    // Anything that is not an Image[] becomes a null list, yet the cell is still
                    // marked handled.
                    e.Style.ImageList = imageList as Image[];
                    e.Handled = true;
                }
            }
            // As for an image strip, the cell's value is the index of its image.
            int imageIndex;
            // This runs after every value and list source, so a numeric cell value also selects
            // the image from a list set per column.
            if (e.Style.ImageList != null && int.TryParse(Convert.ToString(e.Style.CellValue), out imageIndex))
                e.Style.ImageIndex = imageIndex;
            #endregion

            #region Handle Color
            if (this.QueryCellTextColor != null)
            {
                bool ok;
                int textColor;
                QueryCellTextColor(out ok, e.RowIndex, e.ColIndex, out textColor);
                if (ok)
                {
                    // The int is read as ARGB with alpha in the top byte, so 0x000000FF is fully
                    // transparent and opaque blue is 0xFF0000FF. ForeColor and BackColor instead
                    // take OLE colors.
                    e.Style.TextColor = Color.FromArgb(textColor);
                    e.Handled = true;
                }
            }

            if (this.QueryCellBackColor != null)
            {
                bool ok;
                int backColor;
                QueryCellBackColor(out ok, e.RowIndex, e.ColIndex, out backColor);
                if (ok)
                {
                    e.Style.BackColor = Color.FromArgb(backColor);
                    e.Handled = true;
                }
            }
            #endregion

            #region Handle HorizontalAlignment
            // This uses RowIndex >= 0, unlike the value block, so the header row of an image-strip
            // column is also right-aligned without image scaling.
            if (e.RowIndex >= 0 && _imageStripes.ContainsKey(e.ColIndex))
            {
                e.Style.ImageSizeMode = GridImageSizeMode.None;
                e.Style.HorizontalAlignment = GridHorizontalAlignment.Right;
                e.Handled = true;
            }
            else if (QueryCellHorizontalAlignment != null)
            {
                bool ok;
                int alignment;
                QueryCellHorizontalAlignment(out ok, e.RowIndex, e.ColIndex, out alignment);
                if (ok)
                {
                    e.Style.HorizontalAlignment = (GridHorizontalAlignment)alignment;
                    e.Handled = true;
                }
            }
            #endregion

            #region Handle VerticalAlignment
            if (QueryCellVerticalAlignment != null)
            {
                bool ok;
                int alignment;
                QueryCellVerticalAlignment(out ok, e.RowIndex, e.ColIndex, out alignment);
                if (ok)
                {
                    // Vertical alignment alone does not mark the cell handled.
                    e.Style.VerticalAlignment = (GridVerticalAlignment)alignment;
                }
            }
            #endregion

            #region Handle readonly
            // Header cells in row 0 and column 0 are never marked read-only here.
            if (e.RowIndex > 0 && e.ColIndex > 0 && _readonly)
            {
                e.Style.ReadOnly = true;
                e.Handled = true;
            }
            #endregion
        }

        void _grid_QueryRowCount(object sender, GridRowColCountEventArgs e)
        {
            if (QueryRowCount != null)
            {
                bool ok;
                int rowCount;
                QueryRowCount(out ok, out rowCount);
                if (ok)
                {
                    e.Count = rowCount;
                    e.Handled = true;
                }
            }
        }

        void _grid_QueryColCount(object sender, GridRowColCountEventArgs e)
        {
            if (QueryColCount != null)
            {
                bool ok;
                int colCount;
                QueryColCount(out ok, out colCount);
                if (ok)
                {
                    e.Count = colCount;
                    e.Handled = true;
                }
            }
        }

        void VirtualGrid_Paint(object sender, PaintEventArgs e)
        {
            this.Refresh();
        }

        void VirtualGrid_SizeChanged(object sender, EventArgs e)
        {
            Control c = (Control)sender;
            // The grid fills the client area, overriding the designer's location and size.
            _grid.SetBounds(0, 0, c.ClientRectangle.Width, c.ClientRectangle.Height);
            _grid.Model.Refresh();
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            // The grid is disposed whether or not disposing is true.
            if (_grid != null)
            {
                _grid.Dispose();
            }

            if (_cellType != null)
            {
                _cellType = null;
            }

            if (_choiseList != null)
            {
                _choiseList = null;
            }

            if (_imageList != null)
            {
                _imageList = null;
            }

            if (_imageStripes != null)
            {
                _imageStripes = null;
            }

            base.Dispose(disposing);

        }
        #endregion

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {

            this._grid = new Syncfusion.Windows.Forms.Grid.GridControl();
            ((System.ComponentModel.ISupportInitialize)(this._grid)).BeginInit();
            this.SuspendLayout();
            // 
            // _grid
            // 
            this._grid.Location = new System.Drawing.Point(0, 3);
            this._grid.Name = "_grid";
            this._grid.SerializeCellsBehavior = Syncfusion.Windows.Forms.Grid.GridSerializeCellsBehavior.SerializeIntoCode;
            this._grid.Size = new System.Drawing.Size(365, 259);
            this._grid.SmartSizeBox = false;
            this._grid.TabIndex = 0;
            this._grid.Text = "grid";
            this._grid.UseRightToLeftCompatibleTextBox = true;
            // 
            // VirtualGrid
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._grid);
            this.Name = "VirtualGrid";
            this.Size = new System.Drawing.Size(368, 262);
            ((System.ComponentModel.ISupportInitialize)(this._grid)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        #region DllRegistrationFunctions

        [ComRegisterFunction()]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Register(Type t)
        {
            // The message is written and the exception rethrown, so registration still fails.
            try { ActiveXCtrlHelper.RegasmRegisterControl(t); }
            catch (Exception e) { Console.WriteLine(e.Message); throw; }
        }

        [ComUnregisterFunction()]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void Unregister(Type t)
        {
            try { ActiveXCtrlHelper.RegasmUnregisterControl(t); }
            catch (Exception e) { Console.WriteLine(e.Message); throw; }
        }
        #endregion


        #region Events
        #region ClickEventHandler

        /// <summary>
        /// Delegates are hidden from COM; COM clients receive the events through
        /// AxVirtualGridEvents.
        /// </summary>
        [ComVisible(false)]
        public delegate void ClickEventHandler();
        /// <summary>
        /// WinForms Event handling => ActiveX Event firing
        /// </summary>
        public event ClickEventHandler Click;
        private void CSActiveXCtrl_Click(object sender, EventArgs e)
        {
            if (Click != null)
            {
                Click();
            }
        }
        #endregion

        #region QueryRowCountEventHandler
        [ComVisible(false)]
        public delegate void QueryRowCountEventHandler(out bool ok, out int rowCount);
        public event QueryRowCountEventHandler QueryRowCount;
        #endregion

        #region QueryColCountEventHandler
        [ComVisible(false)]
        public delegate void QueryColCountEventHandler(out bool ok, out int colCount);
        public event QueryColCountEventHandler QueryColCount;
        #endregion

        #region QueryRowHeightEventHandler
        [ComVisible(false)]
        public delegate void QueryRowHeightEventHandler(out bool ok, int row, out int rowHeight);
        public event QueryRowHeightEventHandler QueryRowHeight; 
        #endregion

        #region QueryColWidthEventHandler
        [ComVisible(false)]
        public delegate void QueryColWidthEventHandler(out bool ok, int col, out int colWidth);
        public event QueryColWidthEventHandler QueryColWidth;
        #endregion

        #region QueryCellTypeEventHandler
        [ComVisible(false)]
        public delegate void QueryCellTypeEventHandler(out bool ok, int row, int col, out string cellType);
        public event QueryCellTypeEventHandler QueryCellType;
        #endregion

        #region QueryCellValueEventHandler
        [ComVisible(false)]
        public delegate void QueryCellValueEventHandler(out bool ok, int row, int col, out string cellValue);
        public event QueryCellValueEventHandler QueryCellValue;
        #endregion

        #region QueryCellTextColorEventHandler
        [ComVisible(false)]
        public delegate void QueryCellTextColorEventHandler(out bool ok, int row, int col, out int textColor);
        public event QueryCellTextColorEventHandler QueryCellTextColor;
        #endregion

        #region QueryCellBackColorEventHandler
        [ComVisible(false)]
        public delegate void QueryCellBackColorEventHandler(out bool ok, int row, int col, out int backColor);
        public event QueryCellBackColorEventHandler QueryCellBackColor;
        #endregion

        #region QueryCellChoiceListEventHandler
        [ComVisible(false)]
        public delegate void QueryCellChoiceListEventHandler(out bool ok, int row, int col, out string choiceList);
        public event QueryCellChoiceListEventHandler QueryCellChoiceList;
        #endregion

        #region QueryCellImageListEventHandler
        [ComVisible(false)]
        public delegate void QueryCellImageListEventHandler(out bool ok, int row, int col, out object imageList);
        public event QueryCellImageListEventHandler QueryCellImageList; // System.Drawing.Image[]
        #endregion

        #region QueryScrollTipFeedback
        [ComVisible(false)]
        public delegate void QueryScrollTipFeedbackEventHandler(out bool ok, int row, int col, out string feedback);

        public event QueryScrollTipFeedbackEventHandler QueryScrollTipFeedback;
        #endregion

        #region RowHeightsChangingEventHandler
        [ComVisible(false)]
        public delegate void RowHeightsChangingEventHandler(int fromRow, int toRow, object rowHeights);

        /// <summary>
        /// This event is called when the users changing the row heights by resizing one of
        /// the row headers by using the mouse or the keys
        /// </summary>
        public event RowHeightsChangingEventHandler RowHeightsChanging;
        #endregion

        #region ColWidthsChangingEventHandler
        [ComVisible(false)]
        public delegate void ColWidthsChangingEventHandler(int fromCol, int toCol, object colWidths);

        /// <summary>
        /// This event is called when the users changing the col widhts by resizing one of
        /// the col headers by using the mouse or the keys
        /// </summary>
        public event ColWidthsChangingEventHandler ColWidthsChanging;
        #endregion

        #region ColsHidingEventHandler
        [ComVisible(false)]
        public delegate void ColsHidingEventHandler(int fromCol, int toCol, object values, out bool cancel);

        /// <summary>
        /// This event is called when the users changing hide info
        /// for col headers by using the mouse or the keys
        /// </summary>
        public event ColsHidingEventHandler ColsHiding;
        #endregion

        #region QueryCellHorizontalAlignmentEventHandler
        [ComVisible(false)]
        public delegate void QueryCellHorizontalAlignmentEventHandler(out bool ok, int row, int col, out int alignment);
        public event QueryCellHorizontalAlignmentEventHandler QueryCellHorizontalAlignment;
        #endregion

        #region QueryCellVerticalAlignmentEventHandler
        [ComVisible(false)]
        public delegate void QueryCellVerticalAlignmentEventHandler(out bool ok, int row, int col, out int alignment);
        public event QueryCellVerticalAlignmentEventHandler QueryCellVerticalAlignment;
        #endregion

        #endregion

        #region Methods
        public void SetFont(string font)
        {
            LOGFONT lFont = new LOGFONT();
            if (lFont.FromString(font))
            {
                // Applied only when the string parses. The header style gets its own font info, so
                // making it bold leaves Standard at normal weight.
                _grid.Font = System.Drawing.Font.FromLogFont(lFont);

                _grid.BaseStylesMap.Standard.StyleInfo.Font = new GridFontInfo(_grid.Font);
                _grid.BaseStylesMap.ColumnHeader.StyleInfo.Font = new GridFontInfo(_grid.Font);
                _grid.BaseStylesMap.ColumnHeader.StyleInfo.Font.Bold = true;
            }
        }

        /// <summary>
        /// reSizes one or several row(s)
        /// </summary>
        /// <param name="fromRow">first row to resize</param>
        /// <param name="toRow">last row to resize</param>
        /// <param name="height">new height</param>
        public void SetRowHeight(int fromRow, int toRow, int height)
        {
            // Both bounds negative means the default height, which covers every row without its
            // own height. Row 0 is set explicitly as well. A single negative bound is passed to
            // the grid unchanged.
            if (fromRow < 0 && toRow < 0)
            {
                _grid.RowHeights.RowColObject.DefaultSize = height;
                _grid.SetRowHeight(0, 0, height);
            }
            else
                _grid.SetRowHeight(fromRow, toRow, height);
        }

        public void SetColHidden(int col, bool value)
        {
            _grid.SetColHidden(col, col, value);
        }

        public void SetColWidth(int col, int width)
        {
            _grid.SetColWidth(col, col, width);
        }


        public void SetCellType(int col, string cellType)
        {
            _cellType[col] = cellType;
        }

        public void SetChoiceList(int col, string choiseList)
        {
            StringCollection sc = new StringCollection();
            // Uses the same '\n' splitting as QueryCellChoiceList.
            sc.AddRange(choiseList.Split('\n'));
            _choiseList[col] = sc;
        }

        public void SetImageList(int col, object imageList)
        {
            // A non-Image[] argument stores null for the column, and that entry still overrides
            // QueryCellImageList for it.
            _imageList[col] = imageList as Image[];
        }

        public void SetBackgroundImage(object image)
        {
            using (MemoryStream imageStream = new MemoryStream(image as byte[]))
            using (Image streamImage = Image.FromStream(imageStream))
            {
                // The old image is disposed only after the new one is assigned, so the grid never
                // holds a disposed image.
                Image previousImage = this._grid.BackgroundImage;
                // A copy, as an image read from a stream needs the stream for as long as it lives.
                this._grid.BackgroundImage = new Bitmap(streamImage);
                if (previousImage != null)
                    previousImage.Dispose();
            }
        }

        private static Image cropImage(Image img, Rectangle cropArea)
        {
            Bitmap bmpImage = new Bitmap(img);
            return bmpImage.Clone(cropArea, bmpImage.PixelFormat);
        }

        public bool GetImageStripe(int colIndex, int rowIndex, out int imageSize, out Image image)
        {
            image = null;
            imageSize = 0;

            if (!_imageStripes.ContainsKey(colIndex))
                return false;

            var stripes = _imageStripes[colIndex].ToArray();

            // Strips are sorted ascending by size, so this walks up to the largest strip whose
            // size plus a margin of 2 fits both the row height and the column width. The smallest
            // strip is returned even if it does not fit. Example: sizes 16, 24, 32 with row height
            // 28 and width 40 stop at 32 (34 > 28) and return 24.
            int i = 1;
            for (; i < stripes.Length; i++)
            {
                if (stripes[i].Size + 2 > _grid.GetRowHeight(rowIndex) || stripes[i].Size + 2 > _grid.GetColWidth(colIndex))
                    break;
            }

            image = stripes[i - 1].Strip;
            imageSize = stripes[i - 1].Size;
            return true;
        }

        public void SetImageStrip(int colIndex, int imageSize, object imageStripData)
        {
            if (!_imageStripes.TryGetValue(colIndex, out var stripes))
                _imageStripes[colIndex] = stripes = new List<ImageStrip>();

            if (stripes != null)
            {
                Image realImage;
                // An image read from a stream needs that stream for its lifetime, so a detached
                // Bitmap copy is kept and the stream and source image are released.
                using (MemoryStream imageStream = new MemoryStream(imageStripData as byte[]))
                using (Image streamImage = Image.FromStream(imageStream))
                    realImage = new Bitmap(streamImage);

                stripes.Add(new ImageStrip() { Size = imageSize, Strip = realImage });
                // Sorting after each add keeps the list ascending, which GetImageStripe relies on.
                // Adding the same size twice keeps both entries.
                stripes.Sort((a, b) => a.Size.CompareTo(b.Size));
            }
        }

        public void ClearSelection()
        {
            if (this._grid != null)
            {
                this._grid.Selections.Clear();
            }
        }

        public bool GetSelectedRows(out object selectedRows)
        {
            List<int> selRows = new List<int>();

            GridRangeInfoList list = _grid.Selections.GetSelectedRows(true, true);
            foreach (GridRangeInfo range in list)
            {
                // Only whole-row ranges count, each contributing Top..Bottom inclusive: 3..5 gives
                // 3, 4 and 5.
                if (range.IsRows)
                    for (int i = range.Top; i <= range.Bottom; i++)
                        selRows.Add(i);
            }

            // Returns false with null when no row is selected; otherwise an int[] passed as object
            // to the COM caller.
            selectedRows = null;
            if (selRows.Count > 0)
                selectedRows = selRows.ToArray();

            return (selectedRows != null);
        }

        public bool FreezeRowRange(int fromRow, int toRow)
        {
            if (this._grid == null || this._grid.Rows == null)
            {
                return false;
            }
            this._grid.Rows.FreezeRange(fromRow, toRow);
            return true;
        }

        public bool FreezeColRange(int fromCol, int toCol)
        {
            if (this._grid == null || this._grid.Cols == null)
            {
                return false;
            }

            this._grid.Cols.FreezeRange(fromCol, toCol);
            return true;
        }



        //Set current cell location
        public bool SetCurrentCell(int row, int col, int setCurrentCellOptions)
        {
            bool ok = false;
            if (this._grid != null)
            {
                // The int is cast straight to GridSetCurrentCellOptions flags.
                ok = this._grid.CurrentCell.MoveTo(row, col, (GridSetCurrentCellOptions)setCurrentCellOptions);
            }
            return ok;
        }



        // Get current cell location
        public bool GetCurrentCell(out int row, out int col)
        {
            bool ok = false;
            // -1 stays in both outputs when there is no grid or no current cell.
            row = -1;
            col = -1;

            if (this._grid != null && this._grid.CurrentCell != null)
            {
                ok = this._grid.CurrentCell.GetCurrentCell(out row, out col);
            }
            return ok;
        }

        public string GetCellText(int row, int col)
        {
            GridStyleInfo gsi = new GridStyleInfo();
            _grid.Model.GetCellInfo(row, col, gsi);
            return gsi.Text;
        }

        public void ResizeColWidthsToFit()
        {
            // Only rows up to the last visible row are measured, so content further down can be
            // wider than the result.
            _grid.ColWidths.ResizeToFitOptimized(GridRangeInfo.Auto(0, 0, _grid.ViewLayout.LastVisibleRow, _grid.Model.ColCount + 1), GridResizeToFitOptions.IncludeHeaders);
        }
        #endregion

        #region Properties
        public new int ForeColor
        {
            // Colors cross the COM boundary as OLE color ints.
            get { return ActiveXCtrlHelper.GetOleColorFromColor(base.ForeColor); }
            set
            {
                base.ForeColor = ActiveXCtrlHelper.GetColorFromOleColor(value);
            }
        }
        public new int BackColor
        {
            get { return ActiveXCtrlHelper.GetOleColorFromColor(base.BackColor); }
            set
            {
                base.BackColor = ActiveXCtrlHelper.GetColorFromOleColor(value);
            }
        }

        public string WindowText { get; set; }

        public string WindowCaption { get; set; }

        public short WindowBorderStyle { get; set; }


        public int FirstNoneHiddenColumn
        {
            get
            {
                return _firstNoneHiddenColumn;
            }
            set
            {
                _firstNoneHiddenColumn = value;

                // Hides columns 1..value-1 and leaves column 0 alone, e.g. 3 hides 1 and 2.
                // Setting a smaller value later reshows nothing, and _grid_ColsHiding then
                // protects only up to the new value.
                if (_firstNoneHiddenColumn > 0)
                    _grid.SetColHidden(1, _firstNoneHiddenColumn - 1, true);
            }
        }


        /// <summary>
        /// Set the Background to transparent and give the WinForms 
        /// control a chance to draw the background of it self.
        /// </summary>
        public bool TransparentBackground
        {
            get { return _grid.TransparentBackground; }
            set { _grid.TransparentBackground = value; }
        }


        public bool Readonly
        {
            get { return _readonly; }
            set { _readonly = value; }
        }

        public bool AllowResizeRows
        {
            // Any behavior other than None counts as allowed.
            get { return !(_grid.ResizeRowsBehavior == GridResizeCellsBehavior.None); }
            set
            {
                if (value)
                {
                    // Rows resize singly, which the common-row-height check in
                    // _grid_QueryRowHeight requires. Columns below resize all at once.
                    _grid.ResizeRowsBehavior = GridResizeCellsBehavior.ResizeSingle | GridResizeCellsBehavior.InsideGrid;
                }
                else
                    _grid.ResizeRowsBehavior = GridResizeCellsBehavior.None;
            }
        }

        public bool AllowResizeCols
        {
            get { return !(_grid.ResizeColsBehavior == GridResizeCellsBehavior.None); }
            set
            {
                if (value)
                {
                    _grid.ResizeColsBehavior = GridResizeCellsBehavior.ResizeAll | GridResizeCellsBehavior.InsideGrid;
                }
                else
                    _grid.ResizeColsBehavior = GridResizeCellsBehavior.None;
            }
        }

        public int RowsHeaderCount
        {
            get { return _grid.Model.Rows.HeaderCount; }
        }

        public int ColsHeaderCount
        {
            get { return _grid.Model.Cols.HeaderCount; }
        }


        public int RowCount
        {
            get { return _grid.Model.RowCount; }
            set
            {
                _grid.Model.RowCount = value;
                // Scroll bars are refreshed so the new row count shows at once.
                _grid.UpdateScrollBars();
            }
        }

        public int ColCount
        {
            get { return _grid.Model.ColCount; }
            set { _grid.Model.ColCount = value; }
        }

        public bool VerticalThumbTrack
        {
            get { return _grid.VerticalThumbTrack; }
            set { _grid.VerticalThumbTrack = value; }
        }

        public bool HorizontalThumbTrack
        {
            get { return _grid.HorizontalThumbTrack; }
            set { _grid.HorizontalThumbTrack = value; }
        }

        public int VisibleRowCount
        {
            get { return _grid.ViewLayout.VisibleRows; }
        }


        public bool VerticalScrollTips
        {
            get { return _grid.VerticalScrollTips; }
            set { _grid.VerticalScrollTips = value; }
        }

        public int ResizeColsBehavior
        {
            get { return (int)_grid.ResizeColsBehavior; }
            set { _grid.ResizeColsBehavior = (GridResizeCellsBehavior)(value); }
        }

        public int ResizeRowsBehavior
        {
            get { return (int)_grid.ResizeRowsBehavior; }
            set { _grid.ResizeRowsBehavior = (GridResizeCellsBehavior)(value); }
        }

        bool AxVirtualGrid.Visible
        {
            get { return this.Visible; }
            set { this.Visible = value; }
        }

        bool AxVirtualGrid.Enabled
        {
            get { return this.Enabled; }
            set { this.Enabled = value; }
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            #region Focus handling
            // Focus arriving through the window is reported as Enter.
            if (m.Msg == (int)WindowsMessages.SETFOCUS)
            {
                OnEnter(EventArgs.Empty);
            }
            else if (m.Msg == (int)WindowsMessages.PARENTNOTIFY)
            {
                // A button press on a child raises Enter only if focus is not already inside, so
                // Enter is not raised twice.
                if (m.WParam.ToInt32() == (int)WindowsMessages.LBUTTONDOWN || m.WParam.ToInt32() == (int)WindowsMessages.RBUTTONDOWN)
                {
                    if (!ContainsFocus)
                        OnEnter(EventArgs.Empty);
                }
            }
            else if (m.Msg == (int)WindowsMessages.DESTROY)
            {
                // Disposes when the window is destroyed, unless disposal is already under way.
                if (!this.IsDisposed && !this.Disposing)
                    base.Dispose();
            }
            #endregion
            // Every message, including those handled above, still goes to default processing.
            base.WndProc(ref m);
        }

        internal void ValidationHandler(object sender, EventArgs e)
        {
            // Leave and validation run only once focus has left the control and all its children.
            if (this.ContainsFocus)
            {
                return;
            }
            OnLeave(e);

            if (this.CausesValidation)
            {
                System.ComponentModel.CancelEventArgs ce = new System.ComponentModel.CancelEventArgs();

                OnValidating(ce);
                // A cancelled validation puts focus back on the active child and skips Validated.
                if (ce.Cancel && ActiveControl != null)
                {
                    ActiveControl.Focus();
                    return;
                }

                OnValidated(e);
            }
        }
        #endregion
    }
}
