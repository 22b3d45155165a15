namespace CynoBex
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Dialog for the paper-feed options: cover page, automatic tray switch, media checks and
    /// long-edge feed. It edits a copy of the settings and writes the changes back only on OK.
    /// </summary>
    public partial class TrayOptionWindow : MyWindow
    {
        private ParamHelper paramHelper;

        public TrayOptionWindow(SettingTable settingTable, SettingData settingData)
        {
            this.paramHelper = new ParamHelper(settingTable, settingData, this);
            this.paramHelper.CopyData();
            this.InitializeComponent();
            base.windowNum = WindowNum.TrayOptionWindow;
            this.paramHelper.Init(false);
            base.HelpName = settingTable.HelpName;
            this.JobPrint1stPageAsCoverPageChk.Focus();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Button button = (Button)sender;
            switch (button.Name)
            {
                case "DefaultButton":
                    this.paramHelper.SetStanderdSetting(0);
                    break;

                case "OkButton":
                    this.paramHelper.CopyChangeData();
                    base.DialogResult = true;
                    base.CloseWindow();
                    break;
            }
        }

        /// <summary>
        /// Tray names are shown with the strings of the paper source list.
        /// </summary>
        private void JobCoverPageSourceBox_Loaded(object sender, RoutedEventArgs e)
        {
            LoadString.LoadComboBox(sender as ComboBox);
        }
    }
}
