/*
 * Posts the VAT split-out for receipts that already have a linked document with its own journal
 * entry. Refresh copies into a temp table the receipts for the chosen year, month and optional
 * IdAnagrafica that have ContabilitaAggiornata = 1 and are not yet stamped. Save sums the VAT of
 * those documents' journal entries. If the sum is positive, it posts one ledger entry moving it
 * from the default uncollected-cash register's account to ContoIvaCorrispettivi, then one
 * VAT-register reversal per SezionaleIva. Each posting is saved in the same transaction that
 * stamps IdPrimaNota or IdPrimaNotaIva on the receipts, which keeps them out of later Refresh
 * results.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace Pellarex.Contabilita
{
    /// <summary>
    /// Entity state set by Read (Anno, Mese, ParametriScontrini) is read by Refresh and Save. Every
    /// posting step works on the temp table named by Entity.TabellaScontrini.
    /// </summary>
    public class ScorporoIvaScontriniFatturatiEngine : ActionViewEngineBase
    {
        /// <summary>
        /// Protected, so only derived types construct it; itemName is handed to the base engine
        /// unchanged.
        /// </summary>
        protected ScorporoIvaScontriniFatturatiEngine(string itemName) : base(itemName) { }

        /// <summary>
        /// Typed view of the base mEntity. The `as` cast yields null for any other entity type, and
        /// the members below dereference it without a check.
        /// </summary>
        private ScorporoIvaScontriniFatturatiEntity Entity
        {
            get { return mEntity as ScorporoIvaScontriniFatturatiEntity; }
        }

        protected override void CheckEntity(MessageList messageList, string action)
        {
            base.CheckEntity(messageList, action);
            // These checks run only for Save. Each missing parameter adds its own error, so three
            // missing values give three messages. IdCassaNonRiscossoDefault of 0 counts as unset
            // because CreaPNScorporo credits that register's account and
            // PreparaTestaPrimaNotaDocumento uses it as the counterparty.
            if (action == "Save")
            {
                if (Entity.ParametriScontrini.IdCassaNonRiscossoDefault == 0)
                {
                    messageList.Add(new MessageItem("Impostare la Cassa Corrispettivi Non Riscosso nei Parametri Scontrini", -1, MessageType.Error));
                }
                if (string.IsNullOrWhiteSpace(Entity.ParametriScontrini.CodCausaleGirocontoContabile))
                {
                    messageList.Add(new MessageItem("Impostare la Causale Contabile di Giroconto nei Parametri Scontrini", -1, MessageType.Error));
                }
                if (string.IsNullOrWhiteSpace(Entity.ParametriScontrini.CodCausaleStornoRegistriIva))
                {
                    messageList.Add(new MessageItem("Impostare la Causale Contabile di Storno Registro Corrispettivi nei Parametri Scontrini", -1, MessageType.Error));
                }
            }
        }

        protected override AbstractActionViewEntity Read(GenericParamEntity param)
        {
            // mEntity must be assigned before the Entity property is used, since Entity only casts
            // mEntity.
            mEntity = base.Read(param);

            // The default period is the year and month of the application date, not the system
            // clock.
            Entity.Anno = ((short)UserContext.Current.DataApplicazione.Date.Year);
            Entity.Mese = (short)UserContext.Current.DataApplicazione.Date.Month;

            // The parameters are loaded once per Read and reused by CheckEntity and by both
            // postings, so later edits to them are seen only after the next Read.
            Entity.ParametriScontrini = AlbeTorCommon.GetParametriScontrini(this.AlbeTor);

            return Entity;
        }

        protected override ResultEntity Action(string actionName)
        {
            ResultEntity result = new ResultEntity();

            // Any action name other than Refresh or Save returns an empty ResultEntity.
            switch (actionName)
            {
                case "Refresh":
                    // The temp table goes back in result.Data. Save later reaches the same rows
                    // through Entity.TabellaScontrini.
                    result.Data.Add(LeggiScontriniDaStornare());
                    break;
                case "Save":
                    ElaboraPNScorporo(result);
                    break;
            }

            return result;
        }

        protected virtual TempTable LeggiScontriniDaStornare()
        {
            DataParameters pars = new DataParameters();
            pars.Add(new DataParameter("@Anno", DataType.Int, Entity.Anno));
            pars.Add(new DataParameter("@Mese", DataType.Int, Entity.Mese));
            // An IdAnagrafica of 0 disables the customer filter through the "OR @IdAnagrafica = 0"
            // clause.
            pars.Add(new DataParameter("@IdAnagrafica", DataType.Int, Entity.IdAnagrafica));

            // Only rows with F.TipoDocumento = 4 are kept, and only if their receipt has
            // ContabilitaAggiornata = 1 and both IdPrimaNota and IdPrimaNotaIva still 0, so
            // receipts stamped by AggiornaScontrini or AggiornaScontriniIva drop out. The inner
            // join on COGPrimeNoteTeste keeps only documents that have a journal entry; its
            // IdPrimaNota drives the VAT sums.
            var sqlSelectFatture = @"
                SELECT F.IdDoc, F.NumeroDocumento, F.DataRegistrazione, A.RagioneSociale, S.IDDoc AS IdDocScontr, S.NumeroDocumento AS NumeroDocumentoScontr,
                      S.DataRegistrazione AS DataRegistrazioneScontr, S.TotDocumentoVB, PT.IdPrimaNota, S.SezionaleIva
                            INTO " + TempTablePlaceHolder + @"          
                FROM ATTDocTeste F
                    INNER JOIN MAGScontriniTeste S ON F.IdDocScontrino = S.IDDoc
                    INNER JOIN STDAnagrafiche A ON F.IdAnagrafica = A.IdAnagrafica
                    INNER JOIN COGPrimeNoteTeste PT ON F.IdDoc = PT.IdDoc AND F.TipoDocumento = PT.TipoDocumento
                WHERE F.TipoDocumento = 4 AND S.ContabilitaAggiornata = 1 AND S.IdPrimaNota = 0 AND S.IdPrimaNotaIva = 0 AND YEAR(F.DataRegistrazione) = @Anno 
                       AND MONTH(F.DataRegistrazione) = @Mese AND (F.IdAnagrafica = @IdAnagrafica OR @IdAnagrafica = 0) 
                ORDER BY F.NumeroDocumento ASC";

            // The INTO target is the TempTablePlaceHolder marker, and the rows are shaped as
            // ScontrinoDaScorporare.
            return CreateTempTable<ScontrinoDaScorporare>("TabellaScontrini", sqlSelectFatture, pars);
        }

        protected virtual void ElaboraPNScorporo(ResultEntity result)
        {
            // TabellaScontrini is null when Refresh has not run; then Save posts nothing and adds
            // no message.
            if (Entity.TabellaScontrini != null)
            {
                decimal totaleIvaDaScorporare = LeggiIvaDaScorporare();

                // A zero or negative total posts nothing and yields only an informational message.
                if (totaleIvaDaScorporare > decimal.Zero)
                {
                    // The ledger entry comes first and the VAT-register reversal second.
                    // CreaPNStornoIva is called once CreaPNScorporo returns, whatever that method
                    // added to the messages.
                    CreaPNScorporo(result, totaleIvaDaScorporare);
                    CreaPNStornoIva(result);
                }
                else
                {
                    result.MessageList.Add(new MessageItem("Non esiste Iva da scorporare", -1, MessageType.Info));
                }
            }
        }

        protected virtual void CreaPNStornoIva(ResultEntity result)
        {
            // Rows are grouped by SezionaleIva and CodIva and sorted by SezionaleIva, so each
            // section arrives as one contiguous run.
            List<AliquoteImportiDaStornare> importiIva = LeggiImportiIvaDaStornare();

            if (importiIva.Count > 0)
            {
                // SezionaleIva, totaleImposta and totaleImporto hold the state of the section
                // currently being built; an empty SezionaleIva means no section is open yet.
                string SezionaleIva = string.Empty;
                decimal totaleImposta = 0;
                decimal totaleImporto = 0;

                ParametriAziendaContabili parCont = AlbeTorCommon.GetParametriAziendaContabili(AlbeTor);
                DataDB db = DataDBFactory.DBCreate();
                // A single engine serves every section; each new section gets a fresh entity from
                // ExecuteRead.
                PrimaNotaEngine engine = CreateEngine<PrimaNotaEngine>("PrimeNoteDocumenti");
                PrimaNotaDocumentoDefEntity entityRegistroIva = null;

                // This is a control-break loop. For rows (A,22), (A,10), (B,22), the first A row
                // opens section A, the second adds a row to it, and the B row closes and saves A
                // before opening B. B is then saved after the loop.
                foreach (AliquoteImportiDaStornare incame in importiIva)
                {
                    // Rows with a blank SezionaleIva are skipped entirely and never reach any
                    // entity.
                    if (!string.IsNullOrWhiteSpace(incame.SezionaleIva))
                    {
                        if (SezionaleIva != incame.SezionaleIva)
                        {
                            // When SezionaleIva is blank, this is the first section, so there is
                            // nothing to close yet.
                            if (!string.IsNullOrWhiteSpace(SezionaleIva))
                            {
                                // Totals and WarningOff are set before ExecuteCheckEntity so the
                                // check sees the completed document.
                                entityRegistroIva.WarningOff = true;
                                entityRegistroIva.TotaleImposta = totaleImposta;
                                entityRegistroIva.TotaleImpostaVB = totaleImposta;
                                entityRegistroIva.TotaleDocumento = totaleImporto;
                                entityRegistroIva.TotaleDocumentoVB = totaleImporto;

                                MessageList messages = engine.ExecuteCheckEntity();
                                if (entityRegistroIva.IsValidated)
                                {
                                    try
                                    {
                                        // The entity save and the receipt stamp share one
                                        // transaction, so a rollback undoes both.
                                        db.Open();
                                        db.BeginTransaction();

                                        engine.ExecuteUpdate(db);
                                        AggiornaScontriniIva(db, entityRegistroIva.IdPrimaNota, entityRegistroIva.SezionaleIva);

                                        db.CommitTransaction();
                                    }
                                    catch (Exception)
                                    {
                                        // The exception is not rethrown, so the loop goes on to
                                        // the next section.
                                        db.RollbackTransaction();
                                    }
                                    finally
                                    {
                                        db.Close();
                                    }
                                }
                                else
                                {
                                    // When validation fails, the messages are returned and the
                                    // method stops. Sections committed earlier stay saved, and
                                    // later sections are not posted.
                                    result.MessageList.AddRange(messages);
                                    return;
                                }
                            }

                            entityRegistroIva = engine.ExecuteRead<PrimaNotaDocumentoDefEntity>();
                            SezionaleIva = incame.SezionaleIva;

                            // The header must be prepared before AggiungiRigaIva runs, because
                            // that method looks up the AliquoteIvaEDI the header may load.
                            PreparaTestaPrimaNotaDocumento(entityRegistroIva, parCont, SezionaleIva);
                            totaleImposta = 0;
                            totaleImporto = 0;
                        }

                        AggiungiRigaIva(entityRegistroIva, incame.IvaDaScorporare, ref totaleImposta, ref totaleImporto, incame.Iva);

                    }
                }

                // The loop closes a section only when the next one starts, so the last open
                // section is finished here. If every row had a blank section, nothing is saved and
                // no message is added.
                if (!string.IsNullOrWhiteSpace(SezionaleIva))
                {
                    entityRegistroIva.TotaleImposta = totaleImposta;
                    entityRegistroIva.TotaleImpostaVB = totaleImposta;
                    entityRegistroIva.TotaleDocumento = totaleImporto;
                    entityRegistroIva.TotaleDocumentoVB = totaleImporto;
                    entityRegistroIva.WarningOff = true;

                    MessageList messages = engine.ExecuteCheckEntity();
                    if (entityRegistroIva.IsValidated)
                    {
                        try
                        {
                            db.Open();
                            db.BeginTransaction();

                            engine.ExecuteUpdate(db);
                            AggiornaScontriniIva(db, entityRegistroIva.IdPrimaNota, entityRegistroIva.SezionaleIva);

                            db.CommitTransaction();
                        }
                        catch (Exception)
                        {
                            db.RollbackTransaction();
                        }
                        finally
                        {
                            db.Close();
                        }
                    }
                    else
                    {
                        result.MessageList.AddRange(messages);
                        return;
                    }

                    // This is reached only when the last section passed validation.
                    result.MessageList.Add(new MessageItem("Storno Iva su Registri esguito con successo", -1, MessageType.Info));
                }
            }
        }

        /// <summary>
        /// Appends one VAT row carrying only tax and no taxable base, so both running totals grow
        /// by the same amount. For example, rows of 10 and 4 give totaleImposta 14 and
        /// totaleImporto 14.
        /// </summary>
        protected virtual void AggiungiRigaIva(PrimaNotaDocumentoDefEntity primaNotaDocumentoDefEntity, decimal imposta, ref decimal totaleImposta, ref decimal totaleImporto, string iva)
        {
            PrimaNotaRigaIva rigaIva = primaNotaDocumentoDefEntity.RigheIva.CreateRow();
            AliquotaIva aliquotaIva = primaNotaDocumentoDefEntity.AliquoteIvaEDI.Where(a => a.Iva == iva).FirstOrDefault();

            totaleImposta = totaleImposta + imposta;
            totaleImporto = totaleImporto + imposta;

            // The row's IdPrimaNota is taken from the entity's IdDocumento.
            rigaIva.IdPrimaNota = primaNotaDocumentoDefEntity.IdDocumento;
            rigaIva.CodiceIva = iva;
            rigaIva.Imposta = imposta;
            rigaIva.Indetraibile = 0;
            rigaIva.IvaACosto = 0;
            rigaIva.Totale = imposta;
            rigaIva.ImpostaVB = imposta;
            rigaIva.IndetraibileVB = 0;
            rigaIva.IvaACostoVB = 0;
            rigaIva.TotaleVB = imposta;

            primaNotaDocumentoDefEntity.RigheIva.Add(rigaIva);
        }

        /// <summary>
        /// Sums Imposta from the VAT rows of every journal entry listed in the temp table, one
        /// result per SezionaleIva and CodIva pair. The ORDER BY is what CreaPNStornoIva's
        /// control-break loop depends on.
        /// </summary>
        protected virtual List<AliquoteImportiDaStornare> LeggiImportiIvaDaStornare()
        {
            DataDB db = DataDBFactory.DBCreate();
            string sql = @"
                                SELECT I.CodIva, SUM(I.Imposta) AS IvaDaScorporare, TMP.SezionaleIva 
                                FROM " + Entity.TabellaScontrini.TableName + @" TMP
                                    INNER JOIN COGPrimeNoteTeste T ON TMP.IdPrimaNota = T.IdPrimaNota
                                    INNER JOIN COGPrimeNoteRIva I ON T.IdPrimaNota = I.IdPrimaNota
                                GROUP BY TMP.SezionaleIva,I.CodIva
                                ORDER BY TMP.SezionaleIva";

            return db.ExecuteRead<List<AliquoteImportiDaStornare>>(sql);
        }

        /// <summary>
        /// Builds one ledger entry for the whole period from totaleIvaDaScorporare, validates it,
        /// then saves it and stamps the receipts.
        /// </summary>
        protected virtual void CreaPNScorporo(ResultEntity result, decimal totaleIvaDaScorporare)
        {
            PrimaNotaEngine primaNotaEngine = CreateEngine<PrimaNotaEngine>("PrimeNoteContabili");
            PrimaNotaContabileDefEntity primaNotaContabileDefEntity = primaNotaEngine.ExecuteRead<PrimaNotaContabileDefEntity>();
            ParametriAziendaContabili parCont = AlbeTorCommon.GetParametriAziendaContabili(AlbeTor);

            PreparaTestaPrimaNotaContabile(primaNotaContabileDefEntity, parCont);

            AnagraficaCorrispettivi anagCorrispettivi = AlbeTorCommon.GetAnagraficaCorrispettivi(this.AlbeTor, Entity.ParametriScontrini.IdCassaNonRiscossoDefault);
            // This passes importoAvere only, so the register's account is credited. For a total of
            // 150, it gets avere 150 and the next line puts dare 150 on ContoIvaCorrispettivi,
            // leaving the entry balanced.
            ScriviRigaContabile(primaNotaContabileDefEntity, anagCorrispettivi.Conto, 0, totaleIvaDaScorporare, string.Empty);
            ScriviRigaContabile(primaNotaContabileDefEntity, parCont.ContoIvaCorrispettivi, totaleIvaDaScorporare, 0, string.Empty);

            MessageList messages = primaNotaEngine.ExecuteCheckEntity();

            DataDB db = DataDBFactory.DBCreate();
            if (primaNotaContabileDefEntity.IsValidated)
            {
                try
                {
                    db.Open();
                    db.BeginTransaction();

                    primaNotaEngine.ExecuteUpdate(db);
                    // The stamp runs on the same db and transaction as the save, so it commits or
                    // rolls back together with the entry.
                    AggiornaScontrini(db, primaNotaContabileDefEntity.IdPrimaNota);

                    db.CommitTransaction();
                }
                catch (Exception)
                {
                    // The exception is swallowed after the rollback, so the caller continues with
                    // CreaPNStornoIva.
                    db.RollbackTransaction();
                }
                finally
                {
                    db.Close();

                    result.MessageList.Add(new MessageItem("Scorporo Iva esguito con successo", -1, MessageType.Info));
                }
            }
            else
            {
                // An invalid entry is not saved; only the check messages are returned.
                result.MessageList.AddRange(messages);
            }
        }

        /// <summary>
        /// Stamps IdPrimaNota on every receipt listed in the temp table, whatever its section. It
        /// uses the caller's open connection and transaction and does not open or commit one
        /// itself.
        /// </summary>
        protected virtual void AggiornaScontrini(DataDB db, int IdPrimaNota)
        {
            StringBuilder sql = new StringBuilder();
            DataParameter pars = new DataParameter("@IdPrimaNota", DataType.Int, IdPrimaNota);

            sql.Append("UPDATE S ");
            sql.Append("SET IdPrimaNota = @IdPrimaNota ");
            sql.Append("FROM MAGScontriniTeste S ");
            sql.AppendFormat("INNER JOIN {0} T ON S.IdDoc = T.IdDocScontr ", Entity.TabellaScontrini.TableName);

            db.ExecuteCommand(sql.ToString(), pars);
        }

        /// <summary>
        /// Same as AggiornaScontrini, but it stamps IdPrimaNotaIva and only on receipts of the
        /// given section. Each section's reversal therefore marks just its own receipts.
        /// </summary>
        protected virtual void AggiornaScontriniIva(DataDB db, int IdPrimaNota, string sezionaleIva)
        {
            StringBuilder sql = new StringBuilder();
            DataParameters pars = new DataParameters();
            pars.Add(new DataParameter("@IdPrimaNota", DataType.Int, IdPrimaNota));
            pars.Add(new DataParameter("@SezionaleIva", DataType.String, sezionaleIva));

            sql.Append("UPDATE S ");
            sql.Append("SET IdPrimaNotaIva = @IdPrimaNota ");
            sql.Append("FROM MAGScontriniTeste S ");
            sql.AppendFormat("INNER JOIN {0} T ON S.IdDoc = T.IdDocScontr ", Entity.TabellaScontrini.TableName);
            sql.Append("WHERE S.SezionaleIva = @SezionaleIva ");

            db.ExecuteCommand(sql.ToString(), pars);
        }

        protected virtual void PreparaTestaPrimaNotaDocumento(PrimaNotaDocumentoDefEntity primaNotaDocumentoDefEntity, ParametriAziendaContabili parCont, string sezionaleIva)
        {
            // The causale code is set before GetCausaliContabili because the lookup reads it back
            // from the entity.
            primaNotaDocumentoDefEntity.CausaleContabile = Entity.ParametriScontrini.CodCausaleStornoRegistriIva;
            CausaliContabili causale = AlbeTorCommon.GetCausaliContabili(AlbeTor, primaNotaDocumentoDefEntity.CausaleContabile);

            primaNotaDocumentoDefEntity.DataRegistrazione = UserContext.Current.DataApplicazione;
            // DataRegistrazione is set first because the fiscal year is derived from it.
            primaNotaDocumentoDefEntity.SetEsercizioRegistrazione(AlbeTorCommon.GetEsercizio(AlbeTor, primaNotaDocumentoDefEntity.DataRegistrazione));
            primaNotaDocumentoDefEntity.DataDocumento = UserContext.Current.DataApplicazione;
            primaNotaDocumentoDefEntity.DataCompetenzaIva = UserContext.Current.DataApplicazione;
            primaNotaDocumentoDefEntity.DataCompetenzaContabile = UserContext.Current.DataApplicazione;
            // IdAnagrafica and TipoControparte must be set before GetContropartePrimaNotaResult,
            // which takes both from the entity.
            primaNotaDocumentoDefEntity.IdAnagrafica = Entity.ParametriScontrini.IdCassaNonRiscossoDefault;
            primaNotaDocumentoDefEntity.TipoControparte = TipoAnagraficaOperativa.Eccezionale;

            ContropartePrimaNotaResult contropartePrimaNotaResult = AlbeTorContabilita.GetContropartePrimaNotaResult(AlbeTor, primaNotaDocumentoDefEntity.TipoControparte, primaNotaDocumentoDefEntity.IdAnagrafica, primaNotaDocumentoDefEntity.CausaleContabile, primaNotaDocumentoDefEntity.DataDocumento, primaNotaDocumentoDefEntity.ContoClienteFornitore);
            primaNotaDocumentoDefEntity.SetControparte(contropartePrimaNotaResult, false);

            // The VAT rates are loaded only when the entity has none, so rates already present
            // after ExecuteRead are kept.
            if (primaNotaDocumentoDefEntity.AliquoteIvaEDI == null || primaNotaDocumentoDefEntity.AliquoteIvaEDI.Count() == 0)
            {
                primaNotaDocumentoDefEntity.SetAliquoteIva(AlbeTorCommon.GetAliquotaIvaArray(this.AlbeTor));
            }

            primaNotaDocumentoDefEntity.SetCausale(causale, true);

            // Longer comments are cut to their first 50 characters; a 60-character text keeps
            // characters 0 to 49.
            string commento = (new TextItem("Storno Registri Iva Scontr. mese di {0} {1}", -1, DateUtility.NomeMeseLong(Entity.Mese), Entity.Anno.ToString())).ToString();
            if (commento.Length > 50)
            {
                primaNotaDocumentoDefEntity.Commento = commento.Substring(0, 50);
            }
            else
            {
                primaNotaDocumentoDefEntity.Commento = commento;
            }

            primaNotaDocumentoDefEntity.SezionaleIva = sezionaleIva;
            // The section lookup depends on the causale's TipoRegistro and the registration year,
            // so it must follow SetCausale and the date assignment.
            SezionaliIVA sezionaleIVA = AlbeTorCommon.GetSezionaleIva(AlbeTor, causale.TipoRegistro, (short)primaNotaDocumentoDefEntity.DataRegistrazione.Year, primaNotaDocumentoDefEntity.SezionaleIva);
            primaNotaDocumentoDefEntity.GestisciSezionaleIva(sezionaleIVA);

            // Numbering reads TipoDocumento, TipoRegistro and SezionaleIva from the entity, so it
            // has to come after the section is applied.
            primaNotaDocumentoDefEntity.AssegnaInformazioniNumerazione(AlbeTorCommon.GetNumerazioneDocumento(AlbeTor, primaNotaDocumentoDefEntity.TipoDocumento, primaNotaDocumentoDefEntity.DataRegistrazione, TipoFamigliaDocumento.Contabile, primaNotaDocumentoDefEntity.TipoRegistro, primaNotaDocumentoDefEntity.SezionaleIva), false);
        }

        protected virtual void PreparaTestaPrimaNotaContabile(PrimaNotaContabileDefEntity primaNotaContabileDefEntity, ParametriAziendaContabili parCont)
        {
            // The causale code is assigned before the lookup that reads it back and before
            // SetCausale applies it.
            primaNotaContabileDefEntity.CausaleContabile = Entity.ParametriScontrini.CodCausaleGirocontoContabile;
            CausaliContabili causaleRegContab = AlbeTorCommon.GetCausaliContabili(AlbeTor, primaNotaContabileDefEntity.CausaleContabile);
            primaNotaContabileDefEntity.SetCausale(causaleRegContab, true);

            primaNotaContabileDefEntity.DataRegistrazione = UserContext.Current.DataApplicazione;
            primaNotaContabileDefEntity.DataDocumento = UserContext.Current.DataApplicazione;
            primaNotaContabileDefEntity.DataCompetenzaContabile = UserContext.Current.DataApplicazione;
            primaNotaContabileDefEntity.Proprieta = "DFPN";
            // Proprieta is set to a fixed code and then resolved into the full property settings.
            primaNotaContabileDefEntity.SetProprieta(AlbeTorCommon.GetProprietaDocumentoContabile(this.AlbeTor, primaNotaContabileDefEntity.Proprieta), true);

            string commento = (new TextItem("Storno Iva Scontrini del mese di {0} {1}", -1, DateUtility.NomeMeseLong(Entity.Mese), Entity.Anno.ToString())).ToString();
            if (commento.Length > 50)
                primaNotaContabileDefEntity.Commento = commento.Substring(0, 50);
            else
                primaNotaContabileDefEntity.Commento = commento;

            // The protocol is the numbering's UltimoNumero, looked up for the registration date
            // and the entity's CodiceNumerazione.
            NumerazioneDocumento numerazioneDocumento = AlbeTorCommon.GetNumerazioneDocumento(this.AlbeTor, TipologiaDocumento.PrimaNotaCorrispettivi, primaNotaContabileDefEntity.DataRegistrazione, TipoFamigliaDocumento.Contabile, TipoRegistro.Nessuno, primaNotaContabileDefEntity.CodiceNumerazione);
            primaNotaContabileDefEntity.Protocollo = numerazioneDocumento.UltimoNumero;
            primaNotaContabileDefEntity.Riferimento = numerazioneDocumento.Riferimento;
            primaNotaContabileDefEntity.SetCausale(AlbeTorCommon.GetCausaliContabili(this.AlbeTor, primaNotaContabileDefEntity.CausaleContabile), true);
            // Two separate fiscal years are set: one from the registration date and one from the
            // accounting-competence date.
            primaNotaContabileDefEntity.SetEsercizioRegistrazione(AlbeTorCommon.GetEsercizio(this.AlbeTor, primaNotaContabileDefEntity.DataRegistrazione));
            primaNotaContabileDefEntity.SetEsercizioContabile(AlbeTorCommon.GetEsercizio(this.AlbeTor, primaNotaContabileDefEntity.DataCompetenzaContabile));
            primaNotaContabileDefEntity.Impostazioni.SetParametriAzienda(parCont);
            primaNotaContabileDefEntity.SetCambio(AlbeTorCommon.GetCambio(this.AlbeTor));
        }

        /// <summary>
        /// Adds one ledger row. A nonzero importoAvere wins: if positive it goes to avere, if
        /// negative its absolute value goes to dare. Otherwise a positive importoDare goes to dare
        /// and anything else goes to avere as an absolute value. For example, (0, -5) gives dare 5,
        /// and (0, 0) gives both sides 0.
        /// </summary>
        private void ScriviRigaContabile(PrimaNotaContabileEntity primaNotaContabileEntity, string codiceConto, decimal importoDare, decimal importoAvere, string annotazione)
        {
            PrimaNotaRigaContabile rigaC = (PrimaNotaRigaContabile)primaNotaContabileEntity.GetRigheContabili<PrimaNotaRigaContabile>().CreateRow();
            rigaC.TipoRiga = TipoRigaPrimaNota.Importo;
            rigaC.CodiceConto = codiceConto;
            // The row's account data is resolved from codiceConto and the entity's dates, with no
            // counterparty (Nessuna, 0).
            rigaC.SetRigaContabileResult(AlbeTorContabilita.GetRigaContabileResult(AlbeTor, rigaC.CodiceConto, TipoAnagraficaOperativa.Nessuna, 0, primaNotaContabileEntity.DataCompetenzaContabile, primaNotaContabileEntity.DataRegistrazione));
            rigaC.Fixing = 1;

            if (importoAvere != 0)
            {
                if (importoAvere > 0)
                {
                    rigaC.ImportoAvere = importoAvere;
                    rigaC.ImportoAvereVB = importoAvere;
                    rigaC.ImportoDare = 0;
                    rigaC.ImportoDareVB = 0;
                }
                else
                {
                    rigaC.ImportoDare = Math.Abs(importoAvere);
                    rigaC.ImportoDareVB = Math.Abs(importoAvere);
                    rigaC.ImportoAvere = 0;
                    rigaC.ImportoAvereVB = 0;
                }
            }
            else
            {
                if (importoDare > 0)
                {
                    rigaC.ImportoDare = importoDare;
                    rigaC.ImportoDareVB = importoDare;
                    rigaC.ImportoAvere = 0;
                    rigaC.ImportoAvereVB = 0;
                }
                else
                {
                    rigaC.ImportoAvere = Math.Abs(importoDare);
                    rigaC.ImportoAvereVB = Math.Abs(importoDare);
                    rigaC.ImportoDare = 0;
                    rigaC.ImportoDareVB = 0;
                }
            }

            // The row is linked only when the entry already has a positive id; for a new entry the
            // field keeps the CreateRow default.
            if (primaNotaContabileEntity.IdPrimaNota > 0)
                rigaC.IdPrimaNota = primaNotaContabileEntity.IdPrimaNota;

            rigaC.Commento = annotazione;

            primaNotaContabileEntity.GetRigheContabili<PrimaNotaRigaContabile>().Add(rigaC);
        }

        /// <summary>
        /// Runs one SUM query per temp table row and adds the results. For example, two rows whose
        /// journal entries have VAT rows of 10+12 and 8 give 30.
        /// </summary>
        protected virtual decimal LeggiIvaDaScorporare()
        {
            DataDB db = DataDBFactory.DBCreate();
            List<ScontrinoDaScorporare> tabellaScontrini = db.ExecuteRead<List<ScontrinoDaScorporare>>(@"SELECT * FROM " + Entity.TabellaScontrini.TableName);
            decimal ivaDascorporare = decimal.Zero;
            foreach (ScontrinoDaScorporare scontrino in tabellaScontrini)
            {
                DataParameter pars = new DataParameter("@IdPrimaNota", DataType.Int, scontrino.IdPrimaNota);
                var sql = @"
                                    SELECT SUM(I.Imposta) AS IvaDaScorporare FROM COGPrimeNoteTeste T
                                    INNER JOIN COGPrimeNoteRIva I ON T.IdPrimaNota = I.IdPrimaNota                                     
                                    WHERE T.IdPrimaNota = @IdPrimaNota";

                DataTable table = new DataTable();
                db.ExecuteRead(table, sql, pars);

                // The value is read only when the query returned a row.
                if (table.Rows.Count > 0)
                {
                    ivaDascorporare += table.Rows[0].GetField<decimal>("IvaDaScorporare");
                }
            }
            return ivaDascorporare;
        }
    }
}
