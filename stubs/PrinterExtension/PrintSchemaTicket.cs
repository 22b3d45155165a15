// Stand-in for the print system: a print ticket held as XML text, the printer's capabilities,
// and the validate/commit operations on the ticket.
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using Microsoft.Samples.Printing.PrinterExtension.Types;

namespace Microsoft.Samples.Printing.PrinterExtension
{
    internal class PrintSchemaTicket : IPrintSchemaTicket
    {
        private const int S_OK = 0;
        private const int S_PT_NO_CONFLICT = 0x00040001;
        private const int E_INVALIDARG = unchecked((int)0x80070057);
        private static readonly XNamespace psf = "http://schemas.microsoft.com/windows/2003/08/printing/printschemaframework";

        private string xml;
        private readonly string capabilities;
        private readonly string commitFile;

        /// <param name="commitFile">Where CommitAsync persists the committed ticket.</param>
        public PrintSchemaTicket(string xml, string capabilities, string commitFile)
        {
            this.xml = xml;
            this.capabilities = capabilities;
            this.commitFile = commitFile;
        }

        public Stream GetReadStream()
        {
            return new MemoryStream(Encoding.UTF8.GetBytes(xml));
        }

        public Stream GetWriteStream()
        {
            return new WriteStream(this);
        }

        public IPrintSchemaCapabilities GetCapabilities()
        {
            return new Capabilities(capabilities);
        }

        /// <summary>No conflict when every option the ticket selects is one the capabilities offer.</summary>
        public IPrintSchemaAsyncOperation ValidateAsync()
        {
            return new AsyncOperation(() =>
            {
                XDocument caps = XDocument.Parse(capabilities);
                XDocument ticket;
                try
                {
                    ticket = XDocument.Parse(xml);
                }
                catch (XmlException)
                {
                    return new PrintSchemaAsyncOperationEventArgs(E_INVALIDARG, this);
                }
                // This stub only checks that each selected option appears under a feature of the
                // same name in the capabilities, ignoring namespace prefixes; the print system
                // validates the ticket through the printer driver instead.
                bool valid = ticket.Descendants(psf + "Option").All(option => caps.Descendants(psf + "Feature").Any(feature =>
                    LocalName(feature) == LocalName(option.Parent) && feature.Elements(psf + "Option").Any(o => LocalName(o) == LocalName(option))));
                return valid
                    ? new PrintSchemaAsyncOperationEventArgs(S_PT_NO_CONFLICT, new PrintSchemaTicket(xml, capabilities, commitFile))
                    : new PrintSchemaAsyncOperationEventArgs(E_INVALIDARG, this);
            });
        }

        public IPrintSchemaAsyncOperation CommitAsync(IPrintSchemaTicket printTicketCommit)
        {
            return new AsyncOperation(() =>
            {
                using (var reader = new StreamReader(printTicketCommit.GetReadStream()))
                {
                    xml = reader.ReadToEnd();
                }
                Directory.CreateDirectory(Path.GetDirectoryName(commitFile));
                // Here a commit writes the ticket's XML to a local file rather than handing it to
                // the print system.
                File.WriteAllText(commitFile, xml);
                return new PrintSchemaAsyncOperationEventArgs(S_OK, this);
            });
        }

        private static string LocalName(XElement element)
        {
            string name = (string)element.Attribute("name") ?? "";
            return name.Substring(name.IndexOf(':') + 1);
        }

        /// <summary>Replaces the ticket's XML with what was written when it is closed.</summary>
        private class WriteStream : MemoryStream
        {
            private PrintSchemaTicket owner;

            public WriteStream(PrintSchemaTicket owner)
            {
                this.owner = owner;
            }

            protected override void Dispose(bool disposing)
            {
                if (owner != null)
                {
                    owner.xml = new StreamReader(new MemoryStream(ToArray()), Encoding.UTF8).ReadToEnd();
                    owner = null;
                }
                base.Dispose(disposing);
            }
        }

        private class Capabilities : IPrintSchemaCapabilities
        {
            private readonly string xml;

            public Capabilities(string xml)
            {
                this.xml = xml;
            }

            public Stream GetReadStream()
            {
                return new MemoryStream(Encoding.UTF8.GetBytes(xml));
            }
        }

        /// <summary>Runs its work on Start and raises Completed with the result.</summary>
        private class AsyncOperation : IPrintSchemaAsyncOperation
        {
            private readonly Func<PrintSchemaAsyncOperationEventArgs> work;

            public AsyncOperation(Func<PrintSchemaAsyncOperationEventArgs> work)
            {
                this.work = work;
            }

            public event EventHandler<PrintSchemaAsyncOperationEventArgs> Completed;

            public void Start()
            {
                PrintSchemaAsyncOperationEventArgs result = work();
                Completed?.Invoke(this, result);
            }
        }
    }
}
