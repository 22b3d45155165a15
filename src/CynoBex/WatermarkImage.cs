/*
 * Draws a scaled preview of a paper page with a watermark text on a canvas, from the watermark
 * settings held in SettingData and the paper sizes in SettingTable. Write validates the settings,
 * clears the canvas and adds a white clipped page plus a large positioning grid. The watermark is
 * placed on that grid: a text alone, or a text inside a circular, rectangular or double frame.
 * Page size, font size and frame thickness all share the scale from GetStanderdSize and GetRatio,
 * so the preview keeps the real proportions. Invalid settings fall back to WriteClear, which shows
 * an empty page.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Globalization;
using System.Resources;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace CynoBex {
	public partial class WatermarkImage : UserControl {

		#region Constants and Fields

		/// <summary>
		/// Length in canvas units of the page's longer side in the preview.
		/// </summary>
		private const double CanvasSize = 180d;
		/// <summary>
		/// Side of the positioning grid, large enough to exceed any page so its edges can be pulled
		/// onto the page edges with negative margins.
		/// </summary>
		private const double CanvasSizeMax = 10000d;
		/// <summary>
		/// Millimetres per typographic point (1 pt = 1/72 inch ≈ 0.3528 mm).
		/// </summary>
		private const double PTtoMM = 0.3528;
		private static readonly SolidColorBrush LineColor = Brushes.Black;

		#endregion
		/// <summary>
		/// WatermarkImage.xaml の相互作用ロジック
		/// </summary>

		#region Constructors

		public WatermarkImage() {
			// Loads the XAML part of the control, which creates WaterCanvas; every drawing method
			// needs it.
			this.InitializeComponent();
		}

		#endregion

		#region Methods

		/// <summary>
		/// Shows a blank white page outline at preview scale, with no watermark.
		/// </summary>
		private void WriteClear(SettingData data, SettingTable settingTable) {
			UIElementCollection items = this.WaterCanvas.Children;

			items.Clear();
			
			var size = WatermarkImage.GetStanderdSize(data, settingTable);

			Border objBorder = LoadObject.LoadBorder(new Point(0, 0), size, WatermarkImage.LineColor, 0.6);
			objBorder.Background = System.Windows.Media.Brushes.White;

			objBorder.SnapsToDevicePixels = true;

			items.Add(objBorder);
		}

		public void Write(SettingData data, SettingTable settingTable) {
			UIElementCollection items = this.WaterCanvas.Children;

			items.Clear();

			// An empty text, a font size of zero or less, or an angle outside -180 to 180 shows
			// the blank page instead.
			if (string.IsNullOrEmpty(data.ToString(TextNum.PageWatermarkTextText)) || data.ToDouble(TextNum.PageWatermarkTextFontSize) <= 0 || data.ToDouble(TextNum.PageWatermarkTextAngle) < -180 || 180 < data.ToDouble(TextNum.PageWatermarkTextAngle)) {
				this.WriteClear(data, settingTable);
				return;
			}

			var size = WatermarkImage.GetStanderdSize(data, settingTable);
			double ratio = WatermarkImage.GetRatio(data, settingTable);

			// 用紙
			Border objBorder = LoadObject.LoadBorder(new Point(0, 0), size, WatermarkImage.LineColor, 0.6);

			// Oversized grid that hosts the watermark; its margin decides which page corner, edge
			// or centre the watermark is aligned to.
			Grid belongGrid = new Grid();
			Border objBorderWater = LoadObject.LoadBorder(new Point(0, 0), size, WatermarkImage.LineColor, 0.6);


			RectangleGeometry border = new RectangleGeometry();
			// Inset by half a unit so the white page and its contents stay inside the 0.6-wide
			// outline.
			border.Rect = new Rect(0.5, 0.5, size.X - 1, size.Y - 1);
			objBorder.Clip = border;
			objBorder.Background = System.Windows.Media.Brushes.White;

			objBorder.SnapsToDevicePixels = true;

			objBorder.Child = belongGrid;

			objBorderWater.SnapsToDevicePixels = true;

			belongGrid.Width = CanvasSizeMax;
			belongGrid.Height = CanvasSizeMax;

			items.Add(objBorder);
			// Second outline with no background, added after the page so it draws over any
			// watermark that reaches the page edge.
			items.Add(objBorderWater);

			WatermarkImage.SetGridMargin(belongGrid, data.ToString(ComboNum.PageWatermarkPosition), size);

			var wSize = WatermarkImage.GetTextSize(data, ratio);

			UIElementCollection children = belongGrid.Children;
			
			// Trim "1" is a circle, "2" a rectangle, "3" a double rectangle and "0" text only; any
			// other value leaves the page without a watermark.
			if (data.ToString(RadioNum.PageWatermarkTrim) == "1") {
				var tb1 = CreateTextBlock(data, ratio);
				
				var b1 = CreateBorder(data, ratio);
				b1.Child = tb1;

				// A corner radius far larger than the border turns the square border into a
				// circle.
				b1.CornerRadius = new System.Windows.CornerRadius(CanvasSizeMax);
				children.Add(b1);
				
				WatermarkImage.SetMove(b1, data, ratio);

				// Width and height are both the diagonal of the text box, so the circle encloses
				// it: a 40 by 30 text gives a 50 by 50 circle.
				b1.Width = Math.Sqrt(Math.Pow(wSize.Width, 2) + Math.Pow(wSize.Height, 2));
				b1.Height = Math.Sqrt(Math.Pow(wSize.Width, 2) + Math.Pow(wSize.Height, 2));
			}
			else if (data.ToString(RadioNum.PageWatermarkTrim) == "2") {
				var tb2 = WatermarkImage.CreateTextBlock(data, ratio);
				var b2 = WatermarkImage.CreateBorder(data, ratio);

				b2.Child = tb2;
				children.Add(b2);
				WatermarkImage.SetMove(b2, data, ratio);

				// Pads the text by 0.2 of its height on each side and 0.1 of its height above and
				// below.
				b2.Width = wSize.Width + wSize.Height * 0.4;
				b2.Height = wSize.Height * 1.2;
			}
			else if (data.ToString(RadioNum.PageWatermarkTrim) == "3") {
				var tb3 = WatermarkImage.CreateTextBlock(data, ratio);
				// Both frames take half the usual thickness; the outer one is larger than the
				// inner one by an eighth of the text height.
				var b1 = WatermarkImage.CreateBorder(data, ratio / 2);
				var b2 = WatermarkImage.CreateBorder(data, ratio / 2);

				b1.Child = b2;
				b2.Child = tb3;
				children.Add(b1);

				WatermarkImage.SetMove(b1, data, ratio);

				var hensa = wSize.Height / 8;
				b2.Width = wSize.Width + wSize.Height * 0.4;
				b2.Height = wSize.Height * 1.2;
				b1.Width = wSize.Width + wSize.Height * 0.4 + hensa;
				b1.Height = wSize.Height * 1.2 + hensa;

			}
			else if (data.ToString(RadioNum.PageWatermarkTrim) == "0") {
				var tb = WatermarkImage.CreateTextBlock(data, ratio);
				WatermarkImage.SetMove(tb, data, ratio);
				children.Add(tb);

			}
		}

		/// <summary>
		/// Measures the watermark text with the same typeface and size that CreateTextBlock uses,
		/// so the frame sizes in Write fit the drawn text.
		/// </summary>
		private static Size GetTextSize(SettingData data, double ratio) {
			var typeface = WatermarkImage.GetTypeface(data);

			FormattedText ft = new FormattedText(
				data.ToString(TextNum.PageWatermarkTextText),
				CultureInfo.CurrentCulture,
				FlowDirection.LeftToRight,
				typeface,
				data.ToDouble(TextNum.PageWatermarkTextFontSize) * ratio * WatermarkImage.PTtoMM,
				Brushes.Black
				);

			return new Size(ft.WidthIncludingTrailingWhitespace, ft.Height);
		}

		private static Border CreateBorder(SettingData data, double ratio) {
			Border tb = new Border();

			// Frame thickness grows with font size and scale: at 36 pt and ratio 0.6 it is 36 ×
			// 0.6 × 25.4 / 2 / 600 ≈ 0.46.
			tb.BorderThickness = new Thickness(data.ToDouble(TextNum.PageWatermarkTextFontSize) * ratio * 25.4 / 2 / 600);

			BrushConverter converter = new BrushConverter();
			// The colour setting is a string that BrushConverter parses, the same way as the text
			// colour.
			tb.BorderBrush = (Brush)converter.ConvertFrom(data.ToString(TextNum.PageWatermarkTextFontColor));

			return tb;
		}

		private static TextBlock CreateTextBlock(SettingData data, double ratio) {
			var typeface = WatermarkImage.GetTypeface(data);

			TextBlock tb = new TextBlock();

			tb.Text = data.ToString(TextNum.PageWatermarkTextText);
			tb.FontSize = data.ToDouble(TextNum.PageWatermarkTextFontSize) * ratio * WatermarkImage.PTtoMM;
			tb.FontFamily = typeface.FontFamily;
			tb.FontWeight = typeface.Weight;
			tb.FontStyle = typeface.Style;
			tb.FontStretch = typeface.Stretch;

			BrushConverter converter = new BrushConverter();
			tb.Foreground = (Brush)converter.ConvertFrom(data.ToString(TextNum.PageWatermarkTextFontColor));

			// Centres the text inside its parent frame.
			tb.VerticalAlignment = VerticalAlignment.Center;
			tb.HorizontalAlignment = HorizontalAlignment.Center;

			return tb;
		}

		/// <summary>
		/// Aligns the element inside the grid, then rotates it about its centre and shifts it by
		/// the inset from SetAlignment plus the user X/Y adjustment in points.
		/// </summary>
		private static void SetMove(FrameworkElement ui, SettingData data, double ratio) {
			var diff = WatermarkImage.SetAlignment(ui, data.ToString(ComboNum.PageWatermarkPosition), ratio);

			diff.X += data.ToDouble(TextNum.PageWatermarkAdjustmentX) * ratio * PTtoMM;
			diff.Y += data.ToDouble(TextNum.PageWatermarkAdjustmentY) * ratio * PTtoMM;

			TransformGroup transform = new TransformGroup();
			// The angle is negated because WPF rotates clockwise for positive angles.
			transform.Children.Add(new RotateTransform(-(data.ToDouble(TextNum.PageWatermarkTextAngle))));
			transform.Children.Add(new TranslateTransform(diff.X, diff.Y));

			ui.RenderTransform = transform;
			ui.RenderTransformOrigin = new Point(0.5, 0.5);
		}

		private static Vector SetAlignment(FrameworkElement ui, string watermarkPosition, double ratio) {
			// Insets the watermark by 10 units times the ratio from the aligned page edges; the
			// centre position gets no inset.
			double d = 10d * ratio;
			var diffVector = new Vector(0, 0);

			switch (watermarkPosition) {
				case "0":
					WatermarkImage.SetAlignmentSub(ui, HorizontalAlignment.Left, VerticalAlignment.Top);
					diffVector = new Vector(d, d);
					break;
				case "1":
					WatermarkImage.SetAlignmentSub(ui, HorizontalAlignment.Center, VerticalAlignment.Top);
					diffVector = new Vector(0, d);
					break;
				case "2":
					WatermarkImage.SetAlignmentSub(ui, HorizontalAlignment.Right, VerticalAlignment.Top);
					diffVector = new Vector(-d, d);
					break;
				case "3":
					WatermarkImage.SetAlignmentSub(ui, HorizontalAlignment.Center, VerticalAlignment.Center);
					break;
				case "4":
					WatermarkImage.SetAlignmentSub(ui, HorizontalAlignment.Left, VerticalAlignment.Bottom);
					diffVector = new Vector(d, -d);
					break;
				case "5":
					WatermarkImage.SetAlignmentSub(ui, HorizontalAlignment.Center, VerticalAlignment.Bottom);
					diffVector = new Vector(0, -d);
					break;
				case "6":
					WatermarkImage.SetAlignmentSub(ui, HorizontalAlignment.Right, VerticalAlignment.Bottom);
					diffVector = new Vector(-d, -d);
					break;
			}

			// An unknown position returns a zero offset and leaves the alignment unchanged.
			return diffVector;
		}

		/// <summary>
		/// Sets negative margins so the grid edge matching the position lies on the page edge: for
		/// "2", the left margin is -10000 plus the page width, which puts the grid's right edge on
		/// the page's right edge.
		/// </summary>
		private static void SetGridMargin(FrameworkElement ui, string watermarkPosition, Vector pageSize) {
			switch (watermarkPosition) {
				case "0":
					ui.Margin = new Thickness(0);
					break;
				case "1":
					ui.Margin = new Thickness(-CanvasSizeMax, 0, -CanvasSizeMax, 0);
					break;
				case "2":
					ui.Margin = new Thickness(-CanvasSizeMax + pageSize.X, 0, 0, 0);
					break;
				case "3":
					ui.Margin = new Thickness(-CanvasSizeMax);
					break;
				case "4":
					ui.Margin = new Thickness(0, -CanvasSizeMax + pageSize.Y, 0, 0);
					break;
				case "5":
					ui.Margin = new Thickness(-CanvasSizeMax, -CanvasSizeMax + pageSize.Y, -CanvasSizeMax, 0);
					break;
				case "6":
					ui.Margin = new Thickness(-CanvasSizeMax + pageSize.X, -CanvasSizeMax + pageSize.Y, 0, 0);
					break;
			}
		}

		private static void SetAlignmentSub(FrameworkElement ui, HorizontalAlignment ha, VerticalAlignment va) {
			ui.HorizontalAlignment = ha;
			ui.VerticalAlignment = va;
		}

		/// <summary>
		/// 選択している用紙サイズの比を求める
		/// </summary>
		/// <param name="data">データ構成</param>
		/// <param name="commonValue">用紙テーブル</param>
		private static Vector GetStanderdSize(SettingData data, SettingTable commonValue) {
			var resizeVector = new Vector();

			Point pagePoint = commonValue.GetPaperSizeOri(data);

			// Orientation "1" swaps width and height.
			if (data.ToString(RadioNum.PageOrientation) == "1") {
				pagePoint = Utils.Swap(pagePoint);
			}

			double max = Math.Max(pagePoint.X, pagePoint.Y);
			// Scales the page so its longer side is 180: a 210 by 297 page becomes about 127.3 by
			// 180.
			double ratio = WatermarkImage.CanvasSize / max;

			resizeVector.X = pagePoint.X * ratio;
			resizeVector.Y = pagePoint.Y * ratio;

			return resizeVector;
		}

		/// <summary>
		/// Same scale as GetStanderdSize but 1000 times larger, used to convert point sizes to
		/// preview units; with a longer side of 300000 it is 0.6. Orientation is not needed because
		/// only the longer side counts.
		/// </summary>
		private static double GetRatio(SettingData data, SettingTable commonValue) {
			Point pagePoint = commonValue.GetPaperSizeOri(data);

			double max = Math.Max(pagePoint.X, pagePoint.Y);
			double ratio = (WatermarkImage.CanvasSize * 1000d) / max;

			return ratio;
		}

		/// <summary>
		/// 選択しているフォント名から Typeface を抽出する
		/// </summary>
		private static Typeface GetTypeface(SettingData data) {
			var fontName = data.ToString(TextNum.PageWatermarkTextFontName);

			Typeface result = null;
			ICollection<Typeface> fonts = Fonts.SystemTypefaces;

			if (null != fonts) {
				// Looks for a system typeface whose UniqueName matches the stored font name, and
				// falls back to a family built from that name.
				foreach (Typeface typeface in fonts) {
					var item = new FontControl.TypefaceListItem(typeface);
					if (null != item.UniqueName && item.UniqueName == fontName) {
						result = typeface;
						break;
					}
				}
			}

			if (null == result) {
				result = new Typeface(fontName);
			}

			// Bold is applied only when the typeface is not already heavier than normal, and
			// italic only when its style is normal, so faces that are already bold or oblique keep
			// their own look.
			if (FontWeights.Normal >= result.Weight && data.ToBool(CheckNum.PageWatermarkTextFontBold)) {
				result = new Typeface(
					result.FontFamily,
					result.Style,
					FontWeights.Bold,
					result.Stretch
					);
			}

			if (FontStyles.Normal == result.Style && data.ToBool(CheckNum.PageWatermarkTextFontItalic)) {
				result = new Typeface(
					result.FontFamily,
					FontStyles.Italic,
					result.Weight,
					result.Stretch
					);
			}

			return result;
		}

		#endregion
	}
}
