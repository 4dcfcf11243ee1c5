/*
 * Draws a grey triangle near the adorned element's right edge, pointing up for ascending and down
 * for descending order; the direction is read-only, so showing another order needs a new adorner.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace Rankings
{
    /// <summary>
    /// ソート列のヘッダーに並び順の矢印を描く
    /// </summary>
    public class SortAdorner : Adorner
    {
        /// <summary>
        /// Both 7-by-4 triangles are parsed once and shared by every instance.
        /// </summary>
        static readonly Geometry _Up = Geometry.Parse("M 0 4 L 3.5 0 L 7 4 Z");
        static readonly Geometry _Down = Geometry.Parse("M 0 0 L 3.5 4 L 7 0 Z");
        readonly ListSortDirection _Direction;

        public SortAdorner(UIElement header, ListSortDirection direction) : base(header)
        {
            _Direction = direction;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            var size = AdornedElement.RenderSize;
            // 狭すぎる列には描かない
            if (size.Width < 20)
                return;
            // A 100-by-25 header moves the origin to (85, 10), so the triangle spans x 85–92 and y
            // 10–14 and sits centred vertically.
            drawingContext.PushTransform(new TranslateTransform(size.Width - 15, (size.Height - 5) / 2));
            drawingContext.DrawGeometry(Brushes.Gray, null,
                ListSortDirection.Ascending == _Direction ? _Up : _Down);
            drawingContext.Pop();
        }
    }
}
