/*
 * Edits a grid of rows, each pairing a SchAccountProcType with a DBSource, for an account
 * procedure setup and sends them to the server on Execute. Execute is refused with a warning if
 * any type and source pair appears on more than one row. When a row's type first moves away from
 * None, its TimeOut defaults to 30. Rows can be removed from the grid one at a time, and Clean is
 * never allowed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF;
using Configurator;

namespace Configurator
{
    public class SCHAccountProcManager : UIManagerBase
    {
        ActionViewCommand mServerCommand;

        public CodeControlDescriptor DBSourcesDescriptor { get; protected set; }
        public CodeControlDescriptor UserNameDescriptor { get; protected set; }
        public GridControlDescriptor CDSCHAccountProcRighe { get; protected set; }

        public SCHAccountProcEntity Entity
        {
            get
            {
                return (SCHAccountProcEntity)mEntity;
            }
        }
        public override void OnInit()
        {
            base.OnInit();
            mServerCommand = CreateCommand<ActionViewCommand>();
            // Names the views that feed the database source and user code descriptors.
            DBSourcesDescriptor.ViewName = "DBSources";
            UserNameDescriptor.ViewName = "Users";
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
        }

        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);
            if(e.DataSlave == "SCHAccountProcRighe" && e.Property == "SchAccountProcType")
            {
                var currentItem = e.CurrentItem as SCHAccountProcRigheEntity;
                // Only a change away from None sets the default. Switching between two non-None
                // types keeps whatever TimeOut the row already had.
                if(((SchAccountProcType)e.OldValue == SchAccountProcType.None) && (currentItem.SchAccountProcType != SchAccountProcType.None))
                {
                    currentItem.TimeOut = 30;
                }
            }
        }

        protected override void OnAction(string action)
        {
            switch (action)
            {
                case "Execute":
                    // Counts the type and source pairs that occur more than once. For example,
                    // rows (T, A), (T, A) and (T, B) form groups of sizes 2 and 1, so res is 1 and
                    // Execute is refused.
                    var res = Entity
                    .SCHAccountProcRighe
                    .GroupBy(x => new { x.SchAccountProcType, x.DBSource })
                    .Where(x => x.Count() > 1)
                    .Select(x => x.Key)
                    .Count();
                    if(res > 0)
                    {
                        MessageList errors = new MessageList();
                        errors.Add(new MessageItem("Attenzione ci sono righe duplicate", -1));
                        ClientCommand.ShowUserMessage(new TextItem("Sono state inserite delle righe duplicate", -1), errors);
                    }
                    else
                    {
                        // The server is called only when every type and source pair is unique.
                        mServerCommand.ExecuteAction("Execute", Entity);
                    }
                    break;
                case "RemoveSchAccountProc":
                    // Removes the grid's current row directly from the entity's row list, which is
                    // cast to ObservableList for the removal.
                    var r = (CDSCHAccountProcRighe.CurrentItem as SCHAccountProcRigheEntity);
                    ((ObservableList<SCHAccountProcRigheEntity>)Entity.SCHAccountProcRighe).Remove(r);
                    break;
            }
        }

        protected override bool OnAllowAction(string action)
        {
            switch (action)
            {
                case "Clean":
                    return false;
                default:
                    return base.OnAllowAction(action);
            }
        }
    }
}
