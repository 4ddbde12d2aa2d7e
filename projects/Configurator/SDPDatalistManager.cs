/*
 * Drives an editing card for a list of SDPDataListRow items: rows can be added, removed and
 * previewed, and the selected row decides which detail editors are read-only. OnInit creates the
 * server command and hooks the tree's selection change, which copies the selected row into
 * Entity.Current and sets the four descriptors' read-only flags. OnAllowAction first blocks every
 * action when Entity.SDP is false or EstroHelper.CheckSDPOperation returns non-null. It then
 * applies per-action rules. After data loads, a warning is shown when the entity is not SDP.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using System.Collections.Generic;
using System;

namespace Configurator
{
    public class SDPDatalistManager : CommonUIManager
    {
        #region Server command

        /// <summary>
        /// Assigned only in OnInit, so a DatalistPreview action before OnInit would hit a null
        /// command.
        /// </summary>
        CardCommand mServerCommand;

        #endregion

        public ListBoxControlDescriptor TreeDescriptor { get; protected set; }
        public ControlDescriptor ConfigurationDescriptor { get; protected set; }
        public ControlDescriptor HideDescriptor { get; protected set; }
        public ControlDescriptor ConfigurationRequiredDescriptor { get; protected set; }
        public ControlDescriptor OnlineDayColumnControlDescriptor { get; protected set; }

        /// <summary>
        /// Direct cast of the base entity, so it throws if the bound entity is not an
        /// SDPDatalistEntity.
        /// </summary>
        public new SDPDatalistEntity Entity
        {
            get { return (SDPDatalistEntity)mEntity; }
        }

        public SDPDatalistManager()
            : base()
        {
            
        }

        protected override void OnAction(string action)
        {
            base.OnAction(action);

            switch (action)
            {
                case "AddNewItem":
                    // New rows start as CustomNew, so they stay deletable and get the hide field
                    // locked.
                    Entity.TagDatalists.Add(new SDPDataListRow { Header = "Nuovo elenco", Tipo = DataListTypeEnum.CustomNew });
                    break;
                case "DeleteItem":
                    // The cast throws if the current item is not an SDPDataListRow; OnAllowAction
                    // only enables this for a selected CustomNew row.
                    Entity.TagDatalists.Remove((SDPDataListRow)TreeDescriptor.CurrentItem);
                    break;
                case "DatalistPreview":

                    // Only Sql is checked here, so SqlDetail is passed on even when null or blank.
                    var currItm = TreeDescriptor.CurrentItem as SDPDataListRow;
                    if (currItm != null && !string.IsNullOrWhiteSpace(currItm.Sql))
                    {
                        var paramEnt = new GenericParamEntity();
                        paramEnt.Parameters.Add(new DataParameter("Sql", DataType.String, currItm.Sql));
                        paramEnt.Parameters.Add(new DataParameter("SqlDetail", DataType.String, currItm.SqlDetail));

                        // The server builds the preview entity from the two SQL parameters, and
                        // the result is shown in a modal view of the same name.
                        var ent = mServerCommand.GetEntity<DatalistPreviewEntity>("DatalistPreview", paramEnt);
                        ClientCommand.ShowModal("DatalistPreview", ent);
                    }
                    break;

                default:
                    break;
            }
        }

        public override void OnInit()
        {
            mServerCommand = CreateCommand<CardCommand>();

            // Selection drives both Entity.Current and editability: a Standard row makes
            // configuration, required flag and online day column read-only and leaves hide
            // editable; any Tipo other than Standard or CustomNew leaves all four editable.
            TreeDescriptor.CurrentPositionChanged += currentPosArg =>
            {
                var sdp = (SDPDataListRow)currentPosArg.CurrentItem;

                Entity.Current = sdp;

                if (sdp != null)
                {
                    // Standard rows lock configuration, required flag and online day column, while
                    // CustomNew rows lock only the hide field.
                    ConfigurationDescriptor.IsReadOnly = sdp.Tipo == DataListTypeEnum.Standard;
                    ConfigurationRequiredDescriptor.IsReadOnly = sdp.Tipo == DataListTypeEnum.Standard;
                    HideDescriptor.IsReadOnly = sdp.Tipo == DataListTypeEnum.CustomNew;
                    OnlineDayColumnControlDescriptor.IsReadOnly = sdp.Tipo == DataListTypeEnum.Standard;
                }
                else
                {
                    // With no selection, all four editors are locked so nothing is edited without
                    // a current row.
                    this.ConfigurationDescriptor.IsReadOnly = true;
                    this.ConfigurationRequiredDescriptor.IsReadOnly = true;
                    this.HideDescriptor.IsReadOnly = true;
                    this.OnlineDayColumnControlDescriptor.IsReadOnly = true;
                }
            };
        }

        protected override bool OnAllowAction(string action)
        {
            // These two guards run before the switch, so they override every case below, including
            // those that otherwise return true.
            if (!Entity.SDP)
            {
                return false;
            }

            if (EstroHelper.CheckSDPOperation() != null)
            {
                return false;
            }

            switch (action)
            {
                case "Delete":
                    // Deleting the whole card is allowed only when Entity.Auto is false.
                    return !Entity.Auto;
                case "OpenMemo":
                    return true;

                case "AddNewItem":
                    return Entity.EntityState != CardEntityState.None;
                case "DeleteItem":
                    // Only CustomNew rows can be removed, only with a row selected and only while
                    // the card state is other than None.
                    return Entity.EntityState != CardEntityState.None &&
                        this.TreeDescriptor.CurrentItem != null &&
                        ((SDPDataListRow)this.TreeDescriptor.CurrentItem).Tipo == DataListTypeEnum.CustomNew;
                case "SelectTemplate":
                case "DeleteTemplate":
                case "SaveTemplate":
                    // Template actions are limited to tenant 1; other tenants never reach the base
                    // check.
                    if (UserContextCore.Current.IdTenant != 1)
                    {
                        return false;
                    }
                    return base.OnAllowAction(action);
                case "DatalistPreview":

                    var currItm = TreeDescriptor.CurrentItem as SDPDataListRow;
                    // Mirrors the guard in OnAction, so the preview is enabled exactly when it
                    // would run.
                    if(currItm!= null && !string.IsNullOrWhiteSpace(currItm.Sql)) { return true; }
                    return false;
                default:
                    return base.OnAllowAction(action);
            }
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            CheckSDPOperation();

            // When SDP is false, OnAllowAction already refuses every action, so this warning
            // explains why the card cannot be edited.
            if (!Entity.SDP)
            {
                var message = new MessageList();
                message.Add(new MessageItem("L'opzione è gestita da SDK e pertanto non è modificabile da questa maschera", -1, MessageType.Warning));
                ClientCommand.ShowUserMessage(new TextItem("Attenzione"), message);
            }
        }
    }
}
