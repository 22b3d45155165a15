/*
 * Checks the small rules beneath the jobs one at a time: Cast's conversions and their zero
 * results, PropertyBagCommon's defaults for missing values, SettingSub's matching and preset index
 * mapping, Parse on damaged export files, the corrections LoadFromPT and SaveToPT make, escaping
 * in exported files, watermark selection, and how the print helper treats empty, unknown and
 * absent options. Tests that need capabilities the sample printer lacks build an XmlTicket from
 * its ticket and capabilities text with one edit, and drive a PrintHelperClass over that.
 */
using System.IO;
using System.Text;
using PrintTicketConvert;
using Xunit;

namespace CynoBex.Tests
{
    /// <summary>
    /// The rules, branches and error paths that the jobs rest on.
    /// </summary>
    public class RuleTests
    {
        [Fact]
        public void Cast_GivesZeroForNegativeOrUnreadableText()
        {
            Assert.Equal(12, Cast.ToU("12"));
            Assert.Equal(0, Cast.ToU("-3"));
            Assert.Equal(0, Cast.ToU("two"));
            Assert.Equal(0, Cast.ToDouble("two"));
            Assert.Equal("1.5", Cast.ToString(1.5));

            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                Assert.Equal(1.5, Cast.ToDouble(Cast.ToString(1.5)));
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void PropertyBagCommon_StoresZeroForAMissingIntAndGivesNullForAMissingString()
        {
            using (var printer = new SamplePrinter())
            {
                // The helper gives 0 for a missing int, and the raw bag then also reads 0 without
                // throwing, so the helper has stored it. A missing string gives null but is not
                // stored, since the bag still throws FileNotFoundException. A null bag gives 0.
                Assert.Equal(0, PropertyBagCommon.GetInt(printer.User, "NoSuchValue"));
                Assert.Equal(0, printer.User.GetInt("NoSuchValue"));
                Assert.Null(PropertyBagCommon.GetString(printer.User, "NoSuchText"));
                Assert.Throws<FileNotFoundException>(() => printer.User.GetString("NoSuchText"));
                Assert.Equal(0, PropertyBagCommon.GetInt(null, "NoSuchValue"));
            }
        }

        [Fact]
        public void SettingSub_MatchesWholeSettingsAndMapsPresetComboIndexes()
        {
            using (var printer = new SamplePrinter())
            {
                SettingData a = PTConvert.LoadFromPT(printer.Helper);
                SettingData b = new SettingData();
                a.Clone(b);
                // Match holds for a clone, fails once one text value (PageScaling 90) differs, and
                // fails against null.
                Assert.True(SettingSub.Match(a, b));
                b.SetString(TextNum.PageScaling, "90");
                Assert.False(SettingSub.Match(a, b));
                Assert.False(SettingSub.Match(a, null));

                // The initializer adds presets One and Two after what the constructor read. Index
                // 0 gives list[0], index 1 gives the current settings b, and index 3 gives
                // list[2].
                var list = new SettingList(printer.Helper, printer.User) { a.ToSettingListData("One", printer.Queue), a.ToSettingListData("Two", printer.Queue) };
                Assert.Same(list[0], SettingSub.GetSettingData(0, b, list));
                Assert.Same(b, SettingSub.GetSettingData(1, b, list));
                Assert.Same(list[2], SettingSub.GetSettingData(3, b, list));
            }
        }

        [Fact]
        public void Parse_OfAFileWithoutNameOrDeviceDataOrBrokenAddsNothing()
        {
            using (var printer = new SamplePrinter())
            {
                SettingData data = PTConvert.LoadFromPT(printer.Helper);
                data.Name = "Named";
                string file = PTConvert.SettingToString(printer.Helper, data, printer.Queue);

                // Without SettingName the name is null, but the data is still read.
                SettingList.DriverSettingData noName = Parse(printer, file.Replace("<SettingName>Named</SettingName>", ""));
                Assert.Null(noName.SettingName);
                Assert.True(noName.IsData);

                // Without the dsd:Version attribute the name is kept, but IsData is false.
                SettingList.DriverSettingData noDeviceData = Parse(printer, file.Replace(" dsd:Version=\"1\"", ""));
                Assert.Equal("Named", noDeviceData.SettingName);
                Assert.False(noDeviceData.IsData);

                // A file cut before its closing Settings tag still yields the name, with IsData
                // false.
                SettingList.DriverSettingData broken = Parse(printer, file.Substring(0, file.IndexOf("</dsd:Settings>")));
                Assert.Equal("Named", broken.SettingName);
                Assert.False(broken.IsData);

                Stream output = new MemoryStream();
                // A null input stream gives a null result.
                Assert.Null(PTConvert.Parse(null, ref output, printer.Queue));
            }
        }

        private static SettingList.DriverSettingData Parse(SamplePrinter printer, string file)
        {
            // The output is a scratch MemoryStream; these tests only look at the returned data.
            Stream output = new MemoryStream();
            return PTConvert.Parse(new MemoryStream(Encoding.UTF8.GetBytes(file)), ref output, printer.Queue);
        }

        [Fact]
        public void LoadFromPT_MovesTrayZeroToOneAndConstrainedDuplexToOneSided()
        {
            using (var printer = new SamplePrinter())
            {
                // The capabilities are edited to mark TwoSidedShortEdge as constrained by
                // DeviceSettings, then paired with the sample ticket in an XmlTicket.
                string capabilities = SamplePrinter.ReadAll(printer.Args.Ticket.GetCapabilities().GetReadStream())
                    .Replace("<psf:Option name=\"psk:TwoSidedShortEdge\"", "<psf:Option name=\"psk:TwoSidedShortEdge\" constrained=\"psk:DeviceSettings\"");
                var helper = new Microsoft.Samples.Printers.Extensions.PrintHelperClass(
                    new XmlTicket(SamplePrinter.ReadAll(printer.Args.Ticket.GetReadStream()), capabilities));
                // Tray 0 and short-edge duplex are written straight into the ticket, bypassing
                // SaveToPT.
                helper.SetFeatureOptionVelrotro("PageInputBin", "0");
                helper.SetFeatureOptionVelrotro("JobDuplexAllDocumentsContiguously", Cast.ToString(printer.Index(ComboNum.JobDuplexAllDocumentsContiguously, "TwoSidedShortEdge")));

                // LoadFromPT turns tray 0 into 1 and the constrained duplex option into index 0.
                SettingData data = PTConvert.LoadFromPT(helper);
                Assert.Equal(1, data.ToU(ComboNum.PageInputBin));
                Assert.Equal(0, data.ToU(ComboNum.JobDuplexAllDocumentsContiguously));
            }
        }

        [Fact]
        public void SaveToPT_SendsBookletBindingFromTheCheckBoxAndResolutionFromQuality()
        {
            using (var printer = new SamplePrinter())
            {
                SettingData data = PTConvert.LoadFromPT(printer.Helper);
                // Booklet layout with the bind check box set must come back as JobBindAllDocuments
                // index 1, and Draft_X0300 quality as the _300dpi resolution.
                data.SetInt(ComboNum.JobLayoutType, printer.Index(ComboNum.JobLayoutType, "Booklet"));
                data.SetString(CheckNum.JobBindAllDocuments, "1");
                data.SetString(RadioNum.PageQuality, Cast.ToString(printer.Index(RadioNum.PageQuality, "Draft_X0300")));
                PTConvert.SaveToPT(printer.Helper, data);

                SettingData saved = PTConvert.LoadFromPT(printer.Helper);
                Assert.Equal(1, saved.ToU(ComboNum.JobBindAllDocuments));
                Assert.Equal(Cast.ToString(printer.Index(RadioNum.PageResolution, "_300dpi")), saved.ToString(RadioNum.PageResolution));
                // The caller's settings are left as they were.
                Assert.Equal("1", data.ToString(CheckNum.JobBindAllDocuments));
            }
        }

        [Fact]
        public void SettingToString_EscapesNameAndTicketTextSoStringToSettingReadsThemBack()
        {
            using (var printer = new SamplePrinter())
            {
                // The name and the watermark text hold & and <, which must survive the XML export
                // and come back unchanged; here the queue bag is passed where other tests pass the
                // user bag.
                SettingData data = PTConvert.LoadFromPT(printer.Helper);
                data.SetString(TextNum.PageWatermarkTextText, "R&D <draft>");
                data.Name = "Travel & Home";
                string file = PTConvert.SettingToString(printer.Helper, data, printer.Queue);
                SettingData read = PTConvert.StringToSetting(printer.Helper, file, printer.Queue);
                Assert.Equal("Travel & Home", read.Name);
                Assert.Equal("R&D <draft>", read.ToString(TextNum.PageWatermarkTextText));
                Assert.True(read.IsDeviceInfo);
            }
        }

        [Fact]
        public void WatermarkSelectIndex_PrefersTheLastChoiceAmongEqualRowsAndGivesMinusOneForNone()
        {
            using (var printer = new SamplePrinter())
            {
                SettingData data = PTConvert.LoadFromPT(printer.Helper);
                // With two equal rows, SelectIndex keeps the last choice 1 when it matches, falls
                // back to the first match 0 when the last choice 5 is beyond the list, and gives
                // -1 once the angle matches no row.
                var watermarks = new WatermarkCollection(printer.User) { WatermarkCollection.Convert(data), WatermarkCollection.Convert(data) };
                Assert.Equal(1, watermarks.SelectIndex(data, 1));
                Assert.Equal(0, watermarks.SelectIndex(data, 5));
                data.SetString(TextNum.PageWatermarkTextAngle, "30");
                Assert.Equal(-1, watermarks.SelectIndex(data, 1));
            }
        }

        [Fact]
        public void PrintHelper_LeavesTheTicketForEmptyOrUnknownValuesAndAddsMissingFeatures()
        {
            using (var printer = new SamplePrinter())
            {
                // An empty value and an index beyond the options (999) must leave the ticket text
                // unchanged, byte for byte.
                string before = SamplePrinter.ReadAll(printer.Helper.ticket.GetReadStream());
                printer.Helper.SetFeatureOptionVelrotro("JobBindAllDocuments", "");
                printer.Helper.SetFeatureOptionVelrotro("PageMediaSize", "999");
                Assert.Equal(before, SamplePrinter.ReadAll(printer.Helper.ticket.GetReadStream()));

                // Renaming psk:PageOrientation removes that feature from the ticket; setting
                // option 1 must add it, and after Reset it reads back as 1.
                var ticket = new XmlTicket(before.Replace("psk:PageOrientation", "psk:Removed"), SamplePrinter.ReadAll(printer.Args.Ticket.GetCapabilities().GetReadStream()));
                var helper = new Microsoft.Samples.Printers.Extensions.PrintHelperClass(ticket);
                helper.SetFeatureOptionVelrotro("PageOrientation", "1");
                helper.Reset();
                Assert.Equal("1", helper.GetSelectedOptionIndexVelrotro("PageOrientation"));
            }
        }
    }
}
