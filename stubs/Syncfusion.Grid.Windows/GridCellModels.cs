// Stand-in for the commercial grid library's cell types: the cell model collection, cell models and their renderers.
namespace Syncfusion.Windows.Forms.Grid
{
    using System.Collections.Generic;
    using System.Drawing;
    using System.Runtime.Serialization;
    using System.Windows.Forms;

    /// <summary>
    /// The cell models by cell type name; a style whose CellType names one is drawn by its renderer.
    /// </summary>
    public class GridCellModelCollection
    {
        readonly Dictionary<string, GridCellModelBase> _models = new Dictionary<string, GridCellModelBase>();

        internal GridCellModelCollection()
        {
        }

        public void Add(string name, GridCellModelBase model)
        {
            _models[name] = model;
        }

        internal bool TryGet(string name, out GridCellModelBase model)
        {
            model = null;
            return name != null && _models.TryGetValue(name, out model);
        }
    }

    /// <summary>
    /// A cell type; it makes the renderer that draws its cells.
    /// </summary>
    public abstract class GridCellModelBase
    {
        /// <summary>
        /// The plain cell models keep no state of the grid model.
        /// </summary>
        protected GridCellModelBase(GridModel grid)
        {
        }

        /// <summary>
        /// The plain cell models serialize no state, so nothing is read back.
        /// </summary>
        protected GridCellModelBase(SerializationInfo info, StreamingContext context)
        {
        }

        /// <summary>
        /// Whether text may float into empty neighbours (kept; the plain grid clips text to its cell).
        /// </summary>
        public bool AllowFloating { get; set; }

        public abstract GridCellRendererBase CreateRenderer(GridControlBase control);
    }

    /// <summary>
    /// A cell that shows its value and is not edited.
    /// </summary>
    public class GridStaticCellModel : GridCellModelBase
    {
        public GridStaticCellModel(GridModel grid)
            : base(grid)
        {
        }

        protected GridStaticCellModel(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public override GridCellRendererBase CreateRenderer(GridControlBase control)
        {
            return new GridStaticCellRenderer(control, this);
        }
    }

    /// <summary>
    /// Draws the content of cells; the grid has already filled the background.
    /// </summary>
    public abstract class GridCellRendererBase
    {
        protected GridCellRendererBase(GridControlBase grid, GridCellModelBase cellModel)
        {
            Grid = grid;
        }

        public GridControlBase Grid { get; }

        internal void Draw(Graphics g, Rectangle clientRectangle, int rowIndex, int colIndex, GridStyleInfo style)
        {
            OnDraw(g, clientRectangle, rowIndex, colIndex, style);
        }

        /// <summary>
        /// Draws the image ImageList[ImageIndex] at the left, then the cell's text with its colour,
        /// font and alignments.
        /// </summary>
        protected virtual void OnDraw(Graphics g, Rectangle clientRectangle, int rowIndex, int colIndex, GridStyleInfo style)
        {
            Rectangle textBounds = clientRectangle;
            if (style.ImageList != null && style.ImageIndex >= 0 && style.ImageIndex < style.ImageList.Length && style.ImageList[style.ImageIndex] != null)
            {
                Image image = style.ImageList[style.ImageIndex];
                g.DrawImage(image, textBounds.Left + 1, textBounds.Top + (textBounds.Height - image.Height) / 2, image.Width, image.Height);
                textBounds.X += image.Width + 2;
                textBounds.Width -= image.Width + 2;
            }

            TextFormatFlags flags = TextFormatFlags.SingleLine | TextFormatFlags.NoPrefix | TextFormatFlags.EndEllipsis
                | (style.HorizontalAlignment == GridHorizontalAlignment.Center ? TextFormatFlags.HorizontalCenter
                    : style.HorizontalAlignment == GridHorizontalAlignment.Right ? TextFormatFlags.Right : TextFormatFlags.Left)
                | (style.VerticalAlignment == GridVerticalAlignment.Middle ? TextFormatFlags.VerticalCenter
                    : style.VerticalAlignment == GridVerticalAlignment.Bottom ? TextFormatFlags.Bottom : TextFormatFlags.Top);
            TextRenderer.DrawText(g, Grid.Model.GetFormattedText(style), Grid.CellFont(rowIndex, style), textBounds,
                style.TextColor.IsEmpty ? Grid.ForeColor : style.TextColor, flags);
        }
    }

    public class GridStaticCellRenderer : GridCellRendererBase
    {
        public GridStaticCellRenderer(GridControlBase grid, GridCellModelBase cellModel)
            : base(grid, cellModel)
        {
        }
    }
}
