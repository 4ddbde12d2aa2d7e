/*
 * Keeps an operational document's derived data in step with the database: its closure status, its
 * rows in the global margin register (COGRegistrazioniMargineGlobale), and the analytic movements
 * by job and by cost centre that are linked to it. The data layers are created on first use and
 * cached in fields, so each one is built at most once per engine. Register rows are rewritten as a
 * whole: any rows already stored under the document's key are deleted, then one row is inserted
 * per modified entry, with numbering starting from 1. The GenerateLinkedEntity_ methods do not
 * save anything themselves. They fill a list supplied by the caller with engines whose entities
 * are already prepared, and they keep those entities in fields. The DeletePreviousData_ methods
 * remove movements that were linked earlier.
 */
namespace Pellarex.Operativi
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Text;

    using Pellarex.Analitica;
    using Pellarex.Common;
    using Pellarex.EstroAF;
    using Pellarex.EstroAF.Engines;
    using Pellarex.Enum;
    using Pellarex.Trasporti;

    public partial class DocumentoOperativoEngine : DocumentoCommonEngine
    {
        /// <summary>
        /// Reads the closure status from a database function, using the passive-cycle function for
        /// CicloPassivo and the active-cycle function otherwise. It stores the status on Entity and
        /// writes it to the matching header table. If the function returns no row, both the entity
        /// and the table are left unchanged.
        /// </summary>
        protected void AggiornaStatoChiusuraDocumento(DataDB db)
        {
            DataParameters parametri = new DataParameters();
            parametri.Add(new DataParameter("IdDocumento", DataType.Int, Entity.IdDocumento));
            parametri.Add(new DataParameter("TipoDocumento", DataType.Int, Entity.TipoDocumento));

            DataTable result = new DataTable();
            if (Entity.TipoFamiglia == TipoFamigliaDocumento.CicloPassivo)
            {
                db.ExecuteRead(result, "SELECT StatoChiusura = [dbo].PASGetStatoChiusuraDocumento(@TipoDocumento, @IdDocumento)", parametri);
            }
            else
            {
                db.ExecuteRead(result, "SELECT StatoChiusura = [dbo].ATTGetStatoChiusuraDocumento(@TipoDocumento, @IdDocumento)", parametri);
            }

            if (result.Rows.Count > 0)
            {
                Entity.StatoChiusura = DataTableHelper.GetField<StatoChiusuraDocumento>(result.Rows[0], "StatoChiusura");

                // Reuses the same parameter set as the read, so the UPDATE matches the document
                // through the same IdDocumento and TipoDocumento values.
                parametri.Add(new DataParameter("@StatoChiusura", DataType.Int, Entity.StatoChiusura));

                StringBuilder sql = new StringBuilder();
                // The table must match the family used for the read above, so that the status is
                // written back to the same document header it was computed from.
                sql.AppendFormat("UPDATE {0} SET StatoChiusura = @StatoChiusura ", Entity.TipoFamiglia == TipoFamigliaDocumento.CicloPassivo ? "PASDocTeste" : "ATTDocTeste");
                sql.Append("WHERE IdDoc = @IdDocumento AND TipoDocumento = @TipoDocumento ");

                db.ExecuteCommand(sql.ToString(), parametri);
            }
        }

        /// <summary>
        /// Delegates the closure status of kit rows to a stored procedure, which receives only the
        /// document id.
        /// </summary>
        protected void AggiornaStatoChiusuraRigheKit(DataDB db)
        {
            DataParameters parametri = new DataParameters();
            parametri.Add(new DataParameter("IdDoc", DataType.Int, Entity.IdDocumento));

            db.ExecuteStoredProc("ATTAggiornaStatoRigheKit", parametri);
        }

        /// <summary>
        /// Hook for derived engines. It does nothing here.
        /// </summary>
        protected virtual void GetControparte()
        {
        }

        /// <summary>
        /// Lazy accessor: the data layer is created on the first call and the cached instance is
        /// returned after that.
        /// </summary>
        protected MovimentiAnaliticiCDCDataLayer GetMovimentiAnaliticiCdcDAL()
        {
            if (this.mMovimentiAnaliticiCDCDAL == null)
            {
                mMovimentiAnaliticiCDCDAL = CreateDataLayer<MovimentiAnaliticiCDCDataLayer>("MovimentiAnaliticiCDCDataLayer");
            }         

            return this.mMovimentiAnaliticiCDCDAL;
        }

        protected MovimentiAnaliticiComDataLayer GetMovimentiAnaliticiComDAL()
        {
            if (this.mMovimentiAnaliticiComDAL == null)
            {
                this.mMovimentiAnaliticiComDAL = CreateDataLayer<MovimentiAnaliticiComDataLayer>("MovimentiAnaliticiComDataLayer");
            }

            return this.mMovimentiAnaliticiComDAL;
        }
        
        protected MovimentiAnaliticiCDCDettagliDataLayer GetMovimentoAnaliticoCdcDettagliDAL()
        {
            if (this.mMovimentoAnaliticoCdcDettagliDAL == null)
            {
                this.mMovimentoAnaliticoCdcDettagliDAL = CreateDataLayer<MovimentiAnaliticiCDCDettagliDataLayer>("MovimentiAnaliticiCDCDettagliDataLayer");
            }

            return this.mMovimentoAnaliticoCdcDettagliDAL;
        }

        /// <summary>
        /// Copies the unbilled quantities, both in the document unit and in the base unit, onto the
        /// detail row after the base update has run. The riga argument must be a
        /// RigaDocumentoOperativo, otherwise the cast throws InvalidCastException.
        /// </summary>
        protected override void AggiornaQuantitaNonFatturata(RigaDocumentoBase riga, RigaDettaglioMovimentazioneBase rigaDettaglio)
        {
            base.AggiornaQuantitaNonFatturata(riga, rigaDettaglio);
            rigaDettaglio.QtaNonFatturata = ((RigaDocumentoOperativo)riga).QuantitaNonFatturata;
            rigaDettaglio.QtaNonFatturataBase = ((RigaDocumentoOperativo)riga).QuantitaNonFatturataBase;
        }

        /// <summary>
        /// Deletes any global margin register rows stored under the document key, so that the
        /// inserts that follow do not duplicate them. When the document generates a journal entry,
        /// the key is the journal entry id with type PrimaNotaControparte. Otherwise it is the
        /// document's own id and type.
        /// </summary>
        protected void CheckEsistonoRegistrazioni(DataDB db)
        {
            DataTable ds = new DataTable();
            DataParameters parameters = new DataParameters();

            if (Entity.GeneraPrimaNota)
            {
                parameters.Add(new DataParameter("@TipoDoc", DataType.Int, TipologiaDocumento.PrimaNotaControparte));
                parameters.Add(new DataParameter("@IdDoc", DataType.Int, Entity.IdPrimaNota));
            }
            else
            {
                parameters.Add(new DataParameter("@TipoDoc", DataType.Int, Entity.TipoDocumento));
                parameters.Add(new DataParameter("@IdDoc", DataType.Int, Entity.IdDocumento));
            }


            db.ExecuteRead(ds, "SELECT IdRegistro FROM COGRegistrazioniMargineGlobale WHERE IdDoc = @IdDoc AND TipoDocumento = @TipoDoc", parameters);

            // The delete is issued only when the SELECT has found at least one row. When nothing
            // is found, no command is executed.
            if (ds.Rows.Count != 0)
            {
                db.ExecuteCommand("DELETE FROM COGRegistrazioniMargineGlobale WHERE IdDoc = @IdDoc AND TipoDocumento = @TipoDoc", parameters);
            }
        }

        /// <summary>
        /// Rewrites the register: it clears the old rows, then inserts one row per entry in
        /// RegistrazioniModificate. Every row shares a single register id taken from the counter,
        /// and IdRiga counts up from 1. For example, three entries become rows 1, 2 and 3 under the
        /// same IdRegistro.
        /// </summary>
        protected void AggiornaRegistrazioniMargineGlobale(DataDB db)
        {
            var idRiga = 1;
            // The counter is read once, before the loop, so that all rows of this document fall
            // under one register id.
            var registrazioneSuccessiva = GetNextCounter("COGRegistrazioniMargineGlobale");

            // Built once, because the column list depends only on the register type and not on the
            // individual entry.
            string sql = GetSqlRegistrazione();
            this.CheckEsistonoRegistrazioni(db);
            foreach (var registrazione in Entity.RegistrazioniModificate)
            {
                // The INSERT also needs @IdRegistro, @IdRiga, @TipoDocumento, @IdDoc and
                // @DataRegistrazione. None of these are added in this method, so they must come
                // from ParametriTesta.
                var parameters = this.ParametriTesta(idRiga, registrazioneSuccessiva, registrazione.DataCompetenzaIva);

                parameters.Add(new DataParameter("@Descrizione", DataType.String, registrazione.Descrizione));
                parameters.Add(new DataParameter("@Quantita", DataType.Decimal, registrazione.Quantita));
                parameters.Add(new DataParameter("@ImportoTotale", DataType.Decimal, registrazione.ImportoTotale));
                parameters.Add(new DataParameter("@CodIva", DataType.String, registrazione.CodIvaScorporo));

                db.ExecuteCommand(sql.ToString(), parameters);

                idRiga++;
            }
        }

        protected string GetSqlRegistrazione()
        {
            var sql = new StringBuilder();
            sql.Append("INSERT INTO COGRegistrazioniMargineGlobale ");

            if (Entity.TipoRegistro == TipoRegistro.IVA)
            {
                sql.Append("(IdRegistro, IdRiga, TipoDocumento, IdDoc, DataRegistrazione, Descrizione, Quantita, ImportoTotale, CodIvaScorporo) ");
                sql.Append("VALUES (@IdRegistro, @IdRiga, @TipoDocumento, @IdDoc, @DataRegistrazione, @Descrizione, @Quantita, @ImportoTotale, @CodIva)");
            }
            else
            {
                sql.Append("(IdRegistro, IdRiga, TipoDocumento, IdDoc, DataRegistrazione, Descrizione, Quantita, ImportoTotale) ");
                sql.Append("VALUES (@IdRegistro, @IdRiga, @TipoDocumento, @IdDoc, @DataRegistrazione, @Descrizione, @Quantita, @ImportoTotale)");
            }

            return sql.ToString();
        }

        /// <summary>
        /// Supplies the header parameters for a register row, based on the row number, the register
        /// id and the entry's VAT competence date. The base version returns an empty set, so the
        /// INSERT can run only when a derived engine provides these parameters.
        /// </summary>
        protected virtual DataParameters ParametriTesta(int idRiga, int idRegistro, DateTime dataIvaRiga)
        {
            return new DataParameters();
        }

        protected ObservableList<RegistrazioniMargineGlobale> LeggiRegistro(DataParameters parameters)
        {
            StringBuilder sql = new StringBuilder();
            sql.Append("SELECT R.CodIvaScorporo, R.IdRegistro, R.IdDoc, r.TipoDocumento, R.DataRegistrazione, R.IdRiga, R.Quantita, \r\n" +
                       "                            R.Descrizione, R.ImportoTotale FROM COGRegistrazioniMargineGlobale R\r\n" +
                       "                        WHERE IdDoc = @IdDoc AND TipoDocumento = @TipoDoc");

            var db = Pellarex.EstroAF.DataDBFactory.DBCreate();
            return db.ExecuteRead<ObservableList<RegistrazioniMargineGlobale>>(sql.ToString(), parameters);
        }

        /// <summary>
        /// Appends one register entry for each document-tail expense: shipping, sundry, collection,
        /// packing and accessory. An entry is added only when the VAT rate setting for that expense
        /// is not blank and the expense on the document tail is not zero. Entries follow that fixed
        /// order and continue the caller's numbering through idRiga. For example, if idRiga is 4
        /// and only shipping and packing apply, they become rows 4 and 5 and idRiga returns as 6.
        /// The same list is modified in place and returned.
        /// </summary>
        protected ObservableList<RegistrazioniMargineGlobale> AggiuntaSpeseDiCoda(ref int idRiga, ObservableList<RegistrazioniMargineGlobale> lista)
        {
            if (!string.IsNullOrWhiteSpace(Entity.Impostazioni.AliquotaIvaSpedizione) && Entity.CodaDocumento.SpeseSpedizione != 0)
            {
                var spedizione = new RegistrazioniMargineGlobale();
                spedizione.Descrizione = "Spese di spedizione";
                spedizione.IdRiga = idRiga;
                // The condition tests SpeseSpedizione, but the amount recorded is
                // SpeseSpedizioneVB.
                spedizione.ImportoTotale = Entity.CodaDocumento.SpeseSpedizioneVB;
                spedizione.Quantita = 1;
                spedizione.DataCompetenzaIva = Entity.DataCompetenza;
                // A VAT code is set only for an IVA register, matching the column list produced by
                // GetSqlRegistrazione.
                if (Entity.TipoRegistro == TipoRegistro.IVA)
                {
                    spedizione.CodIvaScorporo = Entity.Impostazioni.AliquotaIvaSpedizione;
                }

                // The counter is advanced only when a row is actually added, so row numbers stay
                // consecutive with no gaps.
                idRiga++;

                lista.Add(spedizione);
            }

            // Same pattern as shipping: it tests SpeseVarie and records SpeseVarieVB.
            if (!string.IsNullOrWhiteSpace(Entity.Impostazioni.AliquotaIvaSpeseVarie) && Entity.CodaDocumento.SpeseVarie != 0)
            {
                var spedizione = new RegistrazioniMargineGlobale();
                spedizione.Descrizione = "Spese varie";
                spedizione.IdRiga = idRiga;
                spedizione.ImportoTotale = Entity.CodaDocumento.SpeseVarieVB;
                spedizione.Quantita = 1;
                spedizione.DataCompetenzaIva = Entity.DataCompetenza;
                if (Entity.TipoRegistro == TipoRegistro.IVA)
                {
                    spedizione.CodIvaScorporo = Entity.Impostazioni.AliquotaIvaSpeseVarie;
                }

                idRiga++;

                lista.Add(spedizione);
            }

            // Same pattern: it tests SpeseIncasso and records SpeseIncassoVB.
            if (!string.IsNullOrWhiteSpace(Entity.Impostazioni.AliquotaIvaSpeseIncasso) && Entity.CodaDocumento.SpeseIncasso != 0)
            {
                var spedizione = new RegistrazioniMargineGlobale();
                spedizione.Descrizione = "Spese d'incasso";
                spedizione.IdRiga = idRiga;
                spedizione.ImportoTotale = Entity.CodaDocumento.SpeseIncassoVB;
                spedizione.Quantita = 1;
                spedizione.DataCompetenzaIva = Entity.DataCompetenza;
                if (Entity.TipoRegistro == TipoRegistro.IVA)
                {
                    spedizione.CodIvaScorporo = Entity.Impostazioni.AliquotaIvaSpeseIncasso;
                }

                idRiga++;

                lista.Add(spedizione);
            }

            // Same pattern: it tests SpeseImballo and records SpeseImballoVB.
            if (!string.IsNullOrWhiteSpace(Entity.Impostazioni.AliquotaIvaSpeseImballo) && Entity.CodaDocumento.SpeseImballo != 0)
            {
                var spedizione = new RegistrazioniMargineGlobale();
                spedizione.Descrizione = "Spese d'imballo";
                spedizione.IdRiga = idRiga;
                spedizione.ImportoTotale = Entity.CodaDocumento.SpeseImballoVB;
                spedizione.Quantita = 1;
                spedizione.DataCompetenzaIva = Entity.DataCompetenza;
                if (Entity.TipoRegistro == TipoRegistro.IVA)
                {
                    spedizione.CodIvaScorporo = Entity.Impostazioni.AliquotaIvaSpeseImballo;
                }

                idRiga++;

                lista.Add(spedizione);
            }

            // Same pattern: it tests SpeseAccessorie and records SpeseAccessorieVB.
            if (!string.IsNullOrWhiteSpace(Entity.Impostazioni.AliquotaIvaSpeseAccessorie) && Entity.CodaDocumento.SpeseAccessorie != 0)
            {
                var spedizione = new RegistrazioniMargineGlobale();
                spedizione.Descrizione = "Spese accessorie";
                spedizione.IdRiga = idRiga;
                spedizione.ImportoTotale = Entity.CodaDocumento.SpeseAccessorieVB;
                spedizione.Quantita = 1;
                spedizione.DataCompetenzaIva = Entity.DataCompetenza;
                if (Entity.TipoRegistro == TipoRegistro.IVA)
                {
                    spedizione.CodIvaScorporo = Entity.Impostazioni.AliquotaIvaSpeseAccessorie;
                }

                idRiga++;

                lista.Add(spedizione);
            }

            return lista;
        }

        /// <summary>
        /// Adds to the list the engine for the job analytic movement linked to this document, and a
        /// second engine when an earlier movement has to be deleted. Nothing is added unless the
        /// ControlloDiGestione module is licensed. The elapsed time is logged.
        /// </summary>
        private void GenerateLinkedEntity_Commesse(List<CardEngineBase> list)
        {
            var time = Logger.StartTime(null, this.mItemName);          
            if (LicenseHelper.IsEnabled(ModuliGestionali.ControlloDiGestione))
            {
                // genero il movimento analitico per commesse collegato al documento
                // Se il movimento non fa parte della definitività del documento
                if (!Entity.GeneraPrimaNota ||
                    (Entity.GeneraPrimaNota && Entity.TipoDocumento == TipologiaDocumento.RicezioneMerce))
                {
                    // A movement is generated only when the document neither generates stock
                    // movements nor is already linked to one, meaning IdMovimentoMagazzino is zero
                    // or less.
                    if (!Entity.GeneraMagazzino)
                    {
                        // Il movimento di magazzino non genera il movimento analitico per commesse, solitamente 
                        // perchè possono esistere Documenti di Magazzino più documenti operativi. 
                        if (!Entity.GeneraMagazzino && Entity.IdMovimentoMagazzino <= 0)
                        {
                            // Il movimento di commessa non viene generato per un documento di definitività

                            if (Entity.EntityState != CardEntityState.Deleted && Entity.GetMovimentoAnaliticoCom() != null
                                    && !string.IsNullOrWhiteSpace(Entity.CodCausaleCommessa) && Entity.GeneraMovimentoCommessa)
                            {
                                MovimentiAnaliticiComDataLayer movCom = this.GetMovimentiAnaliticiComDAL();
                                // Only rows that are not marked Deleted are counted. A movement
                                // whose rows are all deleted produces no engine.
                                if (Entity.GetMovimentoAnaliticoCom().Righe.Count(r => r.State != EntityState.Deleted) > 0)
                                {
                                    var engine = CreateEngine<Analitica.MovimentiCommesseCollegatiEngine>("MovCommesseCollegati");
                                    engine.LinkedEngineName = "Movimento Analitico per Commessa collegato al Documento Corrente";

                                    MovimentoCommessaCollegatoEntity movimentoAnalitico;

                                    // If a movement id already exists, the stored movement is
                                    // reloaded for regeneration. If not, a new movement is read so
                                    // it can be inserted.
                                    if (Entity.GetMovimentoAnaliticoCom().Testa.IdMovCommessa > 0)
                                    {
                                        movimentoAnalitico = engine.ExecuteReadRegenerate<MovimentoCommessaCollegatoEntity>(Entity.GetMovimentoAnaliticoCom().Testa.IdMovCommessa);
                                    }
                                    else
                                    {
                                        movimentoAnalitico = engine.ExecuteRead<MovimentoCommessaCollegatoEntity>();
                                    }

                                    // Copies the document data into the movement. The prepared
                                    // entity is kept in a field so that it remains available after
                                    // this method returns.
                                    movCom.Prepare_Documento(Entity, movimentoAnalitico);
                                    this.mMovimentoAnaliticoComCollegatoEntity = movimentoAnalitico;
                                    list.Add(engine);
                                }
                            }
                        }
                    }
                }
                
                // Runs whether or not a movement was generated above. The link on the document is
                // reset to 0, and the old movement is loaded and marked Deleted, so that
                // processing the engine removes it.
                if (Entity.IdMovCommessaDaCancellare > 0)
                {
                    // Rimuovo il collegamento al movimento di commessa
                    Entity.LinkMovimentoANACommesse = 0;
                    var engine = CreateEngine<Analitica.MovimentiCommesseCollegatiEngine>("MovCommesseCollegati");

                    // cancello il movimento di commessa
                    var movimento = engine.ExecuteReadRegenerate<MovimentoCommessaCollegatoEntity>(Entity.IdMovCommessaDaCancellare);
                    movimento.EntityState = CardEntityState.Deleted;

                    list.Add(engine);
                }
            }
            
            Logger.StopTime(time);
        }

        /// <summary>
        /// Same flow as the job movement, applied to the detailed cost-centre movement. It has no
        /// stock-movement condition and no timing. It still requires CodCausaleCommessa to be set,
        /// and GeneraMovimentoCentroDiCosto to be true.
        /// </summary>
        private void GenerateLinkedEntity_CentriDiCostoDettagliati(List<CardEngineBase> list)
        {
             if (LicenseHelper.IsEnabled(ModuliGestionali.ControlloDiGestione))
            {
                // genero il movimento analitico per centro di costo a dettagli collegato al documento
                // Se il movimento non fa parte della definitività del documento
                if (!Entity.GeneraPrimaNota ||
                    (Entity.GeneraPrimaNota && Entity.TipoDocumento == TipologiaDocumento.RicezioneMerce))
                {
                            if (Entity.EntityState != CardEntityState.Deleted && 
                                    Entity.GetMovimentoAnaliticoCdc() != null
                          && !string.IsNullOrWhiteSpace(Entity.CodCausaleCommessa) && Entity.GeneraMovimentoCentroDiCosto)
                            {
                                var movCdc = this.GetMovimentoAnaliticoCdcDettagliDAL();
                                if (Entity.GetMovimentoAnaliticoCdc().Righe.Count(r => r.State != EntityState.Deleted) > 0)
                                {
                                    var engine = CreateEngine<Analitica.MovimentiCentriDiCostoCollegatiEngine>("MovCdcCollegatiDettagli");
                                    engine.LinkedEngineName = "Movimento Analitico per Centro di Costo a dettagli collegato al Documento Corrente";

                                    MovimentiCentriDiCostoCollegatiEntity movimentoAnalitico;

                                    // An IdMovCDC greater than zero means a movement already
                                    // exists and is regenerated. Otherwise a new movement is read.
                                    if (Entity.GetMovimentoAnaliticoCdc().Testa.IdMovCDC > 0)
                                    {
                                        movimentoAnalitico = engine.ExecuteReadRegenerate<MovimentiCentriDiCostoCollegatiEntity>(Entity.GetMovimentoAnaliticoCdc().Testa.IdMovCDC);
                                    }
                                    else
                                    {
                                        movimentoAnalitico = engine.ExecuteRead<MovimentiCentriDiCostoCollegatiEntity>();
                                    }

                                    movCdc.Prepare_Documento(Entity, movimentoAnalitico);
                                    this.mMovimentoAnaliticoCdcDettagliEntity = movimentoAnalitico;
                                    list.Add(engine);
                                }
                            }
                }

                // Se il movimento deve essere cancellato.
                if (Entity.IdMovCdcDettagliDaCancellare > 0)
                {
                    // Rimuovo il collegamento al movimento per centro di costo a dettagli
                    Entity.LinkMovimentoANACdcDettagli = 0;
                    var engine = CreateEngine<Analitica.MovimentiCentriDiCostoCollegatiEngine>("MovCdcCollegatiDettagli");

                    // cancello il movimento per centro di costo a dettagli
                    var movimento = engine.ExecuteReadRegenerate<MovimentiCentriDiCostoCollegatiEntity>(Entity.IdMovCdcDettagliDaCancellare);
                    movimento.EntityState = CardEntityState.Deleted;

                    list.Add(engine);
                }
            }
        }

        /// <summary>
        /// Generates the cost-centre movements for two sets: the document's ordinary analytic
        /// heads, and the heads for expenses. Each set is handled by the same helper, with isSpese
        /// telling them apart.
        /// </summary>
        private void GenerateLinkedEntity_CentriDiCosto(List<CardEngineBase> list)
        {
            var time = Logger.StartTime(null, this.mItemName);
            if (LicenseHelper.IsEnabled(ModuliGestionali.ControlloDiGestione))
            {
                // genero i movimenti analitici per centro di costo collegati al documento
                // Se il movimento non fa parte della definitività del documento
                if (!Entity.GeneraPrimaNota ||
                    (Entity.GeneraPrimaNota && Entity.TipoDocumento == TipologiaDocumento.RicezioneMerce))
                {
                            if (Entity.EntityState != CardEntityState.Deleted && !string.IsNullOrWhiteSpace(Entity.CodCausaleCommessa))
                            {
                                if (Entity.GetMovimentiAnaliticiCDC() != null && Entity.GeneraMovimentoCentroDiCosto)
                                {
                                    this.GenerateLinkedEntity_CentriDiCosto_GeneraMovimento(list, Entity.GetMovimentiAnaliticiCDC(), false);
                                }

                                if (Entity.GetMovimentiAnaliticiCDCSpese() != null && Entity.GeneraMovimentoCentroDiCosto)
                                {
                                    this.GenerateLinkedEntity_CentriDiCosto_GeneraMovimento(list, Entity.GetMovimentiAnaliticiCDCSpese(), true);
                                }
                            }
                }
            }
            
            Logger.StopTime(time);
        }

        /// <summary>
        /// Creates one engine and one movement for each analytic head that has a split model code
        /// or a split type other than Nessuno. A head is used only when at least one row linked to
        /// it through IdRelation is not marked Deleted.
        /// </summary>
        private void GenerateLinkedEntity_CentriDiCosto_GeneraMovimento(List<CardEngineBase> list, ObservableList1N<TestaMovimentoAnaliticoCdcCollegatoEntity, RigaMovimentoAnaliticoCdcCollegatoEntity> movimentiAnaliticiCollegati, bool isSpese)
        {
            var movCdc = this.GetMovimentiAnaliticiCdcDAL();
            List<MovimentiCentriDiCostoCollegatiEntity> lista = new List<MovimentiCentriDiCostoCollegatiEntity>();

            foreach (TestaMovimentoAnaliticoCdcCollegatoEntity testa in movimentiAnaliticiCollegati.Master.Where(t => !string.IsNullOrWhiteSpace(t.CodiceModelloRiparto) || t.TipoRipartizione != Pellarex.Enum.TipoRipartoAnalitico.Nessuno))
            {
                // UnfilteredSlave is used so that the count covers all rows, not just those of the
                // currently selected master, and the rows are then matched to this head through
                // IdRelation.
                if (movimentiAnaliticiCollegati.UnfilteredSlave.Count(r => r.State != EntityState.Deleted && r.IdRelation == testa.IdRelation) > 0)
                {
                    var engine = CreateEngine<Analitica.MovimentiCentriDiCostoCollegatiEngine>("MovCDCCollegati");
                    engine.LinkedEngineName = "Movimento Analitico per Centro di Costo collegato al Documento Corrente";

                    MovimentiCentriDiCostoCollegatiEntity movimentoAnalitico;

                    if (testa.IdMovCDC > 0)
                    {
                        movimentoAnalitico = engine.ExecuteReadRegenerate<MovimentiCentriDiCostoCollegatiEntity>(testa.IdMovCDC);
                    }
                    else
                    {
                        movimentoAnalitico = engine.ExecuteRead<MovimentiCentriDiCostoCollegatiEntity>();
                    }

                    // The prepare step receives the head's IdRelation and the isSpese flag, so
                    // that each movement takes only its own rows, from either the ordinary set or
                    // the expense set.
                    movCdc.Prepare_Documento(Entity, movimentoAnalitico, testa.IdRelation, isSpese);
                    lista.Add(movimentoAnalitico);
                    list.Add(engine);
                }
            }

            // The field for the set being handled is replaced with the new list, even when the
            // list is empty because no head qualified.
            if (isSpese)
            {
                this.mMovimentiAnaliticiCdcCollegatiSpeseEntity = lista;
            }
            else
            {
                this.mMovimentiAnaliticiCdcCollegatiEntity = lista;
            }
        }

        /// <summary>
        /// Deletes the cost-centre movements linked to the document, identified by its id and type,
        /// through the caller's DataDB. This happens only when ControlloDiGestione is licensed.
        /// </summary>
        private void DeletePreviousData_CentriDiCosto(DataDB db)
        {
            if (LicenseHelper.IsEnabled(ModuliGestionali.ControlloDiGestione))
            {
                GetMovimentiAnaliticiCdcDAL().DeleteMovimentiAnaliticiCollegati(db, Entity.IdDocumento, Entity.TipoDocumento);
            }
        }

        /// <summary>
        /// Same as the cost-centre deletion, but for the job analytic movement linked to the
        /// document.
        /// </summary>
        private void DeletePreviousData_Commesse(DataDB db)
        {
            if (LicenseHelper.IsEnabled(ModuliGestionali.ControlloDiGestione))
            {
                GetMovimentiAnaliticiComDAL().DeleteMovimentoAnaliticoCollegato(db, Entity.IdDocumento, Entity.TipoDocumento);
            }
        }
    }
}
