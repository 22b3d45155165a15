// Stand-in for the printer-extension library and the print system: raises the
// printing-preferences event for the sample printer.
using System;

namespace Microsoft.Samples.Printing.PrinterExtension
{
    public class PrinterExtensionManager
    {
        public event EventHandler<PrinterExtensionEventArgs> PrintPreferencesRequested;

        /// <summary>Raises PrintPreferencesRequested for the sample printer.</summary>
        public void Start()
        {
            throw new NotImplementedException();
        }
    }
}
