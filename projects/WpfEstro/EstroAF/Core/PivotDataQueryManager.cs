/*
 * Drives a pivot query screen. OnInit creates the server command and wires the multi-selection
 * dialog for filter values. Before that dialog opens, it gets the view's selectable values from
 * the server and preselects the filter's current ones. The "Refresh" action asks the server for
 * the pivot and, when there are no errors, puts the resulting table in Entity.Data and shows the
 * Results container.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.Xml.Linq;
using System.Data;

namespace Pellarex.EstroAF.Core
{
	/// <summary>
    /// Gestisce una interrogazione a pivot
	/// </summary>
	public class PivotDataQueryManager : UIManagerBase
	{
		private PivotDataQueryServerCommand mServerCommand;

		public PivotDataQueryManager()
		{
		}

		public PivotDataQueryEntity Entity
		{
            get { return (mEntity as PivotDataQueryEntity); }
        }

        public ModalControlDescriptor MultipleSeletionControlDescriptor { get; protected set; }


		public override void OnInit()
		{
			base.OnInit();

            
			// BeforeOpen and OnAction both use mServerCommand, so they depend on OnInit having run
			// first.
			mServerCommand = CreateCommand<PivotDataQueryServerCommand>();

            // The descriptor has no null check here, so it must already be set when OnInit runs.
            // ItemName is also the name of the entity requested from the server in BeforeOpen.
            MultipleSeletionControlDescriptor.ItemName = "DataQueryValueSelector";
            MultipleSeletionControlDescriptor.BeforeOpen = MultipleSeletionControlDescriptor_BeforeOpen;
		}
        /// <summary>
        /// Same preparation as the plain data query: loads the view's selectable values and
        /// preselects the filter's current ones.
        /// </summary>
        void MultipleSeletionControlDescriptor_BeforeOpen(BeforeOpenArg arg)
        {
            DataQueryFilterEntity entity = arg.CurrentItem as DataQueryFilterEntity;

            GenericParamEntity genericParamEntity = new GenericParamEntity();
            genericParamEntity.Parameters.Add(new DataParameter("ViewName", DataType.String, entity.ViewName));
            DataQueryValueSelectorEntity dqs = mServerCommand.GetEntity<DataQueryValueSelectorEntity>(MultipleSeletionControlDescriptor.ItemName, genericParamEntity);     
            dqs.SelectedValues = SplitValues(entity);
            arg.InputEntity = dqs;
        }
        /// <summary>
        /// Splits the comma-separated filter value and drops empty items. Numeric filters yield
        /// boxed ints.
        /// </summary>
        private List<object> SplitValues(DataQueryFilterEntity entity)
        {
            // A null Value converts to an empty string, which gives an empty list. For "3,,7" the
            // empty item is dropped, leaving "3" and "7".
            string[] values = Convert.ToString(entity.Value).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

            if (entity.DataType == DataType.Decimal)
            {
                // Each item must be an integer string. For "3,7" the result is the boxed ints 3
                // and 7.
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
                ResultEntity res = mServerCommand.ExecuteAction("Refresh", Entity);
                if (!res.MessageList.HasErrors)
                {
                    // Results leaves the hidden set before it is shown. When the result has
                    // errors, nothing changes and the previous Data stays.
                    DynamicContainers.HiddenContainers.Remove("Results");
                   
                    // The pivot result arrives as a data-contract-serialized DataTable string
                    // under "PIQRY#" plus the item name.
                    string ser = res.Data.Get<string>("PIQRY#" + Entity.ItemName);
                    Entity.Data = (DataTable)SerializeHelper.DataContractDeserialize(ser);

                    DynamicContainers.Show("Results");
                }
			}
			else base.OnAction(action);
		}
	}
}
