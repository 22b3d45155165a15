/*
 * Handles a user change to a ComboBox, CheckBox or RadioButton by scanning the constraint table
 * for rows that pair the changed feature's current value with a value of another feature, and
 * gathers each other feature whose current value also matches. If any are found, a WarningWindow
 * lists them with their current and proposed settings. Confirming writes the proposals into the
 * shared SettingData and the matching controls, then scans once more and applies whatever that
 * scan yields. Declining builds a WarningParams from the backup string given to the constructor
 * and applies it to the changed feature. Proposals come from the return table, where a second
 * "|"-separated candidate is used when the first would itself hit a constraint, and features made
 * inactive by the fit-to-page, layout or cover-page settings never match.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Diagnostics;
using System.Printing;
using Microsoft.Samples.Printers.Extensions;
using System.Windows.Controls;
using System.Windows;

namespace CynoBex
{
    /// <summary>
    /// 警告ダイアログを表示し、制約条件に該当するものを自動変更する。
    /// </summary>
    public class WarningSub
    {
        /// <summary>
        /// パラメータ管理
        /// </summary>
        private ParamHelper m_paramHelper;

        /// <summary>
        /// 親ウインドウ
        /// </summary>
        private MyWindowParent m_Window;

        /// <summary>
        /// バックアップ
        /// </summary>
        private string m_Backup;

        /// <summary>
        /// 設定データ
        /// </summary>
        private SettingData m_SetData;

        /// <summary>
        /// プリンタ情報
        /// </summary>
        private SettingTable m_SetTable;

        /// <summary>
        /// PrintHelper
        /// </summary>
        private PrintHelperClass m_PrintHelper;

        /// <summary>
        /// "|"の文字を配列リテラルで指定する
        /// </summary>
        char[] charsOr = { '|' };

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="paramHelper">ParamHelper</param>
        /// <param name="window">MyWindowParent</param>
        /// <param name="backup">バックアップ</param>
        public WarningSub(ParamHelper paramHelper, MyWindowParent window, string backup)
        {
            // The settings data, printer table and print helper are taken from paramHelper, so
            // this class reads and writes the same data the window is bound through; the backup
            // string is only used on the cancel path of CheckWarning.
            m_paramHelper = paramHelper;
            m_Window = window;
            m_Backup = backup;

            m_SetData = paramHelper.m_SetData;
            m_SetTable = paramHelper.SetTable;
            m_PrintHelper = paramHelper.PrintHelper;
        }

        /// <summary>
        /// 設定変更
        /// </summary>
        /// <param name="param"></param>
        private void SetValue(WarningParams param)
        {
            // A param whose UIType is none of the three control types is ignored.
            if (param.UIType == typeof(ComboBox))
            {
                SetCombo(param);
            }
            else if (param.UIType == typeof(CheckBox))
            {
                SetCheck(param);
            }
            else if (param.UIType == typeof(RadioButton))
            {
                SetRadio(param);
            }
        }

        /// <summary>
        /// 設定変更　コンボ
        /// </summary>
        /// <param name="param">警告判定値</param>
        private void SetCombo(WarningParams param)
        {
            // The stored setting is written first, then the visible control is synced; if the
            // window has no control under the derived name, only the data changes.
            m_SetData.SetString((ComboNum)param.Index, param.NewSetting);

            ComboBox combo = m_Window.FindName(UINames.ComboBox(param.Name)) as ComboBox;
            if (combo != null)
            {
                m_paramHelper.ComboBoxSelect(combo, param.NewSetting);
            }
        }

        /// <summary>
        /// 設定変更　チェック
        /// </summary>
        /// <param name="param">警告判定値</param>
        private void SetCheck(WarningParams param)
        {
            m_SetData.SetString((CheckNum)param.Index, param.NewSetting);

            CheckBox check = m_Window.FindName(UINames.CheckBox(param.Name)) as CheckBox;
            if (check != null)
            {
                m_paramHelper.CheckBoxSelect(check, param.NewSetting);
            }
        }

        /// <summary>
        /// 設定変更　ラジオ
        /// </summary>
        /// <param name="param">警告判定値</param>
        private void SetRadio(WarningParams param)
        {
            m_SetData.SetString((RadioNum)param.Index, param.NewSetting);

            // Radio buttons are named feature + "Panel" + value name, so the stored value is
            // turned into its name to find the button, which is the same convention CheckWarning
            // splits on.
            string value = MyCast.ValueToName(param.Name, param.NewSetting, m_PrintHelper);
            RadioButton radio = m_Window.FindName(param.Name + "Panel" + value) as RadioButton;
            if (radio != null)
            {
                m_paramHelper.RadioButtonSelect(radio);
            }
        }

        /// <summary>
        /// 警告チェック
        /// </summary>
        /// <param name="controlUI">変更がされたコントロール</param>
        public void CheckWarning(FrameworkElement controlUI)
        {
            // Dispatch is on the runtime type's short name, so only these exact three control
            // classes are handled.
            Type type = controlUI.GetType();

            string newControlName = null;
            if (type.Name == "ComboBox")
            {
                newControlName = UINames.ComboFeature(controlUI.Name);
            }
            else if (type.Name == "CheckBox")
            {
                newControlName = UINames.CheckFeature(controlUI.Name);
            }
            else if (type.Name == "RadioButton")
            {
                // The feature name is the part before the first "Panel", so a button named
                // "XPanelY" yields "X".
                newControlName = controlUI.Name.Split(new string[] { "Panel" }, StringSplitOptions.None)[0];
            }
            else
            {
                // Unsupported controls fail an assertion in debug builds and are otherwise skipped
                // with no check.
                Debug.Assert(false, "DEBUG: 未対応参照." + type.Name);
                return;
            }

            // controlName may be redirected below, while newControlName keeps the feature that
            // actually changed for the cancel path.
            string controlName = newControlName;

            // Toggling fit-to-page checks constraints against the size combo that becomes
            // effective: JobFitToSize when it is on, PageMediaSize when it is off; turning the
            // cover page on checks JobCoverPageSource, and turning it off keeps the checkbox's own
            // name.
            if (controlName == MyCast.ToStr(CheckNum.JobFitToPage))
            {
                if (m_SetData.ToBool(CheckNum.JobFitToPage))
                {
                    controlName = MyCast.ToStr(ComboNum.JobFitToSize);
                }
                else
                {
                    controlName = MyCast.ToStr(ComboNum.PageMediaSize);
                }
            }
            else if (controlName == MyCast.ToStr(CheckNum.JobPrint1stPageAsCoverPage))
            {
                if (m_SetData.ToBool(CheckNum.JobPrint1stPageAsCoverPage))
                {
                    controlName = MyCast.ToStr(ComboNum.JobCoverPageSource);
                }
            }

            List<WarningParams> warningList = new List<WarningParams>();
            checkList(warningList, controlName);

            if (warningList.Count > 0)
            {
                // DialogResult is read right after ShowWindow returns, and only the OK button in
                // WarningWindow sets it to true.
                WarningWindow warningWindow = new WarningWindow(warningList, controlName, m_PrintHelper);
                LoadWindow.ShowWindow(warningWindow, m_Window);

                if (warningWindow.DialogResult == true)
                {
                    // 再度チェックし、新たなデータがあれば上書きする
                    for (int i = 0; i < warningList.Count; i++)
                    {
                        // Applying the first proposals can create new conflicts, so the list is
                        // rebuilt for the same controlName and applied once more; no third round
                        // is run.
                        SetValue(warningList[i]);
                    }
                    warningList.Clear();
                    checkList(warningList, controlName);
                    for (int i = 0; i < warningList.Count; i++)
                    {
                        SetValue(warningList[i]);
                    }
                }
                else
                {
                    // The control type reported by FeatureToIndex is discarded, and the type of
                    // the changed control is used instead.
                    Type dmy = null;
                    int index = MyCast.FeatureToIndex(newControlName, ref dmy);
                    WarningParams ans = new WarningParams(newControlName, index, type, "", m_Backup);
                    SetValue(ans);
                    return;
                }
            }
        }

        /// <summary>
        /// 警告チェック
        /// </summary>
        /// <param name="warningList">警告すべき項目</param>
        /// <param name="controlName">変更がされたコントロールの名前</param>
        private void checkList(List<WarningParams> warningList, string controlName)
        {
            // 制約条件テーブルを参照し、警告表示するかチェックする
            Collection<string[]> constrainedArray = m_SetTable.ConstrainedCache.ConstrainedArray;
            // Each row is read as [featureA, valueA, featureB, valueB] and matches when the
            // changed feature is on either side; for row {"A","a1","B","b2"} with controlName "B",
            // t1 becomes "b2", t2 "A" and v2 "a1".
            for (int sid = 0; sid < constrainedArray.Count; sid++)
            {
                string t1;
                string t2;
                string v2;
                Type type1 = null;
                Type type2 = null;
                if (constrainedArray[sid][0] == controlName)
                {
                    t1 = constrainedArray[sid][1];
                    t2 = constrainedArray[sid][2];
                    v2 = constrainedArray[sid][3];
                }
                else if (constrainedArray[sid][2] == controlName)
                {
                    t1 = constrainedArray[sid][3];
                    t2 = constrainedArray[sid][0];
                    v2 = constrainedArray[sid][1];
                }
                else
                {
                    continue;
                }
                // 変更された項目が制約条件に該当するかチェックする
                int ret1 = matchComboBox(controlName, t1, ref type1);
                // A warning needs both sides to hold the row's value, or to satisfy its "!"
                // negation, at the same time.
                if (ret1 >= 0)
                {
                    // 相手側の項目が制約条件に該当するかチェックする
                    int ret2 = matchComboBox(t2, v2, ref type2);
                    if (ret2 >= 0)
                    {
                        // Rows are not deduplicated, so a feature matched by several rows is added
                        // once per row.
                        WarningParams param = new WarningParams();
                        param.Name = t2;
                        param.Index = ret2;
                        param.UIType = type2;

                        // For any other UIType, CurrentSetting keeps its default.
                        if (param.UIType == typeof(ComboBox))
                        {
                            param.CurrentSetting = m_SetData.ToString((ComboNum)param.Index);
                        }
                        else if (param.UIType == typeof(RadioButton))
                        {
                            param.CurrentSetting = m_SetData.ToString((RadioNum)param.Index);
                        }
                        // The proposal is looked up by feature name only, so it is the same for
                        // every row that pulls in this feature.
                        int newValue = getNewValue(param.Name);
                        if (newValue >= 0)
                        {
                            param.NewSetting = Cast.ToString(newValue);
                        }
                        else
                        {
                            // With no entry in the return table the feature keeps its current
                            // setting.
                            param.NewSetting = param.CurrentSetting;  // 変更しない
                        }

                        warningList.Add(param);
                    }
                }
            }
        }

        /// <summary>
        /// 新しいデータを取り出す
        /// 変更するものがなければ-1
        /// </summary>
        /// <param name="feature">属性</param>
        /// <returns>新しい情報</returns>
        private int getNewValue(string feature)
        {
            // Each ReturnArray row is [feature, candidates]; only the first row for the feature is
            // used, and its candidates are split on '|', for example "X|Y" into "X" and "Y".
            Collection<string[]> constrainedArray = m_SetTable.ConstrainedCache.ConstrainedArray;
            Collection<string[]> returnArray = m_SetTable.ConstrainedCache.ReturnArray;
            string[] newValues = null;
            for (int i = 0; i < returnArray.Count; i++)
            {
                if (returnArray[i][0] == feature)
                {
                    newValues = returnArray[i][1].Split(charsOr);
                    break;
                }
            }

            if (newValues == null)
            {
                // -1 tells checkList to keep the current setting.
                return -1;
            }

            if (newValues.Length == 1)
            {
                // A single candidate is returned without testing it against any constraint.
                return MyCast.NameToValue(feature, newValues[0], m_PrintHelper);
            }

            bool isContinue = true;
            // With two or more candidates, each row involving the feature is checked: if the other
            // side currently matches and the first candidate would match the feature's side, the
            // second candidate is chosen. Candidates after the second are never used.
            for (int sid = 0; sid < constrainedArray.Count; sid++)
            {
                string t1;
                string v1;
                string t2;
                Type type1 = null;
                Type type2 = null;
                if (constrainedArray[sid][0] == feature)
                {
                    t2 = constrainedArray[sid][1];
                    t1 = constrainedArray[sid][2];
                    v1 = constrainedArray[sid][3];
                }
                else if (constrainedArray[sid][2] == feature)
                {
                    t1 = constrainedArray[sid][0];
                    v1 = constrainedArray[sid][1];
                    t2 = constrainedArray[sid][3];
                }
                else
                {
                    continue;
                }

                int checkValue = matchComboBox(t1, v1, ref type1);
                if (checkValue >= 0)
                {
                    // 第一候補が制約条件に該当するか検証する
                    int checkValue2 = matchComboBox(feature, t2, ref type2, newValues[0]);
                    if (checkValue2 >= 0)
                    {
                        // 該当したので第二候補を使う
                        isContinue = false;
                        break;
                    }
                }
            }
            if (isContinue)
            {
                return MyCast.NameToValue(feature, newValues[0], m_PrintHelper);
            }
            else
            {
                return MyCast.NameToValue(feature, newValues[1], m_PrintHelper);
            }
        }

        /// <summary>
        /// 制約条件のチェック対象かどうか
        /// </summary>
        /// <param name="name">属性</param>
        /// <returns>チェック対象ならtrue</returns>
        private bool checkItem(string name)
        {
            // Features made inactive by other settings are excluded: PageMediaSize while
            // fit-to-page is on, JobFitToSize while it is off, duplex-contiguous while the layout
            // type is nonzero, and the three cover-page features while the cover page is off. A
            // false result makes matchComboBox report no match.
            if ((name == MyCast.ToStr(ComboNum.PageMediaSize) && m_SetData.ToBool(CheckNum.JobFitToPage))
                || (name == MyCast.ToStr(ComboNum.JobFitToSize) && !m_SetData.ToBool(CheckNum.JobFitToPage))
                || (name == MyCast.ToStr(ComboNum.JobDuplexAllDocumentsContiguously) && m_SetData.ToU(ComboNum.JobLayoutType) != 0)
                || (name == MyCast.ToStr(ComboNum.JobCoverPageSource) && !m_SetData.ToBool(CheckNum.JobPrint1stPageAsCoverPage))
                || (name == MyCast.ToStr(ComboNum.JobCoverPageMediaWeight) && !m_SetData.ToBool(CheckNum.JobPrint1stPageAsCoverPage))
                || (name == MyCast.ToStr(ComboNum.JobCoverPageMediaType) && !m_SetData.ToBool(CheckNum.JobPrint1stPageAsCoverPage)))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        ///  制約条件AとB.UIName.ValueNameがマッチしているかチェックする 
        /// </summary>
        /// <returns>マッチしていたらvalueのindex</returns>
        /// <param name="name">属性</param>
        /// <param name="value">値</param>
        /// <param name="type">コントロールのタイプ</param>
        /// <param name="checkValue">判定したいデータ</param>
        private int matchComboBox(string name, string value, ref Type type, string checkValue = null)
        {
            // 規定外の内容はチェックしない
            if (!checkItem(name))
            {
                return -1;
            }

            // FeatureToIndex also sets type; a negative index marks a feature it does not know,
            // which falls through to -1.
            int index = MyCast.FeatureToIndex(name, ref type);
            if (index >= 0)
            {
                string thisValue = null;

                // getNewValue supplies checkValue to test a candidate; otherwise the stored value
                // is converted to its name.
                if (checkValue != null)
                {
                    thisValue = checkValue;
                }
                else
                {
                    if (type == typeof(ComboBox))
                    {
                        thisValue = MyCast.ValueToName(name, m_SetData.ToString((ComboNum)index), m_PrintHelper);
                    }
                    else if (type == typeof(RadioButton))
                    {
                        thisValue = MyCast.ValueToName(name, m_SetData.ToString((RadioNum)index), m_PrintHelper);
                    }
                }

                // ユーザー定義用紙は、ひとくくりに管理する
                if (thisValue.Contains("UserForm"))
                {
                    // Every value containing "UserForm" collapses to "UserForm", so a single
                    // constraint value covers all custom forms.
                    thisValue = "UserForm";
                }

                {
                    string cValue = value;
                    bool notFlag = false;
                    bool isMatch = false;

                    // A leading "!" inverts the test, so "!a" matches every value except "a".
                    if (cValue.Substring(0, 1) == "!")
                    {
                        notFlag = true;
                        cValue = cValue.Substring(1);
                    }

                    if (notFlag && (thisValue != cValue))
                    {
                        isMatch = true;
                    }
                    else if (!notFlag && (thisValue == cValue))
                    {
                        isMatch = true;
                    }

                    // When the plain comparison fails and both sides are custom forms, fields 1 to
                    // 4 of cValue are read as min width, max width, min height and max height. A
                    // match occurs when the current paper size falls outside any bound: for
                    // "UserForm,100,200,100,300" and a size of 250 by 150, the width 250 exceeds
                    // 200, so it matches. Fewer than five fields, or any number that fails to
                    // parse, gives no match.
                    if (!isMatch && thisValue.Contains("UserForm") && cValue.Contains("UserForm"))
                    {
                        string[] values = cValue.Split(',');
                        if (values.Length > 4)
                        {
                            Point size = m_SetTable.GetPaperSize(m_SetData);
                            double minWidth = 0;
                            double maxWidth = double.MaxValue;
                            double minHeight = 0;
                            double maxHeight = double.MaxValue;
                            if (double.TryParse(values[1], out minWidth) && double.TryParse(values[2], out maxWidth) && double.TryParse(values[3], out minHeight) && double.TryParse(values[4], out maxHeight))
                            {
                                if ((size.X > maxWidth || minWidth > size.X) || (size.Y > maxHeight || minHeight > size.Y))
                                {
                                    isMatch = true;
                                }
                            }
                        }
                    }

                    if (isMatch)
                    {
                        // The result is the feature's settings index, not the position of the
                        // value.
                        return index;
                    }
                }
            }
            return -1;
        }
    }
}
