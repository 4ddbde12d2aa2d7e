/*
 * Keeps the selector entity's SelectedValues in step with the IsSelected column of its "Values"
 * rows and, on "Ok", joins them into a comma-separated Result. After data loads, the client is
 * told to initialise itself from the entity. Keys are read as short or int when the key type is
 * Decimal and as strings otherwise, and the same test decides how "Ok" turns them into text.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Data;

namespace Pellarex.EstroAF.Core
{
    public class DataQueryValueSelectorManager : UIManagerBase
    {       
        public DataQueryValueSelectorManager()
        {
        }

        public DataQueryValueSelectorEntity Entity
        {
            get { return mEntity as DataQueryValueSelectorEntity; }
        }


        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            ClientCommand.CustomCommand("InitFromEntity");
        }


        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            if (e.DataSlave == "Values")
            {
                if (e.Property == "IsSelected")
                {
                    // Only DataRowView items are handled; any other item is ignored for this
                    // property.
                    DataRowView rowView = e.CurrentItem as DataRowView;
                    if (rowView != null)
                    {
                        object key = null;
                        if (Entity.UniqueKeyDataType == DataType.Decimal)
                        {
                            // Decimal keys are boxed as short when the key column is Int16,
                            // otherwise as int.
                            if (rowView.Row.Table.Columns[Entity.UniqueKey].DataType == typeof(short))
                            {
                                key = rowView.GetField<short>(Entity.UniqueKey);
                            }
                            else
                            {
                                key = rowView.GetField<int>(Entity.UniqueKey);
                            }
                        }
                        else
                        {
                            key = rowView.GetField<string>(Entity.UniqueKey);
                        }

                        // Any IsSelected state other than these two leaves SelectedValues
                        // unchanged.
                        switch (rowView.GetField<TempTableColumnIsSelected>("IsSelected"))
                        {
                            case TempTableColumnIsSelected.Unselected:
                                Entity.SelectedValues.Remove(key);
                                break;
                            case TempTableColumnIsSelected.Selected:
                                Entity.SelectedValues.Add(key);
                                break;
                        }
                    }
                }
                else base.OnDataSlaveChanged(e);
            }
            else base.OnDataSlaveChanged(e);
        }


        protected override void OnAction(string action)
        {
            if (action == "Ok")
            {
                string[] values = null;

                if (Entity.UniqueKeyDataType == DataType.Decimal)
                {
                    // Numeric keys are turned into text with ToString, while for string keys
                    // OfType drops any entry that is not a string. Example: selected keys 3 and 7
                    // give a Result of "3,7"; no selection gives an empty string.
                    values = Entity.SelectedValues.Select(a => a.ToString()).ToArray();
                }
                else
                {
                    values = Entity.SelectedValues.OfType<string>().ToArray();
                }

                Entity.Result = string.Join(",", values);
            }
            else
            {
                base.OnAction(action);
            }
        }
    }
}
