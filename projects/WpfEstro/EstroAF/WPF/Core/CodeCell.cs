/*
 * Keeps a second "linked" property on the row object in step with the ESCode editor of a
 * CodeDefinition column, alongside the cell's normal bound value. ReadLastValue takes a snapshot
 * of the linked property before editing. ValueHasChanged compares that snapshot by string form
 * with the editor's bound value. BeforeChangeValue writes the editor's DataValue back into the
 * linked property, which it finds by name through a property descriptor.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;

namespace Pellarex.EstroAF.WPF.Core
{
    public class CodeCell: Cell
    {
        /// <summary>
        /// Snapshot of the linked property taken in ReadLastValue; ValueHasChanged uses it as the
        /// baseline.
        /// </summary>
        private object mLastLinkedValue;
        
        /// <summary>
        /// Null when the base column definition is not a CodeDefinition; BeforeChangeValue and
        /// ValueHasChanged check for that case.
        /// </summary>
        private CodeDefinition ColumnDefinition
        {
            get { return base.ColumnDefinition as CodeDefinition; }
        }

        protected override void BeforeChangeValue()
        {
            try
            {
                // DisconnectedSource is the placeholder WPF puts in DataContext for a detached
                // item container, so writing then would target no real row.
                if (ColumnDefinition == null || mCellEditAdorner == null || ParentGrid == null || DataContext == BindingOperations.DisconnectedSource || DataContext == null)
                    return;

                var ctrl = mCellEditAdorner.EditingControl as ESCode;
                if (ctrl != null)
                {
                    if (!string.IsNullOrEmpty(ColumnDefinition.LinkedDataValue))
                    {
                        object linkedValue = ReadLinkedDataValue();
                        Pellarex.EstroAF.Core.TypeHelper.GetPropertyDescriptor(DataContext, ColumnDefinition.LinkedDataValue).SetValue(DataContext, linkedValue);
                    }
                }
            }
            catch (Exception ex)
            {
                // Adds diagnostic info to the exception, and the bare throw keeps its original
                // stack trace.
                if (DataContext == null || DataContext == BindingOperations.DisconnectedSource)
                    ex.AddInfo("DebugInfo", "DataContext null o disconnesso");
                
                throw;
            }
                
        }

        protected override void ReadLastValue()
        {
            base.ReadLastValue();

            if (!string.IsNullOrEmpty(ColumnDefinition.LinkedDataValue))
            {
                PropertyDescriptor des = Pellarex.EstroAF.Core.TypeHelper.GetPropertyDescriptor(DataContext, ColumnDefinition.LinkedDataValue);
                mLastLinkedValue = des.GetValue(DataContext);
            }
            
        }

        protected override bool ValueHasChanged()
        {
            var coldef = ColumnDefinition;
            if (coldef != null && !string.IsNullOrEmpty(coldef.LinkedDataValue))
            {
                var ec = mCellEditAdorner.EditingControl as IControlBinding;
                var val = mCellEditAdorner.EditingControl.GetValue(ec.DataPropertyName);

                // Both sides are compared as strings, so an int 5 and the text "5" count as
                // unchanged, and null equals an empty string.
                return Convert.ToString(mLastLinkedValue) != Convert.ToString(val);
            }

            return base.ValueHasChanged();
        }

        /// <summary>
        /// Returns null when there is no linked property name, no editor, or the editor is not an
        /// ESCode.
        /// </summary>
        private object ReadLinkedDataValue()
        {
            if (!string.IsNullOrEmpty(ColumnDefinition.LinkedDataValue) && mCellEditAdorner.EditingControl != null)
            {
                var ctrl = mCellEditAdorner.EditingControl as ESCode;
                if (ctrl != null)
                    return ctrl.DataValue;
            }

            return null;
        }
    }
}
