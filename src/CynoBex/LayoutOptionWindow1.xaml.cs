/*
 * Drives a layout options dialog. The constructor copies the settings into a ParamHelper working
 * copy, builds the XAML controls and draws a preview; OK writes the changed copy back and closes
 * with a true dialog result. Selection-change and Loaded handlers keep dependent controls in step:
 * the N-up combo enables or shows the border-line and presentation-direction controls, and each
 * direction combo gets line drawings for its items. The binding-edge combo's labels are rotated
 * from the orientation, N-up and duplex values in paramHelper.m_SetData, and the border-line items
 * get dashed strokes.
 */
using Microsoft.Samples.Printers.Extensions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using CynoBex.Properties;
using System.Globalization;

namespace CynoBex
{
    //---------------------------------------------------------
    // 設定画面.
    //---------------------------------------------------------
    public partial class LayoutOptionWindow1 : MyWindow
    {

        //---------------------------------------------------------
        private ParamHelper paramHelper;
        //---------------------------------------------------------
        // Definition of NUp Borderline Line.
        //---------------------------------------------------------
        private const string ISolid = "Solid";
        /// <summary>
        /// These names are matched against ComboBoxItem.Name in JobNUpBorderlineBox_Loaded; an item
        /// whose name is not one of the five keeps its XAML content.
        /// </summary>
        private const string IDashed = "Dashed";
        private const string IDotted = "Dotted";
        private const string IDotDashed = "DotDashed";
        private const string IDashDotDot = "DashDotDot";
        //---------------------------------------------------------
        // INIT_FUNC
        public LayoutOptionWindow1(
              SettingTable settingTable
            , SettingData  settingData
            , string       driverName
        ) {

            base.windowNum = WindowNum.LayoutOptionWindow1;
            paramHelper = new ParamHelper(settingTable,settingData,this);
            // CopyData runs before InitializeComponent so that handlers that may fire while the
            // XAML loads, such as SelectionChanged on a preset index, already find data in
            // paramHelper.
            paramHelper.CopyData();

            InitializeComponent();

            // Init needs the named controls, so it can only run after InitializeComponent has
            // created them.
            paramHelper.Init(false);

            // NUp
            this.ImageCanvas.SetColor(driverName);
            // The preview is drawn after SetColor, so it uses the colors chosen for this driver
            // name.
            this.ImageCanvas.Write(settingData, settingTable);

            base.HelpName = settingTable.HelpName;

            // The N-up combo gets the initial keyboard focus.
            JobNUpAllDocumentsContiguouslyBox.Focus();
        }
        //---------------------------------------------------------
        // boutton イベント
        //---------------------------------------------------------
        void Button_Click(object sender, RoutedEventArgs e)
        {
            Button btn = (Button)sender;

            // Only OkButton is handled; any other button name does nothing and leaves the dialog
            // open.
            switch (btn.Name)
            {

            case "OkButton":
                // Changed values are copied back before DialogResult is set and the window closes;
                // no other path in this class calls CopyChangeData.
                paramHelper.CopyChangeData();

                this.DialogResult = true;
                this.CloseWindow();
                break;

            }
        }
        //---------------------------------------------------------
        // Bind　boxの処理
        // Gutterの有効無効化
        //---------------------------------------------------------
        void JobBindAllDocumentsBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;

            // Index 0 disables the gutter field and its unit label; any other index enables both.
            if (cb.SelectedIndex == 0) {
                this.JobBindAllDocumentsGutterUI.IsEnabled = false;
                this.BindMarginUnitLabel1.IsEnabled = false;
            }
            else {
                this.JobBindAllDocumentsGutterUI.IsEnabled = true;
                this.BindMarginUnitLabel1.IsEnabled = true;
            }
        }
        //---------------------------------------------------------
        // NUp設定変更
        //---------------------------------------------------------
        void JobNUpAllDocumentsContiguouslyBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;

            // N-up index 0 disables the border-line controls and collapses the page layout and
            // both direction rows; any other index shows them again.
            if (cb.SelectedIndex == 0)
            {
                //--------------------
                // None
                //--------------------
                this.JobNUpBorderlineLabel.IsEnabled = false;
                this.JobNUpBorderlineBox.IsEnabled = false;
                this.PageLayout           .Visibility = Visibility.Collapsed;
                this.JobNUpPresentationDirectionForPortraitLabel   .Visibility = Visibility.Collapsed;
                this.JobNUpPresentationDirectionForPortraitBox     .Visibility = Visibility.Collapsed;
                this.JobNUpPresentationDirectionForLandscapeLabel  .Visibility = Visibility.Collapsed;
                this.JobNUpPresentationDirectionForLandscapeBox    .Visibility = Visibility.Collapsed;
            }
            else
            {
                this.JobNUpBorderlineLabel.IsEnabled = true;
                this.JobNUpBorderlineBox.IsEnabled = true;
                this.PageLayout.Visibility = Visibility.Visible;
                this.JobNUpPresentationDirectionForPortraitLabel   .Visibility = Visibility.Visible;
                this.JobNUpPresentationDirectionForPortraitBox     .Visibility = Visibility.Visible;
                this.JobNUpPresentationDirectionForLandscapeLabel  .Visibility = Visibility.Visible;
                this.JobNUpPresentationDirectionForLandscapeBox    .Visibility = Visibility.Visible;

                // The direction drawings depend on the N-up index, so the portrait combo is
                // redrawn on every N-up change.
                NUpPresentationDirectionToImage(this.JobNUpPresentationDirectionForPortraitBox);

                if (cb.SelectedIndex == 1) 
                {
                    // For N-up index 1 the landscape label is disabled; the landscape box is
                    // enabled only while its items are redrawn and disabled again afterwards, so
                    // it shows its selection without taking input.
                    this.JobNUpPresentationDirectionForLandscapeLabel.IsEnabled = false;
                    this.JobNUpPresentationDirectionForLandscapeBox.IsEnabled = true;
                    NUpPresentationDirectionToImage(this.JobNUpPresentationDirectionForLandscapeBox);
                    this.JobNUpPresentationDirectionForLandscapeBox.IsEnabled = false;
                }else{
                    this.JobNUpPresentationDirectionForLandscapeLabel.IsEnabled = true;
                    this.JobNUpPresentationDirectionForLandscapeBox.IsEnabled = true;
                    NUpPresentationDirectionToImage(this.JobNUpPresentationDirectionForLandscapeBox);
                }
            }

            // The binding labels depend on the N-up index through NupRotate, so they are refreshed
            // after every N-up change.
            JobBindAllDocumentsBox_WordConvert();
        }

        void JobNUpPresentationDirection_Loaded(object sender, RoutedEventArgs e)
        {
            // Each direction combo draws its items once when it is loaded, before any N-up change.
            NUpPresentationDirectionToImage(sender);
        }
        //---------------------------------------------------------
        // 画像表示
        //---------------------------------------------------------
        private void NUpPresentationDirectionToImage(object sender)
        {
            ComboBox cb = sender as ComboBox;

            // The brush uses the system control text color, so the drawn lines match the theme's
            // text.
            var brush        = new SolidColorBrush((Color)FindResource(SystemColors.ControlTextColorKey));
            // True for the portrait combo; any other combo is handled as the landscape one.
            bool portraitOrLandscape
                             = ( cb.Name == this.JobNUpPresentationDirectionForPortraitBox.Name );

            // A combo with fewer than four items is left unchanged.
            if (cb.Items.Count >= 4)
            {
                ComboBoxItem[] items = new ComboBoxItem[4];

                // 有効無効設定
                for (int count = 0; count < 4; count++)
                {
                    items[count] = cb.Items[count] as ComboBoxItem;
                    // All four items are made visible, enabled and 20 high first, so items
                    // collapsed by an earlier call come back before the new choice is applied.
                    SettingSub.ComboboxVisible(items[count]);
                    items[count].Height = 20;
                }

                // 画像ロードと
                if (  this.JobNUpAllDocumentsContiguouslyBox.SelectedIndex == 1)
                {
                    if (portraitOrLandscape)
                    {
                        // With N-up index 1, items 0 and 1 are drawn from (5,9) rightwards to
                        // (35,9), and items 2 and 3 from (35,9) leftwards to (5,9).
                        items[0].Content = LoadObject.LoadLine3(new Point(5, 9), new Vector(30, 0), true,  brush, true);
                        items[1].Content = LoadObject.LoadLine3(new Point(5, 9), new Vector(30, 0), true,  brush, true);
                        items[2].Content = LoadObject.LoadLine3(new Point(35,9), new Vector(-30, 0), true, brush, true);
                        items[3].Content = LoadObject.LoadLine3(new Point(35,9), new Vector(-30, 0), true, brush, true);

                        // Selected 0 or 2 keeps items 0 and 2; selected 1 keeps items 1 and 2; any
                        // other value, including -1 for no selection, keeps items 0 and 3.
                        if (cb.SelectedIndex == 0 || cb.SelectedIndex == 2)
                        {
                            // 左
                            SettingSub.ComboboxCollapsed(items[1]);
                            SettingSub.ComboboxCollapsed(items[3]);
                        }
                        else if (cb.SelectedIndex == 1)
                        {
                            // 右
                            SettingSub.ComboboxCollapsed(items[0]);
                            SettingSub.ComboboxCollapsed(items[3]);
                        }
                        else
                        {
                            // 縦
                            SettingSub.ComboboxCollapsed(items[1]);
                            SettingSub.ComboboxCollapsed(items[2]);
                        }
                    }else{
                        for (int count = 0; count < 4; count++)
                        {
                            // Every landscape item gets the same vertical line from (20,1) to
                            // (20,13), and all but the selected one are collapsed; with no
                            // selection (-1) all four collapse.
                            items[count].Content = LoadObject.LoadLine3( new Point(20, 1), new Vector(0, 12), false, brush, true);
                            if (count != cb.SelectedIndex) SettingSub.ComboboxCollapsed(items[count]);
                        }
                    }
                } else if (this.JobNUpAllDocumentsContiguouslyBox.SelectedIndex > 1)
                {
                    // 2,3,4UP
                    items[0].Content = LoadObject.LoadLine3(new Point(5,  1), new Vector(30,12), true,  brush, true);
                    // For N-up index 2 and above, items 0 and 1 slant from the left and items 2
                    // and 3 from the right, differing only in the third argument; at N-up index 0
                    // no content is changed.
                    items[1].Content = LoadObject.LoadLine3(new Point(5,  1), new Vector(30,12), false, brush, true);
                    items[2].Content = LoadObject.LoadLine3(new Point(35, 1), new Vector(-30,12), true,  brush, true);
                    items[3].Content = LoadObject.LoadLine3(new Point(35, 1), new Vector(-30,12), false, brush, true);
                }
            }
        }
        //---------------------------------------------------------
        // Bindコンボのロード
        //---------------------------------------------------------
        private void JobBindAllDocumentsBox_Loaded(object sender, RoutedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            int comboIndex = -1;

            // Items named "Booklet" are removed, and the "None" item is relabelled with a
            // localized string and remembered as the fallback selection.
            for (int count = 0; count < cb.Items.Count; count++)
            {
                if ((cb.Items[count] as ComboBoxItem).Name == "Booklet") {
                    cb.Items.RemoveAt(count);
                }
                else if ((cb.Items[count] as ComboBoxItem).Name == "None") {
                    comboIndex = count;
                    // The lookup tag is the enum member name of ComboNum.JobBindAllDocuments, as
                    // returned by MyCast.ToStr.
                    string cbTag = MyCast.ToStr(ComboNum.JobBindAllDocuments);
                    (cb.Items[count] as ComboBoxItem).Content = LoadString.LoadStr(cbTag,"None");
                }
            }
            // 修正．なぜか不鮮明な位置になるので。
            if (cb.SelectedIndex < 0 && comboIndex >= 0) cb.SelectedIndex = comboIndex;

            // 書く前にNupの状態を書く
            JobBindAllDocumentsBox_WordConvert();
        }
        //---------------------------------------------------------
        // N-up回転の有効化
        //---------------------------------------------------------
        private static bool NupRotate(int NupSetting)
        {
            // N-up indexes 1, 3 and 4 return true; 0, 2 and any other index return false.
            // WordConvert uses this to invert the orientation test.
            switch (NupSetting)
            {
            case 1:
            case 3:
            case 4:
                return true;
            default:
                return false;
            }
        }
        //---------------------------------------------------------
        // Bindingの表示を切り替え
        //---------------------------------------------------------
        private void JobBindAllDocumentsBox_WordConvert()
        {
            // An empty binding combo is skipped entirely.
            if (this.JobBindAllDocumentsBox.Items.Count > 0)
            {
                bool boolNupRotate = NupRotate(JobNUpAllDocumentsContiguouslyBox.SelectedIndex);

                // Only the orientation value "0" counts as true; any other string, including null,
                // gives false.
                bool boolPageLayout = paramHelper.m_SetData.ToString(RadioNum.PageOrientation) == "0";
                bool boolPortrait   = paramHelper.m_SetData.ToBool(CheckNum.PagePortraitDirection);
                bool boolLandscape  = paramHelper.m_SetData.ToBool(CheckNum.PageLandscapeDirection);
                // Duplex 1 and 2 each hide one pair of binding edges.
                int duplex          = paramHelper.m_SetData.ToU(ComboNum.JobDuplexAllDocumentsContiguously);

                int rotation = 0;
                var item = this.JobBindAllDocumentsBox.Items;

                // The first branch runs when exactly one of NupRotate and boolPageLayout is true.
                // Example: N-up 0 with orientation "0" takes it and, with PagePortraitDirection
                // false, gives rotation 0, so labels stay as they are; N-up 1 with orientation "0"
                // takes the else branch and, with PageLandscapeDirection false, gives rotation 3,
                // so item 1's string moves to item 4.
                if ((!boolNupRotate && boolPageLayout ) ||
                        (boolNupRotate && !boolPageLayout))
                {
                    if (!boolPortrait) 
                    {
                        rotation = 0;
                    }else{
                        rotation = 2;
                    }
                }else{
                    if (!boolLandscape) 
                    {
                        rotation = 3;
                    }else{
                        rotation = 1;
                    }
                }

                // This rotates the four edge labels by rotation. Item k+1 gets the string of item
                // ((k - rotation) mod 4) + 1; with rotation = 1, item 2 shows item 1's string. Item 0
                // is assumed to be "None", and at least five items are required.
                string cbTag = MyCast.ToStr(ComboNum.JobBindAllDocuments);
                (item[((rotation  )%4)+1] as ComboBoxItem).Content = LoadString.LoadStr(cbTag,(item[1] as ComboBoxItem).Name);
                (item[((rotation+1)%4)+1] as ComboBoxItem).Content = LoadString.LoadStr(cbTag,(item[2] as ComboBoxItem).Name);
                (item[((rotation+2)%4)+1] as ComboBoxItem).Content = LoadString.LoadStr(cbTag,(item[3] as ComboBoxItem).Name);
                (item[((rotation+3)%4)+1] as ComboBoxItem).Content = LoadString.LoadStr(cbTag,(item[4] as ComboBoxItem).Name);

                // All four edge items are shown again before duplex hides any, so a collapse from
                // an earlier call does not remain.
                for (int i = 1; i < 5; ++i)
                {
                    SettingSub.ComboboxVisible(item[i] as ComboBoxItem);
                }

                // Duplex 1 hides items 2 and 4, duplex 2 hides items 1 and 3, and any other value
                // keeps all four. The positions are fixed, so which edge label is hidden depends
                // on the rotation applied above.
                if (duplex == 1) 
                {
                    SettingSub.ComboboxCollapsed(item[2] as ComboBoxItem);
                    SettingSub.ComboboxCollapsed(item[4] as ComboBoxItem);
                }
                else if (duplex == 2)
                {
                    SettingSub.ComboboxCollapsed(item[1] as ComboBoxItem);
                    SettingSub.ComboboxCollapsed(item[3] as ComboBoxItem);
                }
            }
        }
        //---------------------------------------------------------
        // NUp Border Lineのコンボ作成
        //---------------------------------------------------------
        void JobNUpBorderlineBox_Loaded(object sender, RoutedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;

            // The system control text color is used so the sample lines match the theme.
            SolidColorBrush brush = new SolidColorBrush((Color)this.FindResource(SystemColors.ControlTextColorKey));
            //--------------------------
            // 実線、点線の表示
            //--------------------------
            foreach (ComboBoxItem itm in cb.Items)
            {
                // Only the five named line-style items are redrawn; other items keep their XAML
                // content.
                if (itm.Name == ISolid ||
                itm.Name == IDashed ||
                itm.Name == IDotted ||
                itm.Name == IDotDashed ||
                itm.Name == IDashDotDot   )
                {
                    Line line = LoadObject.LoadLine(
                          new Point(0, 8)
                        , new Vector(56, 0)
                        , brush
                        , 1);
                    itm.Content = line;
                    itm.Height = 20;

                    DoubleCollection dashArray = new DoubleCollection();
                    // The dash array is attached before it is filled; Solid leaves it empty, which
                    // WPF draws as an unbroken stroke.
                    line.StrokeDashArray = dashArray;
                    if (itm.Name == IDashed)
                    {
                        // Dash values are multiples of the stroke thickness in WPF: here 18 drawn,
                        // 6 gap, repeating.
                        dashArray.Add(18);
                        dashArray.Add(6);
                    }
                    else if (itm.Name == IDotted)
                    {
                        dashArray.Add(3);
                        dashArray.Add(3);
                    }
                    else if (itm.Name == IDotDashed)
                    {
                        // Dash-dot pattern: 9 drawn, 6 gap, 3 drawn, 6 gap, then repeat.
                        dashArray.Add(9);
                        dashArray.Add(6);
                        dashArray.Add(3);
                        dashArray.Add(6);
                    }
                    else if (itm.Name == IDashDotDot)
                    {
                        // Dash-dot-dot pattern: 9 drawn followed by two 3-long dots, each followed
                        // by a 3-long gap.
                        dashArray.Add(9);
                        dashArray.Add(3);
                        dashArray.Add(3);
                        dashArray.Add(3);
                        dashArray.Add(3);
                        dashArray.Add(3);
                    }
                }
            }
        }
        //---------------------------------------------------------
        // Imperial選択時に、Bind Gutter単位にInch表記を追加
        //---------------------------------------------------------
        private void BindMarginUnitLabel1_Loaded(object sender, RoutedEventArgs e)
        {
            // Outside metric regions the unit label is replaced with the inch resource; in metric
            // regions it keeps its XAML content.
            if (!RegionInfo.CurrentRegion.IsMetric)
            {
                Label tmp = (Label)sender;
                tmp.Content = Properties.Resources.Length_inch;
            }
        }
    }
}
