/*
 * Base class for a window's saved layout: size, state, pinning, collapsed widgets, code view
 * names, grid panels, navigation filters and an Excel row limit. Serialize writes these into a
 * WindowSettings child of a given element, keyed by ItemName and the runtime type name, and
 * Deserialize reads them back; subclasses add their own data through the OnSerialize and
 * OnDeserialize hooks, which run after the base fields. UserSettings drives both calls and uses
 * IsEmpty to skip saving.
 */
using System;
using System.Xml.Linq;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;

namespace Pellarex.EstroAF.Core
{
    [EditorBrowsable(EditorBrowsableState.Always)]
    public abstract class WindowSettings
    {
        public double Width { get; set; }
        public double Height { get; set; }
        public int WindowState { get; set; }
        public string Name { get; set; }
        public bool DynamicPinned { get; set; }
        public string SelectedContainerName { get; set; }
        public List<string> CollapsedWidgets { get; set; }
        public List<CodeViewNameSetting> CodeViewNames { get; set; }
        public List<GridSetting> GridSettings { get; set; }
        public bool HideWidgetPanel { get; set; }
        public bool RibbonMinimized { get; set; }
        public List<string> DocumentNavigationFilters { get; set; }
        public int ExcelMaxRowNumber { get; set; }

        public WindowSettings()
        {
            // Because DynamicPinned starts true, a new instance is not IsEmpty until it is set to
            // false.
            DynamicPinned = true;
        }

        public bool IsEmpty
        {
            get
            {
                // Size, selection and list fields must all be unset for true; WindowState,
                // HideWidgetPanel, RibbonMinimized and DocumentNavigationFilters are not checked.
                // Example: Width 0, Height NaN, no lists, DynamicPinned false and
                // ExcelMaxRowNumber 0 gives true; setting ExcelMaxRowNumber to 500 makes it false.
                return ((double.IsNaN(Width) || Width == 0) &&
                (double.IsNaN(Height) || Height == 0) &&
                string.IsNullOrEmpty(SelectedContainerName) &&
                !DynamicPinned && 
                (CollapsedWidgets == null || (CollapsedWidgets != null && CollapsedWidgets.Count() == 0)) &&
                (CodeViewNames == null || (CodeViewNames != null && CodeViewNames.Count() == 0)) &&
                (GridSettings == null || (GridSettings != null && GridSettings.Count() == 0)) &&
                ExcelMaxRowNumber == 0);
            }
        }

        /// <summary>
        /// Subclass hooks: OnSerialize receives the entry after the base fields are written,
        /// OnDeserialize the entry after they are read.
        /// </summary>
        protected abstract void OnSerialize(XElement element);
        protected abstract void OnDeserialize(XElement element);

        internal void Serialize(XElement element)
        {
            // Name is part of the entry's key, so serializing without it throws.
            if (string.IsNullOrEmpty(Name))
                throw new Exception("Name non può essere nullo");

            XElement me = null;
            if ((element.Elements().Count()) > 0)
            {

                // Looks for an earlier entry with the same ItemName and type among all children
                // and clears its child nodes; its attributes survive, which is why
                // ExcelMaxRowNumber is removed below.
                me = element.Elements().FirstOrDefault(a => (string)a.Attribute("ItemName") == Name
                    && (string)a.Attribute("Type") == this.GetType().Name);

                if (me != null)
                {
                    me.RemoveNodes();
                }

            }
            var vs = GetVisualSetting();
            var ss = GetSelectionSetting();
            // GetSelectionSetting always returns an element, so this block always runs.
            if (ss != null || vs != null)
            {
                // Without an earlier entry a new WindowSettings element is appended to the parent.
                if (me == null)
                {
                    me = new XElement("WindowSettings", new XAttribute("ItemName", Name), new XAttribute("Type", GetType().Name));
                    element.Add(me);
                }
                if (vs != null)
                {
                    me.Add(vs);
                }
                if (ss != null)
                {
                    me.Add(ss);
                }
                if (CollapsedWidgets != null && CollapsedWidgets.Count > 0)
                {
                    // Blank widget names are dropped; if none remain an empty WidgetCollapsed
                    // element is still written.
                    List<string> wwa = 
                        (from a in CollapsedWidgets 
                        where !string.IsNullOrEmpty(a) 
                        select a).ToList();
                    XElement xe = new XElement("WidgetCollapsed");
                    foreach (string i in wwa)
                    {
                        xe.Add(new XElement("Widget", new XAttribute("Name", i)));
                    }
                    me.Add(xe);
                }

                // Written every time as 1 or 0, even when false.
                XElement ww = new XElement("HideWidgetPanel", HideWidgetPanel ? "1" : "0");
                me.Add(ww);

                if (CodeViewNames != null && CodeViewNames.Count > 0)
                {
                    XElement xe = new XElement("CodeViewNames");
                    foreach (var i in CodeViewNames)
                    {
                        // Entries lacking a ViewName or Property are skipped; a null SlaveName is
                        // stored as an empty string.
                        if (!string.IsNullOrEmpty(i.ViewName) && !string.IsNullOrEmpty(i.Property))
                        {
                            xe.Add(new XElement("CodeViewName",
                                new XAttribute("ViewName", i.ViewName),
                                new XAttribute("Key", i.Key),
                                new XAttribute("Property", i.Property),
                                new XAttribute("SlaveName", i.SlaveName ?? string.Empty)));
                        }
                    }
                    me.Add(xe);
                }

                if (GridSettings != null && GridSettings.Count > 0)
                {
                    XElement eleGrd = new XElement("GridSettings");
                    foreach (var grd in GridSettings)
                    {
                        // A null PropertyPath is stored as empty; both flags are written as their
                        // boolean text.
                        eleGrd.Add(new XElement("GridSetting",
                            new XAttribute("PropertyPath", grd.PropertyPath ?? string.Empty),
                            new XAttribute("IsDetailPanelOpen", grd.IsDetailPanelOpen),
                            new XAttribute("IsFilterOperatorPanelVisibile", grd.IsFilterOperatorPanelVisibile)
                            ));
                    }

                    me.Add(eleGrd);
                }

                if (DocumentNavigationFilters != null && DocumentNavigationFilters.Count > 0)
                {
                    XElement eleDocNav = new XElement("DocumentNavigationFilters");
                    foreach (var filter in DocumentNavigationFilters)
                    {
                        // Blank filters are skipped, though the container element is added even if
                        // all are blank.
                        if (!string.IsNullOrEmpty(filter))
                        {
                            eleDocNav.Add(new XElement("DocumentNavigationFilter", filter));
                        }
                    }

                    me.Add(eleDocNav);
                }

                #region ExcelMaxRowNumber

                // The reused entry keeps its old attributes, so the old limit is dropped first; a
                // new one is written only when above zero, so 0 or a negative limit leaves none.
                var excelMaxRowNumber = me.Attribute("ExcelMaxRowNumber");
                if (excelMaxRowNumber != null)
                {
                    excelMaxRowNumber.Remove();
                }
                if (ExcelMaxRowNumber > 0)
                {
                    me.Add(new XAttribute("ExcelMaxRowNumber", ExcelMaxRowNumber));
                }

                #endregion

                OnSerialize(me);
            }

        }

        private XElement GetSelectionSetting()
        {
            var att = new List<XAttribute>();
            if (!string.IsNullOrEmpty(SelectedContainerName))
                att.Add(new XAttribute("SelectedContainerName", SelectedContainerName));


            // DynamicPinned is always added, so the list is never empty and the null branch below
            // never runs.
            att.Add(new XAttribute("DynamicPinned", DynamicPinned.ToString()));

            if (att.Count > 0)
                return new XElement("SelectionSettings", att.ToArray());
            else
                return null;

        }

        private XElement GetVisualSetting()
        {
            var att = new List<XAttribute>();
            // Size is stored only when set and is rounded to whole units with Math.Round's default
            // to-even rule: 812.6 becomes 813 and 812.5 becomes 812.
            if (!double.IsNaN(Height) && Height != 0)
                att.Add(new XAttribute("Height", Math.Round(Height, 0)));
            if (!double.IsNaN(Width) && Width != 0)
                att.Add(new XAttribute("Width", Math.Round(Width, 0)));
            // WindowState is kept only when nonzero and RibbonMinimized only when true; with
            // nothing to store no VisualSettings element is made.
            if (WindowState != 0)
                att.Add(new XAttribute("WindowState", WindowState));
            if (RibbonMinimized)
                att.Add(new XAttribute("RibbonMinimized", RibbonMinimized));
            if (att.Count > 0)
                return new XElement("VisualSettings", att.ToArray());
            else
                return null;

        }


        internal void Deserialize(XElement element)
        {
            if (element.Attributes("ItemName") != null)
            {
                Name = Convert.ToString(element.Attribute("ItemName").Value);
                if (element.Element("VisualSettings") != null)
                {
                    // Missing attributes fall back to 0, 0, 0 and false.
                    Height = XDocumentHelper.GetOptionalAttributeValue(element.Element("VisualSettings"), "Height", 0.0);
                    Width = XDocumentHelper.GetOptionalAttributeValue(element.Element("VisualSettings"), "Width", 0.0);
                    WindowState = XDocumentHelper.GetOptionalAttributeValue(element.Element("VisualSettings"), "WindowState", 0);
                    RibbonMinimized = XDocumentHelper.GetOptionalAttributeValue(element.Element("VisualSettings"), "RibbonMinimized", false);
                }
                if (element.Element("SelectionSettings") != null)
                {
                    // Falls back to false when the attribute is absent; with no SelectionSettings
                    // element DynamicPinned keeps its current value, true on a new instance.
                    DynamicPinned = XDocumentHelper.GetOptionalAttributeValue(element.Element("SelectionSettings"), "DynamicPinned", false);
                }
                if (element.Elements("WidgetCollapsed").Count() > 0)
                {
                    // Only the first WidgetCollapsed element is read.
                    CollapsedWidgets = element.Element("WidgetCollapsed").Elements("Widget").Select(a => a.Attribute("Name").Value).ToList();
                }

                if (element.Element("HideWidgetPanel") != null)
                {
                    // Only the text 1 means true; anything else clears the flag.
                    HideWidgetPanel = element.Element("HideWidgetPanel").Value == "1" ? true : false;
                }

                var codeViewNames = element.Elements("CodeViewNames");
                // Collects CodeViewName entries across all CodeViewNames elements; Key falls back
                // to 0 and the text attributes to null. Without the element the current list is
                // kept.
                if (codeViewNames.Count() > 0)
                {
                    var codeViewNamesTmp = new List<CodeViewNameSetting>();
                    foreach (var codeViewName in codeViewNames.Elements("CodeViewName"))
                    {
                        codeViewNamesTmp.Add(new CodeViewNameSetting
                        {
                            Key = XDocumentHelper.GetOptionalAttributeValue<short>(codeViewName, "Key", 0),
                            ViewName = XDocumentHelper.GetOptionalAttributeValue<string>(codeViewName, "ViewName", null),
                            Property = XDocumentHelper.GetOptionalAttributeValue<string>(codeViewName, "Property", null),
                            SlaveName = XDocumentHelper.GetOptionalAttributeValue<string>(codeViewName, "SlaveName", null),
                        });
                    }
                    CodeViewNames = codeViewNamesTmp;
                }




                var gridSettingN = element.Elements("GridSettings");
                if (gridSettingN.Count() > 0)
                {
                    var gridSettings = new List<GridSetting>();

                    foreach (var gridSetting in gridSettingN.Elements("GridSetting"))
                    {
                        // IsFilterOperatorPanelVisibile falls back to true when absent, while the
                        // other two attributes are read with GetAttributeValue, without a default.
                        gridSettings.Add(new GridSetting
                        {
                            PropertyPath = XDocumentHelper.GetAttributeValue<string>(gridSetting, "PropertyPath"),
                            IsDetailPanelOpen = XDocumentHelper.GetAttributeValue<bool>(gridSetting, "IsDetailPanelOpen"),
                            IsFilterOperatorPanelVisibile = XDocumentHelper.GetOptionalAttributeValue<bool>(gridSetting, "IsFilterOperatorPanelVisibile", true)
                        });
                    }

                    GridSettings = gridSettings;
                }
                else
                {
                    // Unlike the other lists, GridSettings is reset to an empty list, not left as
                    // it was, when the element is absent.
                    GridSettings = new List<GridSetting>();
                }

                var docNavFiltersN = element.Elements("DocumentNavigationFilters");
                if (docNavFiltersN.Count() > 0)
                {
                    var docNavFilters = new List<string>();

                    foreach (var group in docNavFiltersN.Elements("DocumentNavigationFilter"))
                    {
                        if (!string.IsNullOrEmpty(group.Value))
                        {
                            docNavFilters.Add(group.Value);
                        }
                    }

                    // Blank filters are dropped and the property is replaced only when at least
                    // one remains.
                    if (docNavFilters.Count > 0)
                    {
                        this.DocumentNavigationFilters = docNavFilters;
                    }
                }

                #region ExcelMaxRowNumber

                var excelMaxRowNumber = element.Attribute("ExcelMaxRowNumber");
                var excelMaxRowNumberValue = -1;
                // The limit is an attribute of the entry itself; an absent or unparsable value
                // leaves the current ExcelMaxRowNumber unchanged, so abc keeps the old value.
                if (excelMaxRowNumber != null && int.TryParse(excelMaxRowNumber.Value, out excelMaxRowNumberValue))
                {
                    ExcelMaxRowNumber = excelMaxRowNumberValue;
                }

                #endregion

                // Runs last so subclasses see the base fields already filled.
                OnDeserialize(element);
            }
        }
        protected double ParseDouble(string doubleValue)
        {
            double result = double.NaN;
            // TryParse uses the current culture and writes 0 to result when parsing fails, so null
            // or abc returns 0.
            double.TryParse(doubleValue, out result);
            return result;
        }

        protected int ParseInt32(string intValue)
        {
            int result = 0;
            // Returns 0 for null, blank or out-of-range text.
            int.TryParse(intValue, out result);
            return result;
        }

        protected short ParseInt16(string intValue)
        {
            short result = 0;
            // Text outside the short range, such as 40000, returns 0.
            short.TryParse(intValue, out result);
            return result;
        }

        protected bool ParseBoolean(string boolValue)
        {
            bool result = false;
            // Only true or false text, in any letter case, parses; anything else gives false.
            bool.TryParse(boolValue, out result);
            return result;
        }


    }
}
