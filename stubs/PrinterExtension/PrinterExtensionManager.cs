// Stand-in for the printer-extension library and the print system: raises the
// printing-preferences event for the sample printer.
using System;
using System.IO;
using System.Reflection;
using System.Xml.Linq;
using Microsoft.Samples.Printing.PrinterExtension.Types;

namespace Microsoft.Samples.Printing.PrinterExtension
{
    public class PrinterExtensionManager
    {
        private readonly string dataFolder;

        /// <summary>Keeps the user's data in %SAMPLEPRINTER_DATA%, else under the local application data.</summary>
        public PrinterExtensionManager()
            : this(Environment.GetEnvironmentVariable("SAMPLEPRINTER_DATA")
                ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SamplePrinter"))
        {
        }

        /// <summary>Keeps the user's property bag and committed ticket in dataFolder.</summary>
        public PrinterExtensionManager(string dataFolder)
        {
            this.dataFolder = dataFolder;
        }

        public event EventHandler<PrinterExtensionEventArgs> PrintPreferencesRequested;

        /// <summary>Raises PrintPreferencesRequested for the sample printer.</summary>
        public void Start()
        {
            string committed = Path.Combine(dataFolder, "CommittedTicket.xml");
            string userFile = Path.Combine(dataFolder, "UserProperties.xml");
            var args = new PrinterExtensionEventArgs
            {
                Ticket = new PrintSchemaTicket(File.Exists(committed) ? File.ReadAllText(committed) : Data("DefaultTicket.xml"), Data("Capabilities.xml"), committed),
                UserProperties = new PrinterPropertyBag(File.Exists(userFile) ? XDocument.Load(userFile) : null, userFile),
                Queue = new PrinterQueue("Sample Printer", new PrinterPropertyBag(XDocument.Parse(Data("QueueProperties.xml")), null)),
                WindowParent = IntPtr.Zero,
                Request = new PrinterExtensionRequest(),
            };
            PrintPreferencesRequested?.Invoke(this, args);
        }

        private static string Data(string name)
        {
            using (var reader = new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream(name)))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
