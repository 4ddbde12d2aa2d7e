/*
 * Collects label and value rows for a widget entity during an action. The entity must be supplied
 * through SetEntity first. ExecuteAction then clears its rows and runs the overridable Action,
 * whose code calls AddRow or AddOptionalRow to append rows. It returns those rows inside the
 * result's Data.
 */
using System;
using System.Collections.Generic;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.Engines
{
    public class WidgetEngineBase : TempTableSupportBase
    {
        protected WidgetEngineBase(string itemName)
            : base(itemName)
        { }

        internal WidgetConfig Config { get; set; }

        protected AbstractWidgetEntity mEntity;

        internal void SetEntity(AbstractWidgetEntity entity)
        {
            mEntity = entity;
        }

        public void ExecuteCheckEntity(MessageList messageList)
        {
            CheckEntity(messageList);
        }

        protected virtual void CheckEntity(MessageList messageList)
        { }

        public ResultEntity ExecuteAction(string actionName)
        {
            // Each action starts from an empty list, so rows from a previous call are discarded.
            mEntity.Rows = new List<WidgetRow>();

            // A subclass that returns null from Action still gets a fresh result to carry the
            // rows.
            ResultEntity result = Action(actionName) ?? new ResultEntity();

            result.Data.Add("Rows", mEntity.Rows);

            return result;
        }

        protected virtual ResultEntity Action(string actionName)
        {
            return null;
        }

        protected void AddOptionalRow(TextItem label, object value, WidgetAction action)
        {
            AddOptionalRow(label, value, null, action);
        }

        /// <summary>
        /// Aggiunge una riga solo se i dati non sono nulli o default
        /// </summary>
        /// <param name="label"></param>
        /// <param name="value"></param>
        /// <param name="formatInfoName">Se nullo viene incapsulato il value in una stringa</param>
        protected void AddOptionalRow(TextItem label, object value, string formatInfoName = null, WidgetAction action = null)
        {
            // Rows whose value DBHelper.IsDefaultValues treats as default are dropped rather than
            // added.
            if (!DBHelper.IsDefaultValues(value))
            {
                AddRow(label, value, formatInfoName, action);
            }
        }

        protected void AddRow(TextItem label, object value, WidgetAction action)
        {
            AddRow(label, value, null, action);
        }

        /// <summary>
        /// Aggiunge una riga
        /// </summary>
        /// <param name="label"></param>
        /// <param name="value"></param>
        /// <param name="formatInfoName">Se nullo viene incapsulato il value in una stringa</param>
        protected void AddRow(TextItem label, object value, string formatInfoName = null, WidgetAction action = null)
        {
            WidgetRow widgetRow = new WidgetRow
            {
                Label = label,
                Value = value,
                Action = action,
            };

            // An explicit name wins; otherwise the name is inferred from the value's runtime type.
            if (formatInfoName == null)
            {
                widgetRow.FormatInfoName = GetFormatInfoName(value);
            }
            else
            {
                widgetRow.FormatInfoName = formatInfoName;
            }


            // Appends to the list that ExecuteAction created; called outside an action, it adds to
            // whatever list the entity currently holds.
            mEntity.Rows.Add(widgetRow);

        }

        private string GetFormatInfoName(object value)
        {
            string result = null;

            if (value != null)
            {
                // Matches on the short type name: a DateTime gives "Data", a decimal such as 12.5m
                // gives "Valuta", and an int gives "Intero". Strings, other types and null values
                // give null.
                switch (value.GetType().Name)
                {
                    case "DateTime":
                        result = "Data";
                        break;
                    case "Decimal":
                        result = "Valuta";
                        break;
                    case "Int32":
                        result = "Intero";
                        break;
                    // String 
                    default:
                        break;

                }
            }
            return result;
        }
    }
}
