/*
 * Gives each test its own sample printer: a fresh temporary data folder, a PrinterExtensionManager
 * started over it, the event arguments it raises, and a PrintHelperClass over their ticket.
 * Restart repeats the start over the same folder, so whatever the last run saved is read again,
 * and Dispose deletes the folder. XmlTicket is an in-memory ticket whose write stream puts its
 * bytes back into the ticket's XML when it is closed.
 */
using System;
using System.IO;
using System.Text;
using Microsoft.Samples.Printers.Extensions;
using Microsoft.Samples.Printing.PrinterExtension;
using Microsoft.Samples.Printing.PrinterExtension.Types;

namespace CynoBex.Tests
{
    /// <summary>
    /// The stand-in's sample printer over a fresh data folder, received as App receives it.
    /// </summary>
    internal sealed class SamplePrinter : IDisposable
    {
        /// <summary>
        /// A GUID in N form makes each instance's folder unique, so tests never share saved data.
        /// </summary>
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "CynoBexTests", Guid.NewGuid().ToString("N"));
        public PrinterExtensionEventArgs Args;
        public PrintHelperClass Helper;

        public SamplePrinter()
        {
            Directory.CreateDirectory(Folder);
            Restart();
        }

        /// <summary>A new start of the program over the same user data.</summary>
        public void Restart()
        {
            var manager = new PrinterExtensionManager(Folder);
            // Args is set only by this handler, and Helper is built from it after Start, so the
            // event must be raised during Start.
            manager.PrintPreferencesRequested += (sender, e) => Args = e;
            manager.Start();
            Helper = new PrintHelperClass(Args.Ticket);
        }

        /// <summary>
        /// Both bags are taken from the current Args, so after a Restart they come from the new
        /// run.
        /// </summary>
        public IPrinterPropertyBag Queue { get { return Args.Queue.GetProperties(); } }
        public IPrinterPropertyBag User { get { return Args.UserProperties; } }

        public int Index(object feature, string option)
        {
            // The feature enum becomes its name, and MyCast.NameToValue turns that name and the
            // option name into the value the settings hold for this printer.
            return MyCast.NameToValue(MyCast.ToStr(feature), option, Helper);
        }

        public static string ReadAll(Stream stream)
        {
            // Disposing the reader also closes the stream.
            using (var reader = new StreamReader(stream, Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }

        public void Dispose()
        {
            Directory.Delete(Folder, true);
        }
    }

    /// <summary>
    /// A ticket over given XML and capabilities, for capabilities the sample printer lacks.
    /// </summary>
    internal sealed class XmlTicket : IPrintSchemaTicket, IPrintSchemaCapabilities
    {
        private string xml;
        private readonly string capabilities;

        public XmlTicket(string xml, string capabilities)
        {
            this.xml = xml;
            this.capabilities = capabilities;
        }

        public Stream GetReadStream() { return new MemoryStream(Encoding.UTF8.GetBytes(xml)); }
        public Stream GetWriteStream() { return new Writer(this); }
        /// <summary>
        /// The capabilities come back as another XmlTicket whose XML is the capabilities text and
        /// which has no capabilities of its own.
        /// </summary>
        public IPrintSchemaCapabilities GetCapabilities() { return new XmlTicket(capabilities, null); }
        public IPrintSchemaAsyncOperation ValidateAsync() { throw new NotSupportedException(); }
        public IPrintSchemaAsyncOperation CommitAsync(IPrintSchemaTicket printTicketCommit) { throw new NotSupportedException(); }

        private sealed class Writer : MemoryStream
        {
            private readonly XmlTicket owner;
            public Writer(XmlTicket owner) { this.owner = owner; }

            protected override void Dispose(bool disposing)
            {
                // The XML is replaced when the stream is disposed, which Close does, so writes
                // reach the ticket only on close.
                owner.xml = Encoding.UTF8.GetString(ToArray());
                base.Dispose(disposing);
            }
        }
    }
}
