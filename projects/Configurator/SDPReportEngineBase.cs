/*
 * Shared report editing logic. ReadConfiguration fills an SDPReportEntityBase from the deployed
 * menu item, its panels, entity extensions and panel controls, and AddExtensionProperties writes
 * that data back as XML under a report node. Each filter becomes a FilterN property in
 * EntityExtensions plus a control bound to FilterN; on reading, a control is matched to its filter
 * by comparing the control's FieldName with the extension's Name. Panel titles fall back to
 * Principale when none is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using System.Xml.Linq;
using System.IO.Compression;

namespace Configurator
{
    public class SDPReportEngineBase : SDPCommonEngineBase
    {
        protected const string DEFAULT_PANEL_NAME = "Principale";

        public SDPReportEntityBase Entity
        {
            get
            {
                return (SDPReportEntityBase)this.mBusinessEntity;
            }
        }

        protected SDPReportEngineBase(string mItemName)
            : base(mItemName)
        {

        }

        /// <summary>
        /// Returns the entity's panel title unless it is null, empty or whitespace, in which case
        /// Principale is used; subclasses may override this.
        /// </summary>
        protected virtual string GetPanelTitle()
        {
            if (!string.IsNullOrWhiteSpace(this.Entity.PanelTitle))
            {
                return this.Entity.PanelTitle;
            }

            return DEFAULT_PANEL_NAME;
        }

        /// <summary>
        /// Adds EntityExtensions and UIExtensions under the given node, with one AddPanelSDP panel;
        /// each filter then gets one property under EntityExtensions and one control in that panel,
        /// in list order.
        /// </summary>
        protected virtual void AddExtensionProperties(XElement eReportAuto)
        {
            //Property e controlli
            short Iter = 0;

            XElement eEntityExtensions = XDocumentHelper.AddNodeWithIndent(eReportAuto, new XElement("EntityExtensions"));
            XElement eUIExtensions = XDocumentHelper.AddNodeWithIndent(eReportAuto, new XElement("UIExtensions"));
            // Applies the same fallback as GetPanelTitle, so a blank title is written as the
            // override's result, which is Principale by default.
            XElement eFilterPanel = XDocumentHelper.AddNodeWithIndent(eUIExtensions, new XElement("AddPanelSDP",
                    new XAttribute("Description", string.IsNullOrWhiteSpace(this.Entity.PanelTitle) ? this.GetPanelTitle() : this.Entity.PanelTitle),
                    new XAttribute("Type", this.Entity.PanelType.ToString())
                    ));

            foreach (SDPReportFilterRow filter in this.Entity.ReportFilters)
            {
                // Iter is incremented before use, so numbering starts at 1: three filters give
                // Filter1, Filter2 and Filter3 in list order.
                string propertyName = string.Format("Filter{0}", (++Iter).ToString());

                XElement eAddProperty = XDocumentHelper.AddNodeWithIndent(eEntityExtensions, new XElement("AddPropertyFilter"));
                eAddProperty.Add(new XAttribute("Name", propertyName));
                eAddProperty.Add(new XAttribute("DataType", this.FindDataType(filter.RealTableName, filter.FieldName)));
                eAddProperty.Add(new XAttribute("Operator", filter.Operator));
                // AliasTableName is written only when the filter's table name differs from the
                // real one.
                if (filter.Table != filter.RealTableName)
                    eAddProperty.Add(new XAttribute("AliasTableName", filter.Table));
                eAddProperty.Add(new XAttribute("ReportTableName", filter.RealTableName));
                eAddProperty.Add(new XAttribute("ReportFieldName", filter.FieldName));

                // The control element's tag comes from FindControlType, and its DataValue binds to
                // the property name generated above.
                string controlType = this.FindControlType(filter.RealTableName, filter.FieldName, filter.ViewName);
                XElement eFilterControl = XDocumentHelper.AddNodeWithIndent(eFilterPanel, new XElement(controlType));
                eFilterControl.Add(new XAttribute("Description", filter.Title));
                eFilterControl.Add(new XAttribute("Width", filter.Width));
                eFilterControl.Add(new XAttribute("DataValue", this.CreateBindingExpression(propertyName, string.Empty, true)));
                eFilterControl.Add(XDocumentHelper.CreatOptionalAttribute("FormatInfoName", GetFormatInfoName(filter.ControlFormatInfo)));
                eFilterControl.Add(XDocumentHelper.CreatOptionalAttribute("IsRequired", GetRequired(filter.ControlState), false));
                eFilterControl.Add(XDocumentHelper.CreatOptionalAttribute("ViewName", filter.ViewName));
            }
        }

        /// <summary>
        /// Does nothing when no menu item exists for entity.Item, so the entity keeps its current
        /// values.
        /// </summary>
        protected virtual void ReadConfiguration(SDPReportEntityBase entity)
        {
            XmlMenuItemEntity menuItem = XmlDeploymentDAL.GetMenuItem(entity.Item);

            if (menuItem != null)
            {
                entity.Enabled = menuItem.Enabled;
                entity.DBSources = menuItem.DBSourceList;
                entity.Groups = this.TranslateGroups(menuItem);
                entity.Parent = menuItem.Parent;
                entity.Description = menuItem.Description;

                if (string.IsNullOrWhiteSpace(entity.DBSources))
                    entity.DBSources = "Tutte";

                List<XmlUIExtensionsEntity> panels = XmlDeploymentDAL.GetPanels(entity.Item);
                // Only the first panel's type is used.
                if (panels.Count > 0)
                    entity.PanelType = panels.First().PanelType;

                List<XmlEntityExtensionsEntity> filters = XmlDeploymentDAL.GetEntityExtensions(entity.Item);
                List<XmlUIExtensionsControlsEntity> filterControls = XmlDeploymentDAL.GetAllPanelsElements(entity.Item);

                foreach (var filter in filters)
                {
                    SDPReportFilterRow row = new SDPReportFilterRow();
                    row.Operator = filter.Operator;
                    row.Table = filter.TableName;
                    row.RealTableName = filter.ReportTableName;
                    row.FieldName = filter.ReportFieldName;

                    // The first control whose FieldName equals the extension's Name supplies the
                    // display settings; without one, title, width, state, view and format keep
                    // their defaults.
                    XmlUIExtensionsControlsEntity ctrl = filterControls.Where(a => a.FieldName == filter.Name).FirstOrDefault();
                    if (ctrl != null)
                    {
                        row.Title = ctrl.Description;
                        row.Width = ctrl.Width;
                        row.ControlState = this.GetControlState(ctrl);
                        row.ViewName = ctrl.ViewName;
                        row.ControlFormatInfo = this.GetControlFormatInfo(ctrl);
                    }

                    // Rows read from the deployment are marked Unchanged before they are added.
                    row.State = EntityState.Unchanged;
                    entity.ReportFilters.Add(row);
                }
            }
        }

    }
}
