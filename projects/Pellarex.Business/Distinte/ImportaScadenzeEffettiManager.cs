/*
 * Drives a modal form where the user picks due items to add to a bill batch, keeping running
 * totals of the picked rows. OnInit creates the server command used by every server call and sets
 * up the lookup controls, so it must run before any action. Refresh and the automatic closing
 * action load rows from the server. Toggling a row's IsSelected updates the totals, and Ok checks
 * the row limit before sending the entity to the server. The four totals on the entity are shared
 * by all these paths, which keep TotaleSelezioneDistinta equal to TotaleDistinta plus
 * TotaleSelezione and NrScadenzeSelezioneDistinta equal to NrScadenzeDistinta plus
 * NrScadenzeSelezionate.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;

using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.Scadenziario;
using Pellarex.Contabilita;

namespace Pellarex.Distinte
{
    public class ImportaScadenzeEffettiManager : UIManagerBase
    {
        #region Controls
        public GridControlDescriptor RigheDescriptor { get; protected set; }
        public CodeControlDescriptor RigheDescriptor_DescrizioneBancaCliFor { get; protected set; }
        public CodeControlDescriptor IdAnagrafica { get; protected set; }
        public CodeControlDescriptor BancaDitta { get; protected set; }
        #endregion

        protected ModalCommand mServerCommand;

        public ImportaScadenzeEffettiEntity Entity => mEntity as ImportaScadenzeEffettiEntity;

        public override void OnInit()
        {
            mServerCommand = CreateCommand<ModalCommand>();

            // Limits the bank lookup on a grid row to banks of that row's IdAnagrafica (see
            // RigheDescriptor_DescrizioneBancaCliFor_BrowserFilter).
            RigheDescriptor_DescrizioneBancaCliFor.BrowserFilter = RigheDescriptor_DescrizioneBancaCliFor_BrowserFilter;
            RigheDescriptor_DescrizioneBancaCliFor.ViewName = "BancheClientiLinked";

            IdAnagrafica.ViewName = "AnagraficaClienti";
            IdAnagrafica.BrowserStart = UIUtility.BrowserStartAnagrafiche;

            // Rows come only from the server on Refresh or automatic closing, so the user cannot
            // add or remove them.
            RigheDescriptor.AllowAddNew = false;
            RigheDescriptor.AllowDelete = false;

            BancaDitta.ViewName = "BancheDitta";
            BancaDitta.BrowserFilter = BancaDitta_BrowserFilter;
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            // Column visibility is rebuilt on every load because GestisciGrigliaScadenze clears
            // the hidden list first.
            GestisciGrigliaScadenze();
        }

        protected override bool OnAllowAction(string action)
        {
            if (action == "ChiusuraAutomatica")
            {
                // Automatic closing is offered only once a Refresh has produced at least one row.
                return Entity.Righe != null && !Entity.Righe.IsEmpty;
            }
            else
            {
                return base.OnAllowAction(action);
            }
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            switch (e.Property)
            {
                case "TotaleSelezione":

                    // Rebuilds the derived batch total from its two parts, for example
                    // TotaleDistinta 1000 plus TotaleSelezione 250 gives 1250.
                    Entity.TotaleSelezioneDistinta = Entity.TotaleDistinta + Entity.TotaleSelezione;
                    return;
                case "NrScadenzeSelezionate":

                    Entity.NrScadenzeSelezioneDistinta = Entity.NrScadenzeDistinta + Entity.NrScadenzeSelezionate;
                    return;
                default:
                    break;
            }
        }

        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            switch (e.Property)
            {
                case "IsSelected":
                    RigaScadenzaEffettiDettagliata riga = (RigaScadenzaEffettiDettagliata)e.CurrentItem;
                    // An old value of 0 means the row was unselected and is now selected, so its
                    // Saldo and one row are added to both totals. Any other old value reverses
                    // this. For example, a row with Saldo 300 adds 300 to TotaleSelezione and
                    // TotaleSelezioneDistinta when picked, and removes 300 when unpicked.
                    if ((int)e.OldValue == 0)
                    {
                        Entity.TotaleSelezioneDistinta += riga.Saldo;
                        Entity.TotaleSelezione += riga.Saldo;
                        Entity.NrScadenzeSelezionate += 1;
                        Entity.NrScadenzeSelezioneDistinta += 1;
                    }
                    else
                    {
                        this.Entity.TotaleSelezioneDistinta -= riga.Saldo;
                        this.Entity.TotaleSelezione -= riga.Saldo;
                        this.Entity.NrScadenzeSelezionate -= 1;
                        this.Entity.NrScadenzeSelezioneDistinta -= 1;
                    }
                    break;
                case "IdBancaCliente":
                    riga = (RigaScadenzaEffettiDettagliata)e.CurrentItem;

                    // Zero means no client bank is set, so the lookup is skipped and Abi and Cab
                    // keep their previous values.
                    if (riga.IdBancaCliente != 0)
                    {
                        AnagraficaBanche banca = AlbeTorCommon.GetAnagraficaBanche(mServerCommand.AlbeTor, TipoAnagrafica.Cliente, riga.IdAnagrafica, riga.IdBancaCliente);

                        riga.Abi = banca.Abi;
                        riga.Cab = banca.Cab;
                    }
                    break;
                default:
                    base.OnDataSlaveChanged(e);
                    break;
            }
        }

        protected override MessageList OnBeforeAction(string action)
        {
            MessageList result = new MessageList();
            switch (action)
            {
                case "Refresh":
                    // Refresh is blocked only when both dates are null, so one date is enough. The
                    // message is returned without calling the base checks.
                    if (DBHelper.IsNullDate(Entity.DallaDataScadenza) && DBHelper.IsNullDate(Entity.AllaDataScadenza))
                    {
                        result.Add(new MessageItem("Impostare le date di scadenza"));
                        return result;
                    }
                    break;
                case "Ok":
                    // A limit of 0 means no limit. With 8 items already in the batch, 3 selected
                    // and a limit of 10, the total of 11 is over the limit and Ok is refused.
                    if (Entity.MaxNrScadenzeDistinta != 0)
                    {
                        if (Entity.NrScadenzeDistinta + Entity.NrScadenzeSelezionate > Entity.MaxNrScadenzeDistinta)
                        {
                            result.Add(new MessageItem("Si è superato il numero massimo di scadenze che è possibile inserire in una distinta"));
                            return result;
                        }
                    }
                    break;
                default:
                    break;
            }

            // When no check here fails, the base checks alone decide.
            return base.OnBeforeAction(action);
        }

        protected override void OnAction(string action)
        {
            switch (action)
            {
                case "Refresh":
                    Refresh();
                    break;
                case "Ok":
                    ResultEntity re = mServerCommand.ExecuteAction(action, Entity);
                    // The server's result is handed back to the caller through Result.
                    this.Entity.Result = re;
                    break;
                case "ChiusuraAutomatica":
                    // Any answer other than Yes leaves the rows and totals unchanged.
                    if (base.ClientCommand.ShowUserMessage(new MessageItem("Attenzione. Tutte le selezioni di scadenze verranno annullate. Vuoi continuare?"), UserMessageButton.YesNo) != UserMessageResult.Yes)
                        return;
                    ChiusuraAutomaticaParamEntity param = new ChiusuraAutomaticaParamEntity()
                    {
                        CambioEDI = AlbeTorCommon.GetCambio(mServerCommand.AlbeTor)
                    };

                    ChiusuraAutomaticaEntity chiusuraAutomatica = base.ClientCommand.ShowModal<ChiusuraAutomaticaEntity>("ChiusuraAutomaticaScadenze", null, null, param);
                    // Nothing happens when the modal returns null or an amount of zero.
                    if (chiusuraAutomatica != null && chiusuraAutomatica.ImportoDaChiudere != 0)
                    {
                        EffettuaChiusuraAutomatica(chiusuraAutomatica.ImportoDaChiudere);
                    }
                    break;
                default:
                    base.OnAction(action);
                    break;
            }
        }

        private void Refresh()
        {
            // Replaces all rows and resets the selection. Removing TotaleSelezione from
            // TotaleSelezioneDistinta must come before TotaleSelezione is zeroed. For example,
            // 1250 minus 250 gives back the batch-only total of 1000.
            ResultEntity re = mServerCommand.ExecuteAction("Refresh", Entity);

            Entity.Righe = re.Data.Get<TempTable>("Righe");

            Entity.TotaleSelezioneDistinta -= Entity.TotaleSelezione;
            Entity.TotaleSelezione = 0;
            Entity.NrScadenzeSelezionate = 0;
            Entity.NrScadenzeSelezioneDistinta = Entity.NrScadenzeDistinta;
            // The account code column is shown only when the accounting module is licensed.
            if (LicenseHelper.IsEnabled(ModuliGestionali.Contabilita))
            {
                this.RigheDescriptor.HiddenColumns.Remove("CodConto");
            }
            else
            {
                this.RigheDescriptor.HiddenColumns.Add("CodConto");
            }
        }

        private void RigheDescriptor_DescrizioneBancaCliFor_BrowserFilter(BrowserFilterArg arg)
        {
            RigaScadenzaEffettiDettagliata currentItem = RigheDescriptor.CurrentItem as RigaScadenzaEffettiDettagliata;

            // Reads IdAnagrafica from the grid's current row, so the filter follows whichever row
            // is being edited.
            arg.Filters.Add(new DataParameter("IdAnagrafica", "IdAnagrafica", null, DataType.Decimal,
                Operator.Equal, currentItem.IdAnagrafica));
        }

        private void BancaDitta_BrowserFilter(BrowserFilterArg arg)
        {
            // The three filters are joined by ForceWherePattern with OR. This lists company banks
            // in the base currency, banks with an empty currency code and banks with a null
            // currency code.
            arg.Filters.Add(new DataParameter("DivisaBase", "CodDivisa", "STDBancheDitta",
                DataType.String, Operator.Equal, CurrentUserContext.DivisaBase(UserContext.Current)));

            arg.Filters.Add(new DataParameter("DivisaVuota", "CodDivisa", "STDBancheDitta", DataType.String,
                Operator.Equal, string.Empty));

            arg.Filters.Add(new DataParameter("CodDivisaNulla", "CodDivisa", "STDBancheDitta", DataType.None,
                Operator.Equal, null));
            arg.Filters.ForceWherePattern = "(DivisaBase OR  DivisaVuota OR CodDivisaNulla)";
        }

        private void EffettuaChiusuraAutomatica(decimal importoDaChiudere)
        {
            // The amount is stored on the entity so the server action can read it.
            Entity.TotaleDaChiudere = importoDaChiudere;

            ResultEntity re = mServerCommand.ExecuteAction("ChiusuraAutomatica", Entity);

            Entity.Righe = re.Data.Get<TempTable>("Righe");

            // The totals are overwritten with server values rather than added to, which drops any
            // earlier manual selection, as the warning shown before this call says. For example,
            // TotaleDistinta 1000 and an ImportoChiuso of 400 give a TotaleSelezioneDistinta of
            // 1400.
            Entity.TotaleSelezione = re.Data.Get<decimal>("ImportoChiuso");
            Entity.TotaleSelezioneDistinta = Entity.TotaleDistinta + re.Data.Get<decimal>("ImportoChiuso");
            Entity.NrScadenzeSelezionate = re.Data.Get<int>("RigheSelezionate");
            Entity.NrScadenzeSelezioneDistinta = Entity.NrScadenzeDistinta + re.Data.Get<int>("RigheSelezionate");
        }

        /// <summary>
        /// Nasconde (da memoria) le celle se licenza mancante o impostazione da distinta
        /// </summary>
        private void GestisciGrigliaScadenze()
        {
            // Clearing also removes CodConto from the hidden list set by Refresh.
            // SoggettoInfragruppo stays visible only when the Infragruppo module is licensed and
            // the entity enables intra-group entries.
            RigheDescriptor.HiddenColumns.Clear();
            if (!LicenseHelper.IsEnabled(ModuliGestionali.Infragruppo) || !Entity.GestisciPrimeNoteInfragruppo)
            {
                RigheDescriptor.HiddenColumns.Add(nameof(RigaScadenzaEffettiDettagliata.SoggettoInfragruppo));
            }
        }
    }
}
