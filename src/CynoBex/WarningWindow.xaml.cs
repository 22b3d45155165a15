/*
 * Builds the confirmation dialog that WarningSub.CheckWarning shows: a message naming the changed
 * feature, and a grid with one row per WarningParams giving the feature label, its current value
 * and its proposed value as display text. Only the button named OkButton sets DialogResult to
 * true, which is what WarningSub checks before it applies the proposals.
 */
using Microsoft.Samples.Printers.Extensions;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace CynoBex
{
    /// <summary>
    /// WarningWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class WarningWindow : MyWindow
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="warningCollection">リスト</param>
        /// <param name="uiFeature">変更された属性</param>
        /// <param name="printHelper">PrintHelper</param>
        public WarningWindow(IEnumerable<WarningParams> warningCollection, string uiFeature, PrintHelperClass printHelper)
        {
            InitializeComponent();

            // メッセージ
            string featureName = Properties.Resources.ResourceManager.GetString("ConStr_" + uiFeature);
            // The label comes from the resource key "ConStr_" + feature; if the key is missing,
            // GetString returns null and Replace then deletes the "%s" placeholder.
            WarningText.Text = WarningText.Text.Replace("%s", featureName);

            // リスト
            ObservableCollection<WarningMessege> warningMessegeCollection = new ObservableCollection<WarningMessege>();
            foreach (WarningParams warningParams in warningCollection)
            {
                // Row labels use the same "ConStr_" resource key scheme as the message.
                string item = Properties.Resources.ResourceManager.GetString("ConStr_" + warningParams.Name);
                string currentSetting = warningParams.CurrentSetting;
                string newSetting = warningParams.NewSetting;

                // Both values are stored setting strings and go through the same conversion, so
                // they appear in the same form.
                string currentDisplayName = GetDisplay(warningParams.Name, currentSetting, printHelper);
                string newDisplayName = GetDisplay(warningParams.Name, newSetting, printHelper);

                warningMessegeCollection.Add(new WarningMessege(item, currentDisplayName, newDisplayName));
            }
            dataGrid.ItemsSource = warningMessegeCollection;
        }

        /// <summary>
        /// 表示文言を取り出す
        /// </summary>
        /// <param name="feature">属性名</param>
        /// <param name="value">値</param>
        /// <param name="printHelper">printHelper</param>
        /// <returns>表示文言</returns>
        private static string GetDisplay(string feature, string value, PrintHelperClass printHelper)
        {
            // 用紙厚さ・用紙種類などは表示名そのまま
            if (   feature == MyCast.ToStr(ComboNum.PageMediaWeight)
                || feature == MyCast.ToStr(ComboNum.JobCoverPageMediaWeight)
                || feature == MyCast.ToStr(ComboNum.PageMediaType)
                || feature == MyCast.ToStr(ComboNum.JobCoverPageMediaType)
                || feature == MyCast.ToStr(ComboNum.JobTonerSave)
                || feature == MyCast.ToStr(ComboNum.JobLayoutType)
                || feature == MyCast.ToStr(RadioNum.PageQuality))
            {
                return MyCast.ValueToDisplayName(feature, value, printHelper);
            }

            // 基本用紙サイズ・出力用紙サイズ
            string name = MyCast.ValueToName(feature, value, printHelper);
            string str = LoadString.LoadStr(feature, name);
            if (feature == MyCast.ToStr(ComboNum.PageMediaSize) || feature == MyCast.ToStr(ComboNum.JobFitToSize))
            {
                // For both size features, an empty lookup falls back to PageMediaSize's display
                // names, so JobFitToSize shares the page-size display table.
                if (string.IsNullOrEmpty(str))
                {
                    str = MyCast.ValueToDisplayName(MyCast.ToStr(ComboNum.PageMediaSize), value, printHelper);
                }
            }

            return str;
        }

        /// <summary>
        /// ボタン押下時処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Button button = (Button)sender;
            switch (button.Name)
            {
                 case "OkButton":
                    // Setting DialogResult before closing is what lets the caller see acceptance;
                    // any other button name does nothing.
                    DialogResult = true;
                    CloseWindow();
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// 警告ウインドウの表示行
    /// </summary>
    public class WarningMessege
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="inputItem">項目</param>
        /// <param name="inputCurrentSetting">現在の設定</param>
        /// <param name="inputNewSetting">新しい設定</param>
        public WarningMessege(string inputItem, string inputCurrentSetting, string inputNewSetting)
        {
            // Plain row object bound to the grid; its three strings are already display text.
            Item = inputItem;
            CurrentSetting = inputCurrentSetting;
            NewSetting = inputNewSetting;
        }

        /// <summary>
        /// 項目
        /// </summary>
        public string Item { get; set; }

        /// <summary>
        /// 現在の設定
        /// </summary>
        public string CurrentSetting { get; set; }

        /// <summary>
        /// 新しい設定
        /// </summary>
        public string NewSetting { get; set; }
    }
}
