/*
 * Loads the instalments of one deadline record into an editable master/detail list and writes the
 * user's confirmed changes back into two temporary tables. One table holds edits to existing
 * instalments and the other holds newly created instalments, and GetNomeTabella picks between them
 * from a boolean. Read fetches openings and closings from ScadenzeDataLayer, then replays any
 * pending rows already stored in both temporary tables onto the in-memory list, so earlier
 * unconfirmed work reappears. Action("Confirm") checks the balance difference and, if no errors
 * result, persists each added, modified or deleted row. The temporary table names travel in the
 * Read parameters and are kept on the entity, so Read must run before any query method.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Enum;
using Pellarex.Anagrafiche;
using Pellarex.Scadenziario;

namespace Pellarex.Contabilita
{
    /// <summary>
    /// Modal engine whose state lives in a ModificaScadenzeEntity; every SQL statement below
    /// targets one of the two temporary tables named on that entity, never the permanent deadline
    /// tables.
    /// </summary>
    public class ModificaScadenzeEngine : ModalEngineBase
    {
        /// <summary>
        /// Protected, so only derived engines can create it; the item name is passed straight to
        /// the base engine.
        /// </summary>
        protected ModificaScadenzeEngine(string itemName)
            : base(itemName)
        {
        }

        /// <summary>
        /// Typed view of the base mEntity; the "as" cast yields null if mEntity holds another
        /// entity type, and every member below then fails on first use.
        /// </summary>
        protected ModificaScadenzeEntity Entity
        {
            get { return this.mEntity as ModificaScadenzeEntity; }
        }

        //Read
        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            // The base read runs first, before any field of Entity is touched.
            base.Read(param);

            // With a null param the identifiers below are not assigned, and the data layer reads
            // that follow use whatever IdScadenza the entity already holds.
            if (param != null)
            {
                // The (int) and (decimal) unboxing casts throw InvalidCastException unless the
                // stored value is boxed as exactly that type, whereas the Convert.ToString calls
                // accept any value.
                this.Entity.IdScadenza = (int)param.Parameters.FindByName("IdScadenza").Value;
                this.Entity.TipoAnagrafica = (int)param.Parameters.FindByName("TipoAnagrafica").Value;
                this.Entity.IdAnagrafica = (int)param.Parameters.FindByName("IdAnagrafica").Value;
                this.Entity.RagioneSociale = Convert.ToString(param.Parameters.FindByName("RagioneSociale").Value);
                this.Entity.Divisa = Convert.ToString(param.Parameters.FindByName("Divisa").Value);
                // The parameter is looked up as "TableNameManutenzioneRate" but stored in
                // TempTableNameManutenzioneRate; GetNomeTabella(true) returns this name.
                this.Entity.TempTableNameManutenzioneRate = Convert.ToString(param.Parameters.FindByName("TableNameManutenzioneRate").Value);
                this.Entity.TempTableNameScadenzeNuove = Convert.ToString(param.Parameters.FindByName("TempTableNameScadenzeNuove").Value);

                // The authorisation threshold is read only when that licence module is enabled;
                // otherwise SogliaAutorizzazione keeps its existing value and no such parameter is
                // required.
                if (LicenseHelper.IsEnabled(ModuliGestionali.AutorizzazioneScadenze))
                {
                    this.Entity.SogliaAutorizzazione = (decimal)param.Parameters.FindByName("SogliaAutorizzazione").Value;
                }
            }

            // Both reads below are filtered by the IdScadenza set above, so an unset id loads a
            // different or empty instalment set.
            ScadenzeDataLayer dataLayer = base.CreateDataLayer<ScadenzeDataLayer>("ScadenzeDataLayer");

            List<RigaTemporaneoScadenzeManutenzione> righeApertura = dataLayer.ReadAperture(Entity.IdScadenza);
            List<RigaTemporaneoScadenzeManutenzione> righeChiusura = dataLayer.ReadChiusure(Entity.IdScadenza);

            // Openings become the master list and closings the detail list, linked by matching the
            // master's NrRata to the detail's RataApertura as an Int. All later edits in this
            // class act on Master only.
            this.Entity.RigheScadenze = new ObservableList1N<RigaTemporaneoScadenzeManutenzione, RigaTemporaneoScadenzeManutenzione>(righeApertura, righeChiusura, new PropertyRelation("NrRata", "RataApertura", DataType.Int));

            // Three reads from the maintenance table (true) and three from the new-instalments
            // table (false), one per pending state, all for the same IdScadenza.
            List<RigaTemporaneoScadenzeManutenzione> listaRateModificate = GetScadenzeDaTemporanei(Entity.IdScadenza, true, TempTableColumnState.Modified);
            List<RigaTemporaneoScadenzeManutenzione> listaRateEliminate = GetScadenzeDaTemporanei(Entity.IdScadenza, true, TempTableColumnState.Deleted);
            List<RigaTemporaneoScadenzeManutenzione> listaManutenzioneAggiunte = GetScadenzeDaTemporanei(Entity.IdScadenza, true, TempTableColumnState.Added);

            List<RigaTemporaneoScadenzeManutenzione> listaNuoveRateModificate = GetScadenzeDaTemporanei(Entity.IdScadenza, false, TempTableColumnState.Modified);
            List<RigaTemporaneoScadenzeManutenzione> listaNuoveRateEliminate = GetScadenzeDaTemporanei(Entity.IdScadenza, false, TempTableColumnState.Deleted);
            List<RigaTemporaneoScadenzeManutenzione> listaNuoveRateAggiunte = GetScadenzeDaTemporanei(Entity.IdScadenza, false, TempTableColumnState.Added);


            // Replays the pending rows on top of the freshly loaded list before the entity is
            // returned, so the user sees the state left by previous confirmations rather than the
            // raw data layer rows.
            RiportaModifiche(listaRateModificate, listaRateEliminate, listaNuoveRateModificate, listaNuoveRateEliminate, listaNuoveRateAggiunte, listaManutenzioneAggiunte);


            return mEntity;
        }

        /// <summary>
        /// Applies the six lists in a fixed order: maintenance updates and deletions, then
        /// new-instalment updates and deletions, then new-instalment additions, then maintenance
        /// additions. Updates and deletions look rows up by IdScadenza and NumeroRata in Master, so
        /// they act only on rows already present; an update listed after an addition would not find
        /// the added row. The Count checks only skip empty lists.
        /// </summary>
        private void RiportaModifiche(List<RigaTemporaneoScadenzeManutenzione> listaTempManutenzioneRateModificate, List<RigaTemporaneoScadenzeManutenzione> listaTempManutenzioneRateEliminate, List<RigaTemporaneoScadenzeManutenzione> listaTempRateNuoveModificate, List<RigaTemporaneoScadenzeManutenzione> listaTempRateNuoveEliminate, List<RigaTemporaneoScadenzeManutenzione> listaTempRateNuoveAggiunte, List<RigaTemporaneoScadenzeManutenzione> listaTempManutenzioneAggiunte)
        {
            if (listaTempManutenzioneRateModificate.Count != 0)
            {
                this.AggiornaRighe(listaTempManutenzioneRateModificate);
            }

            if (listaTempManutenzioneRateEliminate.Count != 0)
            {
                this.CancellaRighe(listaTempManutenzioneRateEliminate);
            }

            if (listaTempRateNuoveModificate.Count != 0)
            {
                this.AggiornaRighe(listaTempRateNuoveModificate);
            }

            if (listaTempRateNuoveEliminate.Count != 0)
            {
                this.CancellaRighe(listaTempRateNuoveEliminate);
            }

            if (listaTempRateNuoveAggiunte.Count != 0)
            {
                this.AggiungiRigheNuove(listaTempRateNuoveAggiunte);
            }

            if (listaTempManutenzioneAggiunte.Count != 0)
            {
                this.AggiungiRigheNuove(listaTempManutenzioneAggiunte);
            }
        }

        /// <summary>
        /// Appends each row to Master through Add, leaving existing rows and their positions
        /// untouched; the same row passed twice is added twice.
        /// </summary>
        private void AggiungiRigheNuove(List<RigaTemporaneoScadenzeManutenzione> righeNuove)
        {
            foreach (RigaTemporaneoScadenzeManutenzione riga in righeNuove)
            {
                this.Entity.RigheScadenze.Master.Add(riga);
            }
        }

        /// <summary>
        /// Finds the first Master row with the same IdScadenza and NumeroRata as each pending
        /// deletion and removes it; at most one row is removed per entry.
        /// </summary>
        private void CancellaRighe(List<RigaTemporaneoScadenzeManutenzione> righeCancellate)
        {
            foreach (RigaTemporaneoScadenzeManutenzione rigaCancellata in righeCancellate)
            {
                RigaTemporaneoScadenzeManutenzione rigaDaTogliere = this.Entity.RigheScadenze.Master.FirstOrDefault(a => a.IdScadenza == rigaCancellata.IdScadenza && a.NumeroRata == rigaCancellata.NumeroRata);
                this.Entity.RigheScadenze.Master.Remove(rigaDaTogliere);
            }
        }

        /// <summary>
        /// Swaps each matching Master row for the updated row at the same position, keeping list
        /// order stable for the user.
        /// </summary>
        private void AggiornaRighe(List<RigaTemporaneoScadenzeManutenzione> righeAggiornate)
        {
            foreach (RigaTemporaneoScadenzeManutenzione rigaAggiornata in righeAggiornate)
            {
                RigaTemporaneoScadenzeManutenzione rigaDaTogliere = this.Entity.RigheScadenze.Master.FirstOrDefault(a => a.IdScadenza == rigaAggiornata.IdScadenza && a.NumeroRata == rigaAggiornata.NumeroRata);
                // The position is captured before removal, because after Remove the row is gone
                // and IndexOf could not locate it.
                int index = this.Entity.RigheScadenze.Master.IndexOf(rigaDaTogliere);

                // Rows with no match in Master are skipped, so a pending modification for an
                // instalment that no longer loads is ignored.
                if (rigaDaTogliere != null)
                {
                    // The side of the existing row decides which side of the update survives: a
                    // non-zero DareVB keeps the debit side and clears credit, otherwise debit is
                    // cleared. Example: existing DareVB 120 and an update with Dare 100, Avere 5
                    // gives Avere 0, Saldo 100.
                    bool isDare = rigaDaTogliere.DareVB != 0;
                    this.Entity.RigheScadenze.Master.Remove(rigaDaTogliere);

                    if (isDare)
                    {
                        rigaAggiornata.Avere = 0;
                        rigaAggiornata.AvereVB = 0;
                    }
                    else
                    {
                        rigaAggiornata.Dare = 0;
                        rigaAggiornata.DareVB = 0;
                    }

                    // Both balances are rebuilt from the zeroed amounts, so Saldo and SaldoVB
                    // never carry a value from both sides.
                    rigaAggiornata.Saldo = rigaAggiornata.Dare - rigaAggiornata.Avere;
                    rigaAggiornata.SaldoVB = rigaAggiornata.DareVB - rigaAggiornata.AvereVB;
                    this.Entity.RigheScadenze.Master.Insert(index, rigaAggiornata);
                }
            }
        }

        /// <summary>
        /// Reads the rows of one temporary table for one deadline in one pending state, mapped
        /// directly into instalment rows.
        /// </summary>
        private List<RigaTemporaneoScadenzeManutenzione> GetScadenzeDaTemporanei(int idScadenza, bool tabellaManutenzione, TempTableColumnState stato)
        {
            string tableName = GetNomeTabella(tabellaManutenzione);

            // The table name comes from the entity and is formatted into the text; the id and
            // state are passed as parameters.
            string select = string.Format("SELECT * FROM {0} WHERE IdScadenza = @idScadenza AND TempTableColumnState = @state", tableName);
            DataParameters pars = new DataParameters();
            pars.Add(new DataParameter("@idScadenza", DataType.Int, idScadenza));
            pars.Add(new DataParameter("@state", DataType.Int, stato));

            return DataDBFactory.DBCreate().ExecuteRead<List<RigaTemporaneoScadenzeManutenzione>>(select, pars);
        }

        /// <summary>
        /// Only the "Confirm" action does anything; any other name returns an empty ResultEntity.
        /// </summary>
        protected override ResultEntity Action(string actionName)
        {
            ResultEntity resultEntity = new ResultEntity();

            if (actionName == "Confirm")
            {
                // The check only adds messages; persistence runs solely when the list reports no
                // errors afterwards.
                this.CheckScostamento(resultEntity.MessageList);

                if (!resultEntity.MessageList.HasErrors)
                {
                    this.Confirm();
                }
            }
            return resultEntity;
        }

        /// <summary>
        /// Scostamento non-zero means the opening total and the accounting total differ; the
        /// message is added as a Warning, not blocking input.
        /// </summary>
        private void CheckScostamento(MessageList messageList)
        {
            if (this.Entity.Scostamento != 0)
            {
                messageList.Add(new MessageItem("Il Totale Apertura è diverso dal Totale Contabile.", 1, MessageType.Warning));
            }
        }

        /// <summary>
        /// Writes the user's edits to the temporary tables, choosing per row between update and
        /// insert by first probing which table already has that instalment.
        /// </summary>
        private void Confirm()
        {
            // The state snapshot is taken before any writes so the second loop works on a fixed
            // list.
            List<RigaTemporaneoScadenzeManutenzione> righelavorate = this.Entity.RigheScadenze.Master.Where(a => a.State == EntityState.Added || a.State == EntityState.Modified || a.State == EntityState.Deleted).ToList();

            // Removed rows go to the maintenance table marked Deleted: an existing maintenance row
            // only has its state changed, otherwise a full row is inserted with that state.
            foreach (RigaTemporaneoScadenzeManutenzione riga in this.Entity.RigheScadenze.Master.GetDeleted())
            {
                if (FindTemporaneaScadenze(riga.IdScadenza, riga.NumeroRata, true))
                {
                    UpdateTemporaneaScadenze(riga, true, TempTableColumnState.Deleted);
                }
                else
                {
                    InsertTemporaneaScadenze(riga, true, TempTableColumnState.Deleted);
                }
            }

            // For each worked row: a row already in the maintenance table is updated there as
            // Modified; failing that, a row in the new-instalments table is updated there as
            // Modified; failing both, an Added row is written to maintenance as Added and any
            // other row is inserted into maintenance as Modified.
            foreach (RigaTemporaneoScadenzeManutenzione riga in righelavorate)
            {
                if (FindTemporaneaScadenze(riga.IdScadenza, riga.NumeroRata, true))
                {
                    UpdateTemporaneaScadenze(riga, true, TempTableColumnState.Modified);
                }
                else if (FindTemporaneaScadenze(riga.IdScadenza, riga.NumeroRata, false))
                {
                    UpdateTemporaneaScadenze(riga, false, TempTableColumnState.Modified);
                }
                else if (riga.State == EntityState.Added)
                {
                    // With state Added, UpdateTemporaneaScadenze takes its final branch, which
                    // issues a full INSERT rather than an UPDATE.
                    UpdateTemporaneaScadenze(riga, true, TempTableColumnState.Added);
                }
                else
                {
                    InsertTemporaneaScadenze(riga, true, TempTableColumnState.Modified);
                }
            }

        }

        private void DeleteTemporaneaScadenze(RigaTemporaneoScadenzeManutenzione apertura, bool tabellaManutenzione)
        {
            DataParameters pars = new DataParameters();
            pars.Add(new DataParameter("@idScadenza", DataType.Int, apertura.IdScadenza));
            pars.Add(new DataParameter("@nrRata", DataType.Int, apertura.NumeroRata));

            string del = string.Format("DELETE FROM {0} WHERE WHERE IdScadenza = @idScadenza AND NrRata = @NrRata", tabellaManutenzione);

            DataDBFactory.DBCreate().ExecuteCommand(del, pars);
        }

        /// <summary>
        /// Inserts one row into the new-instalments table with RataModificata set to 1; the state
        /// column is Added, or Deleted when cancellata is true.
        /// </summary>
        private void InsertTemporaneaScadenzeNuove(RigaTemporaneoScadenzeManutenzione apertura, bool cancellata)
        {
            string ins = string.Format(@"INSERT INTO {0} (IdScadenza, NrRata, DataScadenza, ImportoDare, ImportoDareVB, ImportoAvere, ImportoAvereVB, IdTipologiaPagamento, Annotazioni, StatoEffetto, IdBancaDitta,
                                            IdBancaCliente, TempTableColumnState, RataModificata)
                                        VALUES (@idScadenza, @nrRata, @DataScadenza, @dare, @dareVB, @avere, @avereVB, @idTipologiaPagamento, @annotazioni, @statoEffetto, @idBancaDitta,
                                            @IdBancaCliente, @state, 1)", this.Entity.TempTableNameScadenzeNuove);

            DataParameters pars = new DataParameters();

            pars.Add(new DataParameter("@idScadenza", DataType.Int, apertura.IdScadenza));
            pars.Add(new DataParameter("@nrRata", DataType.Int, apertura.NumeroRata));
            pars.Add(new DataParameter("@dataScadenza", DataType.Date, apertura.DataScadenza));
            pars.Add(new DataParameter("@dare", DataType.Decimal, apertura.Dare));
            pars.Add(new DataParameter("@avere", DataType.Decimal, apertura.Avere));
            pars.Add(new DataParameter("@dareVB", DataType.Decimal, apertura.DareVB));
            pars.Add(new DataParameter("@avereVB", DataType.Decimal, apertura.AvereVB));
            pars.Add(new DataParameter("@idTipologiaPagamento", DataType.Int, apertura.IdPagamento));
            pars.Add(new DataParameter("@annotazioni", DataType.String, apertura.Annotazioni));
            pars.Add(new DataParameter("@statoEffetto", DataType.Int, apertura.StatoEffetto));
            pars.Add(new DataParameter("@idBancaDitta", DataType.Int, apertura.IdBancaDitta));
            pars.Add(new DataParameter("@idBancaCliente", DataType.Int, apertura.IdBancaCliente));
            if (!cancellata)
            {
                pars.Add(new DataParameter("@state", DataType.Int, TempTableColumnState.Added));
            }
            else
            {
                pars.Add(new DataParameter("@state", DataType.Int, TempTableColumnState.Deleted));
            }

            DataDBFactory.DBCreate().ExecuteCommand(ins, pars);
        }



        /// <summary>
        /// Inserts a complete row into the chosen temporary table, including document, counterpart
        /// and balance columns, with RigaModificata set to 1.
        /// </summary>
        private void InsertTemporaneaScadenze(RigaTemporaneoScadenzeManutenzione apertura, bool tabellaManutenzione, TempTableColumnState state)
        {
            string tabellaDaInsert = GetNomeTabella(tabellaManutenzione);
            DataParameters pars = new DataParameters();
            pars.Add(new DataParameter("@idScadenza", DataType.Int, apertura.IdScadenza));
            pars.Add(new DataParameter("@nrRata", DataType.Int, apertura.NumeroRata));
            pars.Add(new DataParameter("@dataScadenza", DataType.Date, apertura.DataScadenza));
            pars.Add(new DataParameter("@dare", DataType.Decimal, apertura.Dare));
            pars.Add(new DataParameter("@avere", DataType.Decimal, apertura.Avere));
            pars.Add(new DataParameter("@dareVB", DataType.Decimal, apertura.DareVB));
            pars.Add(new DataParameter("@avereVB", DataType.Decimal, apertura.AvereVB));
            pars.Add(new DataParameter("@idTipologiaPagamento", DataType.Int, apertura.IdPagamento));
            pars.Add(new DataParameter("@annotazioni", DataType.String, apertura.Annotazioni));
            pars.Add(new DataParameter("@statoEffetto", DataType.Int, apertura.StatoEffetto));
            pars.Add(new DataParameter("@idBancaDitta", DataType.Int, apertura.IdBancaDitta));
            pars.Add(new DataParameter("@idBancaCliente", DataType.Int, apertura.IdBancaCliente));
            pars.Add(new DataParameter("@state", DataType.Int, state));
            pars.Add(new DataParameter("@statoAutorizzazione", DataType.Int, apertura.StatoAutorizzazioneScadenza));
            pars.Add(new DataParameter("@numeroDocumento", DataType.String, apertura.NumeroDocumento));
            pars.Add(new DataParameter("@dataDoc", DataType.Date, apertura.DataDoc));
            pars.Add(new DataParameter("@partita", DataType.String, apertura.Partita));
            pars.Add(new DataParameter("@divisa", DataType.String, apertura.DivisaApertura));
            // Balances are derived here instead of read from the row. Example: Dare 200, Avere 0
            // stores Saldo 200; DareVB 50, AvereVB 20 stores SaldoVB 30.
            pars.Add(new DataParameter("@saldo", DataType.Decimal, apertura.Dare - apertura.Avere));
            pars.Add(new DataParameter("@saldoVB", DataType.Decimal, apertura.DareVB - apertura.AvereVB));
            pars.Add(new DataParameter("@tipoAnagrafica", DataType.Int, apertura.TipoAnagrafica));
            pars.Add(new DataParameter("@idAnagrafica", DataType.Int, apertura.IdAnagrafica));
            pars.Add(new DataParameter("@ragioneSociale", DataType.String, apertura.RagioneSociale));
            pars.Add(new DataParameter("@tipoDoc", DataType.Int, apertura.TipoDocumento));
            pars.Add(new DataParameter("@idDoc", DataType.Int, apertura.IdDoc));

            string ins = string.Format(@"INSERT INTO {0}
                                    (IdScadenza, NrRata, DataScadenza, ImportoDare, ImportoDareVB, ImportoAvere, ImportoAvereVB, IdTipologiaPagamento, Annotazioni, StatoEffetto, IdBancaDitta,
                                    IdBancaCliente, IdAnagrafica, RagioneSociale, NumeroDocumento, DataDoc, Partita, Divisa, Saldo, SaldoVB, TipoAnagrafica, TempTableColumnState, RigaModificata,
                                    IdDoc, TipoDocumento, StatoAutorizzScad)
                                    VALUES(@idScadenza, @nrRata, @DataScadenza, @dare, @dareVB, @avere, @avereVB, @idTipologiaPagamento, @annotazioni, @statoEffetto, @idBancaDitta,
                                    @IdBancaCliente, @idAnagrafica, @ragioneSociale, @numeroDocumento, @dataDoc, @partita, @divisa, @saldo, @saldoVB, @tipoAnagrafica, @state, 1,
                                    @idDoc, @tipoDoc, @statoAutorizzazione)", tabellaDaInsert);

            DataDBFactory.DBCreate().ExecuteCommand(ins, pars);
        }

        /// <summary>
        /// Writes one row to the chosen table in a way that depends on state: Deleted only flips
        /// the state column, Modified rewrites the editable fields of an existing row, and any
        /// other state inserts a full new row.
        /// </summary>
        private void UpdateTemporaneaScadenze(RigaTemporaneoScadenzeManutenzione apertura, bool tabellaManutenzione, TempTableColumnState state)
        {
            string tabelleDaUpdate = GetNomeTabella(tabellaManutenzione);
            DataParameters pars = new DataParameters();

            pars.Add(new DataParameter("@idScadenza", DataType.Int, apertura.IdScadenza));
            pars.Add(new DataParameter("@nrRata", DataType.Int, apertura.NumeroRata));
            pars.Add(new DataParameter("@dataScadenza", DataType.Date, apertura.DataScadenza));
            pars.Add(new DataParameter("@dare", DataType.Decimal, apertura.Dare));
            pars.Add(new DataParameter("@avere", DataType.Decimal, apertura.Avere));
            pars.Add(new DataParameter("@dareVB", DataType.Decimal, apertura.DareVB));
            pars.Add(new DataParameter("@avereVB", DataType.Decimal, apertura.AvereVB));
            pars.Add(new DataParameter("@idTipologiaPagamento", DataType.Int, apertura.IdPagamento));
            pars.Add(new DataParameter("@annotazioni", DataType.String, apertura.Annotazioni));
            pars.Add(new DataParameter("@statoEffetto", DataType.Int, apertura.StatoEffetto));
            pars.Add(new DataParameter("@idBancaDitta", DataType.Int, apertura.IdBancaDitta));
            pars.Add(new DataParameter("@idBancaCliente", DataType.Int, apertura.IdBancaCliente));
            pars.Add(new DataParameter("@state", DataType.Int, state));
            pars.Add(new DataParameter("@statoAutorizzazione", DataType.Int, apertura.StatoAutorizzazioneScadenza));

            string upd = string.Empty;

            // A deletion keeps all amounts and fields and marks the row only, so Read can later
            // return it in the Deleted list.
            if (state == TempTableColumnState.Deleted)
            {
                upd = string.Format("UPDATE {0} SET TempTableColumnState = @state WHERE IdScadenza = @idScadenza AND NrRata = @NrRata", tabelleDaUpdate);
            }
            else if (state == TempTableColumnState.Modified)
            {
                // Only one side of a modified row is written, chosen by DareVB on the incoming
                // row; the other side's stored amounts stay as they were.
                if (apertura.DareVB != 0)
                {
                    // Saldo is shifted by the change in the debit amount instead of recomputed.
                    // Example: stored Saldo 100 and ImportoDare 100 with a new dare of 80 gives
                    // Saldo 80.
                    upd = string.Format(@"UPDATE {0} 
                                        SET DataScadenza = @dataScadenza, ImportoDare = @dare, ImportoDareVB = @dareVB,  
                                            Saldo = Saldo - ImportoDare + @dare, SaldoVB = SaldoVB - ImportoDareVB + @dareVB, 
                                            IdTipologiaPagamento = @idTipologiaPagamento, Annotazioni = @annotazioni, StatoEffetto = @statoEffetto, 
                                            IdBancaDitta = @idBancaDitta, IdBancaCliente = @idBancaCliente, TempTableColumnState = @state, RigaModificata = 1,
                                            StatoAutorizzScad = @statoAutorizzazione 
                                        WHERE IdScadenza = @idScadenza AND NrRata = @NrRata", tabelleDaUpdate);
                }
                else
                {
                    // Credit branch: rewrites the avere columns and rebuilds Saldo and SaldoVB
                    // from the stored values and the new avere amounts, leaving the dare columns
                    // as stored.
                    upd = string.Format(@"UPDATE {0} 
                                        SET DataScadenza = @dataScadenza, ImportoAvere = @avere, ImportoAvereVB = @avereVB, 
                                            Saldo = Saldo - ImportoAvere + @avere, SaldoVB = SaldoVB - ImportoAvereVB + @avereVB, 
                                            IdTipologiaPagamento = @idTipologiaPagamento, Annotazioni = @annotazioni, StatoEffetto = @statoEffetto, 
                                            IdBancaDitta = @idBancaDitta, IdBancaCliente = @idBancaCliente, TempTableColumnState = @state, RigaModificata = 1,
                                            StatoAutorizzScad = @statoAutorizzazione 
                                        WHERE IdScadenza = @idScadenza AND NrRata = @NrRata", tabelleDaUpdate);
                }
            }
            else
            {
                // These extra parameters are needed only by the full INSERT below; the two UPDATE
                // forms do not reference them.
                pars.Add(new DataParameter("@numeroDocumento", DataType.String, apertura.NumeroDocumento));
                pars.Add(new DataParameter("@dataDoc", DataType.Date, apertura.DataDoc));
                pars.Add(new DataParameter("@partita", DataType.String, apertura.Partita));
                pars.Add(new DataParameter("@divisa", DataType.String, apertura.DivisaApertura));
                pars.Add(new DataParameter("@saldo", DataType.Decimal, apertura.Dare - apertura.Avere));
                pars.Add(new DataParameter("@saldoVB", DataType.Decimal, apertura.DareVB - apertura.AvereVB));
                pars.Add(new DataParameter("@tipoAnagrafica", DataType.Int, apertura.TipoAnagrafica));
                pars.Add(new DataParameter("@idAnagrafica", DataType.Int, apertura.IdAnagrafica));
                pars.Add(new DataParameter("@ragioneSociale", DataType.String, apertura.RagioneSociale));
                pars.Add(new DataParameter("@tipoDoc", DataType.Int, apertura.TipoDocumento));
                pars.Add(new DataParameter("@idDoc", DataType.Int, apertura.IdDoc));

                upd = string.Format(@"INSERT INTO {0}
                                        (IdScadenza, NrRata, DataScadenza, ImportoDare, ImportoDareVB, ImportoAvere, ImportoAvereVB, IdTipologiaPagamento, Annotazioni, StatoEffetto, IdBancaDitta,
                                        IdBancaCliente, IdAnagrafica, RagioneSociale, NumeroDocumento, DataDoc, Partita, Divisa, Saldo, SaldoVB, TipoAnagrafica, TempTableColumnState, RigaModificata,
                                        IdDoc, TipoDocumento, StatoAutorizzScad)
                                        VALUES(@idScadenza, @nrRata, @DataScadenza, @dare, @dareVB, @avere, @avereVB, @idTipologiaPagamento, @annotazioni, @statoEffetto, @idBancaDitta,
                                        @IdBancaCliente, @idAnagrafica, @ragioneSociale, @numeroDocumento, @dataDoc, @partita, @divisa, @saldo, @saldoVB, @tipoAnagrafica, @state, 1,
                                        @idDoc, @tipoDoc, @statoAutorizzazione)", tabelleDaUpdate);
            }

            DataDBFactory.DBCreate().ExecuteCommand(upd, pars);
        }

        /// <summary>
        /// Reports whether the chosen temporary table has at least one row for this deadline and
        /// instalment number; the selected column itself is not used.
        /// </summary>
        private bool FindTemporaneaScadenze(int idScadenza, short numeroRata, bool tabellaManutenzione)
        {
            string tableName = GetNomeTabella(tabellaManutenzione);

            string select = string.Format("SELECT IdScadenza FROM {0} WHERE IdScadenza = @idScadenza AND NrRata = @NrRata", tableName);
            DataParameters pars = new DataParameters();
            pars.Add(new DataParameter("@idScadenza", DataType.Int, idScadenza));
            pars.Add(new DataParameter("@nrRata", DataType.Int, numeroRata));

            DataTable dt = new DataTable();
            DataDBFactory.DBCreate().ExecuteRead(dt, select, pars);

            return dt.Rows.Count != 0;
        }

        /// <summary>
        /// true selects the maintenance table for existing instalments and false the
        /// new-instalments table; both names were set on the entity by Read.
        /// </summary>
        private string GetNomeTabella(bool tabellaManutenzione)
        {
            if (!tabellaManutenzione)
            {
                return this.Entity.TempTableNameScadenzeNuove;
            }

            return this.Entity.TempTableNameManutenzioneRate;
        }
    }
}
