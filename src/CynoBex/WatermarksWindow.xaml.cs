/*
 * Lets the user pick, add, edit and delete watermarks in a list box. List row 0 stands for "no
 * watermark", and row n + 1 shows entry n of a WatermarkCollection read through the driver's
 * property bag. Selecting a row loads that entry into the shared paramHelper.m_SetData; for row 0
 * it loads standard settings with empty text. The settings dialog edits m_SetData in place, and
 * WaterCanvas draws from it. The collection's Save is called only on OK, which also stores the
 * selected row as the user's last watermark and copies the changed data out.
 */
using System.Windows;
using System.Windows.Controls;

namespace CynoBex
{
    /// <summary>
    /// WatermarksWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class WatermarksWindow : MyWindow
    {
        /// <summary>
        /// サンプリングのために使うデータ
        /// </summary>
        SettingTable m_SetTable;
        /// <summary>
        /// Owns m_SetData, the working copy that every handler here reads and writes; the settings
        /// dialog and the canvas are given this same object.
        /// </summary>
        ParamHelper paramHelper;
        /// <summary>
        /// 前回使用した透かしの番号
        /// </summary>
        int m_LastIndex;
        /// <summary>
        /// ユーザープロパティープロバイダー
        /// </summary>
        private UserPB m_PB;
        /// <summary>
        /// ドライバーのプロパティーバッグ
        /// </summary>
        Microsoft.Samples.Printing.PrinterExtension.Types.IPrinterPropertyBag m_UserPropertyBag;
        /// <summary>
        /// 透かしのデータ
        /// </summary>
        WatermarkCollection m_Watermark;

        /// <summary>
        /// 行数の最大値
        /// </summary>
        private const int WatermarkMaxCount = 100;

        /// <summary>
        /// 指定透かし枠のコンストラクタ
        /// </summary>
        /// <param name="settingTable">画面切り替え用の設定</param>
        /// <param name="settingData">書き出す先の設定</param>
        /// <param name="userPB">ユーザープロパティプロバイダー</param>
        /// <param name="userPropertyBag">ドライバーのプロパティーバッグ</param>
        public WatermarksWindow(SettingTable settingTable, SettingData settingData, UserPB userPB, Microsoft.Samples.Printing.PrinterExtension.Types.IPrinterPropertyBag userPropertyBag)
        {
            m_SetTable = settingTable;
            m_PB = userPB;
            m_UserPropertyBag = userPropertyBag;
            paramHelper = new ParamHelper(settingTable, settingData, this);
            // The collection is read through the same property bag that is later passed to each
            // settings dialog.
            m_Watermark = new WatermarkCollection(userPropertyBag);

            // 前回使用した透かしのデータを保持する
            m_LastIndex = m_PB.LastWatermark;
            // データをコピーする
            paramHelper.CopyData();

            // CopyData runs before InitializeComponent, so m_SetData already holds the copied
            // values before any control is created.
            InitializeComponent();

            windowNum = WindowNum.WatermarksWindow;
            paramHelper.Init(false);

            // 透かしの所に表示する
            ShowWatermark();
            // UIを表示する
            ShowUI();
            // HELPファイル名を設定する
            HelpName = m_SetTable.HelpName;

            // 選択中の項目にフォーカスを当てる
            (PageWatermarkTextTextBox.SelectedItem as ListBoxItem).Focus();
        }

        /// <summary>
        /// ボタンが押されたイベントの処理
        /// </summary>
        /// <param name="sender">送信先</param>
        /// <param name="e">イベント</param>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Every button shares this handler and is told apart only by its Name, so renaming a
            // button stops its case from matching without any error.
            Button button = (Button)sender;
            switch (button.Name)
            {
                case "WatermarkNewButton":      // 新規
                    // Items includes row 0, so 101 rows means 100 watermarks and adding is
                    // refused; with 99 watermarks (100 rows) one more is allowed, capping the
                    // collection at 100.
                    if (PageWatermarkTextTextBox.Items.Count > WatermarkMaxCount)
                    {
                        LoadWindow.LoadError(Properties.Resources.WatermarkError1);
                        return;
                    }

                    // クリアする
                    SetDefaultSetting(paramHelper.m_SetData, m_SetTable.StanderdSetting.ToString(TextNum.PageWatermarkTextText));
                    // 編集画面を開く
                    Window win = new WatermarksSettingWindow(m_SetTable, paramHelper.m_SetData, m_UserPropertyBag);
                    // The dialog is handed m_SetData itself, so after it closes m_SetData holds
                    // what the user entered, and Convert reads it from there.
                    LoadWindow.ShowWindow(win, this);
                    // On cancel, the selection handler is called directly with null event args to
                    // reload the selected row over the defaults written above; it uses only
                    // sender, so the null is never read.
                    if (win.DialogResult == true)
                    {
                        // 追加
                        m_Watermark.Add(WatermarkCollection.Convert(paramHelper.m_SetData));
                        // リストボックスにも追加
                        string title = paramHelper.m_SetData.ToString(TextNum.PageWatermarkTextText);
                        ListBoxItem item = new ListBoxItem();
                        item.Content = title;
                        // Once added, row Count - 1 is collection entry Count - 2, keeping the
                        // one-row offset. Selecting it raises SelectionChanged, which exports the
                        // entry back into m_SetData, refreshes the buttons and redraws.
                        PageWatermarkTextTextBox.Items.Add(item);
                        // 一番下を選択する
                        PageWatermarkTextTextBox.SelectedIndex = PageWatermarkTextTextBox.Items.Count - 1;
                    }
                    else
                        // 変更を破棄
                        PageWatermarkTextTextBox_SelectionChanged(PageWatermarkTextTextBox, null);
                    break;
                case "WatermarkDeleteButton":   // 削除
                    MessageBoxResult msgResult = LoadWindow.LoadWarning(Properties.Resources.WatermarkDelete);
                    if (msgResult == MessageBoxResult.Yes)
                    {
                        // 削除
                        int selectIndex = PageWatermarkTextTextBox.SelectedIndex;
                        // 0以下はしない
                        m_Watermark.RemoveAt(selectIndex - 1);
                        // 一番上を選択する
                        PageWatermarkTextTextBox.SelectedIndex = 0;
                        // Selection moves to row 0 before the item is removed, so SelectionChanged
                        // loads empty data and disables delete and edit. Delete is enabled only
                        // for rows above 0, so selectIndex - 1 is never negative.
                        PageWatermarkTextTextBox.Items.RemoveAt(selectIndex);
                    }
                    break;
                case "WatermarkEditButton":     // 設定
                    // 編集画面を開く
                    Window win2 = new WatermarksSettingWindow(m_SetTable, paramHelper.m_SetData, m_UserPropertyBag);
                    LoadWindow.ShowWindow(win2, this);
                    // Row r maps to collection entry r - 1; edit is enabled only for rows above 0.
                    if (win2.DialogResult == true)
                    {
                        // 書き出し
                        m_Watermark[PageWatermarkTextTextBox.SelectedIndex - 1] = WatermarkCollection.Convert(paramHelper.m_SetData);
                        // No selection change happens here, so the row caption is updated in place
                        // and ShowWatermark is called directly.
                        ListBoxItem item = PageWatermarkTextTextBox.SelectedItem as ListBoxItem;
                        item.Content = paramHelper.m_SetData.ToString(TextNum.PageWatermarkTextText);
                        // 画像に反映
                        ShowWatermark();
                    }
                    // Windowでは反映させない
                    break;
                case "DefaultButton":           // 既定値
                    // 設定
                    paramHelper.SetStanderdSetting(0);
                    break;
                // LastWatermark is stored as a list row, not a collection index; the Loaded
                // handler subtracts 1 before looking it up, so a stored 0 means the empty row.
                case "OkButton":                // OKボタン
                    // 設定全体を書き出し
                    m_Watermark.Save();
                    // ユーザープロパティーを書き出し
                    m_PB.LastWatermark = PageWatermarkTextTextBox.SelectedIndex;
                    // データを書き出す
                    paramHelper.CopyChangeData();
                    // OKなので
                    DialogResult = true;
                    CloseWindow();
                    break;
            }
        }

        /// <summary>
        /// 図を書き出す
        /// </summary>
        private void ShowWatermark()
        {
            // 書き出す
            if (WaterCanvas != null)
                WaterCanvas.Write(paramHelper.m_SetData, m_SetTable);
        }

        /// <summary>
        /// UIを表現する
        /// </summary>
        private void ShowUI()
        {
            // 表現する
            if (WatermarkDeleteButton != null && WatermarkEditButton != null && PageWatermarkFirstPageOnlyChk != null)
            {
                // Row 0, or -1 when nothing is selected, disables all three controls; any
                // watermark row enables them.
                if (PageWatermarkTextTextBox.SelectedIndex > 0)
                {
                    WatermarkDeleteButton.IsEnabled = true;
                    WatermarkEditButton.IsEnabled = true;
                    PageWatermarkFirstPageOnlyChk.IsEnabled = true;
                }
                else
                {
                    WatermarkDeleteButton.IsEnabled = false;
                    WatermarkEditButton.IsEnabled = false;
                    PageWatermarkFirstPageOnlyChk.IsEnabled = false;
                }
            }
        }

        /// <summary>
        /// 透かしリストボックスの読み込んだ場合
        /// </summary>
        /// <param name="sender">送信先</param>
        /// <param name="e">イベント</param>
        private void PageWatermarkTextTextBox_Loaded(object sender, RoutedEventArgs e)
        {
            // Row 0 is selected before the watermark rows are appended, so collection entry p
            // lands at row p + 1.
            ListBox lb = sender as ListBox;
            // 一番上を選択する
            lb.SelectedIndex = 0;

            // After the loop, the saved row m_LastIndex minus 1 is matched against m_SetData by
            // SelectIndex. A negative result falls back to empty data with explicit ShowUI and
            // ShowWatermark calls; a hit selects row index + 1 and lets SelectionChanged load and
            // draw it.
            for (int p = 0, pCount = m_Watermark.Count; p < pCount; p++)
            {
                ListBoxItem listItem = new ListBoxItem();
                // The first element of each entry is used as its row caption.
                listItem.Content = m_Watermark[p][0];
                lb.Items.Add(listItem);
            }

            // 前回表示したデータを探す(あるかどうか)
            int index = m_Watermark.SelectIndex(paramHelper.m_SetData, m_LastIndex - 1);
            // 選択する
            if (index < 0)
            {
                // 該当するものが何もなければ空データ
                SetDefaultSetting(paramHelper.m_SetData, "");
                // UIは無条件で空データに準拠するので
                ShowUI();
                // 書き出す
                ShowWatermark();
            }
            else
            {
                // 該当したらそれを選ぶ
                lb.SelectedIndex = index + 1;
                // 選択するときにそのデータに合わせて描くように動くので何もしない
            }
        }

        /// <summary>
        /// 設定を既定値に(とりあえず何も書かない)の設定にする
        /// </summary>
        /// <param name="d">書き出す先</param>
        /// <param name="text">書き出す先のテキスト</param>
        private void SetDefaultSetting(SettingData d, string text)
        {
            // Only the text comes from the argument; every other watermark attribute below is
            // brought in line with m_SetTable.StanderdSetting. With empty text this gives the
            // state used for row 0; the New button passes the standard text instead.
            SettingData s = m_SetTable.StanderdSetting;
            d.SetString(TextNum.PageWatermarkTextText, text);
            s.Copy(d, TextNum.PageWatermarkTextFontSize);
            s.Copy(d, TextNum.PageWatermarkTextAngle);
            s.Copy(d, TextNum.PageWatermarkTextFontName);
            s.Copy(d, TextNum.PageWatermarkTextFontColor);
            s.Copy(d, CheckNum.PageWatermarkTextFontBold);
            s.Copy(d, CheckNum.PageWatermarkTextFontItalic);
            s.Copy(d, TextNum.PageWatermarkAdjustmentX);
            s.Copy(d, TextNum.PageWatermarkAdjustmentY);
            s.Copy(d, ComboNum.PageWatermarkPosition);
            s.Copy(d, RadioNum.PageWatermarkTrim);
       }

        /// <summary>
        /// 選ばれたインデックスが変わったときのイベント
        /// </summary>
        /// <param name="sender">送信先</param>
        /// <param name="e">イベント</param>
        private void PageWatermarkTextTextBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ListBox lb = sender as ListBox;       // リストボックス
            // Changes raised before the list box has loaded are ignored, and -1 (no selection,
            // e.g. mid-removal) is skipped.
            if (lb.IsLoaded && lb.SelectedIndex >= 0)
            {
                // 0番目は無条件で空データ
                if (lb.SelectedIndex == 0)
                {
                    // Row 0 always loads the standard attributes with empty text.
                    SetDefaultSetting(paramHelper.m_SetData, "");
                }
                else
                {
                    // Row 3, for example, exports collection entry 2 into m_SetData.
                    int selectIndex = lb.SelectedIndex - 1;
                    // 読み込む
                    m_Watermark.Export(paramHelper.m_SetData, selectIndex);
                }
                // UIに反映させる
                ShowUI();
                // 書き出す
                ShowWatermark();
            }
        }
    }
}
