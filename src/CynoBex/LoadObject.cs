using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace CynoBex
{
    /// <summary>
    /// Shapes of the previews, placed on a Canvas by their top-left point.
    /// </summary>
    public static class LoadObject
    {
        private static readonly SolidColorBrush CL_Paper = Brushes.White;
        private static readonly SolidColorBrush CL_PaperLine = Brushes.Gray;

        public static Canvas LoadCanvas(Point point, Vector size, Brush color)
        {
            Canvas canvas = new Canvas();
            canvas.Width = size.X;
            canvas.Height = size.Y;
            canvas.Background = color;
            SetPosition(canvas, point);
            return canvas;
        }

        /// <summary>
        /// The sheet of paper, centred on the preview area.
        /// </summary>
        public static Border LoadCover(Vector paperSize, Vector canvasSize, bool isTransparent)
        {
            Border border = LoadBorder((Point)((canvasSize - paperSize) / 2), paperSize, CL_PaperLine, 1);
            if (!isTransparent)
            {
                border.Background = CL_Paper;
            }
            return border;
        }

        public static Border LoadBorder(Point point, Vector size, Brush color, double thickness)
        {
            Border border = new Border();
            border.Width = size.X;
            border.Height = size.Y;
            border.BorderBrush = color;
            border.BorderThickness = new Thickness(thickness);
            SetPosition(border, point);
            return border;
        }

        /// <summary>
        /// A page picture in a frame; a null colour draws no frame.
        /// </summary>
        public static Border LoadPositionPlusBorder(string imageName, Point point, Vector size, Brush color)
        {
            Border border = LoadBorder(point, size, color, 1);
            Image image = new Image();
            image.Source = LoadImage.GetSource(imageName);
            image.Stretch = Stretch.Fill;
            border.Child = image;
            return border;
        }

        public static Line LoadLine(Point start, Vector move, Brush color, double thickness)
        {
            Line line = new Line();
            line.X1 = start.X;
            line.Y1 = start.Y;
            line.X2 = start.X + move.X;
            line.Y2 = start.Y + move.Y;
            line.Stroke = color;
            line.StrokeThickness = thickness;
            return line;
        }

        /// <summary>
        /// The page-order arrow from start to start + move. Row first runs along the first row,
        /// back to the start of the last row and along it; column first does the same down the
        /// columns. An icon gets a smaller head and a size, so that it can stand in a combo box
        /// item.
        /// </summary>
        public static Canvas LoadLine3(Point start, Vector move, bool isRowFirst, Brush color, bool isIcon = false)
        {
            Point end = start + move;
            Point turn1 = isRowFirst ? new Point(end.X, start.Y) : new Point(start.X, end.Y);
            Point turn2 = isRowFirst ? new Point(start.X, end.Y) : new Point(end.X, start.Y);

            Polyline line = new Polyline();
            line.Points = new PointCollection { start, turn1, turn2, end };
            line.Stroke = color;
            line.StrokeThickness = 1;

            Canvas canvas = new Canvas();
            canvas.Children.Add(line);

            // The head points along the last stretch; a line that only runs one way has the
            // whole move as its last stretch.
            Vector last = end - turn2;
            if (last.Length == 0)
            {
                last = move;
            }
            if (last.Length > 0)
            {
                double headLength = isIcon ? 4 : 6;
                last.Normalize();
                Vector side = new Vector(-last.Y, last.X) * headLength / 2;
                Polygon head = new Polygon();
                head.Points = new PointCollection { end, end - last * headLength + side, end - last * headLength - side };
                head.Fill = color;
                canvas.Children.Add(head);
            }

            if (isIcon)
            {
                canvas.Width = Math.Min(start.X, end.X) * 2 + Math.Abs(move.X);
                canvas.Height = Math.Min(start.Y, end.Y) * 2 + Math.Abs(move.Y);
            }
            return canvas;
        }

        /// <summary>
        /// 番号
        /// </summary>
        public static TextBlock LoadTextBlock(int index, Point point)
        {
            TextBlock textBlock = new TextBlock();
            textBlock.Text = Cast.ToView(index + 1);
            textBlock.FontSize = 9;
            SetPosition(textBlock, point + new Vector(2, 0));
            return textBlock;
        }

        public static Polygon LoadPolygon(Point point1, Point point2, Point point3, Point point4, Brush color)
        {
            Polygon polygon = new Polygon();
            polygon.Points = new PointCollection { point1, point2, point3, point4 };
            polygon.Fill = color;
            return polygon;
        }

        public static Polygon LoadPolygon(Point point, Vector size, Brush color)
        {
            return LoadPolygon(point, point + new Vector(size.X, 0), point + size, point + new Vector(0, size.Y), color);
        }

        internal static void SetPosition(UIElement element, Point point)
        {
            Canvas.SetLeft(element, point.X);
            Canvas.SetTop(element, point.Y);
        }
    }
}
