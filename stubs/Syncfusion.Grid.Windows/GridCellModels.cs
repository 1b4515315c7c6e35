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

        public void Add(string name, GridCellModelBase model) => _models[name] = model;

        internal bool TryGet(string name, out GridCellModelBase model)
        {
            model = null;
            return name != null && _models.TryGetValue(name, out model);
        }
    }

    /// <summary>
    /// A cell type, which makes the renderer of its cells. The plain cell models keep (and serialize)
    /// no state.
    /// </summary>
    public abstract class GridCellModelBase
    {
        protected GridCellModelBase(GridModel grid)
        {
        }

        protected GridCellModelBase(SerializationInfo info, StreamingContext context)
        {
        }

        /// <summary>
        /// Whether text may float into empty neighbours (kept; the plain grid clips text to its cell).
        /// </summary>
        public bool AllowFloating { get; set; }

        public abstract GridCellRendererBase CreateRenderer(GridControlBase control);
    }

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

        public override GridCellRendererBase CreateRenderer(GridControlBase control) => new GridStaticCellRenderer(control, this);
    }

    public abstract class GridCellRendererBase
    {
        protected GridCellRendererBase(GridControlBase grid, GridCellModelBase cellModel)
        {
            Grid = grid;
        }

        public GridControlBase Grid { get; }

        internal void Draw(Graphics g, Rectangle clientRectangle, int rowIndex, int colIndex, GridStyleInfo style) => OnDraw(g, clientRectangle, rowIndex, colIndex, style);

        /// <summary>
        /// Draws ImageList[ImageIndex] at the left, then the text with the cell's colour, font and alignments.
        /// </summary>
        protected virtual void OnDraw(Graphics g, Rectangle clientRectangle, int rowIndex, int colIndex, GridStyleInfo style)
        {
            Rectangle bounds = clientRectangle;
            Image image = style.ImageList != null && style.ImageIndex >= 0 && style.ImageIndex < style.ImageList.Length ? style.ImageList[style.ImageIndex] : null;
            if (image != null)
            {
                g.DrawImage(image, bounds.Left + 1, bounds.Top + (bounds.Height - image.Height) / 2, image.Width, image.Height);
                bounds.X += image.Width + 2;
                bounds.Width -= image.Width + 2;
            }

            TextFormatFlags flags = TextFormatFlags.SingleLine | TextFormatFlags.NoPrefix | TextFormatFlags.EndEllipsis
                | new[] { TextFormatFlags.Left, TextFormatFlags.HorizontalCenter, TextFormatFlags.Right }[(int)style.HorizontalAlignment]
                | new[] { TextFormatFlags.Top, TextFormatFlags.VerticalCenter, TextFormatFlags.Bottom }[(int)style.VerticalAlignment];
            TextRenderer.DrawText(g, Grid.Model.GetFormattedText(style), Grid.CellFont(rowIndex, style), bounds,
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
