/*
 * Extends the card entity base with a one-to-many list of slave tables and their grid columns and
 * with a list of override actions. The constructor creates both empty, so they are not null on a
 * new instance. Validation adds one rule on top of the base rules: a panel with live controls
 * needs a title.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Configurator
{
    [DataContract]
    public class SDPCardExtEntity : SDPCardEntityBase
    {
        private ObservableList1N<SDPSlaveTableRow, SDPGridColumnRow> mExistingSlaveColumns;
        private ObservableList<SDPOverrideActionRow> mOverrideActions;
        public SDPCardExtEntity()
        {
            // Tables and columns are paired through their Table property, compared as strings on
            // both sides.
            ExistingSlaveColumns = new ObservableList1N<SDPSlaveTableRow, SDPGridColumnRow>(new List<SDPSlaveTableRow>(), new List<SDPGridColumnRow>(), new PropertyRelation("Table", "Table", DataType.String));
            OverrideActions = new ObservableList<SDPOverrideActionRow>();
        }

        [DataMember]
        public ObservableList1N<SDPSlaveTableRow, SDPGridColumnRow> ExistingSlaveColumns
        {
            get { return mExistingSlaveColumns; }
            set
            {
                if (mExistingSlaveColumns != value)
                {
                    RaiseNotifyPropertyChanging("ExistingSlaveColumns");
                    mExistingSlaveColumns = value;
                    RaiseNotifyPropertyChanged("ExistingSlaveColumns");
                }
            }
        }

        [DataMember]
        public ObservableList<SDPOverrideActionRow> OverrideActions
        {
            get
            {
                return mOverrideActions;
            }
            set
            {
                if (mOverrideActions != value)
                {
                    RaiseNotifyPropertyChanging("OverrideActions");
                    mOverrideActions = value;
                    RaiseNotifyPropertyChanged("OverrideActions");
                }
            }
        }


        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);
            // Runs after the base validation, so its error follows the base messages. A title is
            // required only when at least one panel control is not in the Deleted state, and a
            // title of only whitespace counts as blank.
            if (PanelControls.Where(a => a.State != Pellarex.EstroAF.EntityState.Deleted && a.State != Pellarex.EstroAF.EntityState.Deleted).Count() > 0 && string.IsNullOrWhiteSpace(PanelTitle))
            {
                messageList.Add(new MessageItem("Inserire un Titolo", -1, MessageType.Error, "PanelTitle"));
            }
        }
    }
}
