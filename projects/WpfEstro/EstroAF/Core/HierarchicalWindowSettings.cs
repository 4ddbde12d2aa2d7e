/*
 * Window settings that also hold position and visibility, written to and read from attributes of
 * an XML element. Serializing rounds each number to a whole value and writes visibility as "1" or
 * "0". Deserializing reads them back, leaves NaN for any missing position or size, and treats a
 * missing IsVisible as visible. The internal Serialize and Deserialize give callers in this
 * assembly access to the protected overrides.
 */
using System;
using System.Linq;
using System.Xml.Linq;

namespace Pellarex.EstroAF.Core
{
    public class HierarchicalWindowSettings : WindowSettings
    {
        public HierarchicalWindowSettings()
        {
            IsVisible = true;
        }

        public double Left { get; set; }
        public double Top { get; set; }
        public bool IsVisible { get; set; }

        internal void Serialize(XElement element)
        {
            OnSerialize(element);
        }

        internal void Deserialize(XElement element)
        {
            OnDeserialize(element);
        }

        protected override void OnDeserialize(XElement element)
        {
            XAttribute left = element.Attribute("Left");
            XAttribute top = element.Attribute("Top");
            XAttribute height = element.Attribute("Height");
            XAttribute width = element.Attribute("Width");
            XAttribute isVisible = element.Attribute("IsVisible");

            // Each attribute missing from the element leaves its property as NaN.
            double temp = double.NaN;

            if (left != null)
            {
                temp = GetValue(left.Value);                
            }           
            Left = temp;

            temp = double.NaN;
            if (top != null)
            {
                temp = GetValue(top.Value);                
            }
            Top = temp;

            IsVisible = true;
            if (isVisible != null)
            {
                // Only "1" means visible; any other text, such as "true", gives false.
                IsVisible = isVisible.Value == "1";
            }
            temp = double.NaN;
            if (height != null)
            {
                temp = GetValue(height.Value);
            }
            // Height and Width are kept on the base WindowSettings.
            base.Height = temp;

            temp = double.NaN;
            if (width != null)
            {
                temp = GetValue(width.Value);
            }
            base.Width = temp;
        }

        private double GetValue(string value)
        {
            // double.TryParse uses the current culture and writes 0 on failure, so unparseable
            // text gives 0, not NaN. When the text contains a dot, only the part before it is
            // parsed: "120.6" gives 120.
            double temp = double.NaN;
            double.TryParse(value, out temp);
            if (value.Contains("."))
            {
                double.TryParse(value.Substring(0, value.IndexOf(".")), out temp);
            }

            return temp;
        }

        protected override void OnSerialize(XElement element)
        {
            // Values are rounded to whole numbers, e.g. 120.6 is written as 121; NaN stays NaN
            // after rounding.
            element.Add(new XAttribute("Left", Math.Round(Left, 0)));
            element.Add(new XAttribute("Top", Math.Round(Top, 0)));
            element.Add(new XAttribute("Height", Math.Round(base.Height, 0)));
            element.Add(new XAttribute("Width", Math.Round(base.Width, 0)));
            element.Add(new XAttribute("IsVisible", IsVisible ? "1" : "0"));
        }
    }
}
