using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace CynoBex
{
    /// <summary>
    /// Pictures of the previews and of the printer, placed on a Canvas by their top-left point.
    /// </summary>
    public static class LoadImage
    {
        // The preview area of PreviewImage.
        private static readonly Vector CanvasAllSize = new Vector(220, 220);

        private const string I_BIND = "/Files/Bind{0}.png";
        private const string I_PRINTER = "/Files/Printer.png";
        private const string I_PRINTER_TRAY = "/Files/PrinterTray.png";

        // The default printer picture: the body holds the multi-purpose tray, each numbered tray
        // is a drawer below it; PrinterImage draws the tray areas at these places.
        private static readonly Vector PrinterSize = new Vector(220, 111);
        private static readonly Vector TraySize = new Vector(220, 17);

        private static readonly SolidColorBrush CL_Paper = Brushes.White;
        private static readonly SolidColorBrush CL_PaperLine = Brushes.Gray;

        internal static ImageSource GetSource(string imageName)
        {
            return new BitmapImage(new Uri("pack://application:,,," + imageName));
        }

        public static Image LoadPosition(string imageName, Point point, Vector size)
        {
            Image image = new Image();
            image.Source = GetSource(imageName);
            image.Stretch = Stretch.Fill;
            image.Width = size.X;
            image.Height = size.Y;
            LoadObject.SetPosition(image, point);
            return image;
        }

        /// <summary>
        /// The page picture, centred on the preview area.
        /// </summary>
        public static Image LoadCenter(string imageName, Vector size)
        {
            return LoadPosition(imageName, (Point)((CanvasAllSize - size) / 2), size);
        }

        /// <summary>
        /// The flip-edge picture of two-sided printing; side is the edge number of the binding
        /// (1 left, 2 top, 3 right, 4 bottom).
        /// </summary>
        public static Image LoadBindImage(int side, Point point, Vector size)
        {
            return LoadPosition(string.Format(I_BIND, Cast.ToString(side)), point, size);
        }

        /// <summary>
        /// The sheets under the open booklet, one outline per sheet of a signature, fanned out
        /// over the booklet's thickness. The thickness runs down along a vertical fold and to the
        /// right along a horizontal one.
        /// </summary>
        public static Canvas LoadBackForBooklet(int bookletSignature, bool isVerticalFold, Point corner, Vector paperSize, Vector thickness)
        {
            if (!isVerticalFold)
            {
                thickness = Utils.Swap(thickness);
            }
            // Signature item 0 is Auto, drawn as the largest bundle; items 1 to 4 are 1, 2, 4 and
            // 8 sheets.
            int sheets = bookletSignature > 0 ? 1 << (bookletSignature - 1) : 8;
            Canvas canvas = new Canvas();
            for (int i = sheets; i > 0; i--)
            {
                Border sheet = LoadObject.LoadBorder(corner + thickness * i / sheets, paperSize, CL_PaperLine, 1);
                sheet.Background = CL_Paper;
                canvas.Children.Add(sheet);
            }
            return canvas;
        }

        /// <summary>
        /// The open booklet's top sheet with its fold.
        /// </summary>
        public static Canvas LoadCoverForBooklet(bool isVerticalFold, Point corner, Vector paperSize, Vector thickness)
        {
            Canvas canvas = new Canvas();
            Border sheet = LoadObject.LoadBorder(corner, paperSize, CL_PaperLine, 1);
            sheet.Background = CL_Paper;
            canvas.Children.Add(sheet);
            // The fold runs on over the thickness of the sheets below.
            if (isVerticalFold)
            {
                canvas.Children.Add(LoadObject.LoadLine(corner + new Vector(paperSize.X / 2, 0), new Vector(0, paperSize.Y + thickness.Y), CL_PaperLine, 1));
            }
            else
            {
                thickness = Utils.Swap(thickness);
                canvas.Children.Add(LoadObject.LoadLine(corner + new Vector(0, paperSize.Y / 2), new Vector(paperSize.X + thickness.X, 0), CL_PaperLine, 1));
            }
            return canvas;
        }

        /// <summary>
        /// The printer's own picture. The stream is read at once, so the caller may close it.
        /// </summary>
        public static Image LoadPrinterImage(Stream stream)
        {
            MemoryStream memory = new MemoryStream();
            stream.CopyTo(memory);
            memory.Position = 0;
            BitmapImage bitmap = new BitmapImage();
            bitmap.BeginInit();
            bitmap.CacheOption = BitmapCacheOption.OnLoad;
            bitmap.StreamSource = memory;
            bitmap.EndInit();

            Image image = new Image();
            image.Source = bitmap;
            image.Stretch = Stretch.None;
            return image;
        }

        /// <summary>
        /// The default printer picture with its numbered trays.
        /// </summary>
        public static Canvas LoadPrinterImage(int trayCount)
        {
            Canvas canvas = new Canvas();
            canvas.Children.Add(LoadPosition(I_PRINTER, new Point(0, 0), PrinterSize));
            for (int i = 0; i < trayCount; i++)
            {
                canvas.Children.Add(LoadPosition(I_PRINTER_TRAY, new Point(0, PrinterSize.Y + TraySize.Y * i), TraySize));
            }
            return canvas;
        }
    }
}
