/*
 * Maps column definitions to editable entities for the columns editor and back again. ToUIColumns
 * copies the shared attributes into one entity per definition, then fills each type-specific field
 * by finding the entity with the same Property. ToColumnsDefinition rebuilds a definition for each
 * edited entity through CreateColumnDefinition, keeping the old CharNumber only when a previous
 * column with that Property kept its type. The column type travels as the DesignerColumnType
 * member whose name equals the definition's class name.
 */
using ICSharpCode.WpfDesign.PropertyGrid;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Pellarex.EstroAF.WPF.Designer.TypeEditor;
using ICSharpCode.WpfDesign;
using Pellarex.EstroAF.Designer;
using ICSharpCode.WpfDesign.XamlDom;
using Pellarex.EstroAF.Core;
using ICSharpCode.WpfDesign.Designer.Xaml;
using System.Windows.Media.TextFormatting;

namespace Pellarex.EstroAF.WPF.Designer.TypeEditor
{
    /// <summary>
    /// Helper class to convert columns for the columns editor
    /// </summary>
    public static class UIColumnsEditorHelper
    {
        /// <summary>
        /// Every entity starts as Unchanged with default type-specific values; the passes below
        /// overwrite only the fields the definition's own class carries.
        /// </summary>
        internal static List<UIColumnEditorEntity> ToUIColumns(List<AbstractDefinition> columns)
        {
            // Enum.Parse throws when a definition's class name has no DesignerColumnType member of
            // the same name.
            var columnList = columns.Select(a => new UIColumnEditorEntity
            {
                Property = a.Property,
                Description = a.Description,
                IsReadOnly = a.IsReadOnly,
                State = EntityState.Unchanged,
                ColumnType = (DesignerColumnType)Enum.Parse(typeof(DesignerColumnType), a.GetType().Name),
                ControlDescriptorName = a.ControlDescriptorName,
                FilterbarTablePrefix = a.FilterbarTablePrefix,
                FormatInfoName = string.Empty,
                TextType = TextType.Text,
                TimeInputFormat = TimeInputFormat.HourMinute,
                ViewName = string.Empty,
            }).ToList();

            // Each pass finds its entity with First on Property, so if two definitions share a
            // Property, both updates land on the first entity with that Property.
            columns.OfType<AbstractNumericDefinition>().ToList().ForEach(a =>
            {
                columnList.First(b => a.Property == b.Property).FormatInfoName = a.FormatInfoName;
            });

            columns.OfType<TimeDefinition>().ToList().ForEach(a =>
            {
                columnList.First(b => a.Property == b.Property).TimeInputFormat = a.TimeInputFormat;
            });

            columns.OfType<CodeDefinition>().ToList().ForEach(a =>
            {
                columnList.First(b => a.Property == b.Property).ViewName = a.ViewName;
            });

            columns.OfType<TextDefinition>().ToList().ForEach(a =>
            {
                columnList.First(b => a.Property == b.Property).TextType = a.TextType;
            });

            columns.OfType<ActionDefinition>().ToList().ForEach(a =>
            {
                columnList.First(b => a.Property == b.Property).Action = a.Action;
            });

            columns.OfType<ComboDefinition>().ToList().ForEach(a =>
            {
                columnList.First(b => a.Property == b.Property).EnumName = a.EnumName;
            });

            columns.OfType<ModalDefinition>().ToList().ForEach(a =>
            {
                columnList.First(b => a.Property == b.Property).ItemName = a.ItemName;
            });

            return columnList;
        }

        /// <summary>
        /// Output order follows columnList, and old definitions whose Property no longer appears in
        /// the list are dropped.
        /// </summary>
        internal static List<AbstractDefinition> ToColumnsDefinition(List<UIColumnEditorEntity> columnList, List<AbstractDefinition> oldColumnDefinition)
        {
            var list = new List<AbstractDefinition>();

            foreach (var col in columnList)
            {
                // Matching is by Property alone; among duplicates the first old definition is
                // taken.
                var oldCol = oldColumnDefinition.FirstOrDefault(a => a.Property == col.Property);
                if (oldCol != null)
                {
                    var prevType = (DesignerColumnType)Enum.Parse(typeof(DesignerColumnType), oldCol.GetType().Name);
                    // A column whose type changed is handled like a new one, so its CharNumber is
                    // recomputed rather than kept.
                    if (col.ColumnType == prevType)
                    {
                        list.Add(CreateColumnDefinition(col, oldCol));
                    }
                    else
                    {
                        list.Add(CreateColumnDefinition(col));
                    }
                }
                else
                {
                    list.Add(CreateColumnDefinition(col));
                }
            }

            return list;
        }

        /// <summary>
        /// Creates a new definition of the entity's type with its type-specific field, then copies
        /// the shared attributes; from oldCol only CharNumber is reused.
        /// </summary>
        private static AbstractDefinition CreateColumnDefinition(UIColumnEditorEntity col, AbstractDefinition oldCol = null)
        {
            AbstractDefinition definition = null;
            switch (col.ColumnType)
            {
                case DesignerColumnType.TextDefinition:
                    definition = new TextDefinition() { TextType = col.TextType };
                    break;
                case DesignerColumnType.IntegerDefinition:
                    definition = new IntegerDefinition() { FormatInfoName = col.FormatInfoName };
                    break;
                case DesignerColumnType.DecimalDefinition:
                    definition = new DecimalDefinition() { FormatInfoName = col.FormatInfoName };
                    break;
                case DesignerColumnType.DoubleDefinition:
                    definition = new DoubleDefinition() { FormatInfoName = col.FormatInfoName };
                    break;
                case DesignerColumnType.BooleanDefinition:
                    definition = new BooleanDefinition();
                    break;
                case DesignerColumnType.DateDefinition:
                    definition = new DateDefinition() { FormatInfoName = col.FormatInfoName };
                    break;
                case DesignerColumnType.CodeDefinition:
                    definition = new CodeDefinition() { ViewName = col.ViewName };
                    break;
                case DesignerColumnType.ComboDefinition:
                    definition = new ComboDefinition() { EnumName = col.EnumName };
                    break;
                case DesignerColumnType.ActionDefinition:
                    definition = new ActionDefinition() { Action = col.Action };
                    break;
                case DesignerColumnType.TimeDefinition:
                    definition = new TimeDefinition() { TimeInputFormat = col.TimeInputFormat };
                    break;
                case DesignerColumnType.ModalDefinition:
                    // Modal columns always get a String EditType.
                    definition = new ModalDefinition() { ItemName = col.ItemName, EditType = DataType.String };
                    break;
                default:
                    // Any type without a case here fails with NotSupportedException.
                    throw new NotSupportedException($"Tipo {col.ColumnType} non supportato");
            }
            // Action columns never receive a Property from the entity.
            if (col.ColumnType != DesignerColumnType.ActionDefinition)
                definition.Property = col.Property;
            definition.Description = col.Description;
            // New columns are sized from the description, e.g. "Codice" (6 characters) gives
            // CharNumber 8; a null Description throws here.
            if (oldCol == null)
                definition.CharNumber = 2 + col.Description.Length;
            else
                definition.CharNumber = oldCol.CharNumber;
            definition.ControlDescriptorName = col.ControlDescriptorName;
            definition.FilterbarTablePrefix = col.FilterbarTablePrefix;
            definition.IsReadOnly = col.IsReadOnly;

            return definition;
        }
    }
}
