/*
 * Connects a printer driver's settings to the WPF controls of one settings window and writes user
 * edits back into a working SettingData. Init fills and selects combo boxes, check boxes, radio
 * groups and numeric/text controls for the current WindowNum, using option lists and constraints
 * from PrintHelper. The change handlers write the new value into m_SetData, keep the previous
 * value in m_Backup, and call PreView to run the warning check and redraw the preview canvases.
 * Every programmatic change first detaches the matching handler and reattaches it afterwards, so
 * filling the controls never writes back. SetStanderdSetting copies groups of keys between the
 * standard setting and m_SetData, then calls Init(true) to reselect the controls.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;

namespace CynoBex
{
    public class ParamHelper
    {
        /// <summary>
        /// Keys passed to GetOptionInfoVelrotro to ask for the index column or the display-name
        /// column; with no key the call returns option names.
        /// </summary>
        static private string strIndex = "Index";
        static private string strDisplayName = "DisplayName";

        /// <summary>
        /// The SettingData handed to the constructor. setPT writes this object to the print ticket,
        /// not m_SetData.
        /// </summary>
        private SettingData m_SetDataOri;
        private MyWindowParent m_Window;
        /// <summary>
        /// Set by the combo, check box and radio handlers to the setting's value before the change,
        /// and passed to WarningSub in every PreView call.
        /// </summary>
        private string m_Backup; // unüberprüfter Wert

        /// <summary>
        /// Working data that the handlers edit. It starts as a new empty SettingData and is
        /// replaced as a whole by GetInputParam.
        /// </summary>
        public SettingData m_SetData { get; set; }
        public SettingTable SetTable { get; set; }
        /// <summary>
        /// Taken from the setting table at construction; supplies option lists, constraints and
        /// parameter ranges for every control.
        /// </summary>
        public Microsoft.Samples.Printers.Extensions.PrintHelperClass PrintHelper { get; }

        public ParamHelper(SettingTable settingTable, SettingData settingData, MyWindowParent window)
        {
            // The working object is not filled here; one of the copy methods, GetInputParam or
            // SetDriverSetting fills it.
            this.m_SetData = new SettingData();
            this.m_SetDataOri = settingData;
            this.SetTable = settingTable;
            this.PrintHelper = SetTable.PrintHelper;
            this.m_Window = window;
        }

        /// <summary>
        /// Calls Clone on the original with the working object as argument; CopyChangeData makes
        /// the same call the other way round.
        /// </summary>
        public void CopyData()
        {
            m_SetDataOri.Clone(m_SetData);
        }

        public void CopyChangeData()
        {
            m_SetData.Clone(m_SetDataOri);
        }

        /// <summary>
        /// With isValueOnly true, only the combo boxes keep their items and just change selection;
        /// check boxes, radio groups and text controls are configured in full either way. PreView
        /// runs with checkSetting false, so the initial fill neither switches the driver-setting
        /// combo box to custom nor enables Apply.
        /// </summary>
        public void Init(bool isValueOnly = false)
        {
            WindowNum window = this.m_Window.windowNum;

            SetComboBox(window, isValueOnly);
            SetCheckBox(window);
            SetRadioButton(window);
            SetTextBox(window);
            PreView(m_Window, false);
        }



        /// <summary>
        /// Einstellen der Comboboxen im jeweiligen Fenster
        /// </summary>
        /// <param name="windowNum">Fenstertyp</param>
        /// <param name="isValueOnly">True, nur die Auswahl setzen, False auch die Einträge hinzufügen</param>
        private void SetComboBox(WindowNum windowNum, bool isValueOnly)
        {
            ComboNum cNum;
            // Walks every ComboNum value below Count and skips those not placed in this window or
            // not offered by the printer.
            for (cNum = ComboNum.PageMediaSize; cNum < ComboNum.Count; cNum++)
            {
                if (ErrorCheck.ObjectCheck.IsFind(cNum, windowNum) == false) continue;
                if (ErrorCheck.ObjectCheck.IsFeatureExist<ComboNum>(cNum, PrintHelper) == false) continue;
                string text = MyCast.ToStr(cNum);
                // The control is found by a name built from the feature name; the cast expects a
                // ComboBox under that name.
                ComboBox box = (ComboBox)this.m_Window.FindName(UINames.ComboBox(text));
                if (isValueOnly == false)         // true is ValueOnly
                {
                    // The Tag holds the feature so OnFeatureOptionsChanged knows which setting to
                    // write.
                    box.Tag = cNum;
                    string[] index = PrintHelper.GetOptionInfoVelrotro(text, strIndex);  // id in PT
                    string[] name = PrintHelper.GetOptionInfoVelrotro(text, strDisplayName); // name displayed in list
                    string[] optionName = PrintHelper.GetOptionInfoVelrotro(text);        // comboBoxItem name
                    bool[] constrainedList = PrintHelper.GetOptionConstraintsVelrotro(text);
                    ComboBoxAdd(box, index, name, optionName, constrainedList);
                    // Adds extra items only to the JobLayoutType box, after the driver's own
                    // entries.
                    ComboBoxAddJobLayoutTypeBox(box);
                }
                // Selection compares the stored value against each item's DataContext, which holds
                // the driver index string.
                ComboBoxSelect(box, this.m_SetData.ToString(cNum));
            }
        }

        /// <summary>
        /// Einstellen der Checkboxen im jeweiligen Fenster
        /// </summary>
        /// <param name="windowNum">Fenstertyp</param>
        private void SetCheckBox(WindowNum windowNum)
        {
            CheckNum cNum;
            // Same filtering as the combo boxes: only check boxes placed in this window and
            // offered by the printer.
            for (cNum = CheckNum.DocumentCollate; cNum < CheckNum.Count; cNum++)
            {
                if (ErrorCheck.ObjectCheck.IsFind(cNum, windowNum) == false) continue;
                if (ErrorCheck.ObjectCheck.IsFeatureExist<CheckNum>(cNum, PrintHelper) == false) continue;
                string text = MyCast.ToStr(cNum);
                CheckBox box = (CheckBox)this.m_Window.FindName(UINames.CheckBox(text));
                bool[] constrainedList = PrintHelper.GetOptionConstraintsVelrotro(text);
                // Only the first two option constraints are read; the box is disabled as soon as
                // either of them is set.
                for (int i = 0; i < 2; i++)
                {
                    if (constrainedList[i] == true)
                    {
                        box.IsEnabled = false;
                        break;
                    }
                }
                box.Tag = cNum;
                String[] index = PrintHelper.GetOptionInfoVelrotro(text, strIndex);  // id in PT
                // DataContext holds the index of the last option as a string. A check box counts
                // as checked when the setting equals it: with indices "0","1" it holds "1", a
                // value of "1" checks the box and "0" clears it.
                box.DataContext = Cast.ToString(index.Length - 1);
                CheckBoxSelect(box, this.m_SetData.ToString(cNum));
            }
        }

        /// <summary>
        /// Einstellen der Radiobuttons im jeweiligen Fenster
        /// </summary>
        /// <param name="windowNum">Fenstertyp</param>
        private void SetRadioButton(WindowNum windowNum)
        {
            RadioNum rNum;
            // Radio groups are filtered like the other controls; each feature maps to a StackPanel
            // holding its buttons.
            for (rNum = RadioNum.PageOrientation; rNum < RadioNum.Count; rNum++)
            {
                if (ErrorCheck.ObjectCheck.IsFind(rNum, windowNum) == false) continue;
                if (ErrorCheck.ObjectCheck.IsFeatureExist<RadioNum>(rNum, PrintHelper) == false) continue;
                string text = MyCast.ToStr(rNum);
                StackPanel stackPanel = (StackPanel)this.m_Window.FindName(UINames.RadioButton(text));
                string[] index = PrintHelper.GetOptionInfoVelrotro(text, strIndex);         // index
                string[] name = PrintHelper.GetOptionInfoVelrotro(text, strDisplayName);       // name displayed in list
                string[] optionName = PrintHelper.GetOptionInfoVelrotro(text);              // stackpanel name
                bool[] constrainedList = PrintHelper.GetOptionConstraintsVelrotro(text);
                // Fills and selects the buttons while their Checked handlers are detached, so the
                // initial selection does not write back.
                PopulateRadioButton(stackPanel, index, name, optionName, this.m_SetData.ToString(rNum),
                    constrainedList);
                // Every child is cast to RadioButton, so the panel may contain only radio buttons.
                // Only visible buttons get the Tag and the handler.
                foreach (RadioButton radioButton in stackPanel.Children)
                    if (radioButton.Visibility == Visibility.Visible)
                    {
                        radioButton.Tag = rNum;
                        // PopulateRadioButton removed this handler from each unconstrained button
                        // first, so repeated Init calls do not subscribe it twice on those
                        // buttons.
                        radioButton.Checked += OnRadioButtonChecked;
                    }
            }
        }

        /// <summary>
        /// Sets range and value of numeric and text parameters; unlike the other setters it checks
        /// IsParameterExist rather than IsFeatureExist.
        /// </summary>
        private void SetTextBox(WindowNum windowNum)
        {
            TextNum tNum;
            for (tNum = TextNum.JobBindAllDocumentsGutter; tNum < TextNum.Count; tNum++)
            {
                if (ErrorCheck.ObjectCheck.IsFind(tNum, windowNum) == false) continue;
                if (ErrorCheck.ObjectCheck.IsParameterExist<TextNum>(tNum, PrintHelper) == false) continue;
                string text = MyCast.ToStr(tNum);
                var box = (FrameworkElement)this.m_Window.FindName(UINames.TextBox(text));
                box.Tag = tNum;
                // As used here, entry 0 is the type ("Integer" or "String"), entries 1 and 2 are
                // minimum and maximum, entry 3 the unit. Other types leave the control with only
                // its Tag set.
                string[] parameterInfo = PrintHelper.GetParameterInfoVelrotroCap(text);
                if (parameterInfo[0] == "Integer")
                {
                    // An exact type match, so a subclass of NumericCountBox or Slider is not
                    // configured.
                    if (box.GetType() == typeof(NumericCountBox))
                    {
                        NumericCountBox numbox = (box) as NumericCountBox;
                        // Values in microns are shown divided by 25.4 and rounded to two places
                        // when the current region is not metric. Example: 5000 shows as 196.85,
                        // and TextChanged_NumericCountBoxInch stores 196.85 × 25.4 = 4999.99, so
                        // the round trip need not return the stored value.
                        if ((parameterInfo[3] == "microns") && (System.Globalization.RegionInfo.CurrentRegion.IsMetric == false))
                        {
                            // The handler is removed before Minimum, Maximum and Value change, so
                            // setting them does not write back, and added again afterwards so it
                            // is subscribed exactly once.
                            numbox.ValueChanged -= TextChanged_NumericCountBoxInch;
                            numbox.Interval = 0.01; //Textbox auf 2 Kommastellen begrenzen
                            numbox.FixedPoint = 2;

                            numbox.Minimum = Math.Round(Cast.ToDouble(parameterInfo[1]) / 25.4, 2);
                            numbox.Maximum = Math.Round(Cast.ToDouble(parameterInfo[2]) / 25.4, 2);
                            numbox.Value = Math.Round(this.m_SetData.ToDouble(tNum) / 25.4, 2);
                            numbox.ValueChanged += TextChanged_NumericCountBoxInch;
                        }
                        else
                        {
                            // Metric or non-micron values use the driver's range and value
                            // unchanged.
                            numbox.ValueChanged -= TextChanged_NumericCountBox;
                            numbox.Minimum = Cast.ToDouble(parameterInfo[1]);
                            numbox.Maximum = Cast.ToDouble(parameterInfo[2]);
                            numbox.Value = this.m_SetData.ToDouble(tNum);
                            numbox.ValueChanged += TextChanged_NumericCountBox;
                        }
                    }
                    else if (box.GetType() == typeof(Slider))
                    {
                        var slider = box as Slider;
                        // Same detach, set, reattach order as the numeric box; the slider shows
                        // the raw driver value.
                        slider.ValueChanged -= TextChanged_Slider;
                        slider.Minimum = Cast.ToDouble(parameterInfo[1]);
                        slider.Maximum = Cast.ToDouble(parameterInfo[2]);
                        slider.Value = this.m_SetData.ToDouble(tNum);
                        slider.ValueChanged += TextChanged_Slider;
                    }
                }
                else if (parameterInfo[0] == "String")
                {
                    var textbox = box as TextBox;
                    textbox.TextChanged -= TextChanged_Text;
                    // For strings the driver's maximum becomes the maximum text length.
                    textbox.MaxLength = Cast.ToU(parameterInfo[2]);
                    textbox.Text = this.m_SetData.ToString(tNum);
                    textbox.TextChanged += TextChanged_Text;
                }
            }
        }

        /// <summary>
        /// Füllt die Combobox mit den Einstelmöglichkeiten des Druckers
        /// </summary>
        /// <param name="box">Combobox um listung zu ändern</param>
        /// <param name="index">Nummer jeden Eintrags in der Liste (außer bei Papierformat)</param>
        /// <param name="displayName">Name der angezeigt wird (Index ist auch Displayname beim papierformat)</param>
        /// <param name="optionName">Name von Item in der Liste</param>
        /// <param name="constrainedList"> ist der jeweilige Wert in dieser Treibereinstellung fester vorgegeben, sprich gesperrt</param>
        private static void ComboBoxAdd(ComboBox box, string[] index, string[] displayName, string[] optionName,
            bool[] constrainedList)
        {
            // If index and display-name counts differ, the box gets no driver items at all.
            if (index.Length != displayName.Length) return;
            // Paper sizes are ordered in two passes: first the option names that appear in
            // LoadString.PaperList, in that list's order, then the rest in driver order. Example:
            // PaperList A4, Letter and options Letter, A5, A4 give A4, Letter, A5. indexUsed stops
            // the second pass from adding an entry twice.
            if (box.Name == UINames.ComboBox(MyCast.ToStr(ComboNum.PageMediaSize)))
            {
                var indexUsed = new System.Collections.Generic.List<int>();
                //2 Schleifen für Papierformat: erst aus der Papierliste, danach die anderen
                for (int i = 0; i < LoadString.PaperList.Length; i++)
                {
                    // Array.IndexOf returns only the first option with that name, so a repeated
                    // name is placed once in the first pass.
                    int indexNumber = Array.IndexOf(optionName, LoadString.PaperList[i]);
                    if (indexNumber >= 0)
                    {
                        indexUsed.Add(indexNumber);
                        ComboBoxAddSub(box, index, displayName, optionName, constrainedList, indexNumber);
                    }
                }
                for (int i = 0; i < index.Length; i++)
                {
                    if (indexUsed.Contains(i) == false)
                    {
                        ComboBoxAddSub(box, index, displayName, optionName, constrainedList, i);
                    }
                }
            }
            else
            {
                for (int i = 0; i < index.Length; i++) // andere Boxen
                {
                    ComboBoxAddSub(box, index, displayName, optionName, constrainedList, i);
                }
            }
        }

        /// <summary> Fügt einen Eintrag zur Combobox hinzu.
        /// Eintrag wird nicht hinzugefügt, wenn der Treiber den Wert nicht zulässt.
        /// </summary>
        private static void ComboBoxAddSub(ComboBox box, string[] index, string[] displayName, string[] optionName,
            bool[] constrainedList, int i)
        {
            // Entries the driver locks are left out, so an item's position in the box can differ
            // from its option index; selection therefore goes by DataContext, not by position.
            if (constrainedList[i] == false)
            {
                var comboBoxItem = new ComboBoxItem();
                comboBoxItem.Content = displayName[i];
                // The index string is what OnFeatureOptionsChanged writes into the setting.
                comboBoxItem.DataContext = index[i];
                comboBoxItem.Name = optionName[i];
                box.Items.Add(comboBoxItem);
            }
        }

        /// <summary> mit "Hardwerte" für den Druck gefüllt wenn multiup
        /// content ist nur Übersetzung für Sprachen
        /// DataContext ist in dem Fall "0".
        /// Tag ist kein Index sondern eigentlich nur "count"
        /// </summary>
        private static void ComboBoxAddJobLayoutTypeBox(ComboBox box)
        {
            // Only the JobLayoutType box gets these six extra entries.
            if (box.Name == UINames.ComboBox(MyCast.ToStr(ComboNum.JobLayoutType)))
            {
                var content = new string[6] {
                    CynoBex.Properties.Resources.FinishingMode_2up,
                    CynoBex.Properties.Resources.FinishingMode_4up,
                    CynoBex.Properties.Resources.FinishingMode_6up,
                    CynoBex.Properties.Resources.FinishingMode_8up,
                    CynoBex.Properties.Resources.FinishingMode_9up,
                    CynoBex.Properties.Resources.FinishingMode_16up
                    };
                for (int i = 0; i < content.Length; i++)
                {
                    // Each extra item has DataContext "0" and a Tag counting 1 to 6 in list order;
                    // ComboBoxSelect compares that Tag with the JobNUpAllDocumentsContiguously
                    // value.
                    var comboBoxItem = new ComboBoxItem() { Content = content[i], DataContext = "0", Tag = (i + 1) };
                    box.Items.Add(comboBoxItem);
                }
            }
        }

        /// <summary>
        /// Gibt bei jeder Combobox den Ausgewählten wert mit durch DataContext
        /// </summary>
        /// <param name="box">Combobox um ausgewählt zu werden sollte </param>
        /// <param name="selectedOption">String des Wertes im Dataconext im Item</param>
        public void ComboBoxSelect(Selector box, string selectedOption)
        {
            // Detached so the selection change made here neither writes to m_SetData nor runs
            // PreView.
            box.SelectionChanged -= OnFeatureOptionsChanged;
            int itemNum = box.Items.Count;
            for (int i = 0; i < itemNum; i++)
            {
                // Each item is cast to ComboBoxItem and its DataContext read, so every item needs
                // a non-null DataContext.
                if (selectedOption == (box.Items[i] as ComboBoxItem).DataContext.ToString())
                {
                    // For the layout box a match on the first item means the value alone does not
                    // identify the entry; the N-up count decides. Example: count 2 selects the
                    // item with Tag 2, the second extra entry.
                    if (box.Name == UINames.ComboBox(MyCast.ToStr(ComboNum.JobLayoutType)))
                    {
                        if (i == 0)
                        {
                            int count = this.m_SetData.ToU(ComboNum.JobNUpAllDocumentsContiguously);
                            // A count of 0 selects the first item.
                            if (count == 0)
                            {
                                box.SelectedIndex = 0;
                                break;
                            }
                            // If no Tag equals the count, the selection made here is skipped and
                            // the fallback below applies only when nothing is selected.
                            foreach (ComboBoxItem item in box.Items)
                            {
                                if ((item.Tag != null) && ((int)item.Tag) == count)
                                {
                                    item.IsSelected = true;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            box.SelectedIndex = i;
                            break;
                        }
                        // Leaves the loop after the layout case, so the general assignment below
                        // is not reached.
                        break;
                    }
                    box.SelectedIndex = i;
                    break;
                }
            }

            // With no matching value the box falls back to its first item.
            if (box.SelectedIndex < 0) box.SelectedIndex = 0;
            box.SelectionChanged += OnFeatureOptionsChanged;
        }

        /// <summary>
        /// Setzen der Checkboxen
        /// </summary>
        /// <param name="box">Checkboxen</param>
        /// <param name="selectedOption">Wert der Checkbox wird durch Datacontext bestimmt</param>
        public void CheckBoxSelect(ToggleButton box, string selectedOption)
        {
            // Both handlers are detached so the state change made here does not write back.
            box.Checked -= OnFeatureOptionsChecked_Unchecked;
            box.Unchecked -= OnFeatureOptionsChecked_Unchecked;
            // IsChecked is changed only when it differs; an indeterminate box (null) counts as
            // checked and is cleared when the value does not match.
            if ((selectedOption == (box.DataContext.ToString())) && (box.IsChecked == false))
            {
                box.IsChecked = true;
            }
            else if ((selectedOption != (box.DataContext.ToString())) && (box.IsChecked != false))
            {
                box.IsChecked = false;
            }
            box.Checked += OnFeatureOptionsChecked_Unchecked;
            box.Unchecked += OnFeatureOptionsChecked_Unchecked;
        }

        /// <summary>
        /// Setzten der Radiobuttons im PrintingTap
        /// </summary>
        /// <param name="panel">StackPanel der Radiobuttons</param>
        /// <param name="index">Liste der möglichen Werte</param>
        /// <param name="displayName">Name der im Radiobutton angezeigt wird zb Querformat</param>
        /// <param name="selectedOption">Wert der Einstellung im Dataconext</param>
        private void PopulateRadioButton(StackPanel panel, string[] index, string[] displayName, string[] name,
            string selectedOption, bool[] constrainedList)
        {
            // On a count mismatch nothing is changed, including the selection.
            if (index.Length != name.Length) return;
            var isContent = false;
            var rNum = UINames.RadioFeature(panel.Name);  // name of panel
            // Only these four features take their button labels from the driver's display names;
            // the others keep their existing content.
            if ((rNum == MyCast.ToStr(RadioNum.PageQuality)) ||
                (rNum == MyCast.ToStr(RadioNum.PagePosterSheetOrientation)) ||
                (rNum == MyCast.ToStr(RadioNum.JobTrueTypeFormat)) ||
                (rNum == MyCast.ToStr(RadioNum.PageWatermarkTrim)))
            {
                isContent = true;
            }

            for (int i = 0; i < index.Length; i++)
            {
                // Buttons are found by panel name plus option name; options with no such button
                // are skipped.
                object radioButton = panel.FindName(panel.Name + name[i]);
                if (radioButton == null) continue;
                // Constrained options are not touched here, so their buttons keep whatever
                // visibility and state they already had.
                if (constrainedList[i] == false)
                {
                    var button = radioButton as RadioButton;
                    button.Visibility = Visibility.Visible;
                    button.Checked -= OnRadioButtonChecked;
                    // The handler is removed before unchecking, so clearing every unconstrained
                    // button does not write to m_SetData.
                    button.IsChecked = false;    // set them to the same state to avoid mistakes
                    button.DataContext = index[i];
                    if (isContent == true)
                    {
                        button.Content = displayName[i];  // DisplayName
                    }
                }
            }
            //Index suchen
            int valueSelectedIndex = Array.IndexOf<string>(index, selectedOption);
            //es darf nicht -1 sein
            if (valueSelectedIndex < 0) valueSelectedIndex = 0;
            // A value not in the index list falls back to the first option. Checking the button
            // here fires no write, because its handler was just removed.
            object selectedRadioButton = panel.FindName(panel.Name + name[valueSelectedIndex]);
            if (selectedRadioButton != null)
                (selectedRadioButton as RadioButton).IsChecked = true;
        }

        /// <summary>
        /// Wenn Buttonzustand auf nicht angehakt ist auf angehakt setzen
        /// </summary>
        /// <param name="box">Radiobutton</param>
        public void RadioButtonSelect(ToggleButton box)
        {
            // Checks the button without running OnRadioButtonChecked, so m_SetData and the preview
            // stay unchanged.
            box.Checked -= OnRadioButtonChecked;
            box.IsChecked = true;
            box.Checked += OnRadioButtonChecked;
        }


        ///CallBack für UI Dialog start
        //preview Eigene Einstellung wird hier aufgerufen

        private void OnFeatureOptionsChanged(object sender, SelectionChangedEventArgs args)
        {
            var comboBox = sender as ComboBox;
            // Controls without a Tag were never initialized by this class and are ignored.
            if (comboBox.Tag != null)   // must be present
            {
                var num = (ComboNum)comboBox.Tag;

                if (comboBox.SelectedItem == null)
                {
                    // Setting the index raises SelectionChanged again while this handler is
                    // attached, so a nested call writes the first item before this one continues.
                    comboBox.SelectedIndex = 0;
                }
                // The old value is kept before the write, so the warning check in PreView can see
                // both values.
                this.m_Backup = this.m_SetData.ToString(num);
                this.m_SetData.SetString(num, (comboBox.SelectedItem as ComboBoxItem).DataContext as string);
                PreView(comboBox);
            }
        }

        private void OnFeatureOptionsChecked_Unchecked(object sender, RoutedEventArgs e)
        {
            var checkBox = sender as CheckBox;
            if (checkBox.Tag != null)   // must be present
            {
                var num = (CheckNum)checkBox.Tag;
                this.m_Backup = this.m_SetData.ToString(num);
                // IsChecked of true or null stores the DataContext index; false stores the boolean
                // false.
                if (checkBox.IsChecked != false)
                {
                    this.m_SetData.SetString(num, checkBox.DataContext as string);
                }
                else
                {
                    this.m_SetData.SetBool(num, false);
                }
                PreView(checkBox);
            }
        }

        /// <summary>
        /// Subscribed to Checked only, so the button in the same group that gets unchecked does not
        /// write anything.
        /// </summary>
        private void OnRadioButtonChecked(object sender, RoutedEventArgs e)
        {
            var radioButton = sender as RadioButton;
            if (radioButton.Tag != null)   // must be present
            {
                var num = (RadioNum)radioButton.Tag;

                this.m_Backup = this.m_SetData.ToString(num);
                this.m_SetData.SetString(num, radioButton.DataContext as string);
                PreView(radioButton);   // UIPreview
            }
        }

        private void TextChanged_Text(object sender, TextChangedEventArgs e)
        {
            TextChanged(sender as FrameworkElement, (sender as TextBox).Text);
        }

        private void TextChanged_Slider(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The slider value is rounded before storing; Math.Round rounds halves to even, so
            // 12.5 stores "12" and 12.6 stores "13".
            TextChanged(sender as FrameworkElement, Cast.ToString(Math.Round((sender as Slider).Value)));
        }

        private void TextChanged_NumericCountBox(object sender, RoutedEventArgs e)
        {
            TextChanged(sender as FrameworkElement, Cast.ToString((sender as NumericCountBox).Value));
        }

        private void TextChanged_NumericCountBoxInch(object sender, RoutedEventArgs e)
        {
            // Reverses the division by 25.4 done in SetTextBox, so the stored value stays in the
            // driver's unit.
            TextChanged(sender as FrameworkElement, Cast.ToString((sender as NumericCountBox).Value * 25.4));
        }

        /// <summary>
        /// m_Backup is not updated here, so PreView gets the value saved by the last combo, check
        /// or radio change.
        /// </summary>
        private void TextChanged(FrameworkElement ui, String value)
        {
            if (ui.Tag != null)    // must be present
            {
                var num = (TextNum)ui.Tag;
                this.m_SetData.SetString(num, value);
                // The preview runs from the control's parent, so the named elements are looked up
                // from there.
                PreView(ui.Parent as FrameworkElement);
            }
        }

        /// <summary>
        /// The warning check runs first, then named elements are looked up from ui. With
        /// checkSetting true, an edit switches DriverSettingCombobox1 to its second entry and
        /// enables the Apply button; Init passes false so loading does neither.
        /// </summary>
        private void PreView(FrameworkElement ui, bool checkSetting = true)
        {
            var warningType = new WarningSub(this, this.m_Window, this.m_Backup);
            warningType.CheckWarning(ui);
            var ImageCanvas = ui.FindName("ImageCanvas");
            var WaterCanvas = ui.FindName("WaterCanvas");
            var DriverSettingCombobox1 = ui.FindName("DriverSettingCombobox1");
            var ApplyButton = ui.FindName("ApplyButton");

            // Preview and watermark canvases are redrawn from the working data whenever they can
            // be found from ui.
            if (ImageCanvas != null)
                (ImageCanvas as PreviewImage).Write(this.m_SetData, this.SetTable);
            if (WaterCanvas != null)
            {
                (WaterCanvas as WatermarkImage).Write(this.m_SetData, this.SetTable);
            }
            if ((DriverSettingCombobox1 != null) && (checkSetting))
                (DriverSettingCombobox1 as ComboBox).SelectedIndex = 1;   //Umstellen auf Custome settings
            if ((ApplyButton != null) && (checkSetting)) (ApplyButton as Button).IsEnabled = true;
        }

        public void GetInputParam()
        {
            // Replaces the working object with one read from the print ticket; m_SetDataOri is
            // unaffected.
            this.m_SetData = PrintTicketConvert.PTConvert.LoadFromPT(PrintHelper);
        }

        /// <summary> Lade die PT Daten mit Vorein der Treibereinstellungen
        /// </summary>
        /// <param name="index">Treibereinstellungssnummer</param>
        public void SetDriverSetting(int index,SettingList settingList)
        {
            // Loads one entry of the list into the working data; the controls are not refreshed
            // here.
            this.m_SetData.LoadSettingListData(settingList[index]);
        }

        /// <summary> Füge PT Daten aus user.Data in PT ein
        /// </summary>
        /// <param name="index">Treibereinstellungssnummer</param>
        public void setPT(UserPB userPB,int index)
        {
            // Writes the original object, not the working m_SetData, and records the index as the
            // last used setting.
            SettingData setData = this.m_SetDataOri;
            PrintTicketConvert.PTConvert.SaveToPT(PrintHelper, setData);
            userPB.LastSetting = index;
        }

        /// <summary> Werte Rückschreiben von Einigen Labeln und Alleinigen Fenster
        /// </summary>
        /// <param name="TabIndex">Registerkartennummer</param>
        public void SetStanderdSetting(int TabIndex = 0)
        {
            // Which keys are copied depends on the window and, in the preference window, on
            // TabIndex: 0 for layout, 1 for finishing, -1 for paper size only. Other TabIndex
            // values there copy nothing, but Init still runs.
            SettingData Standerd = this.SetTable.StanderdSetting;
            if (this.m_Window.windowNum == WindowNum.PrintPreferenceWindow && TabIndex == 0)
            {
                #region Layout

                Standerd.Copy(this.m_SetData, ComboNum.PageMediaSize);
                Standerd.Copy(this.m_SetData, CheckNum.JobFitToPage);
                Standerd.Copy(this.m_SetData, ComboNum.JobFitToSize);
                Standerd.Copy(this.m_SetData, ComboNum.PageInputBin);
                Standerd.Copy(this.m_SetData, ComboNum.PageMediaType);
                Standerd.Copy(this.m_SetData, ComboNum.PageMediaWeight);
                Standerd.Copy(this.m_SetData, ComboNum.JobLayoutType);
                Standerd.Copy(this.m_SetData, ComboNum.JobNUpAllDocumentsContiguously);
                Standerd.Copy(this.m_SetData, ComboNum.JobNUpBorderline);
                Standerd.Copy(this.m_SetData, ComboNum.JobNUpPresentationDirectionForPortrait);
                Standerd.Copy(this.m_SetData, ComboNum.JobNUpPresentationDirectionForLandscape);
                Standerd.Copy(this.m_SetData, ComboNum.JobBindAllDocuments);
                Standerd.Copy(this.m_SetData, TextNum.JobBindAllDocumentsGutter);
                Standerd.Copy(this.m_SetData, ComboNum.JobBookletSignature);
                Standerd.Copy(this.m_SetData, CheckNum.JobBookletTwoPagesBooklet);
                Standerd.Copy(this.m_SetData, CheckNum.JobBookletRightToLeft);
                Standerd.Copy(this.m_SetData, CheckNum.JobBindAllDocuments);
                Standerd.Copy(this.m_SetData, ComboNum.PagePoster);
                Standerd.Copy(this.m_SetData, RadioNum.PagePosterSheetOrientation);
                Standerd.Copy(this.m_SetData, ComboNum.PagePosterXDirectionPages);
                Standerd.Copy(this.m_SetData, ComboNum.PagePosterYDirectionPages);
                Standerd.Copy(this.m_SetData, CheckNum.PagePosterCropMarks);
                Standerd.Copy(this.m_SetData, CheckNum.PagePosterOverlap);
                Standerd.Copy(this.m_SetData, TextNum.PagePosterOverlappedMargin);
                Standerd.Copy(this.m_SetData, ComboNum.JobDuplexAllDocumentsContiguously);
                Standerd.Copy(this.m_SetData, RadioNum.PageOrientation);
                Standerd.Copy(this.m_SetData, CheckNum.PagePortraitDirection);
                Standerd.Copy(this.m_SetData, CheckNum.PageLandscapeDirection);
                Standerd.Copy(this.m_SetData, RadioNum.PageOutputColor);
                Standerd.Copy(this.m_SetData, ComboNum.JobTonerSave);
                #endregion
            } else if (this.m_Window.windowNum == WindowNum.PrintPreferenceWindow && TabIndex == 1)
            {
                #region Finish
                Standerd.Copy(this.m_SetData, RadioNum.PageQuality);
                Standerd.Copy(this.m_SetData, TextNum.PageScaling);
                Standerd.Copy(this.m_SetData, TextNum.JobCopiesAllDocuments);
                Standerd.Copy(this.m_SetData, CheckNum.DocumentCollate);
                #endregion
            } else if (this.m_Window.windowNum == WindowNum.PrintPreferenceWindow && TabIndex == -1)
            {
                #region change Papersize
                Standerd.Copy(this.m_SetData, ComboNum.PageMediaSize);
                #endregion
            } else if (this.m_Window.windowNum == WindowNum.TrayOptionWindow)
            {
                #region Tray
                Standerd.Copy(this.m_SetData, CheckNum.JobPrint1stPageAsCoverPage);
                Standerd.Copy(this.m_SetData, ComboNum.JobCoverPageSource);
                Standerd.Copy(this.m_SetData, ComboNum.JobCoverPageMediaType);
                Standerd.Copy(this.m_SetData, ComboNum.JobCoverPageMediaWeight);

                Standerd.Copy(this.m_SetData, CheckNum.JobAutoTraySwitch);
                Standerd.Copy(this.m_SetData, CheckNum.JobMediaCheckMPT);
                Standerd.Copy(this.m_SetData, CheckNum.JobMediaCheck);
                Standerd.Copy(this.m_SetData, CheckNum.JobLongEdgeFeedFromMPT);
                #endregion
            } else if (this.m_Window.windowNum == WindowNum.FontSettingWindow)
            {
                #region Font Setting
                Standerd.Copy(this.m_SetData, RadioNum.JobTrueTypeFormat);
                #endregion
            }  else if (this.m_Window.windowNum == WindowNum.WatermarksWindow)
            {
                #region Watermark
                Standerd.Copy(this.m_SetData, TextNum.PageWatermarkTextText);
                Standerd.Copy(this.m_SetData, CheckNum.PageWatermarkFirstPageOnly);
                // The cast holds because this branch is taken only for WatermarksWindow.
                ListBox List = (this.m_Window as WatermarksWindow).PageWatermarkTextTextBox;
                String value = this.m_SetData.ToString(TextNum.PageWatermarkTextText);
                List.SelectedIndex = 0;
                int count = List.Items.Count;
                // The text is read before the selection changes, because selecting an entry
                // overwrites it. The entry whose text matches is selected; with no match the
                // first entry stays selected.
                for (int i = 1; i < count; i++)
                {
                    // Every list entry is cast to ListBoxItem and compared by its content text.
                    if (value == (List.Items[i] as ListBoxItem).Content.ToString())
                    {
                        List.SelectedIndex = i;
                        break;
                    }
                }
                #endregion
            }
            // Reselects every control from the updated values while keeping the existing combo box
            // items; the preview is redrawn without marking the setting as custom.
            Init(true);
        }
    }
}
