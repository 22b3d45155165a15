/*
 * Shows the driver name and version. It also reads an internal version that stays hidden until
 * Ctrl+Shift is held during a double-click.
 */
using System.Windows;
using System.Windows.Input;
using Microsoft.Samples.Printing.PrinterExtension.Types;

namespace CynoBex
{
	/// <summary>
	/// VersionInfoWindow.xaml の相互作用ロジック
	/// </summary>
	public partial class VersionInfoWindow : MyWindow
	{
		public VersionInfoWindow(IPrinterPropertyBag propertyBag, string modelName)
		{
			InitializeComponent();

			DriverName.Content = modelName + " " + Properties.Resources.AboutDialog_DriverName;

			string[] driverVer = QueuePB.GetDriverVer(propertyBag).Split(',');
			if (2 <= driverVer.Length)
			{
				string[] verNumber = driverVer[1].Split('.');
				if (4 <= verNumber.Length)
				{
					DriverVer.Content = verNumber[0] + "." + verNumber[1] + "." + verNumber[2];
				}
			}

			InternalVer.Content = QueuePB.GetInternalVer(propertyBag);

			OkButton.Focus();
		}

		private void Version_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
			{
				if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
				{
					InternalVer.Visibility = Visibility.Visible;
				}
			}
		}
	}
}
