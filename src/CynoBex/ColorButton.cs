using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using Microsoft.Samples.Printing.PrinterExtension.Types;
using Forms = System.Windows.Forms;

namespace CynoBex
{
    /// <summary>
    /// A button showing a colour. A click lets the user choose the colour; Result and Color are
    /// set before the Click event reaches the window.
    /// </summary>
    public class ColorButton : Button
    {
        // The user's custom colours of the colour dialog, kept in the user's property bag.
        private const string CustomColorsName = "CustomColors";

        private IPrinterPropertyBag m_PropertyBag;
        private System.Windows.Media.Color m_Color = Colors.Black;
        private readonly Rectangle m_Sample = new Rectangle() { Width = 40, Height = 12 };

        /// <summary>
        /// True when the last choice was confirmed.
        /// </summary>
        public bool Result { get; private set; }

        /// <summary>
        /// The colour as "#AARRGGBB", which BrushConverter reads.
        /// </summary>
        public string Color
        {
            get
            {
                return m_Color.ToString();
            }
        }

        public ColorButton()
        {
            m_Sample.Fill = new SolidColorBrush(m_Color);
            Content = m_Sample;
        }

        public void Initialize(IPrinterPropertyBag propertyBag, string color)
        {
            m_PropertyBag = propertyBag;
            if (!string.IsNullOrEmpty(color))
            {
                SetColor((System.Windows.Media.Color)ColorConverter.ConvertFromString(color));
            }
        }

        protected override void OnClick()
        {
            using (Forms.ColorDialog dialog = new Forms.ColorDialog())
            {
                dialog.Color = System.Drawing.Color.FromArgb(m_Color.R, m_Color.G, m_Color.B);
                string customColors = PropertyBagCommon.GetString(m_PropertyBag, CustomColorsName);
                if (!string.IsNullOrEmpty(customColors))
                {
                    dialog.CustomColors = System.Array.ConvertAll(customColors.Split(','), int.Parse);
                }

                Result = dialog.ShowDialog() == Forms.DialogResult.OK;
                if (Result)
                {
                    SetColor(System.Windows.Media.Color.FromRgb(dialog.Color.R, dialog.Color.G, dialog.Color.B));
                }
                m_PropertyBag.SetString(CustomColorsName, string.Join(",", dialog.CustomColors));
            }
            base.OnClick();
        }

        private void SetColor(System.Windows.Media.Color color)
        {
            m_Color = color;
            m_Sample.Fill = new SolidColorBrush(color);
        }
    }
}
