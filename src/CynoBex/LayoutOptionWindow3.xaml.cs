/*
 * Dialog for poster layout options. It edits a working copy of the settings held by a ParamHelper
 * and commits them only on OK, through CopyChangeData. A custom sub-dialog, a crop-marks colour
 * button and a preview canvas all operate on that same paramHelper.m_SetData. Checkbox and combo
 * handlers enable or disable the controls that depend on them, and a unit label switches to inches
 * in non-metric regions.
 */
namespace CynoBex
{
    using Microsoft.Samples.Printing.PrinterExtension.Types;
    using CynoBex.Properties;
    using System.Windows;
    using System.Windows.Controls;

    public partial class LayoutOptionWindow3 : MyWindow
    {
        private SettingTable m_SetTable;
        private ParamHelper paramHelper;
        private string m_DriverName;
        public LayoutOptionWindow3(SettingTable settingTable, SettingData settingData, IPrinterPropertyBag userPropertyBag, string driverName)
        {
            m_SetTable = settingTable;
            this.windowNum = WindowNum.LayoutOptionWindow3;

            // CopyData runs before InitializeComponent, while Init(false) runs after it and after
            // the colour button setup, once the named controls exist.
            paramHelper = new ParamHelper(settingTable, settingData, this);
            paramHelper.CopyData();

            InitializeComponent();

            // The colour button starts from the crop-marks colour string currently stored in the
            // working data.
            this.CropMarksColorButton.Initialize(userPropertyBag, paramHelper.m_SetData.ToString(TextNum.PagePosterCropMarksColor));

            paramHelper.Init(false);

            m_DriverName = driverName;
            this.ImageCanvas.SetColor(driverName);
            // The initial preview is drawn from the settingData argument. Later redraws use
            // paramHelper.m_SetData, which is the object the custom dialog edits.
            this.ImageCanvas.Write(settingData, m_SetTable);

            this.HelpName = settingTable.HelpName;

            this.PagePosterBox.Focus();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {

            var obj = (System.Windows.Controls.Button)sender;

            switch (obj.Name)
            {
                case "OkButton":
                    // Commits the working data back. Closing any other way skips this step, and
                    // DialogResult stays unset.
                    paramHelper.CopyChangeData();
                    this.DialogResult = true;
                    this.CloseWindow();
                    break;
                case "CustomSettingButton":
                    // The custom window receives this window's paramHelper.m_SetData rather than
                    // the caller's settingData, so this window's own OK still decides whether
                    // anything is committed.
                    var win = new LayoutOptionWindow3_Custom(m_SetTable, paramHelper.m_SetData, m_DriverName);
                    LoadWindow.ShowWindow(win, this);
                    // DialogResult is a nullable bool; the preview is redrawn only on an explicit
                    // true, not on false or null.
                    if (win.DialogResult == true)
                    {
                        this.ImageCanvas.Write(paramHelper.m_SetData, m_SetTable);
                    }
                    break;
                case "CropMarksColorButton":
                    // The colour string is stored under PagePosterCropMarksColor only when the
                    // button reports Result as true; otherwise the previous colour stays.
                    if (this.CropMarksColorButton.Result)
                    {
                        paramHelper.m_SetData.SetString(TextNum.PagePosterCropMarksColor, this.CropMarksColorButton.Color);
                    }
                    break;
            }


        }

        private void PagePosterBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var cb = sender as ComboBox;

            // Only the fourth entry (index 3) enables the custom settings button. For example,
            // index 2 or -1 disables it.
            if (cb.SelectedIndex == 3)
            {
                this.CustomSettingButton.IsEnabled = true;

            }
            else
            {
                this.CustomSettingButton.IsEnabled = false;
            }
        }
        private void PagePosterCropMarksChk_Ch(object sender, RoutedEventArgs e)
        {
            var cb = sender as CheckBox;
            // IsChecked is a nullable bool, so an indeterminate (null) state is treated like
            // unchecked and disables the colour button.
            if (cb.IsChecked == true)
            {
                this.CropMarksColorButton.IsEnabled = true;
            }
            else
            {
                this.CropMarksColorButton.IsEnabled = false;
            }
        }

        private void PagePosterOverlapChk_Ch(object sender, RoutedEventArgs e)
        {
            var cb = sender as CheckBox;
            // Overlap margin input and its unit label are enabled and disabled together, following
            // the overlap checkbox.
            if (cb.IsChecked == true)
            {
                this.PagePosterOverlappedMarginUI.IsEnabled = true;
                this.OverlapLengthUnitLabel.IsEnabled = true;
            }
            else
            {
                this.PagePosterOverlappedMarginUI.IsEnabled = false;
                this.OverlapLengthUnitLabel.IsEnabled = false;
            }
        }
        private void BindMarginUnitLabel1_Loaded(object sender, RoutedEventArgs e)
        {
            // The label keeps its XAML content in metric regions and is switched to the inch
            // string only when the current region is not metric.
            Label sl = sender as Label;
            // 表示単位
            if (!System.Globalization.RegionInfo.CurrentRegion.IsMetric) sl.Content = Properties.Resources.Length_inch;
        }

    }
}
