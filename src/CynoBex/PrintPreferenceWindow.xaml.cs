/*
 * Runs a printer's preferences dialog for a printer-extension request: it edits the request's
 * print ticket and user property bag, then validates and commits the ticket and completes or
 * cancels the request. Initialize must run before the window is shown, because it stores the event
 * args and builds the helper objects that every handler uses through paramHelper.m_SetData. OK and
 * Apply copy the edited data into the ticket and chain ValidateAsync into CommitAsync through
 * Completed handlers, with Dispatcher.Invoke used to run the next step. The flags bOK, bApply and
 * requestCompleted allow one OK, Apply or Cancel at a time and make sure the request is completed
 * or canceled once, with the Closing handler settling any close that has not yet done so. The
 * driver-setting combo box holds two fixed entries followed by the saved settings, and a saved
 * setting is loaded only if it fits the capabilities the queue reports now.
 */
using System;
using System.Collections.Generic;


using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using System.Printing;

using System.Runtime.CompilerServices;

using System.ComponentModel;

using Microsoft.Samples.Printers.Extensions;
using Microsoft.Samples.Printing.PrinterExtension;
using Microsoft.Samples.Printing.PrinterExtension.Helpers;
using Microsoft.Samples.Printing.PrinterExtension.Types;


namespace CynoBex
{
    public partial class PrintPreferenceWindow : MyWindowParent
    {
        PrintHelperClass printHelper;
        ParamHelper paramHelper;
        SettingData m_SetData;
        SettingList m_SetList;
        SettingTable m_SetTable;
        UserPB m_PB;

        string m_DriverName;
        Boolean m_A4Printer;

        /// <summary>
        /// Normally true. It is cleared while controls are reloaded in bulk (UIInit, the back-to
        /// buttons), so that FitToControl does not force fit-to-page on the printer's behalf during
        /// the reload.
        /// </summary>
        Boolean m_A4Control = true;
        /// <summary>
        /// True while no OK, Apply or Cancel is in progress. Each of those clears it, and only a
        /// finished Apply commit sets it back.
        /// </summary>
        Boolean bOK = true;
        /// <summary>
        /// Set by Apply and cleared by OK. Once an Apply has committed, Cancel and the Closing
        /// handler complete the request instead of canceling it.
        /// </summary>
        Boolean bApply = false;

        /// <summary>
        /// True until ApplyButton_Loaded has made the initial combo selection. While it is true, a
        /// selection that does not fit the device falls back to index 1 silently, and Apply is not
        /// enabled.
        /// </summary>
        Boolean firstLoad = true;


        /// <summary>
        /// Status codes compared against validation results and passed to Request.Cancel.
        /// </summary>
        private enum HRESULT
        {
            S_OK = 0,
            S_FALSE = 1,
            /// <summary>
            /// ValidateAsync reports this status when the ticket has no conflicts, and
            /// PrintTicketValidateCompleted tests for it.
            /// </summary>
            S_PT_NO_CONFLICT = 0x00040001,
            E_INVALIDARG = unchecked((int)0x80070057),
            E_OUTOFMEMORY = unchecked((int)0x8007000E),
            ERROR_NOT_FOUND = unchecked((int)0x80070490),
        }


        private PrinterExtensionEventArgs printerExtensionEventArgs;
        private IPrintSchemaTicket displayedPrintTicket;
        private IPrinterPropertyBag userProperties;

        private IPrinterPropertyBag queueProperties;
        /// <summary>
        /// Set after Request.Complete or Request.Cancel has been called, so the Closing handler
        /// does not settle the request a second time.
        /// </summary>
        private bool requestCompleted = false;


        public PrintPreferenceWindow()
        {
            this.InitializeComponent();
        }


        /// <summary>
        /// Builds all per-request state from the extension event: the ticket, the user and queue
        /// property bags, the helper objects and the setting list. The calls run in order because
        /// later objects take the earlier ones as arguments; for example, SettingTable.SetParam
        /// needs the SettingList created above it.
        /// </summary>
        public void Initialize(PrinterExtensionEventArgs eventArgs)
        {
            printerExtensionEventArgs = eventArgs;

            displayedPrintTicket = eventArgs.Ticket;
            userProperties = eventArgs.UserProperties;

            IPrinterQueue queue = eventArgs.Queue;
            queueProperties = queue.GetProperties();

            string pName = queue.Name;

            // The resource title carries a "%s" placeholder that is replaced with the queue name.
            this.Title = CynoBex.Properties.Resources.Main_Title.Replace("%s", pName);

            // Bindings in the XAML resolve against the window itself.
            this.DataContext = this;

            printHelper = new PrintHelperClass(displayedPrintTicket);

            m_SetTable = new SettingTable(printHelper);
            m_PB = new UserPB(userProperties);
            m_SetData = new SettingData(userProperties);
            
            paramHelper = new ParamHelper(m_SetTable, m_SetData, this);
            paramHelper.GetInputParam();

            this.windowNum = WindowNum.PrintPreferenceWindow;
            paramHelper.Init(false);

            m_SetList = new SettingList(printHelper, userProperties);
            // When no queue is found, m_DriverName stays null and is passed on as null to the
            // canvases and dialogs below.
            PrintQueue q = SettingSub.GetQueue(pName);
            if (q != null)
                m_DriverName = q.QueueDriver.Name;

            ImageCanvas.SetColor(m_DriverName);

            ImageCanvas2.Init(queueProperties, PageInputBinBox, m_DriverName);

            // IsA3Printer returns a string, and only the exact text "True" counts. A printer
            // that is not A3-capable is an A4 printer.
            if (QueuePB.IsA3Printer(queueProperties) == "True")
                m_A4Printer = false;
            else
                m_A4Printer = true;

            // Default settings are applied from the queue before SettingTable.SetParam reads the
            // list and the queue properties.
            m_SetList.SetDefaultSetting(printHelper, q);
            m_SetTable.SetParam(m_SetList, queueProperties, m_DriverName);

            // The help name is taken from the setting table after SetParam has run.
            this.HelpName = m_SetTable.HelpName;

            DriverSettingCombobox1.Focus();
        }


        /// <summary>
        /// Handles every named button through a single switch on Button.Name; buttons whose names
        /// are not listed do nothing.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Button bt = (Button)sender;
            var name = bt.Name;

            switch (name)
            {
                case "BackToButton1":
                case "BackToButton2":
                    // m_A4Control is off during the reset, so FitToControl leaves the fit-to-page
                    // box alone while SetStanderdSetting changes the controls on the current tab.
                    m_A4Control = false;
                    paramHelper.SetStanderdSetting(tabControl.SelectedIndex);
                    m_A4Control = true;

                    // Index 1 is the entry this window selects for settings that no longer match a
                    // saved setting. Selecting it does not reload any data in
                    // DriverSettingCombobox1_SelectionChanged.
                    DriverSettingCombobox1.SelectedIndex = 1;
                    break;

                case "CancelButton":
                    CancelMain();
                    break;

                case "ApplyButton":
                    // bOK blocks a second OK or Apply, and also Cancel and Escape, until the
                    // commit started here has finished.
                    if (bOK)
                    {
                        bOK = false;
                        bApply = true;
                        // Apply stays disabled until a dialog or a setting change enables it
                        // again. bOK comes back to true only in PrintTicketCommitCompleted.
                        ApplyButton.IsEnabled = false;

                        // Pending edits are copied first, so that setPT writes the latest values
                        // into the displayed ticket before it is validated.
                        paramHelper.CopyChangeData();
                        paramHelper.setPT(m_PB, DriverSettingCombobox1.SelectedIndex);

                        IPrintSchemaAsyncOperation pc = displayedPrintTicket.ValidateAsync();
                        pc.Completed += new EventHandler<PrintSchemaAsyncOperationEventArgs>(PrintTicketValidateCompleted);
                        pc.Start();
                    }
                    break;

                case "OkButton":
                    // Same chain as Apply, but with bApply false, so the commit handler completes
                    // the request and closes the window instead of re-arming the buttons.
                    if (bOK)
                    {
                        bOK = false;
                        bApply = false;

                        paramHelper.CopyChangeData();
                        paramHelper.setPT(m_PB, DriverSettingCombobox1.SelectedIndex);

                        IPrintSchemaAsyncOperation pc = displayedPrintTicket.ValidateAsync();
                        pc.Completed += new EventHandler<PrintSchemaAsyncOperationEventArgs>(PrintTicketValidateCompleted);
                        pc.Start();
                    }
                    break;

                case "TrayOptionButton":
                    Window w2 = new TrayOptionWindow(m_SetTable, paramHelper.m_SetData);
                    LoadWindow.ShowWindow(w2, this);
                    SetWindowClose(w2.DialogResult);
                    // After the tray dialog, the controls are refreshed from the shared setting
                    // data, which that dialog may have edited.
                    UIInit();
                    break;

                case "FontButton":
                    Window w3 = new FontSettingWindow(m_SetTable, paramHelper.m_SetData);
                    LoadWindow.ShowWindow(w3, this);
                    SetWindowClose(w3.DialogResult);
                    break;

                case "WatermarkButton":
                    Window w4 = new WatermarksWindow(m_SetTable, paramHelper.m_SetData, m_PB, userProperties);
                    LoadWindow.ShowWindow(w4, this);
                    SetWindowClose(w4.DialogResult);
                    break;

                case "LayoutOptionButton":

                    Window w5 = null;
                    ComboBoxItem combo = JobLayoutTypeBox.SelectedItem as ComboBoxItem;

                    // The layout type picks the options dialog: Booklet and PosterPrint have their
                    // own, and every other layout uses LayoutOptionWindow1. combo is dereferenced
                    // directly, so the layout box must have a selection.
                    if (combo.Name == "Booklet")
                    {
                        w5 = new LayoutOptionWindow2(m_SetTable, paramHelper.m_SetData, m_DriverName);
                    }
                    else if (combo.Name == "PosterPrint")
                    {
                        w5 = new LayoutOptionWindow3(m_SetTable, paramHelper.m_SetData, userProperties, m_DriverName);
                    }
                    else
                    {
                        w5 = new LayoutOptionWindow1(m_SetTable, paramHelper.m_SetData, m_DriverName);
                    }
                    LoadWindow.ShowWindow(w5, this);
                    // The dialog may have changed the stored N-up value, so the layout combo is
                    // brought back in line before the preview is redrawn.
                    JobNUpToJobLayoutType();
                    SetWindowClose(w5.DialogResult);
                    ImageCanvas.Write(paramHelper.m_SetData, m_SetTable);
                    break;

                case "DriverSetButton1":
                    Window w6 = new DriverSettingWindow1(printHelper, m_SetList, paramHelper.m_SetData, queueProperties);
                    LoadWindow.ShowWindow(w6, this);
                    // On success the list is rebuilt, and the last item, the last entry of
                    // m_SetList, is selected.
                    if (w6.DialogResult == true)
                    {
                        DriverSettingCombobox1_Loaded();
                        DriverSettingCombobox1.SelectedIndex = DriverSettingCombobox1.Items.Count - 1;
                    }
                    break;

                case "DriverManButton1":
                    int nowNum = DriverSettingCombobox1.SelectedIndex;
                    // The current entry's name is saved before the management dialog runs, because
                    // the rebuild below recreates every item from index 2 on.
                    string nowString = SettingSub.GetSettingData(nowNum, m_SetData, m_SetList).Name;

                    DriverSettingWindow2 w7 = new DriverSettingWindow2(paramHelper, m_SetList, DriverSettingCombobox1.SelectedIndex, queueProperties);
                    LoadWindow.ShowWindow(w7, this);
                    DriverSettingCombobox1_Loaded();
                    // When the dialog reports IsMove, index 1 is selected. Otherwise, if a saved
                    // entry had been selected, it is looked up again by name among the rebuilt
                    // items. If no name matches, no index is set here.
                    if (w7.IsMove)
                    {
                        DriverSettingCombobox1.SelectedIndex = 1;
                    }
                    else if (nowNum > 1)
                    {
                        for (int i = 2; i < DriverSettingCombobox1.Items.Count; i++)
                        {
                            if ((DriverSettingCombobox1.Items[i] as ComboBoxItem).Content.ToString() == nowString)
                            {
                                DriverSettingCombobox1.SelectedIndex = i;
                                break;
                            }
                        }
                    }
                    break;

                case "VerInfoButton":
                    Window w8 = new VersionInfoWindow(queueProperties, m_DriverName);
                    LoadWindow.ShowWindow(w8, this);
                    break;
            }
        }


        /// <summary>
        /// Escape goes through the same guarded path as the Cancel button.
        /// </summary>
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Escape)
            {
                CancelMain();
            }
        }


        /// <summary>
        /// Runs nothing while an OK or Apply is in flight. After an Apply the window just closes,
        /// and the Closing handler completes the request; otherwise the request is canceled here
        /// first.
        /// </summary>
        private void CancelMain()
        {
            if (bOK)
            {
                bOK = false;
                if (bApply)
                {
                    CloseWindow();
                }
                else
                {
                   CancelRequestAndCloseWindow();
                }
            }
        }


        /// <summary>
        /// A dialog that returns true enables Apply and moves the combo to index 1; false or null
        /// leaves both as they are.
        /// </summary>
        private void SetWindowClose(bool? bResult)
        {
            if (bResult == true)
            {
                ApplyButton.IsEnabled = true;
                DriverSettingCombobox1.SelectedIndex = 1;
            }
        }

        /// <summary>
        /// Every close path ends here. Focus goes back to the parent window handle from the event
        /// args. A request not yet settled is completed when Apply had run and canceled with
        /// S_FALSE otherwise.
        /// </summary>
        private void PrintPreferenceWindow_Closing(object sender, CancelEventArgs e)
        {
            WindowHelper.SetForegroundWindow(printerExtensionEventArgs.WindowParent);

            if (!requestCompleted)
            {
                if (bApply)
                {
                    printerExtensionEventArgs.Request.Complete();
                }
                else
                {
                    printerExtensionEventArgs.Request.Cancel((int)HRESULT.S_FALSE, "The user canceled the operation.");
                }
                requestCompleted = true;
            }
        }


        /// <summary>
        /// requestCompleted is set before CloseWindow, so the Closing handler it triggers does not
        /// cancel the request again.
        /// </summary>
        private void CancelRequestAndCloseWindow()
        {
            printerExtensionEventArgs.Request.Cancel((int)HRESULT.S_FALSE, "User canceled the operation");
            requestCompleted = true;

            CloseWindow();
        }


        /// <summary>
        /// Both branches commit the ticket that validation returned. Only the status decides
        /// whether it goes through HandleTicketConstraints. Dispatcher.Invoke runs the call on the
        /// window's dispatcher thread and waits for it.
        /// </summary>
        private void PrintTicketValidateCompleted(object sender, PrintSchemaAsyncOperationEventArgs e)
        {
            if (e.StatusHResult == (int)HRESULT.S_PT_NO_CONFLICT)
            {
                // No conflict, can use validated output ticket directly
                this.Dispatcher.Invoke(new Action(() => CommitPrintTicketAsync(e.Ticket)));
            }
            else
            {
                this.Dispatcher.Invoke(new Action(() => HandleTicketConstraints(e.Ticket)));
            }
        }


        private void HandleTicketConstraints(IPrintSchemaTicket validatedTicket)
        {
            CommitPrintTicketAsync(validatedTicket);
        }


        /// <summary>
        /// The validated ticket is committed into the request's ticket, and
        /// PrintTicketCommitCompleted decides what follows from bApply.
        /// </summary>
        private void CommitPrintTicketAsync(IPrintSchemaTicket validatedTicket)
        {
            IPrintSchemaAsyncOperation op = printerExtensionEventArgs.Ticket.CommitAsync(validatedTicket);
            op.Completed += new EventHandler<PrintSchemaAsyncOperationEventArgs>(PrintTicketCommitCompleted);

            op.Start();
        }


        /// <summary>
        /// After Apply, only bOK is restored, so the window stays open for further edits. After OK,
        /// the request is completed and the window closed.
        /// </summary>
        private void PrintTicketCommitCompleted(object sender, PrintSchemaAsyncOperationEventArgs e)
        {
            if (bApply)
            {
               bOK = true;
            }
            else
            {
                CompleteRequestAndCloseWindow();
            }
        }


        private void CompleteRequestAndCloseWindow()
        {
            // Complete runs through the dispatcher, and requestCompleted is set before CloseWindow
            // so the Closing handler does not settle the request again.
            this.Dispatcher.Invoke(new Action(() => printerExtensionEventArgs.Request.Complete()));
            requestCompleted = true;
            CloseWindow();
        }


        /// <summary>
        /// Booklet and PosterPrint hide duplex and force the stored N-up value to 0. Any other
        /// layout stores its item's Tag, read as an int, as the N-up value, or 0 when the item has
        /// no Tag.
        /// </summary>
        private void JobLayoutTypeBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox com = sender as ComboBox;
            if ((com.SelectedItem as ComboBoxItem).Name == "Booklet" ||
                (com.SelectedItem as ComboBoxItem).Name == "PosterPrint")
            {
                DuplexPanel.Visibility = Visibility.Hidden;
                paramHelper.m_SetData.SetInt(ComboNum.JobNUpAllDocumentsContiguously, 0);
            }
            else
            {
                // The duplex panel is shown again only if the duplex box offers more than one
                // choice, matching DuplexBox_Loaded.
                if (JobDuplexAllDocumentsContiguouslyBox.Items.Count > 1)
                {
                    DuplexPanel.Visibility = Visibility.Visible;
                }

                // Before the layout box has loaded, the stored N-up value is left untouched, so
                // the initial selection from XAML does not overwrite it.
                if (JobLayoutTypeBox.IsLoaded)
                {
                    if ((com.SelectedItem as ComboBoxItem).Tag != null)
                    {
                        int nUpTimes = (int)(com.SelectedItem as ComboBoxItem).Tag;
                        paramHelper.m_SetData.SetInt(ComboNum.JobNUpAllDocumentsContiguously, nUpTimes);
                    }
                    else
                    {
                        paramHelper.m_SetData.SetInt(ComboNum.JobNUpAllDocumentsContiguously, 0);
                    }
                }
            }

        }


        /// <summary>
        /// Does the reverse of JobLayoutTypeBox_SelectionChanged. It selects the item whose int Tag
        /// equals the stored N-up value, and index 0 when the value is 0. For example, a stored 4
        /// selects the item tagged 4, and a value with no matching Tag leaves the selection
        /// unchanged.
        /// </summary>
        private void JobNUpToJobLayoutType()
        {
            ComboBox com = JobLayoutTypeBox;
            // Booklet and PosterPrint carry no N-up value, so they are left selected.
            if ((com.SelectedItem as ComboBoxItem).Name != "Booklet" &&
                (com.SelectedItem as ComboBoxItem).Name != "PosterPrint")
            {
                int number = paramHelper.m_SetData.ToU(ComboNum.JobNUpAllDocumentsContiguously);
                if (number == 0)
                {
                    JobLayoutTypeBox.SelectedIndex = 0;
                }
                else
                {
                    foreach (ComboBoxItem co in com.Items)
                    {
                        if (co.Tag != null)
                        {
                            if ((int)co.Tag == number)
                            {
                                co.IsSelected = true;
                                break;
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Index 1 shows the long-edge image and index 2 the short-edge image; any other index
        /// shows the no-duplex image.
        /// </summary>
        private void DuplexBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (JobDuplexAllDocumentsContiguouslyBox.SelectedIndex == 1)
            {
                Image_None.Visibility = Visibility.Collapsed;
                Image_Long.Visibility = Visibility.Visible;
                Image_Short.Visibility = Visibility.Collapsed;
            }
            else if (JobDuplexAllDocumentsContiguouslyBox.SelectedIndex == 2)
            {
                Image_None.Visibility = Visibility.Collapsed;
                Image_Long.Visibility = Visibility.Collapsed;
                Image_Short.Visibility = Visibility.Visible;
            }
            else
            {
                Image_None.Visibility = Visibility.Visible;
                Image_Long.Visibility = Visibility.Collapsed;
                Image_Short.Visibility = Visibility.Collapsed;
            }


            // The stored binding value is moved to match the duplex edge. With index 1, a binding
            // of 2 or 4 becomes 1. With index 2, a binding of 1 or 3 becomes 2. For example,
            // switching to index 2 while the binding is 3 stores 2, while other values stay as
            // they are.
            Int32 bindws = paramHelper.m_SetData.ToU(ComboNum.JobBindAllDocuments);
            if (JobDuplexAllDocumentsContiguouslyBox.SelectedIndex == 1)
            {
                if (bindws == 2 || bindws == 4)
                {
                    paramHelper.m_SetData.SetInt(ComboNum.JobBindAllDocuments, 1);
                }
            }
            else if (JobDuplexAllDocumentsContiguouslyBox.SelectedIndex == 2)
            {
                if (bindws == 1 || bindws == 3)
                {
                    paramHelper.m_SetData.SetInt(ComboNum.JobBindAllDocuments, 2);
                }
            }
        }


        /// <summary>
        /// All four orientation images are hidden first, so exactly one is shown, chosen by the
        /// portrait radio button and that orientation's reverse-direction check box.
        /// </summary>
        private void PageOrientation_Checked(object sender, RoutedEventArgs e)
        {
            Image_Port.Visibility = Visibility.Collapsed;
            Image_PortRev.Visibility = Visibility.Collapsed;
            Image_Land.Visibility = Visibility.Collapsed;
            Image_LandRev.Visibility = Visibility.Collapsed;

            if (PageOrientationPanelPortrait.IsChecked == true)
            {
                if (PagePortraitDirectionChk.IsChecked == true)
                {
                    Image_PortRev.Visibility = Visibility.Visible;
                }
                else
                {
                    Image_Port.Visibility = Visibility.Visible;
                }
            }
            else
            {
                if (PageLandscapeDirectionChk.IsChecked == true)
                {
                    Image_LandRev.Visibility = Visibility.Visible;
                }
                else
                {
                    Image_Land.Visibility = Visibility.Visible;
                }
            }
        }


        /// <summary>
        /// Swaps to the preview canvas and redraws it from the current setting data.
        /// </summary>
        private void PreviewButton2_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ImageCanvas.Visibility = Visibility.Visible;
            ImageCanvas2.Visibility = Visibility.Collapsed;

            ImageCanvas.Write(paramHelper.m_SetData, m_SetTable);
        }


        /// <summary>
        /// Swaps to the tray canvas and passes it the Name of the selected tray item; that box must
        /// have a selection.
        /// </summary>
        private void RegionButton2_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ImageCanvas.Visibility = Visibility.Collapsed;
            ImageCanvas2.Visibility = Visibility.Visible;

            ImageCanvas2.SetTrayName((PageInputBinBox.SelectedItem as ComboBoxItem).Name);
        }


        private void PageInputBinBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox com = sender as ComboBox;
            // The guard skips the -1 index that a cleared selection reports, because TrayMove and
            // the Name lookup both dereference SelectedItem.
            if (com.SelectedIndex >= 0)
            {
                TrayMove();
                ImageCanvas2.SetTrayName((com.SelectedItem as ComboBoxItem).Name);
            }
        }


        /// <summary>
        /// After the item texts are loaded, the AutoSelect item is collapsed, and a disabled
        /// selection is moved to "Auto".
        /// </summary>
        private void PageInputBinBox_Loaded(object sender, RoutedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;

            LoadString.LoadComboBox(cb);

            for (int i = 0; i < cb.Items.Count; i++)
            {
                ComboBoxItem t = cb.Items[i] as ComboBoxItem;
                if (t.Name == "AutoSelect")
                {
                    SettingSub.ComboboxCollapsed(t);
                }
            }

            TrayMove();
        }


        /// <summary>
        /// A disabled tray cannot stay selected, so the selection is moved to the item matched by
        /// the string "Auto".
        /// </summary>
        private void TrayMove()
        {
            ComboBoxItem item = PageInputBinBox.SelectedItem as ComboBoxItem;

            if (item.IsEnabled == false)
            {
                SettingSub.ComboboxSelectFromString(PageInputBinBox, "Auto");
            }
        }


        /// <summary>
        /// Picks the initial combo entry. The saved LastSetting is used when it is above 1, within
        /// range and still matches the current data. Otherwise index 0 is used if the data matches
        /// m_SetList[0], and index 1 if not. For example, LastSetting 3 with four saved settings is
        /// checked against m_SetList[2], which sits at combo index 3.
        /// </summary>
        private void DriverSettingCombobox1_Init()
        {
            DriverSettingCombobox1_Loaded();

            int savedSettingNum = m_PB.LastSetting;

            if (savedSettingNum > 1)
            {
                if (m_SetList.Count >= savedSettingNum)
                {
                    if (SettingSub.Match(paramHelper.m_SetData, m_SetList[savedSettingNum - 1]))
                    {
                        DriverSettingCombobox1.SelectedIndex = savedSettingNum;
                        // Returning here skips disabling Apply; only the fallback path below
                        // disables it.
                        return;
                    }
                }
            }

            if (m_SetList.Count > 0)
            {
                if(SettingSub.Match(paramHelper.m_SetData, m_SetList[0]))
                {
                    savedSettingNum = 0;
                }
                else
                {
                    savedSettingNum = 1;
                }
            }
            else
            {
                savedSettingNum = 1;
            }
            DriverSettingCombobox1.SelectedIndex = savedSettingNum;

            ApplyButton.IsEnabled = false;
        }


        /// <summary>
        /// Index 0 loads m_SetList[0]. An index i above 1 loads m_SetList[i-1], but only when
        /// IsDriverSettingDataReflection accepts it. Index 1 loads nothing.
        /// </summary>
        private void DriverSettingCombobox1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox com = sender as ComboBox;
            
            if (com.SelectedIndex == 0)
            {
                paramHelper.SetDriverSetting(0, m_SetList);
                UIInit();
            }
            else if (com.SelectedIndex > 1)
            {
                SettingData loadDeviceData = SettingSub.GetSettingData(DriverSettingCombobox1.SelectedIndex, paramHelper.m_SetData, m_SetList);

                SettingData multiBeforeLoadDeviceData = new SettingData();
                Int32 multiBeforeIndex = 1;
                Object preSelectedItem = null;
                // On first load, a saved setting that does not fit is replaced by index 1 without
                // a message, and neither UIInit nor Apply is touched.
                if (firstLoad == true)
                {
                    if(IsDriverSettingDataReflection(loadDeviceData, queueProperties) == false)
                    {
                        DriverSettingCombobox1.SelectedIndex = 1;
                    }
                    else
                    {
                        paramHelper.SetDriverSetting((com.SelectedIndex - 1), m_SetList);
                    }
                }
                else
                {
                    // The previously selected item is kept so that it can be restored if the new
                    // choice is rejected.
                    if (e.RemovedItems.Count > 0)
                    {
                        preSelectedItem = e.RemovedItems[0];
                        multiBeforeIndex = DriverSettingCombobox1.Items.IndexOf(preSelectedItem);
                        multiBeforeLoadDeviceData = SettingSub.GetSettingData(multiBeforeIndex, paramHelper.m_SetData, m_SetList);
                    }

                    if (IsDriverSettingDataReflection(loadDeviceData, queueProperties) == true)
                    {
                        paramHelper.SetDriverSetting((com.SelectedIndex - 1), m_SetList);
                        UIInit();
                        ApplyButton.IsEnabled = true;
                    }
                    else
                    {
                        MessageBox.Show(CynoBex.Properties.Resources.DriverSettingsError5,
                                        CynoBex.Properties.Resources.Error, MessageBoxButton.OK, MessageBoxImage.Exclamation);

                        if(multiBeforeLoadDeviceData != null && e.RemovedItems.Count > 0)
                        {
                            if (IsDriverSettingDataReflection(multiBeforeLoadDeviceData, queueProperties) == true)
                            {
                                // The earlier entry is restored if it still fits the device, and
                                // index 1 is used otherwise. Each of these assignments raises this
                                // handler again.
                                DriverSettingCombobox1.SelectedIndex = multiBeforeIndex;
                            }
                            else
                            {
                                DriverSettingCombobox1.SelectedIndex = 1;
                            }
                        }
                        else
                        {
                            DriverSettingCombobox1.SelectedIndex = 1;
                        }
                    }
                }


            }
        }


        public int getPreSelectedIndex(SettingList settingList, Object preSelectedItem)
        {
            int settingNum = 0;
            ComboBoxItem cbItem = preSelectedItem as ComboBoxItem;
            string preSelectedString = cbItem.Content.ToString();
            foreach (SettingData settingData in settingList)
            {
                if(settingData.Name == preSelectedString)
                {
                    break;
                }
                    
                settingNum++;
            }

            return settingNum;
        }



        /// <summary>
        /// Rebuilds device data from the given property bag and compares it with the saved setting.
        /// Tray counts must be equal, and each of A3A4, Duplex, ColorPrintSupport and Quality must
        /// pass DataReflection. Every check runs, and any failure makes the result false.
        /// </summary>
        public bool IsDriverSettingDataReflection(SettingData loadDeviceData, IPrinterPropertyBag propertyBag)
        {
            bool bReFlection = true;

            SettingData nowDeviceData = new SettingData(propertyBag);

            if (nowDeviceData.TrayCount != loadDeviceData.TrayCount)
            {
                bReFlection = false;
            }

            if (!DataReflection(loadDeviceData.A3A4, nowDeviceData.A3A4))
            {
                bReFlection = false;
            }

            if (!DataReflection(loadDeviceData.Duplex, nowDeviceData.Duplex))
            {
                bReFlection = false;
            }

            if (!DataReflection(loadDeviceData.ColorPrintSupport, nowDeviceData.ColorPrintSupport))
            {
                bReFlection = false;
            }

            if (!DataReflection(loadDeviceData.Quality, nowDeviceData.Quality))
            {
                bReFlection = false;
            }

            return bReFlection;
        }


        /// <summary>
        /// Rejects a saved "True" when the device now reports "False" or "UnSupport", and a saved
        /// "False" when the device now reports "True". Every other pair passes. For example, a
        /// saved "UnSupport" against a current "True" passes, while a saved "True" against a
        /// current "UnSupport" fails.
        /// </summary>
        public bool DataReflection(string loadData, string nowData)
        {
            if ((loadData == "True") &&
                (nowData == "False" || nowData == "UnSupport"))
            {
                return false;
            }
            else if ((loadData == "False") && (nowData == "True"))
            {
                return false;
            }
            return true;
        }


        /// <summary>
        /// Items from index 2 on are removed by removing index 2 repeatedly. Then m_SetList[1]
        /// onward are appended, so combo index i shows m_SetList[i-1]. The two fixed items are
        /// kept, and item 0 stands for m_SetList[0].
        /// </summary>
        private void DriverSettingCombobox1_Loaded()
        {
            ComboBox combo1 = DriverSettingCombobox1;

            int count = combo1.Items.Count;
            for (int i = 2; i < count; i++)
            {
                combo1.Items.RemoveAt(2);
            }

            for (int i = 1; i < m_SetList.Count; i++)
            {
                ComboBoxItem newCom = new ComboBoxItem();
                newCom.Content = m_SetList[i].Name;
                combo1.Items.Add(newCom);
            }
        }


        private void PageMediaSizeBox_Loaded(object sender, RoutedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            LoadString.LoadPaper(cb);
        }


        /// <summary>
        /// Each tab index shows its own grid. ImageCanvas2's events are attached only on tab 0 and
        /// detached on tabs 1 and 2; any other index changes nothing.
        /// </summary>
        private void tabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            TabControl tc = sender as TabControl;
            if (tc.SelectedIndex == 0)
            {
                ImageCanvas2.SetEvent();
                GridSetup.Visibility = Visibility.Visible;
                GridOptions.Visibility = Visibility.Collapsed;
                GridExtend.Visibility = Visibility.Collapsed;
            }
            else if (tc.SelectedIndex == 1)
            {
                ImageCanvas2.UnsetEvent();
                GridSetup.Visibility = Visibility.Collapsed;
                GridOptions.Visibility = Visibility.Visible;
                GridExtend.Visibility = Visibility.Collapsed;
            }
            else if (tc.SelectedIndex == 2)
            {
                ImageCanvas2.UnsetEvent();
                GridSetup.Visibility = Visibility.Collapsed;
                GridOptions.Visibility = Visibility.Collapsed;
                GridExtend.Visibility = Visibility.Visible;
            }
        }



        /// <summary>
        /// When the duplex box has a single choice, the whole panel is collapsed and its texts are
        /// not loaded.
        /// </summary>
        private void DuplexBox_Loaded(object sender, RoutedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if (cb.Items.Count == 1)
            {
                DuplexPanel.Visibility = Visibility.Collapsed;
            }
            else
            {
                LoadString.LoadComboBox(cb);
            }
        }


        /// <summary>
        /// Stores whether the current user is an LDAP user, as reported by LDAPHelper at the time
        /// the box is checked.
        /// </summary>
        private void JobUserAuthenticationChk_Checked(object sender, RoutedEventArgs e)
        {
            paramHelper.m_SetData.SetBool(CheckNum.JobLDAPUser, UserAuthentication.LDAPHelper.IsLDAPUser());
        }



        /// <summary>
        /// A box that is already checked when it loads gets the same LDAP lookup as a box the user
        /// checks.
        /// </summary>
        private void JobUserAuthenticationChk_Loaded(object sender, RoutedEventArgs e)
        {
            CheckBox cb = sender as CheckBox;
            if (cb.IsChecked == true)
            {
                JobUserAuthenticationChk_Checked(sender, e);
            }
        }

        /// <summary>
        /// paramHelper.Init(true) reapplies the setting data to the controls, with m_A4Control off
        /// so FitToControl does not change fit-to-page during the reload.
        /// </summary>
        private void UIInit()
        {
            m_A4Control = false;
            paramHelper.Init(true);
            m_A4Control = true;
        }


        /// <summary>
        /// A change to the check box calls FitToControl with true, which allows a click into the
        /// indeterminate state to turn into a real uncheck.
        /// </summary>
        void JobFitToPageChk_Ch(object sender, RoutedEventArgs e)
        {
            FitToControl(true);
        }


        /// <summary>
        /// A paper change passes false, so an indeterminate fit-to-page box stays indeterminate.
        /// </summary>
        void PageMediaSizeBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            FitToControl(false);
        }


        /// <summary>
        /// Only on A4 printers, and only while m_A4Control is true, is fit-to-page forced
        /// for paper wider than 216 * 1000 in GetPaperSizeOri units. Narrower paper drops the
        /// indeterminate state.
        /// </summary>
        void FitToControl(Boolean bCheckChange)
        {
            if (m_A4Printer == true && m_A4Control == true)
            {
                // The check-box handlers are detached while IsChecked and IsThreeState are changed
                // below, so those changes do not call back into this method. They are attached
                // again at the end of this block.
                JobFitToPageChk.Checked -= new RoutedEventHandler(JobFitToPageChk_Ch);
                JobFitToPageChk.Unchecked -= new RoutedEventHandler(JobFitToPageChk_Ch);
                JobFitToPageChk.Indeterminate -= new RoutedEventHandler(JobFitToPageChk_Ch);


                // The selected paper item's DataContext string is the key into the setting table,
                // and X is compared with 216000.
                System.Windows.Point size = m_SetTable.GetPaperSizeOri((PageMediaSizeBox.SelectedItem as ComboBoxItem).DataContext.ToString());
                if (size.X > (216 * 1000))
                {
                    if (JobFitToPageChk.IsThreeState == true)
                    {
                        // A three-state box that is unchecked on wide paper is turned back on.
                        if (JobFitToPageChk.IsChecked == false)
                        {
                            JobFitToPageChk.IsChecked = true;
                        }
                        else if (JobFitToPageChk.IsChecked == null & bCheckChange)
                        {
                            JobFitToPageChk.IsChecked = false;
                            JobFitToPageChk.IsThreeState = false;
                            PageMediaSizeBox.SelectionChanged -= new SelectionChangedEventHandler(PageMediaSizeBox_SelectionChanged);
                            paramHelper.SetStanderdSetting(-1);
                            PageMediaSizeBox.SelectionChanged += new SelectionChangedEventHandler(PageMediaSizeBox_SelectionChanged);
                        }
                    }
                    else
                    {
                        // The first time wide paper is seen, three-state is enabled. An unchecked
                        // box is set to checked and then to indeterminate, while a box that is
                        // already checked stays checked.
                        JobFitToPageChk.IsThreeState = true;
                        if (JobFitToPageChk.IsChecked == false)
                        {
                            JobFitToPageChk.IsChecked = true;
                            JobFitToPageChk.IsChecked = null;
                        }
                    }
                }
                else if (JobFitToPageChk.IsChecked == null)
                {
                    JobFitToPageChk.IsChecked = false;
                    JobFitToPageChk.IsThreeState = false;
                }
                else
                {
                    JobFitToPageChk.IsThreeState = false;
                }

                JobFitToPageChk.Checked += new RoutedEventHandler(JobFitToPageChk_Ch);
                JobFitToPageChk.Unchecked += new RoutedEventHandler(JobFitToPageChk_Ch);
                JobFitToPageChk.Indeterminate += new RoutedEventHandler(JobFitToPageChk_Ch);
            }


            // This step runs for every printer and every m_A4Control value. The resize image and
            // the fit-to-size box are shown when the box is checked or indeterminate, and hidden
            // otherwise.
            if (JobFitToPageChk.IsChecked == true || JobFitToPageChk.IsChecked == null)
            {
                ResizeDocumentImage.Visibility = Visibility.Visible;
                JobFitToSizeBox.Visibility = Visibility.Visible;
            }
            else
            {
                ResizeDocumentImage.Visibility = Visibility.Hidden;
                JobFitToSizeBox.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// The initial combo selection runs when the Apply button loads. firstLoad is cleared only
        /// afterwards, so selections made during that call take the quiet first-load path.
        /// </summary>
        private void ApplyButton_Loaded(object sender, RoutedEventArgs e)
        {
            DriverSettingCombobox1_Init();
            firstLoad = false;
        }

    }

}
