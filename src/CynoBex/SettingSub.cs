/*
 * Shared UI and settings helpers. Items are hidden or shown together with their enabled state, and
 * combo items are selected by Name. GetQueue looks up a print queue first on the local print
 * server and then on a server named in the queue name. Match compares two SettingData objects over
 * every member range of the four setting enums, and GetSettingData chooses between a given
 * SettingData and list entries by index.
 */
using System.Windows;
using System.Windows.Controls;
using System;
using System.Printing;

namespace CynoBex
{
    public static class SettingSub
    {
        //-----------------------------
        // 設定可能な収集数
        //-----------------------------
        public const int MaxSettingCount  = 16;
        //-----------------------------
        // 設定名の最大文字数
        //-----------------------------
        public const int MaxSettingNameLength = 31;
        //-------------------------------------
        // コンボボックスとチェックボックスの
        // 無効化の共通化
        //-------------------------------------
        public static void ComboboxCollapsed(UIElement item)
        {
            //------------------------
            // 無効にする。
            //------------------------
            item.IsEnabled = false;
            // 非表示にする。
            item.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Counterpart of ComboboxCollapsed: it restores both the enabled state and the visibility.
        /// </summary>
        public static void ComboboxVisible(UIElement item)
        {
            //------------------------
            // 有効にする。
            //------------------------
            item.IsEnabled = true;
            item.Visibility = Visibility.Visible;
        }

        public static void ComboboxSelectFromString(ItemsControl comboBox, string str)
        {
            // The first item whose Name equals str is selected; with no match the selection stays
            // as it was.
            for (int count = 0; count < comboBox.Items.Count; count++)
            {
                ComboBoxItem item = comboBox.Items[count] as ComboBoxItem;

                if (item.Name == str)
                {
                    item.IsSelected = true;
                    break;
                }
            }
        }

        public static PrintQueue GetQueue(string queueName)
        {
            // The local server's queues are searched by name first; if none matches, queueName is
            // read as "\\server\queue". For example "\\srv\q" splits into "srv" and "q", connects
            // to "\\srv" and looks for "q". Parts beyond the second are ignored.
            LocalPrintServer server = null;
            PrintServer      device = null;
            PrintQueue       queue  = null;

            try
            {
                server = new LocalPrintServer();

                if (server != null)
                {
                    PrintQueueCollection pqCollection = server.GetPrintQueues();

                    foreach (PrintQueue pq in pqCollection)
                    {
                        if (pq.Name == queueName)
                        {
                            queue = pq;
                            break;
                        }
                    }
                }

                if (queue == null)
                {
                    string[] names = queueName.Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);

                    if (names.Length >= 2)
                    {
                        device = new PrintServer("\\\\" + names[0]);
                        if (device != null)
                        {
                            PrintQueueCollection pqCollection = device.GetPrintQueues();

                            foreach (PrintQueue pq in pqCollection)
                            {
                                if (pq.Name == names[1])
                                {
                                    queue = pq;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            finally
            {
                // Both servers are disposed on every exit, including when an exception propagates.
                if (server != null)
                    server.Dispose();
                if (device != null)
                    device.Dispose();
            }

            // Null when no queue was found locally or on the named server.
            return queue;
        }
        //----------------------------------------
        // 共有ユーザー設定とドライバ設定の比較を行う
        // 一致の場合はtrue、不一致の場合はfalse.
        //----------------------------------------
        public static bool Match(SettingData dataA, SettingData dataB)
        {
            // A null on either side gives false, even when both are null.
            if (dataA == null) return false;
            if (dataB == null) return false;

            // Each loop starts at the first member and stops at Count, so an enum member placed
            // before that start or after Count is left out of the comparison.
            for (ComboNum text = ComboNum.PageMediaSize; text < ComboNum.Count; text++)
            {
                // Combo values are compared as strings, checkbox values as bools, and text and
                // radio values as strings.
                if (dataA.ToString(text) != dataB.ToString(text)) { return false; }
            }

            for (CheckNum text = CheckNum.DocumentCollate; text < CheckNum.Count; text++)
            {
                if (dataA.ToBool(text) != dataB.ToBool(text)) { return false; }
            }

            for (TextNum text = TextNum.JobBindAllDocumentsGutter; text < TextNum.Count; text++)
            {
                if (dataA.ToString(text) != dataB.ToString(text)) { return false; }
            }

            for (RadioNum text = RadioNum.PageOrientation; text < RadioNum.Count; text++)
            {
                if (dataA.ToString(text) != dataB.ToString(text)) { return false; }
            }

            // True only when every compared member in all four ranges is equal.
            return true;
        }

        public static SettingData GetSettingData(int index, SettingData settingData, SettingList settingList)
        {
            // Index 0 returns list entry 0. Index 1 and negative indexes return the given
            // settingData. Index n greater than 1 returns entry n-1.
            if (index == 0)
            {
                return settingList[0];
            }
            else if (index > 1)
            {
                return settingList[index -1];
            }

            return settingData;
        }

    }
}
