/*
 * Posts incasso or pagamento distinte as prime note within a wizard. For each row of the
 * PrimeNoteDaContabilizzare temp table, EseguiContabilizzazione loads the distinta, builds a prima
 * nota from it, validates both and records the outcome in two result tables. When listaControllo
 * is true it only checks and records outcomes. When it is false, it saves the prima nota and
 * distinta, updates their scadenze and sets the distinta state in one transaction per row.
 * ToNextState and ToLastState choose the preparation and posting steps from the wizard's current
 * state, while Read, ReadFromTemplate and ImpostaDefaultContabili load accounting defaults into
 * Entity.
 */
using Pellarex.Common;
using Pellarex.Contabilita;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Scadenziario;
using System;
using System.Collections.Generic;
using System.Text;

namespace Pellarex.Distinte
{
    public partial class ContabilizzazioneDistinteEngine : WizardEngineBase
    {

        /// <summary>
        /// When listaControllo is true, rows are only validated and sorted into the Contabilizzate
        /// or EsitoNegativo tables, and nothing is saved. When it is false, each row that passes
        /// the checks is saved to the database. Both result tables are added to result.Data at the
        /// end.
        /// </summary>
        private void EseguiContabilizzazione(ResultEntity result, bool listaControllo)
        {
            // SELECT ... INTO ... WHERE 0 = 1 copies the column layout of COGPrimeNoteTeste into a
            // new table without copying any rows, so the result tables start empty.
            var fieldsMaster = new StringBuilder();
            fieldsMaster.Append("SELECT CodCausale, SezionaleIva, DataRegistrazione, DataDocumento, Commento, Riferimento, NumeroDocumento, Protocollo, Partita, IdPrimaNota, Infragruppo ");
            fieldsMaster.AppendFormat("INTO {0} ", TempTablePlaceHolder);
            fieldsMaster.Append("FROM COGPrimeNoteTeste ");
            fieldsMaster.Append("WHERE 0 = 1 ");

            // Slave layout for negative outcomes: one message row per IdPrimaNota, carrying the
            // message text and its type.
            var fieldsSlave = new StringBuilder();
            fieldsSlave.Append("SELECT IdPrimaNota,  REPLICATE(100, '') AS Messaggio, CAST(0 As INT) As TipoErrore ");
            fieldsSlave.AppendFormat("INTO {0} ", TempTablePlaceHolder);
            fieldsSlave.Append("FROM COGPrimeNoteTeste ");
            fieldsSlave.Append("WHERE 0 = 1 ");

            // Links each EsitoNegativo slave row to its master row through IdPrimaNota.
            var relation = new PropertyRelation("IdPrimaNota", "IdPrimaNota", DataType.Int);

            // The new result tables are created before the ones from a previous run are dropped
            // below, so Entity still points at the old tables until this method returns.
            var contabilizzate = CreateTempTable<RigaEsitoPositivoContabilizzazione>("Contabilizzate", fieldsMaster.ToString());
            var esitoNegativo = CreateTempTable1N<RigaEsitoPositivoContabilizzazione, RigaEsitoNegativoContabilizzazione>("EsitoNegativo", fieldsMaster.ToString(), fieldsSlave.ToString(), relation);

            // Source of negative keys for failed prime note that have no real id. It is
            // decremented before each use, giving -1, -2 and so on, so each failure gets its own
            // master row.
            int tmpId = 0;

            // Holds the IdDistinta whose prime note were last loaded into primeNoteContabilizzate.
            // Because it starts at 0, the first saved row triggers the query.
            int idDistinta = 0;

            // Drops the result tables left by an earlier run of this step.
            if (Entity.Contabilizzate != null)
            {
                DropTempTable(Entity.Contabilizzate);
            }
            if (Entity.EsitoNegativo != null)
            {
                DropTempTable(Entity.EsitoNegativo.Master);
                DropTempTable(Entity.EsitoNegativo.Slave);
            }

            // The same DataDB serves the row read below and every per-row transaction. ExecuteRead
            // returns a full list before the loop starts, so opening and closing the connection
            // inside the loop does not affect the iteration.
            var db = DataDBFactory.DBCreate();

            List<RigaPrimeNoteContabilizzate> primeNoteContabilizzate = null;

            foreach (RigaTemporaneoPrimeNoteDaContabilizzare riga in db.ExecuteRead<List<RigaTemporaneoPrimeNoteDaContabilizzare>>("SELECT * FROM " + Entity.PrimeNoteDaContabilizzare.TableName))
            {
                DistinteIncassiPagamentiEntity distintaEntity = null;
                DistinteIncassiPagamentiEngine engine = null;
                // Any value other than DistintaIncassi uses the payments engine.
                if (Entity.TipoDistintaContabilizzare == TipoDistintaDaContabilizzare.DistintaIncassi)
                {
                    engine = CreateEngine<DistinteIncassiPagamentiEngine>("GestioneIncassi");
                }
                else
                {
                    engine = CreateEngine<DistinteIncassiPagamentiEngine>("GestionePagamenti");
                }
                distintaEntity = engine.ExecuteRead<DistinteIncassiPagamentiEntity>(riga.IdDistinta, false);

                PrimaNotaContabileEntity primanotaCont = null;
                PrimaNotaEngine primanotaEngine = null;
                TipologiaDocumento tipoDoc = TipologiaDocumento.PrimaNotaDefinitiva;
                // The prima nota engine and the document type follow TipoPrimaNota: Contabile
                // gives the final register, and any other value gives the provisional one.
                if (Entity.TipoPrimaNota == TipoPrimaNota.Contabile)
                {
                    primanotaEngine = CreateEngine<PrimaNotaEngine>("PrimeNoteContabili");
                    tipoDoc = TipologiaDocumento.PrimaNotaDefinitiva;
                }
                else
                {
                    primanotaEngine = CreateEngine<PrimaNotaEngine>("PrimeNoteContabiliProvv");
                    tipoDoc = TipologiaDocumento.PrimaNotaProvvisoria;
                }
                primanotaCont = ((CardEngineBase)primanotaEngine).ExecuteRead<PrimaNotaContabileEntity>();

                // In check mode warnings are always reported. Otherwise WarningOff is the inverse
                // of WarningBloccanti, so warnings are suppressed unless they are meant to block.
                if (listaControllo)
                {
                    distintaEntity.WarningOff = false;
                    primanotaCont.WarningOff = false;
                }
                else
                {
                    distintaEntity.WarningOff = !Entity.WarningBloccanti;
                    primanotaCont.WarningOff = !Entity.WarningBloccanti;
                }
                primanotaCont.CondizionePagamento = Entity.CondizionePagamentoPN;

                AddFeedback("Creazione Prima Nota da " + GetTipoDistinta(Entity.TipoDistintaContabilizzare) + " ");

                // Fills primanotaCont from the distinta and the current row. The checks that
                // follow run on the filled entity.
                CreaPrimaNotaContabile(distintaEntity, tipoDoc, primanotaCont, riga);

                MessageList messageList = new MessageList();

                // Messages from ControllaSpese come first in the list, followed by the prima
                // nota's own check messages.
                ControllaSpese(messageList, riga, distintaEntity.NumeroDistinta);

                messageList.AddRange(((CardEngineBase)primanotaEngine).ExecuteCheckEntity());

                if (listaControllo)
                {
                    // When Enasarco is managed per cliente/fornitore and no payment condition is
                    // set, the distinta fails whatever the other checks found. Every collected
                    // message, including the added warning, is written as a slave row under the
                    // distinta's IdDistinta.
                    if (Entity.EnasarcoGestitoCliFor && string.IsNullOrEmpty(Entity.CondizionePagamentoPN))
                    {
                        messageList.Add(new MessageItem("Sono stati selezionati dei documenti contenenti Parcelle che contengono importi Enasarco che generano scadenze, ma non è stata impostata la condizione di pagamento della Prima Nota da generare.", -1, MessageType.Warning));

                        AggiornaEsito(esitoNegativo.Master.TableName, distintaEntity);

                        for (int i = 0; i < messageList.Count; i++)
                        {
                            AggiornaEsitoNegativoSlave(esitoNegativo.Slave.TableName, distintaEntity.IdDistinta, messageList[i].Text, messageList[i].Type);
                        }

                    }
                    else if (primanotaCont.IsValidated == true && messageList.Count == 0)
                    {
                        // Only in this branch are the distinta's check messages added, after the
                        // prima nota has passed.
                        messageList.AddRange(engine.ExecuteCheckEntity());

                        if (distintaEntity.IsValidated == true && messageList.Count == 0)
                        {
                            AggiornaEsito(contabilizzate.TableName, primanotaCont);
                        }
                        else
                        {
                            AggiornaEsito(esitoNegativo.Master.TableName, distintaEntity);

                            for (int i = 0; i < messageList.Count; i++)
                            {
                                AggiornaEsitoNegativoSlave(esitoNegativo.Slave.TableName, distintaEntity.IdDistinta, messageList[i].Text, messageList[i].Type);
                            }
                        }
                    }
                    else
                    {
                        // The prima nota failed its own checks. It is recorded under a new
                        // negative key, and its messages are linked to that key.
                        tmpId = tmpId - 1;

                        AggiornaEsito(esitoNegativo.Master.TableName, primanotaCont, tmpId);

                        for (int i = 0; i < messageList.Count; i++)
                        {
                            AggiornaEsitoNegativoSlave(esitoNegativo.Slave.TableName, tmpId, messageList[i].Text, messageList[i].Type);
                        }
                    }
                }
                else
                {
                    if (Entity.EnasarcoGestitoCliFor && string.IsNullOrEmpty(Entity.CondizionePagamentoPN))
                    {
                        messageList.Add(new MessageItem("Sono stati selezionati dei documenti contenenti Parcelle che contengono importi Enasarco che generano scadenze, ma non è stata impostata la condizione di pagamento della Prima Nota da generare.", -1, MessageType.Warning));

                        AggiornaEsito(esitoNegativo.Master.TableName, distintaEntity);

                        for (int i = 0; i < messageList.Count; i++)
                        {
                            AggiornaEsitoNegativoSlave(esitoNegativo.Slave.TableName, distintaEntity.IdDistinta, messageList[i].Text, messageList[i].Type);
                        }
                    }
                    else if (!((primanotaCont.IsValidated == true && messageList.HasErrors == false) && ((messageList.HasWarnings == true && Entity.WarningBloccanti == false) || (messageList.HasWarnings == false))))
                    {
                        tmpId = tmpId - 1;

                        AggiornaEsito(esitoNegativo.Master.TableName, primanotaCont, tmpId);

                        for (int i = 0; i < messageList.Count; i++)
                        {
                            AggiornaEsitoNegativoSlave(esitoNegativo.Slave.TableName, tmpId, messageList[i].Text, messageList[i].Type);
                        }
                    }
                    else
                    {
                        AddFeedback("Aggiornamento date distinta " + distintaEntity.NumeroDistinta.ToString());

                        // The distinta takes the presentation date from the row before its check
                        // runs, so the check sees the updated date.
                        distintaEntity.DataPresentazione = riga.DataPresentazione;

                        // For payments only, when both value dates are null, the beneficiary value
                        // date is set to the registration date. The cast is safe here because this
                        // branch only runs for DistintaPagamenti.
                        if (Entity.TipoDistintaContabilizzare == TipoDistintaDaContabilizzare.DistintaPagamenti && DBHelper.IsNullDate(((DistintePagamentiEntity)distintaEntity).DataValutaBeneficiario) && DBHelper.IsNullDate(((DistintePagamentiEntity)distintaEntity).DataValutaAzienda))
                        {
                            ((DistintePagamentiEntity)distintaEntity).DataValutaBeneficiario = Entity.DataRegistrazione;
                        }
                        // Checked after the date changes. These messages are used only when the
                        // distinta fails validation.
                        MessageList messageListDistinta = engine.ExecuteCheckEntity();

                        if (distintaEntity.IsValidated == true)
                        {
                            // Every write for one row is inside a single transaction: the state
                            // update, the deletion of scadenze, and the saving of the prima nota
                            // and distinta. Any exception rolls everything back and is rethrown,
                            // which stops the loop. The connection is closed in every case.
                            try
                            {
                                db.Open();
                                db.BeginTransaction();

                                ScadenzeDataLayer scadenzeDB = CreateDataLayer<ScadenzeDataLayer>("ScadenzeDataLayer");

                                TipologiaDocumento tipo = Entity.TipoDistintaContabilizzare == TipoDistintaDaContabilizzare.DistintaIncassi ? TipologiaDocumento.DistintaIncassi : TipologiaDocumento.DistintaPagamenti;

                                // Consecutive rows of the same distinta reuse the prime note
                                // already loaded. The list is reloaded only when IdDistinta
                                // changes.
                                if (idDistinta != riga.IdDistinta)
                                {
                                    idDistinta = riga.IdDistinta;

                                    // Loads the prime note linked through scadenze of this
                                    // distinta, limited to the two TipoDocumento codes in the
                                    // query.
                                    primeNoteContabilizzate = db.ExecuteRead<List<RigaPrimeNoteContabilizzate>>(
                                        "SELECT IdPrimaNota, DataRegistrazione, DataDocumento, DataCompetenza, Commento, Riferimento, COGScadenze.TipoDocumento " +
                                                "FROM COGScadenze " +
                                                        "INNER JOIN COGPrimeNoteTeste ON COGScadenze.IdDoc = COGPrimeNoteTeste.IdPrimaNota " +
                                                    "WHERE IdDistinta = @IdDistinta AND COGScadenze.TipoDocumento IN (21,22)"
                                        , new DataParameter("@idDistinta", DataType.Int, idDistinta));
                                }

                                AddFeedback("Aggiornamento stato distinta " + distintaEntity.NumeroDistinta.ToString());

                                AggiornaStatoDistinta(distintaEntity, tipo, scadenzeDB, primeNoteContabilizzate, db);

                                // Removes this distinta's scadenze that match the selected slave
                                // rows. Infragruppo comes from the source row.
                                EliminaScadenzeSelezionate(db, tipo, distintaEntity.IdDistinta, (bool)riga.Infragruppo);


                                ((CardEngineBase)primanotaEngine).ExecuteUpdate(db);
                                // Both saves use the transaction's DataDB, so a failure in the
                                // distinta save also undoes the prima nota save.
                                engine.ExecuteUpdate(db);

                                db.CommitTransaction();

                                // Recorded only after the commit, so a rolled-back row never
                                // appears among the Contabilizzate.
                                AggiornaEsito(contabilizzate.TableName, primanotaCont);

                            }
                            catch
                            {
                                db.RollbackTransaction();
                                throw;
                            }
                            finally
                            {
                                db.Close();
                            }
                        }
                        else
                        {
                            // The distinta failed validation after the date changes. Its messages,
                            // not the prima nota's, are stored under a new negative key.
                            tmpId = tmpId - 1;

                            AggiornaEsito(esitoNegativo.Master.TableName, primanotaCont, tmpId);

                            for (int i = 0; i < messageListDistinta.Count; i++)
                            {
                                AggiornaEsitoNegativoSlave(esitoNegativo.Slave.TableName, tmpId, messageListDistinta[i].Text, messageListDistinta[i].Type);
                            }
                        }
                    }
                }
            }

            // Both tables are refreshed once, after every row has been processed, and then
            // returned to the caller.
            Refresh(contabilizzate);
            Refresh(esitoNegativo);

            result.Data.Add(contabilizzate);
            result.Data.Add(esitoNegativo);

        }

        /// <summary>
        /// Any value other than DistintaIncassi returns the payments label.
        /// </summary>
        private string GetTipoDistinta(TipoDistintaDaContabilizzare tipoDistintaContabilizzare)
        {
            if (tipoDistintaContabilizzare == TipoDistintaDaContabilizzare.DistintaIncassi)
            {
                return "Distinta Incassi";
            }

            return "Distinta Pagamenti";
        }

        /// <summary>
        /// Deletes the scadenze of one distinta that match selected rows of the
        /// DistinteDaContabilizzare slave table. A slave row counts as selected when IsSelected has
        /// any value other than Unselected.
        /// </summary>
        private void EliminaScadenzeSelezionate(DataDB db, TipologiaDocumento tipo, int idDistinta, bool infragruppo)
        {
            var parameters = new DataParameters();
            parameters.Add(new DataParameter("@idDoc", DataType.Int, idDistinta));
            parameters.Add(new DataParameter("@tipoDocumento", DataType.Int, tipo));
            parameters.Add(new DataParameter("@infragruppo", DataType.Boolean, infragruppo));
            parameters.Add(new DataParameter("@UnSelected", DataType.Int, TempTableColumnIsSelected.Unselected));

            var deleteSb = new StringBuilder();
            // With the Contabilita module enabled, a scadenza is matched through its opening
            // scadenza (LinkApertura and RataApertura) and then through the prima nota row that
            // holds it. The cliente/fornitore and the account of that prima nota row must equal
            // those of a selected slave row.
            if (LicenseHelper.IsEnabled(ModuliGestionali.Contabilita))
            {
                deleteSb.Append("DELETE COGScadenze FROM COGScadenze ");
                deleteSb.Append("Inner Join COGScadenze APE ON COGScadenze.LinkApertura = APE.IdScadenza AND COGScadenze.RataApertura = Ape.NrRata ");
                deleteSb.Append("Inner Join COGPrimeNoteRCont ON APE.IdScadenza = COGPrimeNoteRCont.IdScadenza ");
                deleteSb.AppendFormat("inner Join {0} SL ON COGPrimeNoteRCont.IdCliFor  = SL.IdAnagrafica AND COGPrimeNoteRCont.CodConto = SL.CodConto ", Entity.DistinteDaContabilizzare.Slave.TableName);
                deleteSb.Append("WHERE COGScadenze.IdDoc = @idDoc AND COGScadenze.TipoDocumento = @tipoDocumento AND IsSelected <> @UnSelected ");
                // With the scadenze authorization module enabled, the authorization state must
                // also match the slave row.
                if (LicenseHelper.IsEnabled(ModuliGestionali.AutorizzazioneScadenze))
                {
                    deleteSb.AppendFormat("AND SL.StatoAutorizzScad = COGScadenze.StatoAutorizzScad ");
                }

                // The infragruppo filter is added only when Entity manages intercompany entries.
                // Otherwise the @infragruppo parameter is passed but not used.
                if (Entity.GestioneInfragruppo())
                {
                    deleteSb.Append("AND SoggettoInfragruppo = @infragruppo");
                }
            }
            else
            {
                // Without the Contabilita module, the match is by anagrafica only: scadenze of the
                // distinta whose IdAnagrafica belongs to a selected slave row of the same
                // distinta.
                deleteSb.Append("DELETE FROM COGScadenze WHERE IdDoc = @idDoc AND TipoDocumento = @tipoDocumento AND IdAnagrafica IN (");
                deleteSb.AppendFormat("SELECT IdAnagrafica FROM {0} SL WHERE IdDistinta = @idDoc AND IsSelected <> @UnSelected ", Entity.DistinteDaContabilizzare.Slave.TableName);
                if (LicenseHelper.IsEnabled(ModuliGestionali.AutorizzazioneScadenze))
                {
                    deleteSb.AppendFormat("AND SL.StatoAutorizzScad = COGScadenze.StatoAutorizzScad ");
                }
                // Both branches close the IN subquery. The infragruppo condition goes inside it.
                if (Entity.GestioneInfragruppo())
                {
                    deleteSb.Append("AND SoggettoInfragruppo = @infragruppo) ");
                }
                else
                {
                    deleteSb.Append(") ");
                }
            }
            db.ExecuteCommand(deleteSb.ToString(), parameters);
        }

        /// <summary>
        /// After the base read, the accounting defaults and the payment-distinta authorization flag
        /// are reloaded from company parameters. ReadFromTemplate below does the same.
        /// </summary>
        protected override AbstractWizardEntity Read()
        {
            base.Read();

            ImpostaDefaultContabili();

            Entity.AbilitaAutorizzazioneDistintaPagamenti = AlbeTorCommon.GetParametriAzienda(AlbeTor).AutorizzazioniDistintaPagamenti;

            return Entity;
        }

        protected override AbstractWizardEntity ReadFromTemplate(string templateName)
        {
            base.ReadFromTemplate(templateName);

            ImpostaDefaultContabili();

            Entity.AbilitaAutorizzazioneDistintaPagamenti = AlbeTorCommon.GetParametriAzienda(AlbeTor).AutorizzazioniDistintaPagamenti;

            return Entity;
        }
        /// <summary>
        /// Validation runs only in the DaContabilizzare state, and only for Insert or Execute
        /// operations.
        /// </summary>
        protected override void CheckEntity(MessageList messageList, WizardOperation operation)
        {
            if (mEntity.CurrentState == "DaContabilizzare")
            {
                if (operation == WizardOperation.Insert || operation == WizardOperation.Execute)
                {
                    EffettuaControlli(messageList);
                }
            }
        }

        protected override ResultEntity ToFirstState()
        {
            return new ResultEntity();
        }

        /// <summary>
        /// Runs every remaining step from the current state through to a real posting. From Filtri,
        /// it first marks all documents as selected. From ListaControllo or Simulazione, it posts
        /// directly.
        /// </summary>
        protected override ResultEntity ToLastState()
        {
            ResultEntity result = new ResultEntity();

            switch (Entity.CurrentState)
            {
                case "Filtri":
                    {
                        Refresh(result);
                        SelezionaDocumenti();
                        PreparaContabilizzazione(result, true);
                        EseguiContabilizzazione(result, false);
                        break;
                    }
                case "DaContabilizzare":
                    {
                        PreparaContabilizzazione(result, true);
                        EseguiContabilizzazione(result, false);
                        break;
                    }                        
                case "ListaControllo":
                case "Simulazione":
                    EseguiContabilizzazione(result, false);
                    break;
            }

            return result;
        }

        /// <summary>
        /// Marks every row of PrimeNoteDaContabilizzare as selected.
        /// </summary>
        private void SelezionaCont()
        {
            DataDB db = DataDBFactory.DBCreate();
            var updateSb = new StringBuilder();
            updateSb.AppendFormat("UPDATE {0} " , Entity.PrimeNoteDaContabilizzare.TableName);
            updateSb.AppendFormat("SET {0}.IsSelected = 1 ", Entity.PrimeNoteDaContabilizzare.TableName);
            db.ExecuteCommand(updateSb.ToString());
        }

        /// <summary>
        /// Marks every master and slave row of DistinteDaContabilizzare as selected, so the next
        /// preparation step processes them all.
        /// </summary>
        private void SelezionaDocumenti()
        {
            DataDB db = DataDBFactory.DBCreate();
            var updateSb = new StringBuilder();
            updateSb.AppendFormat("UPDATE {0} ", Entity.DistinteDaContabilizzare.Master.TableName);
            updateSb.AppendFormat("SET {0}.IsSelected = 1 ", Entity.DistinteDaContabilizzare.Master.TableName);
            db.ExecuteCommand(updateSb.ToString());
            updateSb.AppendFormat("UPDATE {0} ", Entity.DistinteDaContabilizzare.Slave.TableName);
            updateSb.AppendFormat("SET {0}.IsSelected = 1 ", Entity.DistinteDaContabilizzare.Slave.TableName);
            db.ExecuteCommand(updateSb.ToString());
        }

        /// <summary>
        /// Moving on from Simulazione runs a check-only pass. Moving on from ListaControllo posts
        /// for real.
        /// </summary>
        protected override ResultEntity ToNextState()
        {
            ResultEntity result = new ResultEntity();

            switch (Entity.CurrentState)
            {
                case "Filtri":
                    {
                        Refresh(result);
                        break;
                    }
                case "DaContabilizzare":
                    {
                        PreparaContabilizzazione(result, false);
                        break;
                    }
                case "Simulazione":
                    {
                        EseguiContabilizzazione(result,true);
                        break;
                    }
                case "ListaControllo":
                    {
                        EseguiContabilizzazione(result,false);
                        break;
                    }
            }

            return result;
        }
        /// <summary>
        /// Going back builds nothing, so an empty result is returned.
        /// </summary>
        protected override ResultEntity ToPreviousState()
        {
            return new ResultEntity();
        }

        /// <summary>
        /// The fiscal year is taken from the registration date, and an invalid year sets Esercizio
        /// to 0. The sezionale is assigned last, after the company accounting parameters have been
        /// set on Entity.
        /// </summary>
        private void ImpostaDefaultContabili()
        {
            Esercizio esercizio = AlbeTorCommon.GetEsercizio(AlbeTor, Entity.DataRegistrazione);
            if (esercizio.IsValid == true)
            {
                Entity.Esercizio = esercizio.CodiceEsercizio;
            }
            else
            {
                Entity.Esercizio = 0;
            }

            Entity.SetParametriAziendaContabili(AlbeTorCommon.GetParametriAziendaContabili(AlbeTor));
            Entity.RegistrazioniRitenuteDettagliate = AlbeTorCommon.GetParametriAziendaPercipienti(AlbeTor).RegistrazioneRitenuteDettagliate;
            Entity.SezionaleContabile = Entity.AssegnaSezionaleContabile();
        }
    }
}
