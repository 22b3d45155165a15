// Stand-in for the print system: a queue's or a user's property bag, kept in an XML file of
// <Int Name="..."> and <String Name="..."> elements.
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using Microsoft.Samples.Printing.PrinterExtension.Types;

namespace Microsoft.Samples.Printing.PrinterExtension
{
    internal class PrinterPropertyBag : IPrinterPropertyBag
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();
        private readonly string file;

        /// <summary>Reads the values from the document; Set* write them to file when it is not null.</summary>
        public PrinterPropertyBag(XDocument document, string file)
        {
            this.file = file;
            if (document == null) return;
            foreach (XElement e in document.Root.Elements())
            {
                values[(string)e.Attribute("Name")] = e.Name == "Int" ? (object)(int)e : e.Value;
            }
        }

        public int GetInt(string name) { return (int)Get(name); }
        public void SetInt(string name, int value) { Set(name, value); }
        public string GetString(string name) { return (string)Get(name); }
        public void SetString(string name, string value) { Set(name, value); }

        private object Get(string name)
        {
            object value;
            if (!values.TryGetValue(name, out value)) throw new FileNotFoundException("No property " + name, name);
            return value;
        }

        private void Set(string name, object value)
        {
            values[name] = value;
            if (file == null) return;
            var root = new XElement("Properties");
            foreach (KeyValuePair<string, object> pair in values)
            {
                root.Add(new XElement(pair.Value is int ? "Int" : "String", new XAttribute("Name", pair.Key), pair.Value));
            }
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            new XDocument(root).Save(file);
        }
    }
}
