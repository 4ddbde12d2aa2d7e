/*
 * Finds the item type that a list control is bound to, and turns that type's properties into
 * combo-box choices for format-condition editors. GetCustomTypeDescriptor first finds the
 * control's data source through GetSourceList. ExtractCustomTypeDescriptor then takes a descriptor
 * from the first item, or from a new instance of the row type when the list is empty.
 * GetCellBindablePropertyDescriptor and FilterNumericType narrow that descriptor's properties.
 * CreatePropertyEnumCollection maps the filtered properties to items whose Value is their position
 * in the list. Both private helpers throw when they find no usable source or descriptor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF;
using System.Collections;
using System.Data;
using System.Text.RegularExpressions;

namespace Pellarex.EstroAF.WPF.Core
{
    public static class FormatConditionDialogHelper
    {        
        /// <summary>
        /// Keeps value types, strings and DateTime, drops any name found in propertiesToExclude,
        /// and sorts by name. propertiesToExclude must not be null.
        /// </summary>
        public static List<PropertyDescriptor> GetCellBindablePropertyDescriptor(ICustomTypeDescriptor entityDescriptor, String[] propertiesToExclude)
        {
            return entityDescriptor.GetProperties().OfType<PropertyDescriptor>()
                   .Where<PropertyDescriptor>(a => a.PropertyType.IsValueType || a.PropertyType == typeof(String) || a.PropertyType == typeof(DateTime))
                   .Where<PropertyDescriptor>(b => !propertiesToExclude.Contains<String>(b.Name))
                   .OrderBy(c => c.Name)
                   .ToList();
        }

        public static ICustomTypeDescriptor GetCustomTypeDescriptor(IListBinding uiListBinding, FrameworkElement uiElement)
        {
            IList sourceList = null;
            Object listFromBinding = null;
            GetSourceList(uiListBinding, uiElement, out sourceList, out listFromBinding);
            return ExtractCustomTypeDescriptor(sourceList, listFromBinding);
        }        

        public static List<PropertyDescriptor> FilterNumericType(List<PropertyDescriptor> propertyDescriptorList, Type[] excludeTypes = null)
        {
            // Numeric here means any value type except Boolean, DateTime and enums, so structs
            // such as Guid or TimeSpan also pass. excludeTypes then removes further exact types.
            var vIListBindingProperties = propertyDescriptorList
             .Where(a => a.PropertyType.IsValueType && a.PropertyType != typeof(Boolean) && a.PropertyType != typeof(DateTime) && !a.PropertyType.IsEnum) as IEnumerable<PropertyDescriptor>;
            if(excludeTypes != null)
            {
                vIListBindingProperties = vIListBindingProperties.Where(a => !excludeTypes.Contains(a.PropertyType));
            }
            return vIListBindingProperties.OrderBy(a => a.Name).ToList();
        }

        private static ICustomTypeDescriptor ExtractCustomTypeDescriptor(IList sourceList, object listFromBinding)
        {
            ICustomTypeDescriptor cstsams = null;
            if (sourceList != null)
            {
                var sourceEnumerator = sourceList.GetEnumerator();
                // Only the first item is examined; the loop breaks right after reading it.
                while (sourceEnumerator.MoveNext())
                {
                    cstsams = sourceEnumerator.Current as ICustomTypeDescriptor;
                    break;
                }
                // Reached when the list is empty or its first item does not implement
                // ICustomTypeDescriptor. In that case the descriptor comes from a new instance of
                // the row type.
                if (cstsams == null)
                {
                    if (listFromBinding is IList)
                    {
                        cstsams = Activator.CreateInstance((listFromBinding as IList).GetRowType()) as ICustomTypeDescriptor;
                    }
                    else if(listFromBinding is IPagedData)
                    {
                        var vPagedData = listFromBinding as IPagedData;
                        // An empty DataTable-backed page has no row to inspect. A row view is
                        // therefore added to the default view of a clone of the table, which has
                        // the same columns without touching the original table's rows.
                        if (vPagedData.ListItemType == typeof(DataRow) && vPagedData.DataTable != null && vPagedData.DataTable.Rows.Count == 0)
                        {
                            cstsams = vPagedData.DataTable.Clone().DefaultView.AddNew();
                        }
                        else
                        {
                            cstsams = Activator.CreateInstance(vPagedData.ListItemType) as ICustomTypeDescriptor;
                        }
                    }
                }
            }

            if (cstsams == null)
            {
                throw new Exception("Il dato non supporta ICustomTypeDescriptor");
            }

            return cstsams;
        }

        private static void GetSourceList(IListBinding uiListBinding, FrameworkElement uiElement, out IList sourceList, out object listFromBinding)
        {
            sourceList = null;
            listFromBinding = null;
            object sourceAll = null;
            IList sourceListTemp = null;
            // A non-empty AutoProperty takes precedence over PropertyPath. If the DataContext has
            // no AbstractCardEntity under "Entity", sourceAll stays null and the exception below
            // is thrown.
            if (!String.IsNullOrEmpty(uiListBinding.AutoProperty))
            {
                var vAutoProperty = uiListBinding.AutoProperty;
                if (vAutoProperty != null)
                {
                    var vAbtractCardEntity = uiElement.DataContext.EvaluatePropertyPath<object>("Entity") as AbstractCardEntity;
                    if (vAbtractCardEntity != null)
                    {
                        string vSlaveName = null;
                        // Example: "{Binding Entity.Orders}" gives the slave name "Orders" by
                        // removing the prefix and the closing brace.
                        if (uiListBinding.AutoProperty.Contains("{Binding Entity."))
                        {
                            vSlaveName = uiListBinding.AutoProperty.Replace("{Binding Entity.", "").Replace("}", "");
                        }
                        else
                        {
                            var vMatch = Regex.Match(uiListBinding.AutoProperty, @"Entity\.AutoSlaves1N\[");
                            var vMatch2 = Regex.Match(uiListBinding.AutoProperty, @"\]");
                            if (vMatch.Success && vMatch2.Success)
                            {
                                // Takes the text between "Entity.AutoSlaves1N[" and the first "]",
                                // so "Entity.AutoSlaves1N[Orders]" yields "Orders".
                                vSlaveName = uiListBinding.AutoProperty.Substring(vMatch.Index + vMatch.Length, (vMatch2.Index) - (vMatch.Index + vMatch.Length));
                            }
                        }
                        sourceAll = vAbtractCardEntity.AutoSlaves1N[vSlaveName];
                    }
                }
            }
            else
            {
                // Paths that begin with "AutoDT[" are not evaluated against the DataContext. The
                // control's own ItemsSource is used instead, which only works when the binding
                // object is an ItemsControl.
                if (uiElement.DataContext != null && !uiListBinding.PropertyPath.StartsWith("AutoDT["))
                {
                    sourceAll = uiElement.DataContext.EvaluatePropertyPath<object>(uiListBinding.PropertyPath);
                }
                else
                {
                    var vItemsControl = uiListBinding as ItemsControl;
                    if (vItemsControl != null)
                    {
                        sourceAll = vItemsControl.ItemsSource;
                    }
                }
            }

            // An IListSource such as a DataTable is unwrapped to its list. The original object is
            // kept in listFromBinding so its row type can still be found when the list is empty.
            if (sourceAll is IListSource)
            {
                sourceListTemp = (sourceAll as IListSource).GetList();
            }
            else if (sourceAll is IList)
            {
                sourceListTemp = sourceAll as IList;
            }
            else
            {
                throw new Exception("Sorgente dati non valida");
            }

            sourceList = sourceListTemp;
            listFromBinding = sourceAll;
        }

        public static EnumCollection<ComboItem> CreatePropertyEnumCollection(List<PropertyDescriptor> propertyDescriptorList)
        {
            var vEnumProperties = new EnumCollection<ComboItem>();
            propertyDescriptorList.ForEach(a =>
            {
                // Value is the descriptor's index in propertyDescriptorList, so a selected combo
                // value maps back to its descriptor by position. IndexOf searches the list once
                // for each item.
                vEnumProperties.Add(new ComboItem()
                {
                    Value = propertyDescriptorList.IndexOf(a),
                    Text = a.Name
                })
                ;
            });
            return vEnumProperties;
        }

        public static EnumCollection<ComboItem> CreateEnumCollectionFromEnum(Type enumType)
        {
            var vItemBinding = new EnumCollection<ComboItem>();
            foreach (var item in Enum.GetValues(enumType))
            {
                // The unboxing cast to int needs an enum whose underlying type is int; other
                // underlying types throw InvalidCastException here.
                vItemBinding.Add(new ComboItem() { Text = Enum.GetName(enumType, item), Value = (int)item });
            }
            return vItemBinding;
        }
    }
}
