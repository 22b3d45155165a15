// Stand-in for the print system: the printer queue and the request behind a preferences event.
using System;
using Microsoft.Samples.Printing.PrinterExtension.Types;

namespace Microsoft.Samples.Printing.PrinterExtension
{
    internal class PrinterQueue : IPrinterQueue
    {
        private readonly IPrinterPropertyBag properties;

        public PrinterQueue(string name, IPrinterPropertyBag properties)
        {
            Name = name;
            this.properties = properties;
        }

        public string Name { get; private set; }

        public IPrinterPropertyBag GetProperties()
        {
            return properties;
        }
    }

    /// <summary>Records how the request ended; ending it a second time throws.</summary>
    public class PrinterExtensionRequest : IPrinterExtensionRequest
    {
        /// <summary>Null while open, then "Complete" or "Cancel(hr, message)".</summary>
        public string Outcome { get; private set; }

        public void Complete()
        {
            End("Complete");
        }

        public void Cancel(int hr, string logMessage)
        {
            End("Cancel(" + hr + ", " + logMessage + ")");
        }

        private void End(string outcome)
        {
            if (Outcome != null) throw new InvalidOperationException("The request has already ended: " + Outcome);
            Outcome = outcome;
        }
    }
}
