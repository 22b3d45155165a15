#region Using Directives

using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;

using Microsoft.Samples.Printing.PrinterExtension.Types;

#endregion

namespace Microsoft.Samples.Printers.Extensions
{
    /// <summary>
    /// Reads the driver's capabilities and the live print ticket, and writes settings into the
    /// ticket. Features, parameters and options are matched by the local part of their names,
    /// whatever the prefix; an option's value in the dialogs is its position in the capabilities.
    /// </summary>
    public class PrintHelperClass
    {
        #region Fields

        private static readonly XNamespace psf = "http://schemas.microsoft.com/windows/2003/08/printing/printschemaframework";
        private static readonly XNamespace xsi = "http://www.w3.org/2001/XMLSchema-instance";

        public IPrintSchemaTicket ticket;

        private XDocument capabilities;
        private XDocument printTicket;

        #endregion

        #region Constructor

        public PrintHelperClass(IPrintSchemaTicket ticket)
        {
            this.ticket = ticket;
            using (Stream stream = ticket.GetCapabilities().GetReadStream())
            {
                capabilities = XDocument.Load(stream);
            }
            Reset();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Reads the ticket again, after a whole ticket was written into ticket.GetWriteStream().
        /// </summary>
        public void Reset()
        {
            using (Stream stream = ticket.GetReadStream())
            {
                printTicket = XDocument.Load(stream);
            }
        }

        public bool FeatureExistsVelrotro(string feature)
        {
            return Find(capabilities, "Feature", feature) != null;
        }

        public bool ParameterExistsVelrotro(string parameter)
        {
            return Find(capabilities, "ParameterDef", parameter) != null;
        }

        /// <summary>
        /// Option names of the feature, in the capabilities' order; empty for an unknown feature.
        /// </summary>
        public string[] GetOptionInfoVelrotro(string feature)
        {
            return Options(feature).Select(LocalName).ToArray();
        }

        /// <summary>
        /// "Index" gives each option's position as text; any other name gives the value of the
        /// option's property of that name, e.g. "DisplayName".
        /// </summary>
        public string[] GetOptionInfoVelrotro(string feature, string property)
        {
            XElement[] options = Options(feature);
            if (property == "Index")
            {
                return Enumerable.Range(0, options.Length).Select(i => i.ToString()).ToArray();
            }
            return options.Select(option => Value(option, property)).ToArray();
        }

        /// <summary>
        /// True for each option the capabilities mark as constrained.
        /// </summary>
        public bool[] GetOptionConstraintsVelrotro(string feature)
        {
            return Options(feature).Select(option => option.Attribute("constrained") != null && LocalName((string)option.Attribute("constrained")) != "None").ToArray();
        }

        /// <summary>
        /// [ "Integer" or "String", minimum, maximum (maximum length for strings), unit ].
        /// </summary>
        public string[] GetParameterInfoVelrotroCap(string parameter)
        {
            XElement definition = Find(capabilities, "ParameterDef", parameter);
            if (LocalName(Value(definition, "DataType")) == "string")
            {
                return new string[] { "String", Value(definition, "MinLength"), Value(definition, "MaxLength"), Value(definition, "UnitType") };
            }
            return new string[] { "Integer", Value(definition, "MinValue"), Value(definition, "MaxValue"), Value(definition, "UnitType") };
        }

        /// <summary>
        /// Position of the ticket's option as text; "0" when the ticket lacks the feature or holds
        /// an option the capabilities do not list.
        /// </summary>
        public string GetSelectedOptionIndexVelrotro(string feature)
        {
            XElement selected = Find(printTicket, "Feature", feature)?.Element(psf + "Option");
            int index = selected == null ? -1 : Array.IndexOf(GetOptionInfoVelrotro(feature), LocalName(selected));
            return Math.Max(index, 0).ToString();
        }

        /// <summary>
        /// The ticket's value of the parameter; its default value when the ticket lacks it.
        /// </summary>
        public string GetParameterInfoVelrotroTicket(string parameter)
        {
            XElement init = Find(printTicket, "ParameterInit", parameter);
            if (init != null)
            {
                return init.Element(psf + "Value").Value;
            }
            return Value(Find(capabilities, "ParameterDef", parameter), "DefaultValue");
        }

        /// <summary>
        /// MediaSizeWidth/MediaSizeHeight of each named option, in thousandths of a millimetre; 0
        /// where the option or its size is missing.
        /// </summary>
        public System.Windows.Point[] GetOptionSizeVelrotro(string feature, string[] optionNames)
        {
            XElement[] options = Options(feature);
            return optionNames.Select(name =>
            {
                XElement option = options.FirstOrDefault(o => LocalName(o) == name);
                return new System.Windows.Point(Number(Value(option, "MediaSizeWidth")), Number(Value(option, "MediaSizeHeight")));
            }).ToArray();
        }

        /// <summary>
        /// Selects the option at position indexText and writes the ticket through; an empty index
        /// or one outside the options changes nothing.
        /// </summary>
        public void SetFeatureOptionVelrotro(string feature, string indexText)
        {
            XElement[] options = Options(feature);
            int index;
            if (!int.TryParse(indexText, out index) || index < 0 || index >= options.Length)
            {
                return;
            }

            XElement selected = options[index];
            // The ticket's option carries the scored properties (e.g. the paper size) but not the
            // display names.
            var option = new XElement(psf + "Option", selected.Attribute("name"), selected.Elements(psf + "ScoredProperty"));
            XElement ticketFeature = Find(printTicket, "Feature", feature);
            if (ticketFeature == null)
            {
                Add(new XElement(psf + "Feature", Find(capabilities, "Feature", feature).Attribute("name"), option));
            }
            else
            {
                ticketFeature.Elements(psf + "Option").Remove();
                ticketFeature.Add(option);
            }
            Write();
        }

        /// <summary>
        /// Sets the parameter's value and writes the ticket through; null, an empty number or a
        /// parameter the capabilities do not define changes nothing.
        /// </summary>
        public void SetParameterOptionVelrotro(string parameter, string value)
        {
            XElement definition = Find(capabilities, "ParameterDef", parameter);
            string dataType = Value(definition, "DataType");
            if (definition == null || value == null || (value.Length == 0 && LocalName(dataType) != "string"))
            {
                return;
            }

            XElement init = Find(printTicket, "ParameterInit", parameter);
            if (init == null)
            {
                Add(new XElement(psf + "ParameterInit", definition.Attribute("name"),
                    new XElement(psf + "Value", new XAttribute(xsi + "type", dataType), value)));
            }
            else
            {
                init.Element(psf + "Value").Value = value;
            }
            Write();
        }

        #endregion

        #region Helper

        private static string LocalName(string qualifiedName)
        {
            return qualifiedName.Substring(qualifiedName.IndexOf(':') + 1);
        }

        private static string LocalName(XElement element)
        {
            return LocalName((string)element.Attribute("name") ?? "");
        }

        private static double Number(string text)
        {
            double number;
            return double.TryParse(text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out number) ? number : 0;
        }

        /// <summary>
        /// The psf element of this kind (Feature, ParameterDef, ParameterInit) named name, or null.
        /// </summary>
        private static XElement Find(XDocument document, string kind, string name)
        {
            return document.Descendants(psf + kind).FirstOrDefault(e => LocalName(e) == name);
        }

        private XElement[] Options(string feature)
        {
            XElement definition = Find(capabilities, "Feature", feature);
            return definition == null ? new XElement[0] : definition.Elements(psf + "Option").ToArray();
        }

        /// <summary>
        /// Text of the element's Property or ScoredProperty named property; "" when there is none.
        /// </summary>
        private static string Value(XElement element, string property)
        {
            XElement found = element?.Elements().FirstOrDefault(e => (e.Name == psf + "Property" || e.Name == psf + "ScoredProperty") && LocalName(e) == property);
            return found?.Element(psf + "Value")?.Value ?? "";
        }

        /// <summary>
        /// Adds a feature or parameter to the ticket, declaring the capabilities' prefixes the
        /// ticket does not declare yet.
        /// </summary>
        private void Add(XElement element)
        {
            foreach (XAttribute declaration in capabilities.Root.Attributes().Where(a => a.IsNamespaceDeclaration))
            {
                if (printTicket.Root.Attribute(declaration.Name) == null)
                {
                    printTicket.Root.Add(new XAttribute(declaration));
                }
            }
            printTicket.Root.Add(element);
        }

        private void Write()
        {
            using (Stream stream = ticket.GetWriteStream())
            {
                printTicket.Save(stream);
            }
        }

        #endregion
    }
}
