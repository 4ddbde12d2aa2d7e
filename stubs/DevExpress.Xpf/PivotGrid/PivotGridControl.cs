// Stand-in for the DevExpress WPF pivot grid (assembly DevExpress.Xpf.PivotGrid, namespace
// DevExpress.Xpf.PivotGrid), which no package registry serves. Only the members the project
// calls are here, written from those calls; the grid draws nothing.

using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;
using DevExpress.Xpf.PivotGrid.Printing;
using DevExpress.XtraPivotGrid;

namespace DevExpress.Xpf.PivotGrid
{
    /// <summary>
    /// Pivot grid over DataSource. Its layout (the fields with their areas and formats) is saved
    /// to and restored from a stream as XML.
    /// </summary>
    public class PivotGridControl : Control
    {
        public PivotGridControl()
        {
            Fields = new PivotGridFieldCollection();
        }

        public PivotGridFieldCollection Fields { get; }

        public object DataSource { get; set; }

        public bool PrintUnusedFilterFields { get; set; }

        public PrintLayoutMode PrintLayoutMode { get; set; }

        public bool AllowConditionalFormattingMenu { get; set; }

        public int ChartMaxSeriesCount { get; set; }

        // Raised by the real grid on user actions (context menu, drag of a field, filter); the
        // stand-in has no user interface, so only the field list events are ever raised.
        public event EventHandler<PopupMenuShowingEventArgs> PopupMenuShowing;

        public event EventHandler<PivotFieldEventArgs> FieldAreaChanged;

        public event EventHandler<PivotFieldEventArgs> FieldFilterChanged;

        public event RoutedEventHandler ShownFieldList;

        public event RoutedEventHandler HiddenFieldList;

        /// <summary>
        /// The chart points of the grid's current cells. The stand-in computes no cells, so the
        /// list is empty.
        /// </summary>
        public IEnumerable ChartDataSource
        {
            get { return new List<PivotChartDataSourceRowItem>(); }
        }

        public void ShowFieldList()
        {
            ShownFieldList?.Invoke(this, new RoutedEventArgs());
        }

        public void HideFieldList()
        {
            HiddenFieldList?.Invoke(this, new RoutedEventArgs());
        }

        /// <summary>
        /// The stand-in has no filter editor window: nothing is shown.
        /// </summary>
        public void ShowFilterEditor()
        {
        }

        public void ExportToXlsx(string filePath)
        {
            throw new NotSupportedException("The pivot grid stand-in cannot export to Excel: " + filePath);
        }

        public void ExportToPdf(string filePath)
        {
            throw new NotSupportedException("The pivot grid stand-in cannot export to PDF: " + filePath);
        }

        /// <summary>
        /// Restores the layout saved in the file (see RestoreLayoutFromStream).
        /// </summary>
        public void RestoreLayoutFromXml(string filePath)
        {
            using (FileStream stream = File.OpenRead(filePath))
            {
                RestoreLayoutFromStream(stream);
            }
        }

        /// <summary>
        /// Writes the fields as &lt;PivotGridLayout&gt;&lt;Field .../&gt;&lt;/PivotGridLayout&gt; from the
        /// stream's current position; the stream is left open.
        /// </summary>
        public void SaveLayoutToStream(Stream stream)
        {
            XElement root = new XElement("PivotGridLayout",
                Fields.Select(f => new XElement("Field",
                    new XAttribute("Name", f.Name ?? string.Empty),
                    new XAttribute("FieldName", f.FieldName ?? string.Empty),
                    new XAttribute("Area", f.Area),
                    new XAttribute("AreaIndex", f.AreaIndex.ToString(CultureInfo.InvariantCulture)),
                    new XAttribute("CellFormat", f.CellFormat ?? string.Empty),
                    new XAttribute("ValueFormat", f.ValueFormat ?? string.Empty))));
            root.Save(stream);
            stream.Flush();
        }

        /// <summary>
        /// Replaces the fields with those of a layout written by SaveLayoutToStream. An empty
        /// stream leaves the fields as they are.
        /// </summary>
        public void RestoreLayoutFromStream(Stream stream)
        {
            if (stream.CanSeek && stream.Length == 0)
            {
                return;
            }
            XElement root = XElement.Load(stream);
            Fields.Clear();
            foreach (XElement element in root.Elements("Field"))
            {
                PivotGridField field = new PivotGridField((string)element.Attribute("FieldName"), (FieldArea)Enum.Parse(typeof(FieldArea), (string)element.Attribute("Area") ?? "FilterArea"))
                {
                    Name = EmptyToNull((string)element.Attribute("Name")),
                    AreaIndex = int.Parse((string)element.Attribute("AreaIndex") ?? "0", CultureInfo.InvariantCulture),
                    CellFormat = EmptyToNull((string)element.Attribute("CellFormat")),
                    ValueFormat = EmptyToNull((string)element.Attribute("ValueFormat"))
                };
                Fields.Add(field);
            }
        }

        private static string EmptyToNull(string value)
        {
            return string.IsNullOrEmpty(value) ? null : value;
        }
    }
}
