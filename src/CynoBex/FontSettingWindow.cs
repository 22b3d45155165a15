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

    /// <summary>
    /// Dialog for how TrueType fonts are sent to the printer. It edits a copy of the settings and
    /// writes the changes back only on OK.
    /// </summary>
    public class FontSettingWindow : MyWindow, IComponentConnector, IStyleConnector
    {
        private ParamHelper paramHelper;
        internal System.Windows.Controls.StackPanel JobTrueTypeFormatPanel;
        internal System.Windows.Controls.RadioButton JobTrueTypeFormatPanelOUTLINE;
        internal System.Windows.Controls.RadioButton JobTrueTypeFormatPanelBITMAP;
        internal System.Windows.Controls.RadioButton JobTrueTypeFormatPanelGRAPHICS;
        internal System.Windows.Controls.StackPanel TrueTypeDontBitmap;
        internal System.Windows.Controls.Image Image_Outline;
        internal System.Windows.Controls.Image Image_Bitmap;
        internal System.Windows.Controls.Button OkButton;
        internal System.Windows.Controls.Button CancelButton;
        internal HelpButton HelpFonts;
        internal System.Windows.Controls.Button DefaultButton;
        private bool _contentLoaded;

        public FontSettingWindow(SettingTable settingTable, SettingData settingData)
        {
            // CopyData runs before the XAML loads and Init runs after it, so the controls exist
            // when Init fills them from the copied data.
            this.paramHelper = new ParamHelper(settingTable, settingData, this);
            this.paramHelper.CopyData();
            this.InitializeComponent();
            base.windowNum = WindowNum.FontSettingWindow;
            this.paramHelper.Init(false);
            base.HelpName = settingTable.HelpName;
            this.JobTrueTypeFormatPanelOUTLINE.Focus();
        }

        /// <summary>
        /// Reached through a style setter for every styled button, so it dispatches on the button's
        /// Name. Default resets the values and keeps the dialog open; OK commits and closes; any
        /// other name does nothing.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Button button = (Button)sender;
            string name = button.Name;
            if (!(name == "DefaultButton"))
            {
                if (name != "OkButton")
                {
                    return;
                }
            }
            else
            {
                // Only the working copy is reset; the change is kept only if OK is pressed
                // afterward.
                this.paramHelper.SetStanderdSetting(0);
                return;
            }
            // Copies the edited values back before closing, so Cancel discards every change.
            this.paramHelper.CopyChangeData();
            base.DialogResult = true;
            base.CloseWindow();
        }

        /// <summary>
        /// Shows the preview picture for the checked choice; the third option has no picture, so
        /// both pictures are hidden.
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

        [DebuggerNonUserCode, GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent()
        {
            if (!this._contentLoaded)
            {
                this._contentLoaded = true;
                Uri resourceLocator = new Uri("/TorvaLia;component/fontsettingwindow.xaml", UriKind.Relative);
                Application.LoadComponent(this, resourceLocator);
            }
        }

        [DebuggerNonUserCode, EditorBrowsable(EditorBrowsableState.Never), GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        void IComponentConnector.Connect(int connectionId, object target)
        {
            switch (connectionId)
            {
                case 3:
                    this.JobTrueTypeFormatPanel = (System.Windows.Controls.StackPanel)target;
                    return;

                case 4:
                    this.JobTrueTypeFormatPanelOUTLINE = (System.Windows.Controls.RadioButton)target;
                    return;

                case 5:
                    this.JobTrueTypeFormatPanelBITMAP = (System.Windows.Controls.RadioButton)target;
                    return;

                case 6:
                    this.JobTrueTypeFormatPanelGRAPHICS = (System.Windows.Controls.RadioButton)target;
                    return;

                case 7:
                    this.TrueTypeDontBitmap = (System.Windows.Controls.StackPanel)target;
                    return;

                case 8:
                    this.Image_Outline = (System.Windows.Controls.Image)target;
                    return;

                case 9:
                    this.Image_Bitmap = (System.Windows.Controls.Image)target;
                    return;

                case 10:
                    this.OkButton = (System.Windows.Controls.Button)target;
                    return;

                case 11:
                    this.CancelButton = (System.Windows.Controls.Button)target;
                    this.CancelButton.Click += new RoutedEventHandler(this.CancelButton_Click);
                    return;

                case 12:
                    this.HelpFonts = (HelpButton)target;
                    return;

                case 13:
                    this.DefaultButton = (System.Windows.Controls.Button)target;
                    return;
            }
            this._contentLoaded = true;
        }

        [DebuggerNonUserCode, GeneratedCode("PresentationBuildTasks", "4.0.0.0"), EditorBrowsable(EditorBrowsableState.Never)]
        void IStyleConnector.Connect(int connectionId, object target)
        {
            switch (connectionId)
            {
                case 1:
                {
                    EventSetter e1 = new EventSetter();
                    e1.Event = ButtonBase.ClickEvent;
                    e1.Handler = new RoutedEventHandler(this.Button_Click);
                    ((Style)target).Setters.Add(e1);
                    e1 = new EventSetter();
                    e1.Event = UIElement.MouseRightButtonUpEvent;
                    e1.Handler = new MouseButtonEventHandler(this.Object_ButtonUp);
                    ((Style)target).Setters.Add(e1);
                    e1 = new EventSetter();
                    e1.Event = UIElement.KeyDownEvent;
                    e1.Handler = new KeyEventHandler(this.Object_KeyDown);
                    ((Style)target).Setters.Add(e1);
                    break;
                }
                case 2:
                {
                    EventSetter e2 = new EventSetter();
                    e2.Event = ToggleButton.CheckedEvent;
                    e2.Handler = new RoutedEventHandler(this.JobTrueTypeFormat_Checked);
                    ((Style)target).Setters.Add(e2);
                    e2 = new EventSetter();
                    e2.Event = UIElement.MouseRightButtonUpEvent;
                    e2.Handler = new MouseButtonEventHandler(this.Object_ButtonUp);
                    ((Style)target).Setters.Add(e2);
                    e2 = new EventSetter();
                    e2.Event = UIElement.KeyDownEvent;
                    e2.Handler = new KeyEventHandler(this.Object_KeyDown);
                    ((Style)target).Setters.Add(e2);
                    break;
                }
            }
        }
    }
}
