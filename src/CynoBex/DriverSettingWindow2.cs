/*
 * Manages a capped list of saved driver settings through a combo box whose first two items are
 * fixed and whose later items mirror m_SetList from its second entry on, so combo index k (k ≥ 2)
 * shows m_SetList[k - 1]. Import parses an XML file into the print ticket, reloads it as
 * SettingData, appends it under a unique name and saves the list. Export serializes the selected
 * setting to a file, and delete removes the selected entry and saves. After each list change
 * SettingNameCombobox_Loaded is called directly to rebuild the items before a selection is set.
 */
namespace CynoBex
{
    using Microsoft.Samples.Printing.PrinterExtension.Types;
    using System;
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.IO;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using System.Windows.Markup;

    public partial class DriverSettingWindow2 : MyWindow
    {
        private ParamHelper m_ParamHelper;
        /// <summary>
        /// Combo index the window opened with; the combobox rebuild reselects it, and delete uses
        /// it to choose which fixed item to fall back to.
        /// </summary>
        private int m_index;
        /// <summary>
        /// Name of the setting at m_index, kept so that delete can tell whether that same setting
        /// is being removed.
        /// </summary>
        private string m_IndexName;
        private SettingList m_SetList;
        private IPrinterPropertyBag m_PropertyBag;

        /// <summary>
        /// Starts false and is set to true only by delete, when the removed entry's name matches
        /// m_IndexName.
        /// </summary>
        public bool IsMove { get; private set; }
        private readonly string m_FileNameFilter = "Driver Setting Files(*.xml)|*.xml|All Files(*.*)|*.*";

        public DriverSettingWindow2(ParamHelper paramHelper, SettingList settingList, int index, IPrinterPropertyBag queueProperties)
        {
            this.IsMove = false;
            this.m_ParamHelper = paramHelper;
            this.InitializeComponent();
            this.m_index = index;
            // Resolved once here; later renames or deletions do not update it.
            this.m_IndexName = SettingSub.GetSettingData(index, paramHelper.m_SetData, settingList).Name;
            this.m_SetList = settingList;
            base.windowNum = WindowNum.DriverSettingWindow2;
            base.HelpName = paramHelper.SetTable.HelpName;
            this.SettingNameCombobox.Focus();
            this.m_PropertyBag = queueProperties;
        }

        private void SettingImportButton_Click(object sender, RoutedEventArgs e)
        {
            // The list is capped at 15 entries; at or past the cap the import stops with an error
            // before any dialog opens.
            if (this.m_SetList.Count >= 15)
            {
                LoadWindow.LoadError(CynoBex.Properties.Resources.DriverSettingsError3);
            }
            else
            {
                System.Windows.Forms.OpenFileDialog dialog = null;
                try
                {
                    dialog = new System.Windows.Forms.OpenFileDialog();
                    dialog.Filter = this.m_FileNameFilter;
                    dialog.FilterIndex = 1;
                    dialog.Multiselect = false;
                    // Personal is the user's Documents folder; an empty result leaves the dialog's
                    // default directory in place.
                    string initialDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
                    if (!string.IsNullOrEmpty(initialDirectory))
                    {
                        dialog.InitialDirectory = initialDirectory;
                    }
                    if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        Stream file = dialog.OpenFile();
                        // The parsed file is written into memory first and copied into the print
                        // ticket only once it is accepted; LoadFromPT below reads it back from there.
                        Stream parsedTicket = new MemoryStream();
                        SettingList.DriverSettingData data = PrintTicketConvert.PTConvert.Parse(file, ref parsedTicket, this.m_PropertyBag);
                        string settingName = data.SettingName;
                        // ToArray still reads the memory stream after it is closed here.
                        parsedTicket.Close();
                        file.Close();
                        // A file that has no setting name or no data is dropped without a message,
                        // and nothing is saved.
                        if (!string.IsNullOrEmpty(settingName) && data.IsData)
                        {
                            // Duplicates are checked against the names currently shown in the
                            // combobox, not against m_SetList directly.
                            settingName = this.CheckSettingName(settingName);
                            Stream ticketStream = this.m_ParamHelper.PrintHelper.ticket.GetWriteStream();
                            byte[] ticketData = ((MemoryStream)parsedTicket).ToArray();
                            ticketStream.Write(ticketData, 0, ticketData.Length);
                            ticketStream.Close();
                            // The ticket stream is written and closed before Reset, and LoadFromPT
                            // then builds SettingData from the ticket that now holds the imported
                            // data.
                            this.m_ParamHelper.PrintHelper.Reset();
                            SettingData setData = PrintTicketConvert.PTConvert.LoadFromPT(this.m_ParamHelper.PrintHelper);
                            // When the imported setting carries no device data, the current
                            // device's data from the queue property bag is added to it.
                            if (!setData.IsDeviceData(setData))
                            {
                                setData.AddNowDeviceData(setData, this.m_PropertyBag);
                            }
                            this.m_SetList.Add(setData.ToSettingListData(settingName, data.DeviceDataList));
                            // The rebuild ends by selecting m_index; the next line then moves the
                            // selection to the newly appended last item.
                            this.SettingNameCombobox_Loaded(null, null);
                            this.SettingNameCombobox.SelectedIndex = this.SettingNameCombobox.Items.Count - 1;
                            // The list is persisted right after each successful import.
                            this.m_SetList.Save(this.m_ParamHelper.PrintHelper);
                        }
                    }
                }
                finally
                {
                    dialog.Dispose();
                }
            }
        }

        private void SettingExportButton_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.SaveFileDialog dialog = null;
            try
            {
                dialog = new System.Windows.Forms.SaveFileDialog();
                dialog.Filter = this.m_FileNameFilter;
                dialog.FilterIndex = 1;
                string initialDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
                if (!string.IsNullOrEmpty(initialDirectory))
                {
                    dialog.InitialDirectory = initialDirectory;
                }
                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    Stream file = dialog.OpenFile();
                    if (file != null)
                    {
                        // The combobox is looked up by index, and its Name is then overwritten
                        // with the displayed text so that the exported file carries the shown
                        // name.
                        SettingData settingData = SettingSub.GetSettingData(this.SettingNameCombobox.SelectedIndex, this.m_ParamHelper.m_SetData, this.m_SetList);
                        settingData.Name = this.SettingNameCombobox.SelectionBoxItem.ToString();
                        // Only the two fixed items get the current device's data attached before
                        // export; saved entries are exported with the device data they already
                        // hold.
                        if ((this.SettingNameCombobox.SelectedIndex == 0) || (this.SettingNameCombobox.SelectedIndex == 1))
                        {
                            settingData.AddNowDeviceData(settingData, this.m_PropertyBag);
                        }
                        string buf = PrintTicketConvert.PTConvert.SettingToString(this.m_ParamHelper.PrintHelper, settingData, this.m_PropertyBag);
                        PrintTicketConvert.PTConvert.WriteStream(ref file, buf);
                        file.Close();
                    }
                }
            }
            finally
            {
                dialog.Dispose();
            }
        }

        private void SettingDeleteButton_Click(object sender, RoutedEventArgs e)
        {
            MessageBoxResult result = LoadWindow.LoadWarning(CynoBex.Properties.Resources.DriverSettingDelete);
            if (result == MessageBoxResult.Yes)
            {
                // The match is by name, so deleting a different entry that has the same name as
                // the opened one also sets IsMove.
                if (this.m_IndexName == SettingSub.GetSettingData(this.SettingNameCombobox.SelectedIndex, this.m_ParamHelper.m_SetData, this.m_SetList).Name)
                {
                    this.IsMove = true;
                }
                // Combo index k maps to list position k - 1; the delete button is enabled only for
                // k ≥ 2, so the fixed items and m_SetList[0] are never removed here.
                this.m_SetList.RemoveAt(this.SettingNameCombobox.SelectedIndex - 1);
                this.m_SetList.Save(this.m_ParamHelper.PrintHelper);
                this.SettingNameCombobox_Loaded(null, null);
                // After a delete, the selection falls back to a fixed item: 0 if the window opened
                // on item 0, otherwise 1.
                if (this.m_index == 0)
                {
                    this.SettingNameCombobox.SelectedIndex = 0;
                }
                else
                {
                    this.SettingNameCombobox.SelectedIndex = 1;
                }
            }
        }

        /// <summary>
        /// Strips carriage returns and line feeds, then renames with CreateName until no combobox
        /// item has the same text, restarting the scan from the first item after each rename.
        /// Example: with "Office" and "Office(1)" present, "Office" becomes "Office(1)", then
        /// "Office(2)", which is returned.
        /// </summary>
        private string CheckSettingName(string name)
        {
            name = name.Replace("\r", "").Replace("\n", "");
            bool flag = false;
            while (!flag)
            {
                flag = true;
                foreach (ComboBoxItem item in this.SettingNameCombobox.Items)
                {
                    if (name == item.Content.ToString())
                    {
                        name = CreateName(name);
                        flag = false;
                        break;
                    }
                }
            }
            return name;
        }

        /// <summary>
        /// If the name is longer than 3 characters, has '(' after its first character and a later
        /// ')', and the text between them parses as an int, everything from '(' on is replaced with
        /// that number plus one. Otherwise "(1)" is appended. Examples: "Doc(9)" gives "Doc(10)",
        /// "A(2)x" gives "A(3)" because text after ')' is dropped, "Doc" gives "Doc(1)", and "(5)"
        /// gives "(5)(1)".
        /// </summary>
        private static string CreateName(string name)
        {
            int length = name.Length;
            int index = name.LastIndexOf('(');
            int closeIndex = name.LastIndexOf(')');
            int number;
            if (length > 3 && index > 0 && closeIndex > index && int.TryParse(name.Substring(index + 1, closeIndex - index - 1), out number))
            {
                name = name.Remove(index) + "(" + Cast.ToString(number + 1) + ")";
            }
            else
            {
                name = name + "(1)";
            }
            return name;
        }

        private void SettingNameCombobox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox box = sender as ComboBox;
            // Delete is offered only for saved entries at index 2 and up, which keeps the
            // SelectedIndex - 1 removal within the list.
            if (box.SelectedIndex > 1)
            {
                this.SettingDeleteButton.IsEnabled = true;
            }
            else
            {
                this.SettingDeleteButton.IsEnabled = false;
            }
        }

        /// <summary>
        /// Also called directly with null arguments to rebuild after list changes. It removes every
        /// item past the first two, always at position 2 so the rest shift down, then adds
        /// m_SetList[1] onward and finally reselects m_index.
        /// </summary>
        private void SettingNameCombobox_Loaded(object sender, RoutedEventArgs e)
        {
            ComboBox combobox = this.SettingNameCombobox;
            int count = combobox.Items.Count;
            for (int i = 2; i < count; i++)
            {
                combobox.Items.RemoveAt(2);
            }
            for (int i = 1; i < this.m_SetList.Count; i++)
            {
                ComboBoxItem newItem = new ComboBoxItem();
                newItem.Content = this.m_SetList[i].Name;
                combobox.Items.Add(newItem);
            }
            this.SettingNameCombobox.SelectedIndex = this.m_index;
        }
    }
}
