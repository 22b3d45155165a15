/*
 * Code-behind for a layout options dialog. The constructor hands the settings to a ParamHelper,
 * builds the XAML controls, draws a preview on ImageCanvas from the settings and focuses the
 * signature combo box. OK copies the changed data back and closes with DialogResult true. The
 * other handlers enable the gutter controls with the bind check box, double or halve the signature
 * choices with the two-page booklet check box, show inches in non-metric regions, and open help
 * for the bind check box.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CynoBex
{
    /// <summary>
    /// LayoutOptionWindow2.xaml の相互作用ロジック
    /// 初期値の設定・登録ボタンに対応
    /// </summary>
    //パラメーターの扱いは他のウィンドウへ隔離するので、メインは汎用に。
    public partial class LayoutOptionWindow2 : MyWindow
    {
        ParamHelper paramHelper;
        public LayoutOptionWindow2(SettingTable settingTable, SettingData settingData, string driverName)
        {
            // windowNum is set before InitializeComponent, so handlers raised while the XAML
            // loads, such as JobBindCheckBox_Ch, already see it.
            windowNum = WindowNum.LayoutOptionWindow2;
            paramHelper = new ParamHelper(settingTable, settingData, this);
            // CopyData runs before the controls exist, while Init(false) is called only after
            // InitializeComponent has created the named controls.
            paramHelper.CopyData();
            InitializeComponent();
            paramHelper.Init(false);
            ImageCanvas.SetColor(driverName);
            ImageCanvas.Write(settingData, settingTable);
            HelpName = settingTable.HelpName;
            JobBookletSignatureBox.Focus();
        }
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Button button = (Button)sender;
            //触发事件的button的名称
            string name = button.Name;
            // Only OkButton has an effect here; any other button routed to this handler does
            // nothing.
            if (name == "OkButton")
            {
                paramHelper.CopyChangeData();
                DialogResult = true;
                CloseWindow();
            }
        }

        //Chackedメソッド 汎用メソッドのみ使用
        //1つ目 Bindを変更可能に
        //条件 初期表示はForceで固定
        private void JobBindCheckBox_Ch(object sender, RoutedEventArgs e)
        {
            //ウィンドウ初期化時エラーが出る(バリアブルMarginGuttter)、カスタマーサポートより
            //エラー処理等の知識がないので,引数を設け対応
            //MarginGutterがない画面の場合
            if (windowNum == WindowNum.LayoutOptionWindow2)
            {
                CheckBox bindAllDocuments = sender as CheckBox;
                // IsChecked is a nullable bool, so an indeterminate state falls through to the
                // lines below and disables both controls.
                if (bindAllDocuments.IsChecked == true)
                {
                    JobBindAllDocumentsGutterUI.IsEnabled = true;
                    BindMarginUnitLabel1.IsEnabled = true;
                    return;
                }
                JobBindAllDocumentsGutterUI.IsEnabled = false;
                BindMarginUnitLabel1.IsEnabled = false;
            }
        }

        //Uncheckedメソッド 汎用メソッドのみ使用
        //1つ目　小冊子２つ折り解除
        //条件　用紙枚数を半分に
        private void JobBookletTwoPagesBookletChk_UnCh(object sender, RoutedEventArgs e)
        {
            // Items 1 to 4 change and item 0 is left as is; each value is parsed with ToU, so 16
            // becomes 8, an odd 5 becomes 2 by integer division, and non-numeric text becomes 0.
            for (int i = 1; i < 5; i++)
            {
                (JobBookletSignatureBox.Items[i] as ComboBoxItem).Content = Cast.ToU(((JobBookletSignatureBox.Items[i] as ComboBoxItem).Content).ToString()) / 2;
            }
        }

        //Chackedメソッド 汎用メソッドのみ使用
        //1つ目　小冊子２つ折りにする
        //条件　用紙枚数を倍に
        //順番を間違うと正常動作しない
        private void JobBookletTwoPagesBookletChk_Ch(object sender, RoutedEventArgs e)
        {
            for (int i = 1; i < 5; i++)
            {
                (JobBookletSignatureBox.Items[i] as ComboBoxItem).Content = Cast.ToU(((JobBookletSignatureBox.Items[i] as ComboBoxItem).Content).ToString()) * 2;
            }
        }

        //Loadedメソッド 汎用メソッドのみ使用
        //リージョン:単位 PLUSで追加
        //条件：リージョンをチェック
        private void BindMarginUnitLabel1_Loaded(object sender, RoutedEventArgs e)
        {
            Label lb = sender as Label;
            // In a non-metric region such as the United States the label shows the inch resource;
            // otherwise it keeps its XAML content.
            if (!System.Globalization.RegionInfo.CurrentRegion.IsMetric)
            {
                lb.Content = Properties.Resources.Length_inch;
            }

        }

        /// <summary>
        /// Objectにマウスの右クリックを登録
        /// </summary>
        private void Object_ButtonUp2(object sender, MouseButtonEventArgs e)
        {
            // The help target is always JobBindAllDocumentsChk, whatever element raised the event.
            FrameworkElement fe = JobBindAllDocumentsChk;
            LoadHelp.ViewHelpObject(fe, HelpName);
        }

        /// <summary>
        /// ObjectにF1キーを登録
        /// </summary>
        private void Object_KeyDown2(object sender, KeyEventArgs e)
        {
            if (e != null)
            {
                // Only F1 opens help; other keys and a null argument are ignored.
                if (e.Key == Key.F1)
                {
                    FrameworkElement fe = JobBindAllDocumentsChk;
                    LoadHelp.ViewHelpObject(fe, HelpName);
                }
            }
        }
    }
}
