/*
 * Builds a clickable printer picture with one highlight shape per tray, the first time the control
 * becomes visible. Init must be called before that, because it supplies the property bag, the
 * combo box that clicks drive, and the driver name. A model-specific bitmap is read from
 * resource.bin in the current directory. If that bitmap loads and area coordinates exist, the tray
 * shapes come from those coordinates; otherwise a default image with fixed rectangles is drawn.
 * SetTrayName highlights one tray, and clicks select the matching combo entry unless UnsetEvent
 * has turned clicks off.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Microsoft.Samples.Printing.PrinterExtension.Types;

namespace CynoBex
{
	/// <summary>
	/// PrinterImage.xaml の相互作用ロジック
	/// </summary>
	public partial class PrinterImage : UserControl
	{
		private IPrinterPropertyBag	m_PropertyBag;
		private ComboBox	m_MoveComboBox;
		private string	m_DriverName;
		/// <summary>
		/// Set on the first visible change so the canvas children are built only once, even if
		/// visibility toggles repeatedly.
		/// </summary>
		private bool	m_Loaded;

		/// <summary>
		/// When false, clicks on tray shapes leave the combo box untouched.
		/// </summary>
		private bool	m_Event = true;

		private static readonly SolidColorBrush CL_Focus = new SolidColorBrush(Color.FromArgb(128, 0x00, 0xff, 0xff)); /*cyan*/
		private static readonly SolidColorBrush CL_NotFocus = new SolidColorBrush(Color.FromArgb(0, 0x00, 0x00, 0x00)); /*transparent*/

		private const string	resourceName = @"\resource.bin";

		public PrinterImage()
		{
			InitializeComponent();
		}

		public void Init(IPrinterPropertyBag propertyBag, ComboBox moveComboBox, string driverName)
		{
			m_PropertyBag = propertyBag;
			m_MoveComboBox = moveComboBox;
			m_DriverName = driverName;
		}

		private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			// Only the first change to Visible builds the picture.
			if (Visibility == Visibility.Visible && m_Loaded == false)
			{
				m_Loaded = true;

				int trayCount = QueuePB.GetTrayCount(m_PropertyBag);

				UIElementCollection collection = ImageCanvas.Children;

				string path = Environment.CurrentDirectory;

				//プリンタ固有画像のロード
				string outputImageFile = QueuePB.GetPrinterImage(m_PropertyBag, m_DriverName, trayCount);
				string[] imageArea = QueuePB.GetImageArea(m_PropertyBag, outputImageFile);
				ZipArchive zipArchive = null;
				Stream stream = null;
				try
				{
					// A missing resource.bin throws FileNotFoundException, which is swallowed so
					// the default image below is used instead.
					zipArchive = ZipFile.OpenRead(path + resourceName);

					if (string.IsNullOrEmpty(outputImageFile) == false && zipArchive != null)
					{
						ZipArchiveEntry zipEntry = zipArchive.GetEntry(outputImageFile);	//切り抜いたBMPイメージ

						if (zipEntry != null)
						{
							stream = zipEntry.Open();

							if (stream != null)
							{
								Image image = LoadImage.LoadPrinterImage(stream);

								collection.Add(image);
							}
						}
					}
				}
				catch (FileNotFoundException)
				{
				}
				finally
				{
					if (stream != null)
					{
						stream.Dispose();
					}

					if (zipArchive != null)
					{
						zipArchive.Dispose();
					}
				}

				// A count of one is taken to mean the model bitmap was added; otherwise, or
				// without area data, the default drawing is used.
				if (collection.Count == 1 && imageArea != null)
				{
					//イメージ赤枠ロード
					for (int i = 0; i <= trayCount; i++)
					{
						Canvas canvas = new Canvas();

						if (i == 0)
						{
							canvas.Name = "MultiPurposeTray";
						}
						else
						{
							canvas.Name = "Tray" + Cast.ToString(i);
						}

						canvas.MouseLeftButtonUp += new MouseButtonEventHandler(ui_MouseLeftButtonUp);

						// The four corners of tray i are read from entry i of imageArea; a missing
						// or malformed corner becomes (0,0).
						canvas.Children.Add(LoadObject.LoadPolygon(GetPoint(i, 0, imageArea), GetPoint(i, 1, imageArea), GetPoint(i, 2, imageArea), GetPoint(i, 3, imageArea), CL_Focus));

						collection.Add(canvas);
					}
				}
				else
				{
					//デフォルトプリンタイメージのロード
					collection.Add(LoadImage.LoadPrinterImage(trayCount));

					//イメージ赤枠ロード
					for (int i = 0; i <= trayCount; i++)
					{
						Canvas canvas = new Canvas();
						canvas.MouseLeftButtonUp += new MouseButtonEventHandler(ui_MouseLeftButtonUp);

						if (i == 0)
						{
							canvas.Name = "MultiPurposeTray";
							canvas.Children.Add(LoadObject.LoadPolygon(new Point(77, 84), new Vector(66, 24), CL_Focus));
						}
						else
						{
							canvas.Name = "Tray" + Cast.ToString(i);
							// Numbered trays step down 17 units each: Tray1 sits at y 113, Tray2
							// at y 130.
							canvas.Children.Add(LoadObject.LoadPolygon(new Point(77, 96 + (i * 17)), new Vector(66, 13), CL_Focus));
						}

						collection.Add(canvas);
					}
				}
			}
		}

		public void SetEvent()
		{
			m_Event = true;
		}

		public void UnsetEvent()
		{
			m_Event = false;
		}

		/// <summary>
		/// trayCount here is the tray index. Each imageArea entry holds space-separated "x,y"
		/// pairs, so with "10,20 30,20 30,40 10,40", index 2 gives (30,40).
		/// </summary>
		private static Point GetPoint(int trayCount, int index, string[] imageArea)
		{
			if (trayCount < imageArea.Length)
			{
				string[] pointList = imageArea[trayCount].Split(' ');

				if (index < pointList.Length)
				{
					string[] point = pointList[index].Split(',');

					if (point.Length == 2)
					{
						return new Point(Cast.ToDouble(point[0]), Cast.ToDouble(point[1]));
					}
				}
			}

			return new Point();
		}

		/// <summary>
		/// Child 0 is the picture, so the loop starts at 1. Every later child is treated as a tray
		/// canvas whose first child is its shape. The matching shape gets the cyan fill and all
		/// others are cleared. Until this is called, every tray shows the cyan fill.
		/// </summary>
		public void SetTrayName(string name)
		{
			UIElementCollection collection = ImageCanvas.Children;
			if (name == "Manual")
			{
				name = "MultiPurposeTray";
			}

			for (int i = 1; i < collection.Count; i++)
			{
				Canvas canvas = collection[i] as Canvas;		//赤枠ブラシのCanvasを取得

				if (canvas.Name == name)
				{
					(canvas.Children[0] as Shape).Fill = CL_Focus;				//赤枠図形
				}
				else
				{
					(canvas.Children[0] as Shape).Fill = CL_NotFocus;			//赤枠図形
				}
			}
		}

		/// <summary>
		/// The canvas Name, such as "Tray1", is the string used to pick the combo box entry.
		/// </summary>
		private void ui_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			if(m_Event)
			{
				Canvas canvas = sender as Canvas;					//画像に追加されているCanvasを取得

				SettingSub.ComboboxSelectFromString(m_MoveComboBox, canvas.Name);
			}
		}
	}
}
