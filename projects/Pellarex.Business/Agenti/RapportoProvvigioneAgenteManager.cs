/*
 * Maintains one existing agent commission report. Its detail rows can be edited or deleted but not
 * added, and the report can't be inserted here or modified once Definitivo. Editing the recognised
 * or contested commission on a row checks that the four commission amounts don't exceed the agent
 * commission. It also keeps in ElencoProvvigioniModificate the ids of documents left below that
 * amount. Deleted rows are recorded in ElencoProvvigioniEliminate, so the entity carries both
 * lists.
 */
namespace Pellarex.Agenti
{
    using System;
    using Pellarex.EstroAF;
    using Pellarex.EstroAF.Core;
    using Pellarex.Enum;

    /// <summary>
    /// RapportoProvvigioneAgente (Manager component of RapportoProvvigioneAgente)
    ///</summary>
    public class RapportoProvvigioneAgenteManager : UIManagerBase
    {
        /// <summary>
        /// Entity (Main entity)
        ///</summary>
        public RapportoProvvigioneAgenteEntity Entity =>
            this.mEntity as RapportoProvvigioneAgenteEntity;
        
        /// <summary>
        /// Righe 
        ///</summary>
        public GridControlDescriptor Righe 
        { 
            get;
            protected set;
        }
        /// <summary>
        /// Agente 
        ///</summary>
        public CodeControlDescriptor Agente 
        { 
            get;
            protected set;
        }
        /// <summary>
        /// InModifica 
        ///</summary>
        public ControlDescriptor InModifica 
        { 
            get;
            protected set;
        }

        /// <summary>
        /// mServerCommand
        ///</summary>
        protected CardCommand mServerCommand;
        
        /// <summary>
        /// OnInit (AF internal method)
        ///</summary>
        public override void OnInit()
        {
            // mServerCommand is automatic created
            mServerCommand = CreateCommand<CardCommand>();
            // Deletions are tracked through Righe_AfterDelete, and new rows can't be added to the
            // grid.
            this.Righe.AfterDelete = this.Righe_AfterDelete;
            this.Righe.AllowAddNew = false;
            this.Agente.ViewName = "AnagraficaAgenti";
        }

        /// <summary>
        /// OnDataLoaded 
        ///</summary>
        protected override void OnDataLoaded()
        {
            // Please, don't remove the call to base.OnDataLoaded();
            base.OnDataLoaded();
            // The edit flag and the agent are shown but not editable.
            this.InModifica.IsReadOnly = true;
            this.Agente.IsReadOnly = true;
        }
        protected override bool OnAllowAction(string action)
        {
            // Insert is never allowed; Modify is refused for a Definitivo report and otherwise
            // allowed without asking the base; all other actions follow the base rule.
            switch (action)
            {
                case "Insert":
                    return false;
                case "Modify":
                    if (this.Entity.Definitivo) { return false; }
                    break;
                default:
                    return base.OnAllowAction(action);                   
            }
            return true;
        }
        protected override void OnAfterAction(string action)
        {
            base.OnAfterAction(action);
            if (action == "Modify")
            {
                // The agent is locked again after Modify, as it is on load.
                this.Agente.IsReadOnly = true;
            }
        }
        /// <summary>
        /// OnDataSlaveChanged (AF internal method)
        ///</summary>
        /// <param name="e"></param>
        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            // Base runs first; the checks below apply to these property names without looking at
            // which slave raised the change.
            base.OnDataSlaveChanged(e);

            RigaManutenzioneRapportoAgente dettaglioCorrente = e.CurrentItem as RigaManutenzioneRapportoAgente;

            switch (e.Property)
            {
                case "ProvvigioneFatturata":
                    // Total of the row's four commission amounts after the edit.
                    decimal importoProvvigioneRigaProvvigioneFatturata = dettaglioCorrente.ProvvigioneFatturata + dettaglioCorrente.ProvvigioneContestata
                        + dettaglioCorrente.ProvvigioneGiaContestata + dettaglioCorrente.ProvvigioneGiaFatturata;

                    // Above the agent commission the edit is rejected: a warning is shown, the old
                    // value is restored, and the modified list is left as it was.
                    if (importoProvvigioneRigaProvvigioneFatturata > dettaglioCorrente.ProvvigioneAgente)
                    {
                        MessageList message = new MessageList();
                        message.Add(new MessageItem("La provvigione impostata (Riconosciuta), sommando la provvigione Contestata, Già riconosciuta e Già Contestata," +
                            "supera la provvigione agente per questo documento", -1, MessageType.Warning));
                        base.ClientCommand.ShowUserMessage(new TextItem("Attenzione:", -1), message);
                        dettaglioCorrente.ProvvigioneFatturata = (decimal)e.OldValue;
                        break;
                    }
                    // Below the agent commission the document is listed once as modified; at
                    // exactly the agent commission it is taken out. Example: agent 100, recognised
                    // 60, contested 10, already recognised 20 gives 90 and adds the id; raising
                    // recognised to 70 gives 100 and removes it.
                    if (importoProvvigioneRigaProvvigioneFatturata < dettaglioCorrente.ProvvigioneAgente)
                    {
                        if (!Entity.ElencoProvvigioniModificate.Contains(dettaglioCorrente.IdDoc))
                        { 
                            Entity.ElencoProvvigioniModificate.Add(dettaglioCorrente.IdDoc); 
                        }
                    }
                    else
                    {
                        if (Entity.ElencoProvvigioniModificate.Contains(dettaglioCorrente.IdDoc))
                        {
                            Entity.ElencoProvvigioniModificate.Remove(dettaglioCorrente.IdDoc);
                        }
                    }

                    break;
                case "ProvvigioneContestata":
                    // The same check and tracking run when the contested amount changes, restoring
                    // the contested value on overflow.
                    decimal importoProvvigioneRigaProvvigioneContestata =
                        dettaglioCorrente.ProvvigioneFatturata +
                        dettaglioCorrente.ProvvigioneContestata +
                        dettaglioCorrente.ProvvigioneGiaContestata +
                        dettaglioCorrente.ProvvigioneGiaFatturata;

                    if (importoProvvigioneRigaProvvigioneContestata > dettaglioCorrente.ProvvigioneAgente)
                    {
                        MessageList message = new MessageList();
                        message.Add(new MessageItem("La provvigione impostata(Contestata), sommando la provvigione Riconosciuta, Già Riconosciuta e Già Contestata, supera la provvigione agente per questo documento", -1, MessageType.Warning));
                        base.ClientCommand.ShowUserMessage(new TextItem("Attenzione:", -1), message);
                        dettaglioCorrente.ProvvigioneContestata = (decimal)e.OldValue;
                        break;
                    }

                    if (importoProvvigioneRigaProvvigioneContestata < dettaglioCorrente.ProvvigioneAgente)
                    {
                        if (!Entity.ElencoProvvigioniModificate.Contains(dettaglioCorrente.IdDoc))
                        {
                            Entity.ElencoProvvigioniModificate.Add(dettaglioCorrente.IdDoc);
                        }
                    }
                    else
                    {
                        if (Entity.ElencoProvvigioniModificate.Contains(dettaglioCorrente.IdDoc))
                        {
                            Entity.ElencoProvvigioniModificate.Remove(dettaglioCorrente.IdDoc);
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Records the document id of each deleted row; a delete with no current item is ignored.
        /// </summary>
        private void Righe_AfterDelete(AfterDeleteArg arg)
        {
            if (arg.CurrentItem != null)
            {
                RigaManutenzioneRapportoAgente rigaDettaglioDocumento = arg.CurrentItem as RigaManutenzioneRapportoAgente;
                this.Entity.ElencoProvvigioniEliminate.Add(rigaDettaglioDocumento.IdDoc);
            }
        }
    }}
