/*
 * Edits font settings on a working copy held by a ParamHelper. The data is copied before the
 * controls load and Init fills them afterwards; Default restores standard values, and OK copies
 * the changes back, sets DialogResult to true and closes. The TrueType format radio buttons switch
 * which preview image is visible.
 */
namespace CynoBex
{
    using System;
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using System.Windows.Markup;

    public partial class FontSettingWindow : MyWindow
    {
        private ParamHelper paramHelper;

        public FontSettingWindow(SettingTable settingTable, SettingData settingData)
        {
            this.paramHelper = new ParamHelper(settingTable, settingData, this);
            this.paramHelper.CopyData();
            this.InitializeComponent();
            base.windowNum = WindowNum.FontSettingWindow;
            // Init runs only after InitializeComponent, once the window's controls exist.
            this.paramHelper.Init(false);
            base.HelpName = settingTable.HelpName;
            this.JobTrueTypeFormatPanelOUTLINE.Focus();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Button button = (Button)sender;
            string name = button.Name;
            // Buttons are dispatched by name, and other names do nothing here, so changes are
            // copied back only when OK is pressed.
            if (name == "DefaultButton")
            {
                this.paramHelper.SetStanderdSetting(0);
            }
            else if (name == "OkButton")
            {
                this.paramHelper.CopyChangeData();
                base.DialogResult = true;
                base.CloseWindow();
            }
        }

        /// <summary>
        /// Shared by both radio buttons: outline takes precedence when checked, and when neither is
        /// checked both previews are hidden.
        /// </summary>
        private void JobTrueTypeFormat_Checked(object sender, RoutedEventArgs e)
        {
            if (JobTrueTypeFormatPanelOUTLINE.IsChecked == true)
            {
                Image_Outline.Visibility = Visibility.Visible;
                Image_Bitmap.Visibility = Visibility.Collapsed;
            }
            else if (JobTrueTypeFormatPanelBITMAP.IsChecked == true)
            {
                Image_Outline.Visibility = Visibility.Collapsed;
                Image_Bitmap.Visibility = Visibility.Visible;
            }
            else
            {
                Image_Outline.Visibility = Visibility.Collapsed;
                Image_Bitmap.Visibility = Visibility.Collapsed;
            }
        }
    }
}
