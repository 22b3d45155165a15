// Stand-in for the printer-extension library: the printing-preferences event.
using System;
using Microsoft.Samples.Printing.PrinterExtension.Types;

namespace Microsoft.Samples.Printing.PrinterExtension
{
    public class PrinterExtensionEventArgs : EventArgs
    {
        public IPrintSchemaTicket Ticket { get; set; }
        public IPrinterPropertyBag UserProperties { get; set; }
        public IPrinterQueue Queue { get; set; }
        public IntPtr WindowParent { get; set; }
        public IPrinterExtensionRequest Request { get; set; }
    }
}
