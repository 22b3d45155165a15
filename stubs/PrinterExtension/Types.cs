// Stand-in for the printer-extension library: the types through which the print system hands
// the print ticket, the queue and the property bags to a printing-preferences program.
using System;
using System.IO;

namespace Microsoft.Samples.Printing.PrinterExtension.Types
{
    /// <summary>Named values of a queue or a user. Reading a missing name throws FileNotFoundException.</summary>
    public interface IPrinterPropertyBag
    {
        int GetInt(string name);
        void SetInt(string name, int value);
        string GetString(string name);
        void SetString(string name, string value);
    }

    /// <summary>A Print Schema document (capabilities) read as XML.</summary>
    public interface IPrintSchemaCapabilities
    {
        Stream GetReadStream();
    }

    /// <summary>A Print Schema print ticket. Closing the write stream replaces the ticket's XML.</summary>
    public interface IPrintSchemaTicket
    {
        Stream GetReadStream();
        Stream GetWriteStream();
        IPrintSchemaCapabilities GetCapabilities();
        IPrintSchemaAsyncOperation ValidateAsync();
        IPrintSchemaAsyncOperation CommitAsync(IPrintSchemaTicket printTicketCommit);
    }

    public interface IPrintSchemaAsyncOperation
    {
        event EventHandler<PrintSchemaAsyncOperationEventArgs> Completed;
        void Start();
    }

    public class PrintSchemaAsyncOperationEventArgs : EventArgs
    {
        public PrintSchemaAsyncOperationEventArgs(int statusHResult, IPrintSchemaTicket ticket)
        {
            StatusHResult = statusHResult;
            Ticket = ticket;
        }

        public int StatusHResult { get; private set; }
        public IPrintSchemaTicket Ticket { get; private set; }
    }

    public interface IPrinterQueue
    {
        string Name { get; }
        IPrinterPropertyBag GetProperties();
    }

    /// <summary>The print system's request behind the event: completed or cancelled once.</summary>
    public interface IPrinterExtensionRequest
    {
        void Complete();
        void Cancel(int hr, string logMessage);
    }
}
