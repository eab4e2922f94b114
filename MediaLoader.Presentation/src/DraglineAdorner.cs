namespace DorlaBex.MediaLoader.Presentation
{
    using System.Windows;
    using System.Windows.Documents;
    using System.Windows.Media;

    /// <summary>
    /// Draws the drop marker line along the top or bottom edge of the item under the cursor while
    /// an item is dragged.
    /// </summary>
    internal class DraglineAdorner : Adorner
    {
        private static readonly Pen LinePen = CreatePen();

        private bool drawAtBottom;

        public DraglineAdorner(UIElement adornedElement)
            : base(adornedElement)
        {
            // The line must not catch the drag events meant for the item beneath it.
            IsHitTestVisible = false;
        }

        /// <summary>
        /// True draws the line at the bottom edge, false at the top; a change redraws it.
        /// </summary>
        public bool DrawAtBottom
        {
            get { return drawAtBottom; }
            set
            {
                if (drawAtBottom != value)
                {
                    drawAtBottom = value;
                    InvalidateVisual();
                }
            }
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            Size size = AdornedElement.RenderSize;
            double y = drawAtBottom ? size.Height : 0;
            drawingContext.DrawLine(LinePen, new Point(0, y), new Point(size.Width, y));
        }

        private static Pen CreatePen()
        {
            var pen = new Pen(Brushes.Black, 2);
            pen.Freeze();
            return pen;
        }
    }
}
