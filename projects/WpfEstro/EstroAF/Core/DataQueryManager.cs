/*
 * Drives a data query screen: before a "Refresh" it checks that each mandatory filter has a value,
 * then sends the entity to the server command and shows the returned paged data in the "Results"
 * container. When a filter's multiple-value selector opens, it asks the server for a selector
 * entity built for that filter's view and preselects the values the filter already holds as a
 * comma-separated string. OnInit must run first, because it creates the server command that both
 * Refresh and the selector depend on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Pellarex.EstroAF;

namespace Pellarex.EstroAF.Core
{
    public class DataQueryManager : UIManagerBase
    {
        /// <summary>
        /// Created in OnInit; used by Refresh and by the selector to reach the server.
        /// </summary>
        private DataQueryServerCommand mServerCommand;

        public DataQueryManager()
        {
        }

        public DataQueryEntity Entity
        {
            // Null when the loaded entity is not a DataQueryEntity.
            get { return (mEntity as DataQueryEntity); }
        }  

        public ModalControlDescriptor MultipleSeletionControlDescriptor { get; protected set; }

        public override void OnInit()
        {
            base.OnInit();

            mServerCommand = CreateCommand<DataQueryServerCommand>();

            // The item name doubles as the entity name requested from the server in
            // MultipleSeletionControlDescriptor_BeforeOpen, so the two stay tied.
            MultipleSeletionControlDescriptor.ItemName = "DataQueryValueSelector";
            MultipleSeletionControlDescriptor.BeforeOpen = MultipleSeletionControlDescriptor_BeforeOpen;
        }
      

        protected override MessageList OnBeforeAction(string action)
        {
            // The base result may be null; a new list is used so errors can always be added.
            MessageList messages = base.OnBeforeAction(action) ?? new MessageList();

            if (action == "Refresh")
            {
                foreach (DataQueryFilterEntity entity in Entity.Filters)
                {
                    if (entity.IsMandatory)
                    {
                        // A Between filter needs both bounds: Value is checked as the "from" end
                        // and OtherValue as the "to" end, each reported with its own message.
                        if (entity.Operator == Operator.Between)
                        {
                            if (DBHelper.IsDefaultValues(entity.Value))
                            {
                                messages.Add(new MessageItem("Inserire il valore per Da " + entity.FieldName, -1, MessageType.Error));
                            }

                            if (entity.Operator == Operator.Between && DBHelper.IsDefaultValues(entity.OtherValue))
                            {
                                messages.Add(new MessageItem("Inserire il valore per A " + entity.FieldName, -1, MessageType.Error));
                            }
                        }
                        else
                        {
                            if (DBHelper.IsDefaultValues(entity.Value))
                            {
                                messages.Add(new MessageItem("Inserire il valore per " + entity.FieldName, -1, MessageType.Error));
                            }
                        }
                    }
                }
            }
            
            return messages;
        }

        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            // Changes in the "Filters" rows go to the client to update control descriptions and
            // are not passed to the base handler.
            if (e.DataSlave == "Filters")
            {
                ClientCommand.CustomCommand("ImpostaDescrizioneControlli", e.CurrentItem);
            }
            else
            {
                base.OnDataSlaveChanged(e);
            }
        }

        void MultipleSeletionControlDescriptor_BeforeOpen(BeforeOpenArg arg)
        {
            // CurrentItem is the filter row whose selector is opening.
            DataQueryFilterEntity entity = arg.CurrentItem as DataQueryFilterEntity;

            GenericParamEntity genericParamEntity = new GenericParamEntity();
            genericParamEntity.Parameters.Add(new DataParameter("ViewName", DataType.String, entity.ViewName));
            DataQueryValueSelectorEntity dqs = mServerCommand.GetEntity<DataQueryValueSelectorEntity>(MultipleSeletionControlDescriptor.ItemName, genericParamEntity);
            dqs.SelectedValues = SplitValues(entity);
            arg.InputEntity = dqs;
        }
        private List<object> SplitValues(DataQueryFilterEntity entity)
        {
            // Example: a Value of "3,,7" gives "3" and "7", since empty entries are dropped; for
            // Decimal filters these become the boxed ints 3 and 7, other types stay strings. A
            // null Value gives an empty list, since Convert.ToString returns an empty string for
            // null.
            string[] values = Convert.ToString(entity.Value).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

            if (entity.DataType == DataType.Decimal)
            {
                return values.Select(a => Convert.ToInt32(a)).Cast<object>().ToList<object>();
            }
            else
            {
                return values.Cast<object>().ToList<object>();
            }
        }

        protected override void OnAction(string action)
        {
            if (action == "Refresh")
            {                
                // Only a result without errors unhides and fills the Results container; the data
                // is read under "QRY#" plus the entity's ItemName, e.g. "QRY#Sales" for an
                // ItemName of "Sales".
                ResultEntity res = mServerCommand.ExecuteAction("Refresh", Entity);
                if (!res.MessageList.HasErrors)
                {
                    DynamicContainers.HiddenContainers.Remove("Results");
                    Entity.Data = res.Data.Get<PagedData>("QRY#" + Entity.ItemName);
                    DynamicContainers.Show("Results");
                }
            }
            else
            {
                base.OnAction(action);
            }
        }
    }
}
