/*
 * Converts printer settings between a dialog-side CynoBex.SettingData and the print ticket held by
 * a PrintHelperClass, and between that ticket and a stored XML string. SaveToPT writes a
 * SettingData into the helper's ticket, and LoadFromPT reads one back. SettingToString runs
 * SaveToPT, then wraps the ticket XML, the setting name and device properties in a
 * dsd:PrinterSetting document. StringToSetting reverses this: Parse splits such a document into
 * ticket XML, written into the helper's ticket stream, plus the name and device data, and
 * LoadFromPT then rebuilds the SettingData. The helper's ticket is shared state, so each
 * conversion overwrites what the previous one left there.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Security;
using System.Text;
using System.Xml;
using System.Xml.Linq;

using Microsoft.Samples.Printers.Extensions;
using Microsoft.Samples.Printing.PrinterExtension.Types;

#endregion

namespace PrintTicketConvert
{
    public static class PTConvert
    {
        #region Fields

        /// <summary>
        /// Parse matches elements by these exact qualified names, prefix included. The literal tags
        /// written in SettingToString must therefore keep the same spelling, and a document using
        /// another prefix for the same namespace is not recognized.
        /// </summary>
        private const string header = @"<?xml version=""1.0"" encoding=""UTF-8"" ?>";
        private const string printerSettingElement = @"dsd:PrinterSetting";
        private const string extensionElement = @"Extension";
        private const string settingNameElement = @"SettingName";
        private const string settingsElement = @"dsd:Settings";
        private const string deviceVersion = @"dsd:Version";

        #endregion

        #region Methods

        /// <summary>
        /// FitSizeを指定した時の、ada-PrintパラメータFitToSizeへ渡すサイズを取得
        /// </summary>
        /// <param name="printHelper"></param>
        /// <param name="settingData"></param>
        public static System.Windows.Point GetFitToSize(PrintHelperClass printHelper, CynoBex.SettingData settingData)
        {
            // The JobFitToSize option names are listed, and the stored index picks one of them.
            // That name is then looked up among the PageMediaSize sizes to get its dimensions.
            string[] size = printHelper.GetOptionInfoVelrotro(CynoBex.MyCast.ToStr(CynoBex.ComboNum.JobFitToSize));
            int nFitToSize = settingData.ToU(CynoBex.ComboNum.JobFitToSize);

            // An index outside the list falls back to the fixed point below. For example, 3 when
            // three options exist, or -1, takes the fallback.
            if (size.Length > nFitToSize && nFitToSize >= 0)
            {
                string[] info = new string[] { size[nFitToSize] };

                // Only the first returned point is used, matching the single name passed in info.
                System.Windows.Point[] arr = printHelper.GetOptionSizeVelrotro(CynoBex.MyCast.ToStr(CynoBex.ComboNum.PageMediaSize), info);

                return arr[0];
            }
            else
            {
                // SaveToPT divides both coordinates by 1000, so this fallback is sent as width 210
                // and height 297.
                return new System.Windows.Point(210000, 297000);
            }
        }

        /// <summary>
        /// ada-PrintドライバにPrintTicketを送信
        /// </summary>
        /// <param name="printHelper"></param>
        /// <param name="settingData"></param>
        public static void SaveToPT(PrintHelperClass printHelper, CynoBex.SettingData settingData)
        {
            // All changes below are made on data, the object handed to Clone, not on settingData.
            CynoBex.SettingData data = new CynoBex.SettingData();
            settingData.Clone(data);

            // タブレット機能追加前プリンターから新しいプリンターPTに移す為に枚合わせ一括する場合のガター値指定
            if (data.ToU(CynoBex.ComboNum.JobLayoutType) == 1)
            {
                // For layout type 1, the gutter value kept under the check box identifier is moved
                // to the combo box identifier of the same name. The check box value is then
                // emptied for every layout type before the loops send it.
                data.SetString(CynoBex.ComboNum.JobBindAllDocuments, data.ToString(CynoBex.CheckNum.JobBindAllDocuments));
            }
            data.SetString(CynoBex.CheckNum.JobBindAllDocuments, "");


            //数値から文字列への変換
            System.Windows.Point fitToSize = GetFitToSize(printHelper, data);

            // GetFitToSize returns values 1000 times the ones stored here. For example, X 210000
            // is written as 210.
            data.SetDouble(CynoBex.TextNum.JobFitToSizeWidth, fitToSize.X / 1000.0);
            data.SetDouble(CynoBex.TextNum.JobFitToSizeHeight, fitToSize.Y / 1000.0);

            // The radio index of PageQuality is turned into its option name through the helper.
            // The resolution is then derived from that name and overwrites whatever PageResolution
            // held.
            string value = CynoBex.MyCast.ValueToName(CynoBex.MyCast.ToStr(CynoBex.RadioNum.PageQuality), data.ToString(CynoBex.RadioNum.PageQuality), printHelper);

            string resName = null;

            // XMLに記録されている文字列項目名から省略都市名を探す
            if (value.Contains("X1200"))
            {
                resName = "_1200dpi";
            }
            else if (value.Contains("X0300"))
            {
                resName = "_300dpi";
            }
            else
            {
                resName = "_600dpi";
            }

            // 省略文字列からdevmode方の値を探す
            int resValue = CynoBex.MyCast.NameToValue(CynoBex.MyCast.ToStr(CynoBex.RadioNum.PageResolution), resName, printHelper);

            data.SetString(CynoBex.RadioNum.PageResolution, CynoBex.Cast.ToString(resValue));


            // Each loop relies on its enum values being contiguous from the first member up to
            // Count; a member added after Count is never sent.
            for (CynoBex.ComboNum combo = CynoBex.ComboNum.PageMediaSize; combo < CynoBex.ComboNum.Count; ++combo)
            {
                // Combo, check and radio values all go through SetFeatureOptionVelrotro; only text
                // boxes use SetParameterOptionVelrotro.
                printHelper.SetFeatureOptionVelrotro(CynoBex.MyCast.ToStr(combo), data.ToString(combo));
            }

            for (CynoBex.CheckNum check = CynoBex.CheckNum.DocumentCollate; check < CynoBex.CheckNum.Count; ++check)
            {
                printHelper.SetFeatureOptionVelrotro(CynoBex.MyCast.ToStr(check), data.ToString(check));
            }

            for (CynoBex.RadioNum radio = CynoBex.RadioNum.PageOrientation; radio < CynoBex.RadioNum.Count; ++radio)
            {
                printHelper.SetFeatureOptionVelrotro(CynoBex.MyCast.ToStr(radio), data.ToString(radio));
            }

            for (CynoBex.TextNum text = CynoBex.TextNum.JobBindAllDocumentsGutter; text < CynoBex.TextNum.Count; ++text)
            {
                printHelper.SetParameterOptionVelrotro(CynoBex.MyCast.ToStr(text), data.ToString(text));
            }
        }

        /// <summary>
        /// ada-PrintドライバのPTから設定をダイアログに展開
        /// </summary>
        /// <param name="printHelper"></param>
        public static CynoBex.SettingData LoadFromPT(PrintHelperClass printHelper)
        {
            // Combo, check and radio values come from each feature's selected option index, while
            // text values come from the ticket's parameter value.
            CynoBex.SettingData settingData = new CynoBex.SettingData();
            // ComboBox
            for (CynoBex.ComboNum combo = CynoBex.ComboNum.PageMediaSize; combo < CynoBex.ComboNum.Count; ++combo)
            {
                settingData.SetString(combo, printHelper.GetSelectedOptionIndexVelrotro(CynoBex.MyCast.ToStr(combo)));
            }

            // CheckBox
            for (CynoBex.CheckNum check = CynoBex.CheckNum.DocumentCollate; check < CynoBex.CheckNum.Count; ++check)
            {
                settingData.SetString(check, printHelper.GetSelectedOptionIndexVelrotro(CynoBex.MyCast.ToStr(check)));
            }

            // Radio
            for (CynoBex.RadioNum radio = CynoBex.RadioNum.PageOrientation; radio < CynoBex.RadioNum.Count; ++radio)
            {
                settingData.SetString(radio, printHelper.GetSelectedOptionIndexVelrotro(CynoBex.MyCast.ToStr(radio)));
            }

            // TextBox
            for (CynoBex.TextNum text = CynoBex.TextNum.JobBindAllDocumentsGutter; text < CynoBex.TextNum.Count; ++text)
            {
                settingData.SetString(text, printHelper.GetParameterInfoVelrotroTicket(CynoBex.MyCast.ToStr(text)));
            }

            // TrayNumber
            if (settingData.ToU(CynoBex.ComboNum.PageInputBin) == 0)
            {
                // A stored tray of 0 is replaced by 1, so the result never carries PageInputBin 0.
                settingData.SetInt(CynoBex.ComboNum.PageInputBin, 1);
            }

            // Duplex AllDocumentsContiguously
            bool[] contiguously = printHelper.GetOptionConstraintsVelrotro(CynoBex.MyCast.ToStr(CynoBex.ComboNum.JobDuplexAllDocumentsContiguously));
            int contiguouslyIndex = settingData.ToU(CynoBex.ComboNum.JobDuplexAllDocumentsContiguously);
            if (contiguously[contiguouslyIndex])
            {
                settingData.SetInt(CynoBex.ComboNum.JobDuplexAllDocumentsContiguously, 0);
            }

            // LayoutType
            bool[] layoutType = printHelper.GetOptionConstraintsVelrotro(CynoBex.MyCast.ToStr(CynoBex.ComboNum.JobLayoutType));
            // Layout type gets the same constraint check; a constrained selection becomes 0.
            int layoutTypeIndex = settingData.ToU(CynoBex.ComboNum.JobLayoutType);
            if (layoutType[layoutTypeIndex]) settingData.SetInt(CynoBex.ComboNum.JobLayoutType, 0);

            return settingData;
        }

        /// <summary>
        /// ダイアログで設定を作成後に設定を文字列にする
        /// </summary>
        /// <param name="printHelper"></param>
        /// <param name="settingDataCollection"></param>
        /// <param name="queueProperties"></param>
        /// <returns></returns>
        public static Collection<string> SettingToString(PrintHelperClass printHelper, IEnumerable<CynoBex.SettingData> settingDataCollection, IPrinterPropertyBag queueProperties)
        {
            // Strings come back in the order of the input. Every item is written through SaveToPT
            // into the same helper ticket, so items are converted one after another.
            Collection<string> returnData = new Collection<string>();
            foreach (CynoBex.SettingData data in settingDataCollection)
            {
                string str = SettingToString(printHelper, data, queueProperties);
                returnData.Add(str);
            }
            return returnData;
        }

        /// <summary>
        /// ダイアログで設定を作成後に設定を文字列にする
        /// </summary>
        /// <param name="printHelper"></param>
        /// <param name="settingData"></param>
        /// <param name="queueProperties"></param>
        /// <returns></returns>
        public static string SettingToString(PrintHelperClass printHelper, CynoBex.SettingData settingData, IPrinterPropertyBag queueProperties)
        {
            // The ticket is rewritten from settingData first, so the stream read next reflects
            // this setting.
            SaveToPT(printHelper, settingData);
            Stream stm = printHelper.ticket.GetReadStream();

            StringBuilder outputData = new StringBuilder();

            string propertyElement = @"dsd:Property ";
            // With no ticket stream, the result is an empty string.
            if (stm != null)
            {
                outputData.Append(header);
                // The XAttribute converts to the text xmlns:dsd="...", which declares the dsd
                // prefix used by every dsd: tag written here. Parse sets IsData only when it finds
                // this Version value of 1.
                outputData.Append(@"<dsd:PrinterSetting dsd:Version=""1"" " + new XAttribute(XNamespace.Xmlns + "dsd", "http://schemas.printer-vendor.example/print/2017/08/v4_pcl6/DeviceSettings") + ">");
                // CreateXMLData leaves out the ticket's own XML declaration, which must not appear
                // again inside this root element.
                outputData.Append(CreateXMLData(stm));

                outputData.Append(@"<Extension>");
                outputData.Append(@"<SettingName>");
                // The name is escaped so that characters such as < and & keep the document well
                // formed. Parse reads it back unescaped from the text node.
                outputData.Append(SecurityElement.Escape(settingData.Name));
                outputData.Append(@"</SettingName>");
                outputData.Append(@"</Extension>");

                outputData.Append(@"<dsd:Settings>");

                // TrayCount is written only when it is not zero, as an int element. Parse turns
                // each Property's Name attribute, child element name and text into one device
                // entry.
                if (settingData.TrayCount != 0)
                {
                    outputData.Append(@"<" + propertyElement + @" Name = ""TrayCount"">");
                    outputData.Append(@"<int>");
                    outputData.Append(settingData.TrayCount);
                    outputData.Append(@"</int>");
                    outputData.Append(@"</" + propertyElement + ">");
                }
                // The A3A4, Duplex, ColorPrintSupport and Quality entries are each written only
                // when the value is neither null nor "UnSupport". Their text is appended
                // unescaped.
                if ((settingData.A3A4 != "UnSupport") && (settingData.A3A4 != null))
                {
                    outputData.Append(@"<" + propertyElement + @" Name = ""OKOptionA3A4"">");
                    outputData.Append(@"<dsd:Bool>");
                    outputData.Append(settingData.A3A4);
                    outputData.Append(@"</dsd:Bool>");
                    outputData.Append(@"</" + propertyElement + ">");
                }

                if ((settingData.Duplex != "UnSupport") && (settingData.Duplex != null))
                {
                    outputData.Append(@"<" + propertyElement + @" Name = ""OKOptionDuplex"">");
                    outputData.Append(@"<dsd:Bool>");
                    outputData.Append(settingData.Duplex);
                    outputData.Append(@"</dsd:Bool>");
                    outputData.Append(@"</" + propertyElement + ">");
                }

                if ((settingData.ColorPrintSupport != "UnSupport") && (settingData.ColorPrintSupport != null))
                {
                    outputData.Append(@"<" + propertyElement + @" Name = ""OKOptionColorPrintSupport"">");
                    outputData.Append(@"<dsd:Bool>");
                    outputData.Append(settingData.ColorPrintSupport);
                    outputData.Append(@"</dsd:Bool>");
                    outputData.Append(@"</" + propertyElement + ">");
                }

                if ((settingData.Quality != "UnSupport") && (settingData.Quality != null))
                {
                    outputData.Append(@"<" + propertyElement + @" Name = ""OKOption1200DPISupport"">");
                    outputData.Append(@"<dsd:Bool>");
                    outputData.Append(settingData.Quality);
                    outputData.Append(@"</dsd:Bool>");
                    outputData.Append(@"</" + propertyElement + ">");
                }

                outputData.Append(@"</dsd:Settings>");
                outputData.Append(@"</dsd:PrinterSetting>");

                // The stream is closed only on the path where it was non-null.
                stm.Close();
            }

            return outputData.ToString();
        }

        /// <summary>
        /// 文字列で登録されている設定をダイアログで使用できるようにする。
        /// </summary>
        /// <param name="printHelper"></param>
        /// <param name="input"></param>
        /// <param name="propertyBag"></param>
        /// <returns></returns>
        public static CynoBex.SettingData StringToSetting(PrintHelperClass printHelper, string input, IPrinterPropertyBag propertyBag)
        {
            Stream outStream = null;
            Stream readStream = null;
            string settingName = null;
            CynoBex.SettingList.DriverSettingData driverSetting = new CynoBex.SettingList.DriverSettingData();


            try
            {
                outStream = printHelper.ticket.GetWriteStream();
                // The input string is read as UTF-8 bytes. Parse writes the ticket part into the
                // helper's ticket write stream.
                readStream = new MemoryStream(Encoding.UTF8.GetBytes(input));

                driverSetting = Parse(readStream, ref outStream, propertyBag);
                settingName = driverSetting.SettingName;
            }
            finally
            {
                // Both streams are closed here, even when Parse throws, before printHelper.Reset
                // and LoadFromPT read the ticket back.
                readStream.Close();
                outStream.Close();
            }

            printHelper.Reset();


            // The dialog values are rebuilt from the ticket as the helper reports it; only the
            // name and device data come from Parse directly.
            CynoBex.SettingData settingData = LoadFromPT(printHelper);

            settingData.Name = settingName;


            settingData.IsDeviceInfo = driverSetting.IsData;
            // setDeviceData receives the new object together with the entries gathered from the
            // dsd:Settings section.
            settingData.setDeviceData(settingData, driverSetting.DeviceDataList);

            return settingData;
        }
        #endregion

        #region Helper

        /// <summary>
        /// Re-serializes the ticket stream as text using element, end element and text nodes only.
        /// The XML declaration, whitespace, comments and other node kinds are dropped. Attribute
        /// values and text are escaped again, because XmlReader hands them back unescaped. Any read
        /// error is swallowed, and the output gathered so far is returned.
        /// </summary>
        private static string CreateXMLData(Stream stream)
        {

            XmlReader reader = System.Xml.XmlReader.Create(stream);
            StringBuilder outputData = new StringBuilder();
            int startFlg = 1;

            try
            {
                while (reader.Read())
                {
                    switch (reader.NodeType)
                    {
                        case XmlNodeType.Element:
                            if (startFlg > 0)
                            {
                                string name = reader.Name;
                                // IsEmptyElement is read before moving to the attributes, because
                                // once the reader sits on an attribute it no longer reports the
                                // element's state.
                                bool isEmpty = reader.IsEmptyElement;

                                // Namespace declarations count as attributes to XmlReader, so
                                // xmlns entries are copied along with the rest.
                                if (reader.MoveToFirstAttribute())
                                {
                                    outputData.Append("<");
                                    outputData.Append(name);

                                    do
                                    {
                                        outputData.Append(" ");
                                        outputData.Append(reader.Name);
                                        outputData.Append("=\"");
                                        outputData.Append(SecurityElement.Escape(reader.Value));
                                        outputData.Append("\"");
                                    } while (reader.MoveToNextAttribute());
                                }
                                else
                                {
                                    outputData.Append("<");
                                    outputData.Append(name);
                                }

                                if (isEmpty)
                                {
                                    outputData.Append(@"/>");
                                }
                                else
                                {
                                    outputData.Append(@">");
                                }
                            }
                            else if (!reader.IsEmptyElement && startFlg < 1)
                            {
                                startFlg--;
                            }
                            break;
                        case XmlNodeType.EndElement:
                            if (startFlg > 0)
                            {
                                outputData.Append(@"</");
                                outputData.Append(reader.Name);
                                outputData.Append(@">");
                            }
                            else
                            {
                                startFlg++;
                            }
                            break;
                        case XmlNodeType.Text:
                            if (startFlg > 0)
                            {
                                outputData.Append(SecurityElement.Escape(reader.Value));
                            }
                            break;
                    }
                }
            }
            catch (Exception)
            {
            }
            reader.Close();
            return outputData.ToString();
        }

        /// <summary>
        /// Splits a dsd:PrinterSetting document into three parts. Elements between the root and
        /// Extension become ticket XML, the SettingName text becomes the name, and the children of
        /// dsd:Settings become device data. IsData is true only when the root carries
        /// dsd:Version="1". A null input stream gives null. A read error sets IsData to false, yet
        /// the ticket text gathered so far is still written to outputStream.
        /// </summary>
        public static CynoBex.SettingList.DriverSettingData Parse(Stream inputStream, ref Stream outputStream, IPrinterPropertyBag propertyBag)
        {
            if (inputStream == null)
            {
                return null;
            }

            XmlReader reader = System.Xml.XmlReader.Create(inputStream);
            bool start = false;
            bool setting = false;
            bool deviceStart = false;    // デバイス情報記録開始

            StringBuilder outputData = new StringBuilder();
            CynoBex.SettingList.DriverSettingData driverSetting = new CynoBex.SettingList.DriverSettingData();

            CynoBex.SettingList.DeviceDataCollection deviceDataList = new CynoBex.SettingList.DeviceDataCollection();
            driverSetting.IsData = false;

            try
            {
                CynoBex.SettingList.DeviceData deviceData = new CynoBex.SettingList.DeviceData();
                while (reader.Read())
                {
                    switch (reader.NodeType)
                    {
                        case XmlNodeType.Element:
                            if (reader.Name == printerSettingElement)
                            {
                                // The root itself is not copied. From here on, elements, end tags
                                // and text go to outputData until Extension clears start.
                                start = true;

                                if (reader.MoveToFirstAttribute())
                                {
                                    do
                                    {
                                        if (reader.Name == deviceVersion && reader.Value == "1")
                                        {
                                            driverSetting.IsData = true;
                                            // This break leaves only the attribute loop, not the
                                            // switch.
                                            break;
                                        }
                                    }
                                    while (reader.MoveToNextAttribute());
                                }
                            }
                            else if (reader.Name == extensionElement)
                            {
                                // Extension ends the ticket part, so SettingName, Settings and the
                                // root's end tag are never copied.
                                start = false;
                            }
                            else if (reader.Name == settingNameElement)
                            {
                                setting = true;
                            }
                            else if (reader.Name == settingsElement)
                            {
                                deviceStart = true;
                            }
                            else if (start)
                            {
                                outputData.Append("<");
                                outputData.Append(reader.Name);
                                // isEmpty is taken before the attribute walk for the same reason
                                // as in CreateXMLData.
                                bool isEmpty = reader.IsEmptyElement;
                                if (reader.MoveToFirstAttribute())
                                {
                                    do
                                    {
                                        outputData.Append(" ");
                                        outputData.Append(reader.Name);
                                        outputData.Append("=\"");
                                        outputData.Append(SecurityElement.Escape(reader.Value));
                                        outputData.Append("\"");
                                    } while (reader.MoveToNextAttribute());
                                }
                                if (isEmpty)
                                {
                                    outputData.Append(@"/>");
                                }
                                else
                                {
                                    outputData.Append(@">");
                                }
                            }
                            // デバイス情報記録開始
                            else if (deviceStart)
                            {
                                bool isEmpty = reader.IsEmptyElement;
                                if (reader.MoveToFirstAttribute())
                                {
                                    do
                                    {
                                        // With several attributes, the last one's value wins; for
                                        // <dsd:Property Name="TrayCount"> the Name becomes
                                        // TrayCount. An element without attributes, such as <int>,
                                        // sets DataType instead.
                                        deviceData.Name = reader.Value;
                                    } while (reader.MoveToNextAttribute());
                                }
                                else
                                {
                                    deviceData.DataType = reader.Name;
                                }
                            }
                            // デバイス情報記録終わり
                            break;
                        case XmlNodeType.EndElement:
                            // An empty SettingName ends without a text node, so no later text is
                            // taken as the name.
                            setting = false;
                            if (start)
                            {
                                outputData.Append(@"</");
                                outputData.Append(reader.Name);
                                outputData.Append(@">");
                            }
                            else if (deviceStart && reader.Name == settingsElement)
                            {
                                deviceStart = false;
                            }
                            break;
                        case XmlNodeType.Text:
                            if (setting)
                            {
                                driverSetting.SettingName = reader.Value;
                                setting = false;
                            }
                            else if (start)
                            {
                                outputData.Append(SecurityElement.Escape(reader.Value));
                            }
                            // デバイス情報記録開始
                            else if (deviceStart)
                            {
                                // Text inside dsd:Settings completes the current entry.
                                deviceData.Value = reader.Value;
                            }
                            // デバイス情報記録終わり
                            break;
                    }
                    // An entry is stored as soon as a text node sets its Value, and a fresh
                    // DeviceData collects the next one. For example, Property Name="TrayCount"
                    // with <int>2</int> yields Name TrayCount, DataType int and Value 2. Elements
                    // that never get text add nothing.
                    if (deviceData.Value != null)
                    {
                        deviceDataList.Add(deviceData);
                        deviceData = new CynoBex.SettingList.DeviceData();
                    }
                }
                driverSetting.DeviceDataList = deviceDataList;
                // PTData holds a reference to the output stream itself, and StringToSetting closes
                // that stream after Parse returns.
                driverSetting.PTData = outputStream;
            }
            catch (Exception)
            {
                // A broken file is not taken as a preset.
                driverSetting.IsData = false;
            }

            reader.Close();

            // The copied ticket text is written even when the catch ran.
            WriteStream(ref outputStream, outputData.ToString());

            return driverSetting;
        }

        public static void WriteStream(ref Stream stream, string str)
        {
            // GetBytes emits no byte order mark. The bytes are written at the stream's current
            // position.
            byte[] data = System.Text.Encoding.UTF8.GetBytes(str);
            stream.Write(data, 0, data.Length);
        }
        #endregion
    }
}
