/*
 * Dialog that saves the current driver settings under a name the user types into a shared setting
 * list. The constructor stores the print helper, list, setting data and queue property bag for
 * later use. The only handled button, OkButton, runs a chain of checks, each of which shows an
 * error and returns early. Only when every check passes is the entry added, the whole list saved
 * through the print helper, and the dialog closed with a true result.
 */
using Microsoft.Samples.Printing.PrinterExtension.Types;
using CynoBex.Properties;
using System.Windows;
using System.Windows.Controls;
namespace CynoBex
{
    public partial class DriverSettingWindow1 : MyWindow
    {
        private SettingList m_SettingList;
        private SettingData m_SettingData;
        private Microsoft.Samples.Printers.Extensions.PrintHelperClass m_PrintHelper;

        private IPrinterPropertyBag m_queueProperties;

        public DriverSettingWindow1(Microsoft.Samples.Printers.Extensions.PrintHelperClass printHelper, SettingList settingList, SettingData settingData, IPrinterPropertyBag queueProperties)
        {
            m_PrintHelper = printHelper;
            m_SettingList = settingList;
            m_SettingData = settingData;

            InitializeComponent();
            this.SettingNameTextBox.Focus();
            this.m_queueProperties = queueProperties;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            var obj = (System.Windows.Controls.Button)sender;

            // Dispatches on the button's XAML Name, so it assumes the handler is only wired to
            // Buttons. A button with any other name falls through and does nothing here.
            switch (obj.Name)
            {
                case "OkButton":
                    

                    // Refuses a new entry once the list holds 15 or more, so saving through this
                    // dialog never grows the list past 15.
                    if (this.m_SettingList.Count >= 15)
                    {
                        LoadWindow.LoadError(CynoBex.Properties.Resources.DriverSettingsError3);
                        return;
                    }
                    if (this.SettingNameTextBox.Text.Length > SettingSub.MaxSettingNameLength)
                    {
                        LoadWindow.LoadError(CynoBex.Properties.Resources.DriverSettingsError4);
                        return;
                    }
                    if (string.IsNullOrEmpty(this.SettingNameTextBox.Text))
                    {
                        LoadWindow.LoadError(CynoBex.Properties.Resources.DriverSettingsError1);
                        return;
                    }
                    // The two reserved names are rejected, and so is any name that
                    // m_SettingList.Check returns false for. All of these share one error message.
                    if ((this.SettingNameTextBox.Text == CynoBex.Properties.Resources.ManagementSetting_Default) || (this.SettingNameTextBox.Text == CynoBex.Properties.Resources.ManagementSetting_Current) || !this.m_SettingList.Check(this.SettingNameTextBox.Text))
                    {
                        LoadWindow.LoadError(CynoBex.Properties.Resources.DriverSettingsError2);
                        return;
                    }

                    // The entry is added before Save so that the saved list includes it.
                    // m_queueProperties is passed along with the typed name when building the
                    // entry.
                    this.m_SettingList.Add(this.m_SettingData.ToSettingListData(this.SettingNameTextBox.Text, m_queueProperties));

                    this.m_SettingList.Save(m_PrintHelper);

                    this.DialogResult = true;
                    this.CloseWindow();
                    break;
            }
        }
    }
}
