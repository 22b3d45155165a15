/*
 * Sub-dialog for custom poster settings, opened from the layout options window, with the same
 * ParamHelper pattern. CopyData runs before InitializeComponent and Init(false) after it, and the
 * preview is drawn with the driver's colour. Initial focus goes to the automatic sheet orientation
 * option. Only OK writes the changes back through CopyChangeData and returns true.
 */
namespace CynoBex
{
    using System.Windows;

    public partial class LayoutOptionWindow3_Custom : MyWindow
    {
        private ParamHelper paramHelper;
        public LayoutOptionWindow3_Custom(SettingTable settingTable, SettingData settingData, string driverName)
        {
            this.windowNum = WindowNum.LayoutOptionWindow3_Custom;

            paramHelper = new ParamHelper(settingTable, settingData, this);
            paramHelper.CopyData();


            InitializeComponent();

            paramHelper.Init(false);

            this.ImageCanvas.SetColor(driverName);
            this.ImageCanvas.Write(settingData, settingTable);

            this.HelpName = settingTable.HelpName;

            this.PagePosterSheetOrientationPanelAuto.Focus();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            var obj = (System.Windows.Controls.Button)sender;

            switch (obj.Name)
            {
                case "OkButton":
                    // Without this call, edits made in this window are not copied back into the
                    // data handed in by the caller.
                    paramHelper.CopyChangeData();
                    this.DialogResult = true;
                    this.CloseWindow();
                    break;
            }
        }

    }
}
