/*
 * Backs the bank-flows dashboard. It has two grids that allow no adding or deleting, plus bank and
 * payment-type lookups. "Refresh" zeroes the selection counter and reloads through the server.
 * "Save" first asks the user to confirm the bulk update. Bulk assignment hands the bank rows to a
 * modal, takes back the updated rows and reloads them. Row selection changes keep CountSelezione
 * up to date, and that counter enables the assignment action. When principal banks are managed,
 * the TipoRapporto column is shown and the bank lookup is filtered.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;
using System.Collections.Generic;

namespace Pellarex.Scadenziari
{
    public class CruscottoFlussiBancariManager : UIManagerBase
    {
        protected ActionViewCommand mServerCommand;

        private string mVecchiaDescrizione;

        public CruscottoFlussiBancariEntity Entity
        {
            // A hard cast, so a mismatched entity type throws InvalidCastException instead of
            // yielding null.
            get { return (CruscottoFlussiBancariEntity)this.mEntity; }
        }

        public CodeControlDescriptor BancaDitta { get; protected set; }

        public CodeControlDescriptor TipoPagamento { get; protected set; }

        public CodeControlDescriptor Righe_BancaDitta { get; protected set; }

        public CodeControlDescriptor Righe_TipologiaPagamento { get; protected set; }

        public GridControlDescriptor GrigliaBanche { get; protected set; }

        public GridControlDescriptor GrigliaScadenze { get; protected set; }

        public CodeControlDescriptor ComboTipoRapporto { get; protected set; } 

        public override void OnInit()
        {
            base.OnInit();

            this.mServerCommand = this.CreateCommand<ActionViewCommand>();

            GrigliaBanche.AllowAddNew = false;
            GrigliaBanche.AllowDelete = false;
            GrigliaScadenze.AllowAddNew = false;
            GrigliaScadenze.AllowDelete = false;

            BancaDitta.ViewName = @"BancheDitta";
            // Assigned with =, so this is the only filter delegate the lookup holds from here.
            BancaDitta.BrowserFilter = BancaDitta_BrowserFilter;
            TipoPagamento.ViewName = @"TipologiePagamento";

            Righe_BancaDitta.ViewName = @"BancheDitta";
            Righe_TipologiaPagamento.ViewName = @"TipologiePagamento";
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            NascondiTipoRapporto();
        }

        /// <summary>
        /// The TipoRapporto combo is editable, and its grid column shown, only when principal banks
        /// are managed; otherwise both are locked or hidden.
        /// </summary>
        private void NascondiTipoRapporto()
        {
            ComboTipoRapporto.IsReadOnly = !Entity.BanchePrincipaliGestite;

            if (Entity.BanchePrincipaliGestite)
            {
                GrigliaBanche.HiddenColumns.Remove(@"TipoRapporto"); 
            }
            else
            {
                GrigliaBanche.HiddenColumns.Add(@"TipoRapporto");
            }
        }

        /// <summary>
        /// The returned list stays empty except when the user answers No to the Save prompt, which
        /// adds an Info message. The base call's result is not used.
        /// </summary>
        protected override MessageList OnBeforeAction(string action)
        {
            base.OnBeforeAction(action);

            MessageList _messages = new MessageList();

            switch (action)
            {
                case "Refresh":
                    {
                        // Only a warning; the refresh still goes ahead with mixed relationship
                        // types.
                        if (Entity.BanchePrincipaliGestite && Entity.TipoRapportoNessuno)
                        {
                            ClientCommand.ShowUserMessage(new MessageItem("Attenzione sono presenti banche con Tipologia Rapporto 'Principale' e banche con tipologia rapporto 'Nessuno'. Situazione non ammessa. Il cruscotto potrebbe dare informazioni non complete."));
                        }
                        break;
                    }
                case "Save":
                    {
                        if (ClientCommand.ShowUserMessage(new TextItem(@"Si vuole procedere con l'aggiornamento massivo?"), UserMessageButton.YesNo) == UserMessageResult.No)
                        {
                            _messages.Add(new MessageItem("Operazione Annullata", -1, MessageType.Info)); 
                        }
                        break;
                    }
                default:
                    { 
                        break; 
                    }
            }

            return _messages;
        }

        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);

            // Only the bank-row slave is tracked, and its current item is cast to
            // RigaTemporaneoScadenzeAperte.
            if (e.DataSlave == "RigheBancaSlave")
            {
                RigaTemporaneoScadenzeAperte _riga = (RigaTemporaneoScadenzeAperte)e.CurrentItem;

                switch (e.Property)
                {
                    case "IsSelected":
                        {
                            OnDataSlaveChangedSlave_IsSelected(_riga);
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Each selection adds one and each other state subtracts one. For example, selecting three
        /// rows and then clearing one leaves 2. This relies on every event being a real toggle.
        /// </summary>
        private void OnDataSlaveChangedSlave_IsSelected(RigaTemporaneoScadenzeAperte riga)
        {
            if (riga.IsSelected == TempTableColumnIsSelected.Selected)
            {
                Entity.CountSelezione = Entity.CountSelezione + 1;
            }
            else
            {
                Entity.CountSelezione = Entity.CountSelezione - 1;
            }
        }

        private void OnDataSlaveChangedMaster_IsSelected(RigaBancheCF riga)
        {
            if (riga.IsSelected == TempTableColumnIsSelected.Selected)
            {
                Entity.CountSelezione = Entity.CountSelezione + 1;
            }
            else
            {
                Entity.CountSelezione = Entity.CountSelezione - 1;
            }
        }

        /// <summary>
        /// The assignment action is enabled only while at least one row is selected; every other
        /// action is always allowed.
        /// </summary>
        protected override bool OnAllowAction(string action)
        {
            bool _allowed = true;

            switch (action)
            {
                case "AssegnaBancaDittaTipologiaPagamento":
                    {
                        if (Entity.CountSelezione == 0)
                        {
                            _allowed = false; 
                        }

                        break; 
                    }
            }

            return _allowed; 
        }

        protected override void OnAction(string action)
        {
            DataParameters _pars = new DataParameters();
            ResultEntity _result = new ResultEntity();

            switch (action)
            {
                case "Refresh":
                    {
                        // Reset before the reload so counting starts from zero for the reloaded
                        // rows.
                        Entity.CountSelezione = 0;

                        mServerCommand.ExecuteAction("Refresh", this.Entity);
                        break;
                    }
                case "Save":
                    {
                        mServerCommand.ExecuteAction("Save", this.Entity);

                        break;
                    }
                case "AssegnaBancaDittaTipologiaPagamento":
                    {
                        AssegnaBancaDitta();
                        break;
                    }
                default:
                    break;
            }
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            string _property = e.Property;
        }

        /// <summary>
        /// Passes the bank rows to the modal. A null result means nothing came back, and the
        /// current rows are kept. Otherwise the "RigheBanca" table from the result replaces them
        /// and is reloaded.
        /// </summary>
        private void AssegnaBancaDitta()
        {
            AssegnaBancaDittaTipologiaPagamentoParamEntity _param = new AssegnaBancaDittaTipologiaPagamentoParamEntity();

            _param.Scadenze = Entity.RigheBanca;
            
            ResultEntity _result = ClientCommand.ShowModal<ResultEntity>(@"AssegnaBancaDittaTipologiaPagamento", null, null, _param, false);

            if (_result == null)
            {
                return; 
            }

            Entity.RigheBanca = _result.Data.Get<TempTable1N>(@"RigheBanca");

            //Non sapendo cosa stia inviando il client, dopo una modifica massiva
            //e' piu' sicuro ricaricare il temporaneo. 
            //Se non lo facessimo il modificato sarebbe corrotto. 
            mServerCommand.Refresh(Entity.RigheBanca); 
        }

        /// <summary>
        /// With principal banks managed, the bank lookup shows only STDBancheDitta rows whose
        /// TipoRapporto equals Principale; otherwise it is unfiltered.
        /// </summary>
        private void BancaDitta_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.BanchePrincipaliGestite)
            {
                arg.Filters.ForceWherePattern = @"(TipoRapporto) ";
                arg.Filters.Add(new DataParameter(@"TipoRapporto", @"TipoRapporto", @"STDBancheDitta", DataType.Int, Operator.Equal, TipoRapporto.Principale));
            }
        }
    }
}
