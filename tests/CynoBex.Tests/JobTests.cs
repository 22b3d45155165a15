/*
 * Runs each main job of the program end to end against the sample printer from SamplePrinter:
 * loading the ticket into a SettingData, changing a copy and writing it back through validate and
 * commit, saving and reloading presets, exporting and importing a preset file, keeping watermarks,
 * reading the driver version and building the constraint table. Most tests change something, call
 * Restart so the next reads start over the same data folder, and then check what was kept. Option
 * indexes are never written as numbers; printer.Index turns an option name into the index the
 * settings hold, so the tests follow the sample printer's capabilities.
 */
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.Samples.Printing.PrinterExtension.Types;
using PrintTicketConvert;
using Xunit;

namespace CynoBex.Tests
{
    /// <summary>
    /// One test a job of the program, through its own classes joined as the window joins them.
    /// </summary>
    public class JobTests
    {
        [Fact]
        public void Start_ReadsTheTicketIntoTheSettings()
        {
            using (var printer = new SamplePrinter())
            {
                SettingData data = PTConvert.LoadFromPT(printer.Helper);

                // The sample ticket's defaults are A4 paper, automatic tray, Standard_X0600
                // quality, collation on, fit-to-page off, one copy and Arial for watermark text.
                // Combo features are read back as numbers with ToU and radio features as the text
                // of an index, so the expected radio value goes through Cast.ToString.
                Assert.Equal(printer.Index(ComboNum.PageMediaSize, "ISOA4"), data.ToU(ComboNum.PageMediaSize));
                Assert.Equal(printer.Index(ComboNum.PageInputBin, "Auto"), data.ToU(ComboNum.PageInputBin));
                Assert.Equal(Cast.ToString(printer.Index(RadioNum.PageQuality, "Standard_X0600")), data.ToString(RadioNum.PageQuality));
                Assert.True(data.ToBool(CheckNum.DocumentCollate));
                Assert.False(data.ToBool(CheckNum.JobFitToPage));
                Assert.Equal("1", data.ToString(TextNum.JobCopiesAllDocuments));
                Assert.Equal("Arial", data.ToString(TextNum.PageWatermarkTextFontName));
            }
        }

        [Fact]
        public void Ok_WritesTheChangedSettingsIntoTheCommittedTicket()
        {
            using (var printer = new SamplePrinter())
            {
                var original = PTConvert.LoadFromPT(printer.Helper);
                // The changes go into a clone, so original keeps what was loaded until the OK step
                // below copies the working values over it.
                var working = new SettingData();
                original.Clone(working);
                working.SetInt(ComboNum.PageMediaSize, printer.Index(ComboNum.PageMediaSize, "ISOA5"));
                working.SetString(RadioNum.PageQuality, Cast.ToString(printer.Index(RadioNum.PageQuality, "Fine_X1200")));
                working.SetBool(CheckNum.JobFitToPage, true);
                // ISOA3 is chosen as fit-to-size so that the saved fit width and height can be
                // checked below as 297 and 420.
                working.SetInt(ComboNum.JobFitToSize, printer.Index(ComboNum.JobFitToSize, "ISOA3"));
                working.SetString(TextNum.JobCopiesAllDocuments, "3");

                // OK: CopyChangeData, then setPT saves the original into the ticket.
                working.Clone(original);
                PTConvert.SaveToPT(printer.Helper, original);
                // LastSetting is kept in the user bag; the value 1 is checked again after the
                // restart.
                new UserPB(printer.User).LastSetting = 1;

                // The handler records the status and the validated ticket. The assert straight
                // after Start expects Completed to have fired before Start returns, and the commit
                // is given the ticket that the validation handed back.
                int status = 0;
                IPrintSchemaTicket validated = null;
                IPrintSchemaAsyncOperation validation = printer.Args.Ticket.ValidateAsync();
                validation.Completed += (sender, e) => { status = e.StatusHResult; validated = e.Ticket; };
                validation.Start();
                Assert.Equal(0x00040001, status);
                printer.Args.Ticket.CommitAsync(validated).Start();

                // Restart rereads the committed ticket, so the checks below see only what went
                // through SaveToPT and the commit.
                printer.Restart();
                SettingData saved = PTConvert.LoadFromPT(printer.Helper);
                foreach (ComboNum combo in new[] { ComboNum.PageMediaSize, ComboNum.JobFitToSize })
                {
                    Assert.Equal(working.ToString(combo), saved.ToString(combo));
                }
                Assert.Equal(working.ToString(RadioNum.PageQuality), saved.ToString(RadioNum.PageQuality));
                Assert.True(saved.ToBool(CheckNum.JobFitToPage));
                Assert.Equal("3", saved.ToString(TextNum.JobCopiesAllDocuments));
                // Resolution was never set here; it follows from quality, so Fine_X1200 must come
                // back as the _1200dpi option.
                Assert.Equal(printer.Index(RadioNum.PageResolution, "_1200dpi"), Cast.ToU(saved.ToString(RadioNum.PageResolution)));
                // 297 by 420 are the ISO A3 sizes in millimetres, derived from the ISOA3
                // fit-to-size choice.
                Assert.Equal(297.0, saved.ToDouble(TextNum.JobFitToSizeWidth));
                Assert.Equal(420.0, saved.ToDouble(TextNum.JobFitToSizeHeight));
                Assert.Equal(1, new UserPB(printer.User).LastSetting);
            }
        }

        [Fact]
        public void Presets_AreSavedCheckedExportedImportedAndDeleted()
        {
            using (var printer = new SamplePrinter())
            {
                // After the Posters preset is added and saved and the program restarted, the list
                // holds two entries with Posters second, so one entry is already there before the
                // add.
                var list = new SettingList(printer.Helper, printer.User);
                SettingData current = PTConvert.LoadFromPT(printer.Helper);
                current.SetInt(ComboNum.PageMediaSize, printer.Index(ComboNum.PageMediaSize, "ISOA3"));
                list.Add(current.ToSettingListData("Posters", printer.Queue));
                list.Save(printer.Helper);

                printer.Restart();
                list = new SettingList(printer.Helper, printer.User);
                Assert.Equal(2, list.Count);
                Assert.Equal("Posters", list[1].Name);
                Assert.True(SettingSub.Match(current, list[1]));
                // Check gives false for Posters, a name already in the list, and true for Letters,
                // which is not.
                Assert.False(list.Check("Posters"));
                Assert.True(list.Check("Letters"));
                // Reading the list leaves the live ticket as it was.
                Assert.Equal(printer.Index(ComboNum.PageMediaSize, "ISOA4"), PTConvert.LoadFromPT(printer.Helper).ToU(ComboNum.PageMediaSize));

                // Export and import as the preset manager does.
                string file = PTConvert.SettingToString(printer.Helper, list[1], printer.Queue);
                // The export text is parsed with the helper's ticket write stream as output. The
                // stream is closed before Reset, since the ticket takes the written XML only when
                // its write stream closes.
                Stream ticketStream = printer.Helper.ticket.GetWriteStream();
                SettingList.DriverSettingData parsed = PTConvert.Parse(new MemoryStream(Encoding.UTF8.GetBytes(file)), ref ticketStream, printer.Queue);
                ticketStream.Close();
                printer.Helper.Reset();
                Assert.Equal("Posters", parsed.SettingName);
                Assert.True(parsed.IsData);
                // The ticket as parsed, joined with the device data taken from the file, gives a
                // preset that matches the exported one, with the sample printer's three trays and
                // duplex.
                SettingData imported = PTConvert.LoadFromPT(printer.Helper).ToSettingListData("Posters(1)", parsed.DeviceDataList);
                Assert.True(SettingSub.Match(list[1], imported));
                Assert.Equal(3, imported.TrayCount);
                Assert.Equal("True", imported.Duplex);

                // Removing the preset and saving leaves only the entry that was there before the
                // add, as seen after a restart.
                list.RemoveAt(1);
                list.Save(printer.Helper);
                printer.Restart();
                Assert.Single(new SettingList(printer.Helper, printer.User));
            }
        }

        [Fact]
        public void PresetHardware_IsComparedWithTheQueueAsItIsNow()
        {
            using (var printer = new SamplePrinter())
            {
                // now holds the hardware as the queue reports it. The preset is made from the
                // ticket with that queue, exported, then read back with only the user bag, so its
                // hardware values come from the file.
                var now = new SettingData(printer.Queue);
                SettingData preset = PTConvert.LoadFromPT(printer.Helper).ToSettingListData("Mine", printer.Queue);
                string file = PTConvert.SettingToString(printer.Helper, preset, printer.Queue);

                SettingData reread = PTConvert.StringToSetting(printer.Helper, file, printer.User);
                Assert.True(reread.IsDeviceInfo);
                Assert.Equal(now.TrayCount, reread.TrayCount);
                Assert.Equal(new[] { now.A3A4, now.Duplex, now.ColorPrintSupport, now.Quality },
                             new[] { reread.A3A4, reread.Duplex, reread.ColorPrintSupport, reread.Quality });

                // A preset made on a printer without duplex keeps saying so.
                SettingData other = PTConvert.StringToSetting(printer.Helper, file.Replace("OKOptionDuplex\"><dsd:Bool>True", "OKOptionDuplex\"><dsd:Bool>False"), printer.User);
                // Editing the duplex value in the file changes only the reread preset; the values
                // read from the queue still report duplex.
                Assert.Equal("False", other.Duplex);
                Assert.Equal("True", now.Duplex);
            }
        }

        [Fact]
        public void Watermarks_AreKeptInTheUserBagAndExportedIntoTheSettings()
        {
            using (var printer = new SamplePrinter())
            {
                // A watermark made from settings with the text DRAFT is saved to the user bag with
                // 0 as the last choice; after a restart it comes back as the single entry and
                // SelectIndex picks it.
                SettingData data = PTConvert.LoadFromPT(printer.Helper);
                data.SetString(TextNum.PageWatermarkTextText, "DRAFT");
                var watermarks = new WatermarkCollection(printer.User);
                watermarks.Add(WatermarkCollection.Convert(data));
                watermarks.Save();
                new UserPB(printer.User).LastWatermark = 0;

                printer.Restart();
                watermarks = new WatermarkCollection(printer.User);
                Assert.Single(watermarks);
                Assert.Equal(0, watermarks.SelectIndex(data, new UserPB(printer.User).LastWatermark));

                SettingData target = PTConvert.LoadFromPT(printer.Helper);
                // Export copies watermark 0 into target; SelectIndex with -1 as the last choice
                // still finds row 0, because target now matches it.
                watermarks.Export(target, 0);
                Assert.Equal("DRAFT", target.ToString(TextNum.PageWatermarkTextText));
                Assert.Equal(0, watermarks.SelectIndex(target, -1));
            }
        }

        [Fact]
        public void Version_IsReadFromTheQueueAsTheVersionWindowSplitsIt()
        {
            using (var printer = new SamplePrinter())
            {
                // The driver version text splits on its comma into two parts, the second of them
                // with four dot-separated parts; the internal version only has to be non-empty.
                string[] driverVer = QueuePB.GetDriverVer(printer.Queue).Split(',');
                Assert.Equal(2, driverVer.Length);
                Assert.Equal(4, driverVer[1].Split('.').Length);
                Assert.False(string.IsNullOrEmpty(QueuePB.GetInternalVer(printer.Queue)));
            }
        }

        [Fact]
        public void ConstraintTable_RowsNameTheSamplePrintersFeaturesAndOptions()
        {
            using (var printer = new SamplePrinter())
            {
                // SetParam is given the preset list, the queue bag and null; the tables it fills
                // are read through ConstrainedCache.
                var table = new SettingTable(printer.Helper);
                table.SetParam(new SettingList(printer.Helper, printer.User), printer.Queue, null);

                // Each constrained row holds two feature-and-option pairs, and each pair must
                // exist on the sample printer.
                Assert.NotEmpty(table.ConstrainedCache.ConstrainedArray);
                foreach (string[] row in table.ConstrainedCache.ConstrainedArray)
                {
                    Assert.Equal(4, row.Length);
                    AssertOption(printer, row[0], row[1]);
                    AssertOption(printer, row[2], row[3]);
                }
                // Return rows hold a feature and a '|'-separated list of options; at least one row
                // lists several, and each option is checked on its own.
                Assert.Contains(table.ConstrainedCache.ReturnArray, row => row[1].Contains("|"));
                foreach (string[] row in table.ConstrainedCache.ReturnArray)
                {
                    foreach (string option in row[1].Split('|'))
                    {
                        AssertOption(printer, row[0], option);
                    }
                }
            }
        }

        /// <summary>
        /// WarningSub reads only combo and radio features, and each value names one of their
        /// options ("!" negates it; "UserForm,..." stands for every user-defined paper).
        /// </summary>
        private static void AssertOption(SamplePrinter printer, string feature, string value)
        {
            // The feature is passed as the failure message, so a failing row shows which name was
            // unknown.
            Assert.True(System.Enum.IsDefined(typeof(ComboNum), feature) || System.Enum.IsDefined(typeof(RadioNum), feature), feature);
            // The option names for the feature come from the helper; a UserForm value only needs
            // some option that contains UserForm.
            string[] options = printer.Helper.GetOptionInfoVelrotro(feature);
            if (value.StartsWith("UserForm"))
            {
                Assert.Contains(options, option => option.Contains("UserForm"));
            }
            else
            {
                Assert.Contains(value.TrimStart('!'), options);
            }
        }
    }
}
