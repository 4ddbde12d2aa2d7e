/*
 * Reads formatting actions from XML attributes. FormatAction parses font weight, foreground and
 * background colours and a whole-row flag, while FormatInfoAction copies three override strings.
 * Both call base.Parse first and then read only their own attributes, so missing attributes leave
 * properties at their defaults.
 */
using System;
using System.Windows;
using System.Xml.Linq;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.WPF
{
    public class FormatAction : AbstractFormatAction
    {
        #region Public Constructors

        #endregion Public Constructors

        #region Public Properties

        public FontWeight FontWeight { get; set; }

        public FormatColorsEnum Foreground { get; set; }

        public FormatColorsEnum Background { get; set; }

        public bool WholeRow { get; set; }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// A colour name that ParseColor cannot read stops parsing with an exception.
        /// </summary>
        internal override void Parse(XElement xElem)
        {
            base.Parse(xElem);

            FontWeightConverter fontWeightConverter = new FontWeightConverter();

            XAttribute FontWeightAttr = xElem.Attribute("FontWeight");
            // FontWeight goes through WPF's FontWeightConverter, so names such as "Bold" are
            // accepted; an absent or empty attribute leaves the current value, here and for each
            // attribute below.
            if (FontWeightAttr != null && !string.IsNullOrEmpty(FontWeightAttr.Value))
            {
                this.FontWeight = (FontWeight)fontWeightConverter.ConvertFromString(FontWeightAttr.Value);
            }

            XAttribute ForegroundAttr = xElem.Attribute("Foreground");
            if (ForegroundAttr != null && !string.IsNullOrEmpty(ForegroundAttr.Value))
            {
                this.Foreground = ParseColor(ForegroundAttr.Value);
            }

            XAttribute BackgroundAttr = xElem.Attribute("Background");
            if (BackgroundAttr != null && !string.IsNullOrEmpty(BackgroundAttr.Value))
            {
                this.Background = ParseColor(BackgroundAttr.Value);
            }

            XAttribute WholeRowAttr = xElem.Attribute("WholeRow");
            if (WholeRowAttr != null && !string.IsNullOrEmpty(WholeRowAttr.Value))
            {
                // Only "1" or "true" in any letter case set true; any other non-empty text sets
                // false.
                this.WholeRow = (WholeRowAttr.Value == "1" || WholeRowAttr.Value.ToLower() == "true");
            }
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Enum.TryParse here is case-sensitive and also accepts numeric strings; a name outside
        /// FormatColorsEnum throws an Exception whose message includes the value.
        /// </summary>
        private FormatColorsEnum ParseColor(string value)
        {
            FormatColorsEnum color = FormatColorsEnum.NotDefined;
            if (!string.IsNullOrEmpty(value) && Enum.TryParse<FormatColorsEnum>(value, out color))
            {
                return color;
            }
            throw new Exception(value + " non è un colore valido, utilizzare un valore dell'enumerativo FormatColorsEnum");
        }

        #endregion Private Methods
    }

    public class FormatInfoAction : AbstractFormatAction
    {
        #region Public Properties

        public string OverrideDecimalNumber { get; set; }

        public string OverrideSymbol { get; set; }

        public string OverrideName { get; set; }

        #endregion Public Properties

        #region Internal Methods

        internal override void Parse(XElement xElem)
        {
            base.Parse(xElem);

            // Attributes are copied as raw strings with no validation; an empty attribute sets an
            // empty string, and an absent one leaves null.
            if (xElem.Attribute("OverrideDecimalNumber") != null)
            {
                this.OverrideDecimalNumber = xElem.Attribute("OverrideDecimalNumber").Value;
            }

            if (xElem.Attribute("OverrideSymbol") != null)
            {
                this.OverrideSymbol = xElem.Attribute("OverrideSymbol").Value;
            }

            if (xElem.Attribute("OverrideName") != null)
            {
                this.OverrideName = xElem.Attribute("OverrideName").Value;
            }
        }

        #endregion Internal Methods
    }

    /// <summary>
    /// Pairs an integer value with an image name string and has no behaviour of its own.
    /// </summary>
    public class IconDefinition
    {
        #region Public Properties

        public Int32 Value { get; set; }

        public String ImageQualifiedName { get; set; }

        #endregion Public Properties
    }
}
