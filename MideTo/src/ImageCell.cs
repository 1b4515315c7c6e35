/*
 * Defines a grid cell type that paints one square frame cut from an image strip. ImageCellModel
 * supplies ImageCellRenderer as its renderer. For each cell, the renderer asks the parent
 * VirtualGrid for the strip and frame size, and chooses the frame by the style's ImageIndex.
 */
using Syncfusion.Windows.Forms.Grid;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;

namespace MideTo
{
    class ImageCellModel : GridStaticCellModel
    {
        /// <summary>
        /// This constructor is required for the load and save methods.
        /// </summary>
        /// <param name="info">	A SerializationInfo containing the data to deserialize the
        /// System.Runtime.Serialization.ISerializable object.</param>
        /// <param name="context">	The destination (System.Runtime.Serialization.StreamingContext)
        /// for this serialization.</param>
        protected ImageCellModel(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {

        }
        #region Constructor
        public ImageCellModel(GridModel grid)
            : base(grid)
        {
            this.AllowFloating = false;
        }
        #endregion
        #region Implementation


        public override GridCellRendererBase CreateRenderer(GridControlBase control)
        {
            return new ImageCellRenderer(control, this);
        }

     

        #endregion
    }

    public class ImageCellRenderer : GridStaticCellRenderer
    {
        #region Constructor

        public ImageCellRenderer(GridControlBase grid, GridCellModelBase cellModel)
            : base(grid, cellModel)
        {
        }

        #endregion

        /// <summary>
        /// Frames are cx-by-cx squares laid side by side, so a 64-pixel-wide strip with cx 16 holds
        /// four. ImageIndex 2 copies x 32 to 48 and centres it; in a 40-by-20 cell it is drawn at
        /// offset (12, 2). Nothing is drawn if the grid's parent isn't a VirtualGrid, no strip is
        /// returned, or the index is past the last frame.
        /// </summary>
        protected override void OnDraw(Graphics g, Rectangle clientRectangle, int rowIndex, int colIndex, GridStyleInfo style)
        {
            VirtualGrid parentGrid = this.Grid.Parent as VirtualGrid;
            if (parentGrid != null)
            {
                Image image = null;
                int cx = 0;
                if (parentGrid.GetImageStripe(colIndex, rowIndex, out cx, out image))
                {
                    if (image.Width / cx > style.ImageIndex)
                    {
                        g.DrawImage(image,
                            new Rectangle(clientRectangle.Left + (clientRectangle.Width - cx) / 2, clientRectangle.Top + (clientRectangle.Height - cx) / 2, cx, cx),
                            new Rectangle(cx * style.ImageIndex, 0, cx, cx),
                            GraphicsUnit.Pixel);
                    }
                }
            }
        }
    }
}
