/*
 * Runs a wizard that moves analytic balances onto new analytic movements for a cost centre (CDC)
 * or a job (commessa), and can also book a reversing storno of the origin balances. In the
 * "Filtri" step the stored procedure ANARibaltamentoAutomatico fills a temp table of result rows.
 * EseguiRibaltamento then reads that table and builds a destination movement through a child
 * engine. If requested, it also builds a storno movement from a grouped query over the origin
 * rows. It validates both movements and writes the outcome into a created-movements temp table and
 * a master/slave error table. Outside check-list mode it saves both movements in one transaction.
 * Steps share state through Entity, and RigheRisultato must hold a table before EseguiRibaltamento
 * reads it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Pellarex.Analitica;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Enum;

namespace Pellarex.Analitica
{
    /// <summary>
    /// Wizard engine whose forward moves are driven by the state names "Filtri", "Simulazione" and
    /// "ListaControllo" in ToNextState. ToLastState can run the whole flow in one go. Backward
    /// moves and validation do nothing here.
    /// </summary>
    public class RibaltamentoAutomaticoEngine : WizardEngineBase
    {
        #region Constructors

        /// <summary>
        /// Passes the item name straight to WizardEngineBase; this class adds no construction state
        /// of its own.
        /// </summary>
        protected RibaltamentoAutomaticoEngine(String itemName) :
			base(itemName)
		{
		}

		#endregion

        #region Properties

        /// <summary>
        /// Typed view of the base entity. The cast throws InvalidCastException if mEntity holds any
        /// other entity type, and returns null when mEntity is null.
        /// </summary>
        protected RibaltamentoAutomaticoEntity Entity
		{
			get { return (RibaltamentoAutomaticoEntity)mEntity; }
		}

        #endregion
		#region Methods

		protected override AbstractWizardEntity Read()
        {
            // Runs before any field below is set, so the defaults written here override what the
            // base read loaded, not the reverse.
            base.Read();

            // This text is copied into the Commento of every movement header built later by
            // CreaTestaMovimentoAnaliticoCom and CreaTestaMovimentoAnaliticoCDC.
            Entity.Commento = new TextItem("Ribaltamento Automatico", -1).ToString();
            // EseguiRibaltamento sets WarningOff on the destination entity to the inverse of this
            // flag, so with true the destination movement's warnings stay on.
            Entity.WarningBloccanti = true;

            var parametriAnalitica = AlbeTorCommon.GetParametriAziendaAnalitica(AlbeTor);
            // When the company analytic parameters are not valid, both line-handling flags keep
            // whatever value base.Read left on the entity.
            if (parametriAnalitica.IsValid)
            {
                Entity.GestisciLineaBusiness = parametriAnalitica.GestisciUnitaBusiness;
                Entity.GestisciLineaProdotto = parametriAnalitica.GestisciLineaProdotto;
            }

            return Entity;
        }

		/// <summary>
		/// No wizard-level validation. Errors surface only from the child engines'
		/// ExecuteCheckEntity inside EseguiRibaltamento, and they are written to the error temp
		/// table instead of blocking the step.
		/// </summary>
		protected override void CheckEntity(MessageList messageList, WizardOperation operation)
        {
        }

		/// <summary>
		/// Returns an empty result. Going back to the start neither drops the temp tables nor
		/// clears the entity.
		/// </summary>
		protected override ResultEntity ToFirstState()
        {
            ResultEntity result = new ResultEntity();

            return result;
		}

        protected override ResultEntity ToLastState()
        {
            // Passing true stores the simulation table on Entity.RigheRisultato, which the IsEmpty
            // test below and EseguiRibaltamento both read.
            ResultEntity result = new ResultEntity();

            // Jumping straight to the end runs the simulation only if it has not run yet. It
            // stores the result on the entity, and the movements are then booked for real only
            // when the simulation has rows.
            if (Entity.RigheRisultato == null)
            {
                RecuperaDatiSimulazione(result, true);
            }
            // Returns with no movements built. If the simulation ran just above, the result
            // carries no message of its own, because RecuperaDatiSimulazione put the table on the
            // entity rather than into this result.
            if (Entity.RigheRisultato.IsEmpty)
            {
                return result;
            }
            // false means a real run: the movements are validated and then saved, not only listed.
            EseguiRibaltamento(result, false);

            return result;
        }

        protected override ResultEntity ToNextState()
        {
            ResultEntity result = new ResultEntity();

            // Any state name other than the three handled cases leaves the result empty.
            switch (mEntity.CurrentState)
            {
                case "Filtri":
                    // The simulation table goes into result.Data only; Entity.RigheRisultato is
                    // not assigned here.
                    RecuperaDatiSimulazione(result, false);
                    break;

                case "Simulazione":
                    // Check-list run: both movements are built and validated, and outcome rows are
                    // written without a registration number or ids. Nothing is saved to the
                    // database.
                    EseguiRibaltamento(result, true);
                    break;

                case "ListaControllo":
                    // Real run: the same build and validation as the check list, followed by the
                    // transactional save when the checks pass.
                    EseguiRibaltamento(result, false);
                    break;

            }

            return result;
		}

		/// <summary>
		/// Returns an empty result. Stepping back recomputes nothing and leaves existing temp
		/// tables in place.
		/// </summary>
		protected override ResultEntity ToPreviousState()
        {
            ResultEntity result = new ResultEntity();

            return result;
		}

        /// <summary>
        /// Builds the destination movement from Entity.RigheRisultato and, when the plan asks for
        /// it, a storno movement. It validates them and records outcomes. With listaControllo true
        /// it stops after recording. With false it saves the destination and the storno together,
        /// but only once both have passed validation. Both outcome tables are added to result.Data
        /// at the end.
        /// </summary>
        private void EseguiRibaltamento(ResultEntity result, Boolean listaControllo)
        {
            // Drops the outcome tables of a previous run before new ones are created, so repeating
            // the step does not leave older temp tables behind.
            if (Entity.RigheMovimentiCreati != null)
            {
                DropTempTable(Entity.RigheMovimentiCreati);
            }

            if (Entity.EsitoNegativo != null)
            {
                DropTempTable(Entity.EsitoNegativo.Master);
                DropTempTable(Entity.EsitoNegativo.Slave);
            }

            // Links error master rows to slave rows through the Movimento column. Both are written
            // with the same Movimento text, for example the CDC label, so the slave messages group
            // under their master row.
            PropertyRelation relMasterSlave = new PropertyRelation("Movimento", "Movimento", DataType.String);
            TempTable movimentiCreati = CreateTempTable<RigaMovimentiCreati>("RigheMovimentiCreati", GetSqlMovimentiCreati());
            // Master and slave share the same empty-shape SQL, so both tables have exactly the
            // columns Movimento and Messaggio.
            TempTable1N esitoNegativo = CreateTempTable1N<RigaEsitoNegativo, RigaEsitoNegativo>("EsitoNegativo", GetSqlErrori(), GetSqlErrori(), relMasterSlave);

            DataDB dataDb = DataDBFactory.DBCreate();
            // Loads every row of the simulation table into memory. Entity.RigheRisultato must be
            // non-null here, otherwise reading TableName fails.
            var righheRisultati = dataDb.ExecuteRead<List<RigaRisultatoRibaltamento>>(String.Format("SELECT * FROM {0}", Entity.RigheRisultato.TableName));
            // The exchange data supplies the base currency whose rounding is applied to each row
            // amount below.
            var cambio = AlbeTorCommon.GetCambio(AlbeTor);

            // These stay null unless StornaDaOrigine is set and TipoOrigine matches one of the two
            // cases. Every later use sits behind those same two checks.
            MovimentiCentriDiCostoScollegatiEngine movCdcEngine = null;
            MovimentiCentriDiCostoScollegatiEntity movStornoCdc = null;

            MovimentiCommesseScollegatiEngine movCommesseEngine = null;
            MovimentoCommessaScollegatoEntity movStornoCom = null;

            // Only MovimentoCDC selects the cost-centre branch; every other destination type falls
            // into the commessa branch below.
            if (Entity.PianiRibaltamentoEDI.TipoDestinazione == TipologiaRibaltamento.MovimentoCDC)
            {
                MovimentiCentriDiCostoScollegatiEngine movCdcDestEngine = CreateEngine<MovimentiCentriDiCostoScollegatiEngine>("MovCdc");
                MovimentiCentriDiCostoScollegatiEntity movCdcEntity = movCdcDestEngine.ExecuteRead<MovimentiCentriDiCostoScollegatiEntity>();
                movCdcEntity.WarningOff = !Entity.WarningBloccanti;
                Decimal importoRiga = 0M;
                foreach (RigaRisultatoRibaltamento riga in righheRisultati)
                {
                    // Amount equals saldo times percentage over 100, rounded in base currency. For
                    // example, 1234.56 at 30 gives 370.368, which a two-decimal base currency
                    // rounds to 370.37.
                    importoRiga = cambio.ValutaBase.Arrotonda((riga.TotaleSaldoVB * riga.PercentualeRibaltamento) / 100);
                    CreaRigaMovimentoAnaliticoCDC(movCdcEntity, riga, importoRiga);
                }

                // The header is set after the rows but before the percentage pass, because
                // RicalcolaPercentualidiRiga reads the header's TipoRipartizione to choose between
                // CostoVB and RicavoVB.
                CreaTestaMovimentoAnaliticoCDC(movCdcEntity, Entity.PianiRibaltamentoEDI.TipoRipartizione);
                // Starts at 100, and each row's percentage is subtracted from it, so what remains
                // is the rounding gap.
                Decimal scostamentoPerc = 100;

                // Example: three rows of 100 give a total of 300. Each row gets 33.33333, so
                // 0.00001 is left in scostamentoPerc.
                RicalcolaPercentualidiRiga(movCdcEntity, movCdcEntity.RigheMovimentoAnalitico.Sum(a => a.CostoVB + a.RicavoVB), cambio, ref scostamentoPerc);

                if (scostamentoPerc != 0)
                {
                    // Adds the leftover gap to the last row, so the row percentages add up to
                    // exactly 100. In the example above the last row becomes 33.33334.
                    movCdcEntity.RigheMovimentoAnalitico.LastOrDefault().Percentuale = movCdcEntity.RigheMovimentoAnalitico.LastOrDefault().Percentuale + scostamentoPerc;
                }

                // The storno is built before any validation, so that both movements can be checked
                // before anything is saved.
                if (Entity.PianiRibaltamentoEDI.StornaDaOrigine)
                {
                    switch (Entity.PianiRibaltamentoEDI.TipoOrigine)
                    {
                        case TipologiaRibaltamento.MovimentoCDC:
                            // A separate engine instance from the destination one, so the storno
                            // movement has its own entity and its own save.
                            movCdcEngine = CreateEngine<MovimentiCentriDiCostoScollegatiEngine>("MovCdc");
                            movStornoCdc = movCdcEngine.ExecuteRead<MovimentiCentriDiCostoScollegatiEntity>();
                            CreaMovimentoAnaliticoStornoCDC(movStornoCdc, cambio);
                            break;

                        case TipologiaRibaltamento.MovimentoCom:
                            movCommesseEngine = CreateEngine<MovimentiCommesseScollegatiEngine>("MovCommesse");
                            movStornoCom = movCommesseEngine.ExecuteRead<MovimentoCommessaScollegatoEntity>();
                            CreaMovimentoAnaliticoStornoCom(movStornoCom, cambio);
                            break;
                    }
                }

                // Gates the save. It becomes true when no storno is requested, or when the
                // requested storno passes validation.
                Boolean hasImportoStornato = false;
                // The returned messages are reused below as slave error rows if the destination
                // fails validation.
                MessageList messageListCdc = movCdcDestEngine.ExecuteCheckEntity();
                if (movCdcEntity.IsValidated)
                {
                    if (listaControllo)
                    {
                        // The short overload records number and ids as 0, because nothing is saved
                        // in a check-list run.
                        AggiornaEsitoPositivo(movimentiCreati.TableName, Entity.DataRegistrazioneDestinazione, new TextItem("Movimento Analitico per Centro di Costo creato correttamente", -1).ToString());
                    }
                    else
                    {
                        // The registration number and document id go into the IdMovCdc column;
                        // IdMovCommessa is recorded as 0.
                        AggiornaEsitoPositivo(movimentiCreati.TableName, Entity.DataRegistrazioneDestinazione, movCdcEntity.NumeroRegistrazione, new TextItem("Movimento Analitico per Centro di Costo creato correttamente", -1).ToString(), movCdcEntity.IdDocumento, 0);
                    }

                    if (Entity.PianiRibaltamentoEDI.StornaDaOrigine)
                    {
                        // Placeholder only; each case below replaces it with the storno engine's
                        // own validation messages.
                        MessageList computedMessageList = new MessageList();
                        switch (Entity.PianiRibaltamentoEDI.TipoOrigine)
                        {
                            case TipologiaRibaltamento.MovimentoCDC:
                                computedMessageList = movCdcEngine.ExecuteCheckEntity();
                                if (movStornoCdc.IsValidated)
                                {
                                    if (listaControllo)
                                    {
                                        AggiornaEsitoPositivo(movimentiCreati.TableName, Entity.DataRegistrazioneDestinazione, new TextItem("Movimento Analitico di Storno creato correttamente", -1).ToString());
                                    }
                                    else
                                    {
                                        AggiornaEsitoPositivo(movimentiCreati.TableName, Entity.DataRegistrazioneDestinazione, movStornoCdc.NumeroRegistrazione, new TextItem("Movimento Analitico di Storno creato correttamente", -1).ToString(), movStornoCdc.IdDocumento, 0);
                                    }
                                    hasImportoStornato = true;
                                }
                                else
                                {
                                    // On storno failure one master row names the movement kind.
                                    // Then one slave row per validation message is added under it.
                                    // Each message is cast to TextItem, so any other message type
                                    // would throw.
                                    AggiornaEsitoNegativoMaster(esitoNegativo.Master.TableName, new TextItem("Movimento Analitico Centro di Costo", -1).ToString(), new TextItem("Errore durante la creazione del movimento di Storno", -1).ToString());
                                    for (int i = 0; i < computedMessageList.Count; i++)
                                    {
                                        AggiornaEsitoNegativoSlave(esitoNegativo.Slave.TableName, new TextItem("Movimento Analitico Centro di Costo", -1).ToString(), ((TextItem)computedMessageList[i]).Text);
                                    }
                                }

                                break;
                            case TipologiaRibaltamento.MovimentoCom:
                                computedMessageList = movCommesseEngine.ExecuteCheckEntity();
                                if (movStornoCom.IsValidated)
                                {
                                    if (listaControllo)
                                    {
                                        AggiornaEsitoPositivo(movimentiCreati.TableName, Entity.DataRegistrazioneDestinazione, new TextItem("Movimento Analitico di Storno creato correttamente", -1).ToString());
                                    }
                                    else
                                    {
                                        AggiornaEsitoPositivo(movimentiCreati.TableName, Entity.DataRegistrazioneDestinazione, movStornoCom.NumeroRegistrazione, new TextItem("Movimento Analitico di Storno creato correttamente", -1).ToString(), 0, movStornoCom.IdDocumento);
                                    }
                                    hasImportoStornato = true;
                                }
                                else
                                {
                                    AggiornaEsitoNegativoMaster(esitoNegativo.Master.TableName, new TextItem("Movimento Analitico Commessa", -1).ToString(), new TextItem("Errore durante la creazione del movimento di Storno", -1).ToString());
                                    for (int i = 0; i < computedMessageList.Count; i++)
                                    {
                                        AggiornaEsitoNegativoSlave(esitoNegativo.Slave.TableName, new TextItem("Movimento Analitico Commessa", -1).ToString(), ((TextItem)computedMessageList[i]).Text);
                                    }
                                }
                                break;
                        }
                    }
                    else
                    {
                        // With no storno requested, the validated destination movement is enough
                        // to allow the save.
                        hasImportoStornato = true;
                    }

                    // A check-list run never reaches the save, and neither does a real run whose
                    // storno failed validation.
                    if (!listaControllo && hasImportoStornato)
                    {
                        try
                        {
                            // The destination and the storno are written on the same connection
                            // and transaction, so either both movements are stored or neither is.
                            dataDb.Open();
                            dataDb.BeginTransaction();
                            movCdcDestEngine.ExecuteUpdate(dataDb);

                            if (Entity.PianiRibaltamentoEDI.StornaDaOrigine)
                            {
                                switch (Entity.PianiRibaltamentoEDI.TipoOrigine)
                                {
                                    case TipologiaRibaltamento.MovimentoCDC:
                                        movCdcEngine.ExecuteUpdate(dataDb);
                                        break;
                                    case TipologiaRibaltamento.MovimentoCom:
                                        movCommesseEngine.ExecuteUpdate(dataDb);
                                        break;
                                }
                            }

                            dataDb.CommitTransaction();
                        }
                        catch
                        {
                            // Rolls back whatever part was written and rethrows; the finally block
                            // still closes the connection.
                            dataDb.RollbackTransaction();
                            throw;
                        }
                        finally
                        {
                            dataDb.Close();
                        }
                    }
                }
                else
                {
                    // When the destination is invalid, the storno is neither validated nor saved,
                    // and only the destination's messages are logged.
                    AggiornaEsitoNegativoMaster(esitoNegativo.Master.TableName, new TextItem("Movimento Analitico Centro di Costo", -1).ToString(), new TextItem("Errore durante la creazione del movimento per Centro di Costo", -1).ToString());
                    for (int i = 0; i < messageListCdc.Count; i++)
                    {
                        AggiornaEsitoNegativoSlave(esitoNegativo.Slave.TableName, new TextItem("Movimento Analitico Centro di Costo", -1).ToString(), ((TextItem)messageListCdc[i]).Text);
                    }
                }
            }
            else
            {
                // Mirrors the CDC branch with three differences: the header takes
                // CausaleAnalitica, there is no percentage pass, and saved ids go into the
                // IdMovCommessa column.
                MovimentiCommesseScollegatiEngine movCommessaDestEngine = CreateEngine<MovimentiCommesseScollegatiEngine>("MovCommesse");
                MovimentoCommessaScollegatoEntity movCommessaEntity = movCommessaDestEngine.ExecuteRead<MovimentoCommessaScollegatoEntity>();
                movCommessaEntity.WarningOff = !Entity.WarningBloccanti;
                Decimal importoRiga = 0M;
                foreach (RigaRisultatoRibaltamento riga in righheRisultati)
                {
                    importoRiga = cambio.ValutaBase.Arrotonda((riga.TotaleSaldoVB * riga.PercentualeRibaltamento) / 100);
                    CreaRigaMovimentoAnaliticoCom(movCommessaEntity, riga, importoRiga);
                }

                // Unlike the CDC header, the commessa header also receives the analytic causale
                // from the plan.
                CreaTestaMovimentoAnaliticoCom(movCommessaEntity, Entity.PianiRibaltamentoEDI.CausaleAnalitica, Entity.PianiRibaltamentoEDI.TipoRipartizione);

                if (Entity.PianiRibaltamentoEDI.StornaDaOrigine)
                {
                    switch (Entity.PianiRibaltamentoEDI.TipoOrigine)
                    {
                        case TipologiaRibaltamento.MovimentoCDC:
                            movCdcEngine = CreateEngine<MovimentiCentriDiCostoScollegatiEngine>("MovCdc");
                            movStornoCdc = movCdcEngine.ExecuteRead<MovimentiCentriDiCostoScollegatiEntity>();
                            CreaMovimentoAnaliticoStornoCDC(movStornoCdc, cambio);
                            break;

                        case TipologiaRibaltamento.MovimentoCom:
                            movCommesseEngine = CreateEngine<MovimentiCommesseScollegatiEngine>("MovCommesse");
                            movStornoCom = movCommesseEngine.ExecuteRead<MovimentoCommessaScollegatoEntity>();
                            CreaMovimentoAnaliticoStornoCom(movStornoCom, cambio);
                            break;
                    }
                }

                Boolean hasImportoStornato = false;
                MessageList messageListCom = movCommessaDestEngine.ExecuteCheckEntity();
                if (movCommessaEntity.IsValidated)
                {
                    if (listaControllo)
                    {
                        AggiornaEsitoPositivo(movimentiCreati.TableName, Entity.DataRegistrazioneDestinazione, new TextItem("Movimento Analitico per Commessa creato correttamente", -1).ToString());
                    }
                    else
                    {
                        // Ids are recorded the other way round from the CDC branch: IdMovCdc is 0,
                        // and the document id goes into IdMovCommessa.
                        AggiornaEsitoPositivo(movimentiCreati.TableName, Entity.DataRegistrazioneDestinazione, movCommessaEntity.NumeroRegistrazione, new TextItem("Movimento Analitico per Commessa creato correttamente", -1).ToString(), 0, movCommessaEntity.IdDocumento);
                    }

                    if (Entity.PianiRibaltamentoEDI.StornaDaOrigine)
                    {
                        MessageList computedMessageList = new MessageList();
                        switch (Entity.PianiRibaltamentoEDI.TipoOrigine)
                        {
                            case TipologiaRibaltamento.MovimentoCDC:
                                computedMessageList = movCdcEngine.ExecuteCheckEntity();
                                if (movStornoCdc.IsValidated)
                                {
                                    if (listaControllo)
                                    {
                                        AggiornaEsitoPositivo(movimentiCreati.TableName, Entity.DataRegistrazioneDestinazione, new TextItem("Movimento Analitico di Storno creato correttamente", -1).ToString());
                                    }
                                    else
                                    {
                                        AggiornaEsitoPositivo(movimentiCreati.TableName, Entity.DataRegistrazioneDestinazione, movStornoCdc.NumeroRegistrazione, new TextItem("Movimento Analitico di Storno creato correttamente", -1).ToString(), movStornoCdc.IdDocumento, 0);
                                    }
                                    hasImportoStornato = true;
                                }
                                else
                                {
                                    AggiornaEsitoNegativoMaster(esitoNegativo.Master.TableName, new TextItem("Movimento Analitico Centro di Costo", -1).ToString(), new TextItem("Errore durante la creazione del movimento di Storno", -1).ToString());
                                    for (int i = 0; i < computedMessageList.Count; i++)
                                    {
                                        AggiornaEsitoNegativoSlave(esitoNegativo.Slave.TableName, new TextItem("Movimento Analitico Centro di Costo", -1).ToString(), ((TextItem)computedMessageList[i]).Text);
                                    }
                                }

                                break;
                            case TipologiaRibaltamento.MovimentoCom:
                                computedMessageList = movCommesseEngine.ExecuteCheckEntity();
                                if (movStornoCom.IsValidated)
                                {
                                    if (listaControllo)
                                    {
                                        AggiornaEsitoPositivo(movimentiCreati.TableName, Entity.DataRegistrazioneDestinazione, new TextItem("Movimento Analitico di Storno creato correttamente", -1).ToString());
                                    }
                                    else
                                    {
                                        AggiornaEsitoPositivo(movimentiCreati.TableName, Entity.DataRegistrazioneDestinazione, movStornoCom.NumeroRegistrazione, new TextItem("Movimento Analitico di Storno creato correttamente", -1).ToString(), 0, movStornoCom.IdDocumento);
                                    }
                                    hasImportoStornato = true;
                                }
                                else
                                {
                                    AggiornaEsitoNegativoMaster(esitoNegativo.Master.TableName, new TextItem("Movimento Analitico Commessa", -1).ToString(), new TextItem("Errore durante la creazione del movimento di Storno", -1).ToString());
                                    for (int i = 0; i < computedMessageList.Count; i++)
                                    {
                                        AggiornaEsitoNegativoSlave(esitoNegativo.Slave.TableName, new TextItem("Movimento Analitico Commessa", -1).ToString(), ((TextItem)computedMessageList[i]).Text);
                                    }
                                }
                                break;
                        }
                    }
                    else
                    {
                        hasImportoStornato = true;
                    }

                    // Same save gate and the same single-transaction save as the CDC branch, with
                    // the commessa destination engine saved first.
                    if (!listaControllo && hasImportoStornato)
                    {
                        try
                        {
                            dataDb.Open();
                            dataDb.BeginTransaction();
                            movCommessaDestEngine.ExecuteUpdate(dataDb);

                            if (Entity.PianiRibaltamentoEDI.StornaDaOrigine)
                            {
                                switch (Entity.PianiRibaltamentoEDI.TipoOrigine)
                                {
                                    case TipologiaRibaltamento.MovimentoCDC:
                                        movCdcEngine.ExecuteUpdate(dataDb);
                                        break;
                                    case TipologiaRibaltamento.MovimentoCom:
                                        movCommesseEngine.ExecuteUpdate(dataDb);
                                        break;
                                }
                            }

                            dataDb.CommitTransaction();
                        }
                        catch
                        {
                            dataDb.RollbackTransaction();
                            throw;
                        }
                        finally
                        {
                            dataDb.Close();
                        }
                    }
                }
                else
                {
                    AggiornaEsitoNegativoMaster(esitoNegativo.Master.TableName, new TextItem("Movimento Analitico Commessa", -1).ToString(), new TextItem("Errore durante la creazione del movimento per Commessa", -1).ToString());
                    for (int i = 0; i < messageListCom.Count; i++)
                    {
                        AggiornaEsitoNegativoSlave(esitoNegativo.Slave.TableName, new TextItem("Movimento Analitico Commessa", -1).ToString(), ((TextItem)messageListCom[i]).Text);
                    }
                }
            }


            // Re-reads both temp tables, because rows were inserted into them by direct SQL
            // commands rather than through the table objects.
            Refresh(movimentiCreati);
            Refresh(esitoNegativo);

            // The created-movements table is added first and the error table second, so callers
            // reading result.Data by position depend on this order.
            result.Data.Add(movimentiCreati);
            result.Data.Add(esitoNegativo);
        }

        #region CREAZIONE MOVIMENTO STORNO COMMESSA

        /// <summary>
        /// Builds the storno of commessa balances. The origin rows are aggregated with the "Filtri"
        /// parameters. If the read returns null, no header or rows are set and the entity stays as
        /// the engine read it.
        /// </summary>
        private void CreaMovimentoAnaliticoStornoCom(MovimentoCommessaScollegatoEntity movimentoStornoComEntity, Cambio cambio)
        {
            DataDB dataDb = DataDBFactory.DBCreate();
            var righheRisultati = dataDb.ExecuteRead<List<RigaRisultatoRibaltamento>>(GetDatiMovimentoStornoCom(), Entity.GetDataParameters("Filtri"));
            if (righheRisultati == null)
            {
                return;
            }

            // The storno header takes its own causale and allocation type from the plan, not the
            // ones used for the destination.
            CreaTestaMovimentoAnaliticoCom(movimentoStornoComEntity, Entity.PianiRibaltamentoEDI.CausaleStorno, Entity.PianiRibaltamentoEDI.TipoRipartizioneStorno);

            foreach (RigaRisultatoRibaltamento riga in righheRisultati)
            {
                CreaRigaMovimentoAnaliticoStornoCom(movimentoStornoComEntity, riga);
            }
        }

        /// <summary>
        /// Copies the origin coordinates unchanged, so each storno row hits the same job, account
        /// and lines the balance came from.
        /// </summary>
        private void CreaRigaMovimentoAnaliticoStornoCom(MovimentoCommessaScollegatoEntity movimentoStornoComEntity, RigaRisultatoRibaltamento riga)
        {
            RigaMovimentoAnaliticoCommessa rigaMovimento = movimentoStornoComEntity.RigheMovimentoAnalitico.CreateRow();
            rigaMovimento.IdMovimentoAnalitico = -1;
            rigaMovimento.CodCommessa = riga.Commessa;
            rigaMovimento.CodSottocommessa = riga.Sottocommessa;
            rigaMovimento.CodContoAnalitico = riga.ContoAnalitico;
            rigaMovimento.CodLineaProdotto = riga.LineaProdotto;
            rigaMovimento.CodUnitaBusiness = riga.LineaBusiness;

            // Reads the plan's storno allocation directly. With Costo, a saldo of 500 gives
            // CostoVB -500; otherwise RicavoVB is set to +500. Either way the origin balance is
            // cancelled.
            if (Entity.PianiRibaltamentoEDI.TipoRipartizioneStorno == TipoRipartoAnalitico.Costo)
            {
                rigaMovimento.CostoVB = -riga.TotaleSaldoVB;
            }
            else
            {
                rigaMovimento.RicavoVB = riga.TotaleSaldoVB;
            }

            // Storno rows take the destination competence date, not the origin one.
            rigaMovimento.DataCompetenza = Entity.DataCompetenzaDestinazione;

            movimentoStornoComEntity.RigheMovimentoAnalitico.Add(rigaMovimento);
        }

        /// <summary>
        /// Sums cost minus revenue per commessa, sub-commessa, analytic account, product line and
        /// business unit within the competence range. A null or empty commessa or sub-commessa
        /// parameter disables that filter. Rows without a matching head drop out because a null
        /// DataComp fails BETWEEN. Groups that net to zero are excluded.
        /// </summary>
        private String GetDatiMovimentoStornoCom()
        {
            StringBuilder sb = new StringBuilder();

            sb.Append(
            "SELECT ISNULL(R.CodCommessa, '') AS CodCommessa, ISNULL(R.CodSottocommessa, '') as CodSottoCommessa, ISNULL(R.CodContoAnalitico, '') as CodContoAnalitico, ISNULL(R.CodLineaProdotto, '') AS LineaProdotto, ISNULL(R.CodUnitaBusiness, '') AS LineaBusiness, " +
            "SUM(ISNULL(R.CostoVB - R.RicavoVB,0)) AS TotSaldoVB " +
            "FROM ANAMovCommessaRighe AS R " +
            "LEFT OUTER JOIN ANAMovCommessaTeste T ON (R.IdMovCommessa = T.IdMovCommessa) " +
            "WHERE T.DataComp BETWEEN @DataCompetenzaDal AND @DataCompetenzaAl " +
            "AND (ISNULL(@CodCommessa, '') = '' OR (ISNULL(@CodCommessa, '') <> '' AND R.CodCommessa = @CodCommessa)) " +
            "AND (ISNULL(@CodSottoCommessa, '') = '' OR (ISNULL(@CodSottoCommessa, '') <> '' AND R.CodSottocommessa = @CodSottoCommessa )) " +
            "GROUP BY R.CodCommessa,R.CodSottocommessa,R.CodContoAnalitico, R.CodLineaProdotto, R.CodUnitaBusiness " +
            "HAVING SUM(R.CostoVB - R .RicavoVB) <> 0 " +
            "ORDER BY R.CodCommessa,R.CodSottocommessa,R.CodContoAnalitico, R.CodLineaProdotto, R.CodUnitaBusiness "
            );

            return sb.ToString();
        }
        #endregion

        #region CREAZIONE MOVIMENTO STORNO CDC
        /// <summary>
        /// Same flow as the commessa storno, plus the percentage pass. The header is written first
        /// so that CreaRigaMovimentoAnaliticoStornoCDC can read its TipoRipartizione.
        /// </summary>
        private void CreaMovimentoAnaliticoStornoCDC(MovimentiCentriDiCostoScollegatiEntity movimentoStornoCdcEntity, Cambio cambio)
        {
            DataDB dataDb = DataDBFactory.DBCreate();
            var righheRisultati = dataDb.ExecuteRead<List<RigaRisultatoRibaltamento>>(GetDatiMovimentoStornoCDC(), Entity.GetDataParameters("Filtri"));
            if (righheRisultati == null)
            {
                return;
            }

            CreaTestaMovimentoAnaliticoCDC(movimentoStornoCdcEntity, Entity.PianiRibaltamentoEDI.TipoRipartizioneStorno);

            foreach (RigaRisultatoRibaltamento riga in righheRisultati)
            {
                CreaRigaMovimentoAnaliticoStornoCDC(movimentoStornoCdcEntity, riga);
            }

            // Same residue rule as the destination: start at 100, subtract each row's rounded
            // percentage, then add the rest to the last row.
            Decimal scostamentoPerc = 100;

            RicalcolaPercentualidiRiga(movimentoStornoCdcEntity, movimentoStornoCdcEntity.RigheMovimentoAnalitico.Sum(a => a.CostoVB + a.RicavoVB), cambio, ref scostamentoPerc);

            if (scostamentoPerc != 0)
            {
                movimentoStornoCdcEntity.RigheMovimentoAnalitico.LastOrDefault().Percentuale = movimentoStornoCdcEntity.RigheMovimentoAnalitico.LastOrDefault().Percentuale + scostamentoPerc;
            }
        }

        /// <summary>
        /// Like the commessa query, but it also groups and orders by the head's CODConto. One
        /// analytic coordinate can therefore yield several storno rows, one per head account.
        /// </summary>
        private String GetDatiMovimentoStornoCDC()
        {
            StringBuilder sb = new StringBuilder();

            sb.Append(
            "SELECT ISNULL(R.CodCDC, '') AS CodCDC, ISNULL(R.CodSottoCdc, '') as CodSottoCDC, ISNULL(R.CodContoAnalitico, '') as CodContoAnalitico, ISNULL(R.CodLineaProdotto, '') AS LineaProdotto, ISNULL(R.CodUnitaBusiness, '') AS LineaBusiness, " +
            "SUM(ISNULL(R.CostoVB - R.RicavoVB,0)) AS TotSaldoVB " +
            "FROM ANAMovCdcRighe AS R " +
            "LEFT OUTER JOIN ANAMovCdcTesta T ON (R.IdMovCdc = T.IdMovCdc) " +
            "WHERE T.DataComp BETWEEN @DataCompetenzaDal AND @DataCompetenzaAl " +
            "AND (ISNULL(@CodCDC, '') = '' OR (ISNULL(@CodCDC, '') <> '' AND R.CodCdc = @CodCDC)) " +
            "AND (ISNULL(@CodSottoCDC, '') = '' OR (ISNULL(@CodSottoCDC, '') <> '' AND R.CodSottoCdc = @CodSottoCDC )) " +
            "GROUP BY R.CodCDC,R.CodSottoCdc,R.CodContoAnalitico,T.CODConto, R.CodLineaProdotto, R.CodUnitaBusiness " +
            "HAVING SUM(R.CostoVB - R .RicavoVB) <> 0 " +
            "ORDER BY R.CodCDC,R.CodSottoCdc,R.CodContoAnalitico,T.CODConto, R.CodLineaProdotto, R.CodUnitaBusiness "
            );
            return sb.ToString();
        }

        #endregion

        #region LOGICHE GENERALI PER CREAZIONE MOVIMENTI

        /// <summary>
        /// Sets up a new unlinked commessa movement header from the wizard's destination dates,
        /// comment and numbering class. When the class is not blank and a valid numbering exists
        /// for the registration date, NumeroRegistrazione takes its UltimoNumero. Otherwise the
        /// number keeps the value the engine read.
        /// </summary>
        private void CreaTestaMovimentoAnaliticoCom(MovimentoCommessaScollegatoEntity movimentoComEntity, string causaleAnalitica, TipoRipartoAnalitico tipoRiparto)
        {
            movimentoComEntity.IdDocumento = -1;
            movimentoComEntity.DataRegistrazione = Entity.DataRegistrazioneDestinazione;
            movimentoComEntity.DataCompetenza = Entity.DataCompetenzaDestinazione;
            movimentoComEntity.CodCausale = causaleAnalitica;
            movimentoComEntity.TipoRipartizione = tipoRiparto;
            movimentoComEntity.Commento = Entity.Commento;
            movimentoComEntity.TipoDocumentoCollegato = TipologiaDocumento.Nessuno;
            movimentoComEntity.IdDocCollegato = -1;
            movimentoComEntity.TipologiaMovimento = TipoMovimentoAnalitico.RibaltamentoAutomaticoCom;
            movimentoComEntity.Classe = Entity.ClasseNumerazione;

            if (!String.IsNullOrWhiteSpace(movimentoComEntity.Classe))
            {
                NumerazioneDocumento numerazioneDocumento = AlbeTorCommon.GetNumerazioneDocumento(AlbeTor, TipologiaDocumento.MovimentoAnalitico, movimentoComEntity.DataRegistrazione, TipoFamigliaDocumento.Fiscale, TipoRegistro.Vendite, movimentoComEntity.Classe);
                if (numerazioneDocumento.IsValid)
                {
                    movimentoComEntity.NumeroRegistrazione = numerazioneDocumento.UltimoNumero;
                }
            }
        }

        /// <summary>
        /// Builds one destination row. The commessa comes from the result row's
        /// CommessaDiRibaltamento, and the other coordinates are resolved through the Assegna
        /// helpers. With Costo, 370.37 becomes CostoVB 370.37; otherwise it becomes RicavoVB
        /// -370.37. The choice reads the plan's TipoRipartizione, not the header's.
        /// </summary>
        private void CreaRigaMovimentoAnaliticoCom(MovimentoCommessaScollegatoEntity movimentoComEntity, RigaRisultatoRibaltamento riga, Decimal importoRiga)
        {
            RigaMovimentoAnaliticoCommessa rigaMovimento = movimentoComEntity.RigheMovimentoAnalitico.CreateRow();
            rigaMovimento.IdMovimentoAnalitico = -1;
            rigaMovimento.CodCommessa = riga.CommessaDiRibaltamento;
            rigaMovimento.CodSottocommessa = AssegnaSottoCentroSottoCommessa(riga, Entity.PianiRibaltamentoEDI.TipoSottoCommessaDestinazione, Entity.PianiRibaltamentoEDI.SottoCommessaDestinazione, false);
            rigaMovimento.CodContoAnalitico = AssegnaContoAnaliticoDiRiga(riga, Entity.PianiRibaltamentoEDI.TipoContoAnaliticoDestinazione, Entity.PianiRibaltamentoEDI.ContoAnaliticoDestinazione);
            rigaMovimento.CodLineaProdotto = AssegnaLineaProdottoDiRiga(riga, Entity.PianiRibaltamentoEDI.TipoLineaProdottoDestinazione, Entity.PianiRibaltamentoEDI.LineaProdottoDestinazione);
            rigaMovimento.CodUnitaBusiness = AssegnaLineaBusinessDiRiga(riga, Entity.PianiRibaltamentoEDI.TipoLineaBusinessDestinazione, Entity.PianiRibaltamentoEDI.LineaBusinessDestinazione);

            if (Entity.PianiRibaltamentoEDI.TipoRipartizione == TipoRipartoAnalitico.Costo)
            {
                rigaMovimento.CostoVB = importoRiga;
            }
            else
            {
                rigaMovimento.RicavoVB = -(importoRiga);
            }
            rigaMovimento.DataCompetenza = Entity.DataCompetenzaDestinazione;

            movimentoComEntity.RigheMovimentoAnalitico.Add(rigaMovimento);
        }
        /// <summary>
        /// Check-list overload: the registration number, IdMovCdc and IdMovCommessa are all
        /// recorded as 0.
        /// </summary>
        private void AggiornaEsitoPositivo(String tblMovimenti, DateTime dataRegistrazione, String testo)
        {
            AggiornaEsitoPositivo(tblMovimenti, dataRegistrazione, 0, testo, 0, 0);
        }

        /// <summary>
        /// Inserts one outcome row into the created-movements temp table. The table name is
        /// formatted into the SQL text, and the five values are passed as parameters. Each call
        /// opens its own DataDB instance, outside any save transaction.
        /// </summary>
        private void AggiornaEsitoPositivo(String tblMovimenti, DateTime dataRegistrazione, Int32 nrRegistrazione, String testo, Int32 idMovCdc, Int32 idMovCommessa)
        {
            DataDB dataDb = DataDBFactory.DBCreate();
            DataParameters parDigitalImage = new DataParameters();


            parDigitalImage.Add(new DataParameter("@DataReg", DataType.Date, dataRegistrazione));
            parDigitalImage.Add(new DataParameter("@NrReg", DataType.Int, nrRegistrazione));
            parDigitalImage.Add(new DataParameter("@Descrizione", DataType.String, testo));
            parDigitalImage.Add(new DataParameter("@IdMovCdc", DataType.Int, idMovCdc));
            parDigitalImage.Add(new DataParameter("@IdMovCommessa", DataType.Int, idMovCommessa));

            StringBuilder sqlInserisciCausale = new StringBuilder();
            sqlInserisciCausale.AppendFormat("INSERT INTO {0} ", tblMovimenti);
            sqlInserisciCausale.Append("(DataReg, NrReg, Descrizione, IdMovCdc, IdMovCommessa) ");
            sqlInserisciCausale.Append("VALUES (@DataReg, @NrReg, @Descrizione, @IdMovCdc, @IdMovCommessa) ");


            dataDb.ExecuteCommand(sqlInserisciCausale.ToString(), parDigitalImage);
        }

        /// <summary>
        /// Adds one error message under a movement label in the slave table. The label must match
        /// the master row's Movimento text for the relation to group them.
        /// </summary>
        private void AggiornaEsitoNegativoSlave(String tabellaEsitoNegativoSlave, String movimento, String erroreSlave)
        {
            DataDB dataDb = DataDBFactory.DBCreate();
            DataParameters parInserisciBollo = new DataParameters();

            parInserisciBollo.Add(new DataParameter("@Movimento", DataType.String, movimento));
            parInserisciBollo.Add(new DataParameter("@MessaggioSlave", DataType.String, erroreSlave));

            StringBuilder sqlInserisciBollo = new StringBuilder();
            sqlInserisciBollo.Clear();
            sqlInserisciBollo.AppendFormat("INSERT INTO {0} (Movimento, Messaggio) ", tabellaEsitoNegativoSlave);
            sqlInserisciBollo.Append("VALUES (@Movimento, @MessaggioSlave) ");

            dataDb.ExecuteCommand(sqlInserisciBollo.ToString(), parInserisciBollo);
        }

        /// <summary>
        /// Adds the summary error row for a movement kind; its slave messages are linked through
        /// the same Movimento text.
        /// </summary>
        private void AggiornaEsitoNegativoMaster(String tabellaEsitoNegativoMaster, String movimento, String erroreMaster)
        {
            DataDB dataDb = DataDBFactory.DBCreate();
            DataParameters parInserisciBollo = new DataParameters();

            parInserisciBollo.Add(new DataParameter("@Movimento", DataType.String, movimento));
            parInserisciBollo.Add(new DataParameter("@MessaggioMaster", DataType.String, erroreMaster));

            StringBuilder sqlInserisciBollo = new StringBuilder();
            sqlInserisciBollo.Clear();
            sqlInserisciBollo.AppendFormat("INSERT INTO {0} (Movimento, Messaggio) ", tabellaEsitoNegativoMaster);
            sqlInserisciBollo.Append("VALUES (@Movimento, @MessaggioMaster) ");

            dataDb.ExecuteCommand(sqlInserisciBollo.ToString(), parInserisciBollo);
        }

        /// <summary>
        /// Same setup as the commessa header, but without a causale or movement type.
        /// TipoRipartizione is set here, and both the percentage pass and the CDC storno rows read
        /// it afterwards.
        /// </summary>
        private void CreaTestaMovimentoAnaliticoCDC(MovimentiCentriDiCostoScollegatiEntity movimentoCdcEntity, TipoRipartoAnalitico tipoRipartizione)
        {
            movimentoCdcEntity.IdDocumento = -1;
            movimentoCdcEntity.DataRegistrazione = Entity.DataRegistrazioneDestinazione;
            movimentoCdcEntity.DataCompetenza = Entity.DataCompetenzaDestinazione;
            movimentoCdcEntity.TipoRipartizione = tipoRipartizione;
            movimentoCdcEntity.Commento = Entity.Commento;
            movimentoCdcEntity.TipoDocumentoCollegato = TipologiaDocumento.Nessuno;
            movimentoCdcEntity.IdDocCollegato = -1;
            movimentoCdcEntity.Classe = Entity.ClasseNumerazione;

            if (!String.IsNullOrWhiteSpace(movimentoCdcEntity.Classe))
            {
                NumerazioneDocumento numerazioneDocumento = AlbeTorCommon.GetNumerazioneDocumento(AlbeTor, TipologiaDocumento.MovimentoAnalitico, movimentoCdcEntity.DataRegistrazione, TipoFamigliaDocumento.Fiscale, TipoRegistro.Vendite, movimentoCdcEntity.Classe);
                if (numerazioneDocumento.IsValid)
                {
                    movimentoCdcEntity.NumeroRegistrazione = numerazioneDocumento.UltimoNumero;
                }
            }
        }

        /// <summary>
        /// Parametrica returns the configured account. Valorizzato returns contoOriginePN when the
        /// origin is GeneraleSaldi, and contoContabile otherwise. Any other type yields an empty
        /// string.
        /// </summary>
        private String AssegnaContoContabileTesta(String contoOriginePN, string contoContabile, TipologiaRibaltamento tipoOrigine, TipoDesinazioneRibaltamento tipoContoContabileDestinazione, string contoContabileDestinazione)
        {
            switch (tipoContoContabileDestinazione)
            {
                case TipoDesinazioneRibaltamento.Parametrica:
                    return contoContabileDestinazione;

                case TipoDesinazioneRibaltamento.Valorizzato:
                    if (tipoOrigine == TipologiaRibaltamento.GeneraleSaldi)
                    {
                        return contoOriginePN;
                    }
                    else
                    {
                        return contoContabile;
                    }
                default:
                    return String.Empty;
            }
        }

        /// <summary>
        /// Sets each row's percentage to its CostoVB or RicavoVB over the total, times 100, rounded
        /// to five decimals away from zero, and subtracts it from scostamentoPerc. A zero total
        /// returns at once, leaving the percentages and scostamentoPerc untouched.
        /// </summary>
        private void RicalcolaPercentualidiRiga(MovimentiCentriDiCostoScollegatiEntity movimentoCdcEntity, Decimal totaleMovimento, Cambio cambio, ref Decimal scostamentoPerc)
        {
            if (totaleMovimento == 0)
            {
                return;
            }

            foreach (RigaMovimentoAnaliticoCentroDiCosto rigaMovimento in movimentoCdcEntity.GetRigheMovimentoAnalitico())
            {
                if (movimentoCdcEntity.TipoRipartizione == TipoRipartoAnalitico.Costo)
                {
                    // Example: 100 over 300 gives 33.333333…, which rounds to 33.33333; a value of
                    // exactly 33.333335 would round up to 33.33334.
                    rigaMovimento.Percentuale = Math.Round((rigaMovimento.CostoVB / totaleMovimento) * 100, 5, MidpointRounding.AwayFromZero);
                }
                else
                {
                    rigaMovimento.Percentuale = Math.Round((rigaMovimento.RicavoVB / totaleMovimento) * 100, 5, MidpointRounding.AwayFromZero);
                }

                scostamentoPerc = scostamentoPerc - rigaMovimento.Percentuale;

            }
        }
        #endregion

        #region CREAZIONE MOVIMENTO CDC - RIGHE

        /// <summary>
        /// Builds one CDC destination row: the centre comes from CDCDiRibaltamento, and the
        /// sub-centre, account and lines come from the plan's destination settings. The sign rule
        /// is the same as for commessa rows.
        /// </summary>
        private void CreaRigaMovimentoAnaliticoCDC(MovimentiCentriDiCostoScollegatiEntity movimentoCdcEntity, RigaRisultatoRibaltamento riga, decimal importoRiga)
        {
            RigaMovimentoAnaliticoCentroDiCosto rigaMovimento = movimentoCdcEntity.RigheMovimentoAnalitico.CreateRow();
            rigaMovimento.IdMovimentoAnalitico = -1;
            rigaMovimento.CodiceCDC = riga.CDCDiRibaltamento;
            rigaMovimento.SottoCDC = AssegnaSottoCentroSottoCommessa(riga, Entity.PianiRibaltamentoEDI.TipoSottoCDCDestinzione, Entity.PianiRibaltamentoEDI.SottoCDCDestinazione, true);
            rigaMovimento.CodContoAnalitico = AssegnaContoAnaliticoDiRiga(riga, Entity.PianiRibaltamentoEDI.TipoContoAnaliticoDestinazione, Entity.PianiRibaltamentoEDI.ContoAnaliticoDestinazione);
            rigaMovimento.CodLineaProdotto = AssegnaLineaProdottoDiRiga(riga, Entity.PianiRibaltamentoEDI.TipoLineaProdottoDestinazione, Entity.PianiRibaltamentoEDI.LineaProdottoDestinazione);
            rigaMovimento.CodUnitaBusiness = AssegnaLineaBusinessDiRiga(riga, Entity.PianiRibaltamentoEDI.TipoLineaBusinessDestinazione, Entity.PianiRibaltamentoEDI.LineaBusinessDestinazione);

            if (Entity.PianiRibaltamentoEDI.TipoRipartizione == TipoRipartoAnalitico.Costo)
            {
                rigaMovimento.CostoVB = importoRiga;
            }
            else
            {
                rigaMovimento.RicavoVB = -(importoRiga);
            }
            rigaMovimento.DataCompetenza = Entity.DataCompetenzaDestinazione;

            movimentoCdcEntity.RigheMovimentoAnalitico.Add(rigaMovimento);
        }

        /// <summary>
        /// Copies the origin CDC coordinates unchanged. The sign comes from the header's
        /// TipoRipartizione: Costo negates the saldo into CostoVB, and anything else puts the saldo
        /// into RicavoVB.
        /// </summary>
        private void CreaRigaMovimentoAnaliticoStornoCDC(MovimentiCentriDiCostoScollegatiEntity movimentoCdcEntity, RigaRisultatoRibaltamento riga)
        {
            RigaMovimentoAnaliticoCentroDiCosto rigaMovimento = movimentoCdcEntity.RigheMovimentoAnalitico.CreateRow();
            rigaMovimento.IdMovimentoAnalitico = -1;
            rigaMovimento.CodiceCDC = riga.CentroDiCosto;
            rigaMovimento.SottoCDC = riga.Sottocentro;
            rigaMovimento.CodContoAnalitico = riga.ContoAnalitico;
            rigaMovimento.CodLineaProdotto = riga.LineaProdotto;
            rigaMovimento.CodUnitaBusiness = riga.LineaBusiness;

            if (movimentoCdcEntity.TipoRipartizione == TipoRipartoAnalitico.Costo)
            {
                rigaMovimento.CostoVB = -riga.TotaleSaldoVB;
            }
            else
            {
                rigaMovimento.RicavoVB = riga.TotaleSaldoVB;
            }
            rigaMovimento.DataCompetenza = Entity.DataCompetenzaDestinazione;

            movimentoCdcEntity.RigheMovimentoAnalitico.Add(rigaMovimento);
        }
        #endregion

        #region ASSEGNAZIONE CAMPI SU RIGHE
        /// <summary>
        /// Valorizzato keeps the origin row's analytic account, and Parametrica uses the plan's
        /// account even when it is blank. Other types give an empty string.
        /// </summary>
        private String AssegnaContoAnaliticoDiRiga(RigaRisultatoRibaltamento riga, TipoDesinazioneRibaltamento tipoContoAnaliticoDestinazione, string contoAnaliticoDestinazione)
        {
            switch (tipoContoAnaliticoDestinazione)
            {
                case TipoDesinazioneRibaltamento.Valorizzato:
                    return riga.ContoAnalitico;

                case TipoDesinazioneRibaltamento.Parametrica:
                    return contoAnaliticoDestinazione;

                default:
                    return String.Empty;
            }
        }

        /// <summary>
        /// Valorizzato keeps the origin sub-centre or sub-commessa. Parametrica uses the plan value
        /// when it is not blank, and otherwise falls back to the row's DiRibaltamento value.
        /// Automatico looks up the default sub-centre or sub-commessa from the destination CDC or
        /// commessa master. The bool chooses between the CDC and commessa fields.
        /// </summary>
        private string AssegnaSottoCentroSottoCommessa(RigaRisultatoRibaltamento riga, TipoDesinazioneRibaltamento tipoDestinzioneRibaltamento, string destinazioneRibaltamento, bool centroDiCosto)
        {
            switch (tipoDestinzioneRibaltamento)
            {
                case TipoDesinazioneRibaltamento.Valorizzato:
                    return centroDiCosto ? riga.Sottocentro : riga.Sottocommessa;

                case TipoDesinazioneRibaltamento.Parametrica:
                    if (!String.IsNullOrWhiteSpace(destinazioneRibaltamento))
                    {
                        return destinazioneRibaltamento;
                    }

                    return centroDiCosto ? riga.SottoCDCDiRibaltamento : riga.SottocommessaDiRibaltmento;

                case TipoDesinazioneRibaltamento.Automatico:
                    return centroDiCosto ? Analitica.AlbeTorAnalitica.GetCentroDiCosto(this.AlbeTor, riga.CDCDiRibaltamento).SottoCentroDefault : Analitica.AlbeTorAnalitica.GetCommessa(this.AlbeTor, riga.CommessaDiRibaltamento).SottoCommessaDefault;

                default:
                    return String.Empty;
            }
        }

        /// <summary>
        /// Like the sub-centre rule without the Automatico case: a blank Parametrica value falls
        /// back to LineaProdottoDiRibaltamento.
        /// </summary>
        private String AssegnaLineaProdottoDiRiga(RigaRisultatoRibaltamento riga, TipoDesinazioneRibaltamento tipoLineaProdottoDestinazione, string lineaProdottoDestinazione)
        {
            switch (tipoLineaProdottoDestinazione)
            {
                case TipoDesinazioneRibaltamento.Valorizzato:
                    return riga.LineaProdotto;

                case TipoDesinazioneRibaltamento.Parametrica:
                    if (!String.IsNullOrWhiteSpace(lineaProdottoDestinazione))
                    {
                        return lineaProdottoDestinazione;
                    }

                    return riga.LineaProdottoDiRibaltamento;

                default:
                    return String.Empty;
            }
        }

        /// <summary>
        /// Same rule as the product line, using the business-unit fields and falling back to
        /// LineaBusinessDiRibaltamento.
        /// </summary>
        private String AssegnaLineaBusinessDiRiga(RigaRisultatoRibaltamento riga, TipoDesinazioneRibaltamento tipoLineaBusinessDestinazione, string lineaBusinessDestinazione)
        {
            switch (tipoLineaBusinessDestinazione)
            {
                case TipoDesinazioneRibaltamento.Valorizzato:
                    return riga.LineaBusiness;

                case TipoDesinazioneRibaltamento.Parametrica:
                    if (!String.IsNullOrWhiteSpace(lineaBusinessDestinazione))
                    {
                        return lineaBusinessDestinazione;
                    }

                    return riga.LineaBusinessDiRibaltamento;

                default:
                    return String.Empty;
            }
        }
        #endregion
        /// <summary>
        /// Replaces the simulation table with a fresh run of the stored procedure using the
        /// "Filtri" parameters. With aggiornaEntita true it is stored on Entity.RigheRisultato;
        /// otherwise it only goes into result.Data.
        /// </summary>
        private void RecuperaDatiSimulazione(ResultEntity result, Boolean aggiornaEntita)
        {
            // Drops the previous simulation table before the new one is made, so rerunning the
            // step leaves a single table.
            if (Entity.RigheRisultato != null)
            {
                DropTempTable(Entity.RigheRisultato);
            }

            DataParameters parametri = Entity.GetDataParameters("Filtri");
            TempTable righheRisultati = CreateTempTableSP<RigaRisultatoRibaltamento>("RigheRisultato", "ANARibaltamentoAutomatico", parametri, null);

            if (righheRisultati.IsEmpty)
            {
                // An empty result adds an error message, but the empty table is still stored or
                // returned below.
                result.MessageList.Add(new MessageItem("Non ci sono saldi da ribaltare per i fitri di selezione impostati", -1, MessageType.Error));
            }

            if (aggiornaEntita)
            {
                Entity.RigheRisultato = righheRisultati;
            }
            else
            {
                result.Data.Add(righheRisultati);
            }
        }

        /// <summary>
        /// Builds an empty-shape table with columns DataReg, NrReg, Descrizione, IdMovCdc and
        /// IdMovCommessa. WHERE 0 = 1 copies no rows, only column shapes, and AggiornaEsitoPositivo
        /// fills it later.
        /// </summary>
        private string GetSqlMovimentiCreati()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT DataReg, NrReg, REPLICATE(200, '') AS Descrizione, IdMovCdc, Cast(0 as Int) as IdMovCommessa ");
            sb.AppendFormat("INTO {0} ", TempTablePlaceHolder);
            sb.Append("FROM AnaMovCdcTesta ");
            sb.Append("WHERE 0 = 1 ");

            return sb.ToString();
        }

        /// <summary>
        /// Builds an empty-shape table with columns Movimento and Messaggio, used for both the
        /// error master and the error slave tables.
        /// </summary>
        private string GetSqlErrori()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT REPLICATE(10, '') as Movimento,  REPLICATE(200, '') AS Messaggio ");
            sb.AppendFormat("INTO {0} ", TempTablePlaceHolder);
            sb.Append("FROM AnaMovCDCTesta ");
            sb.Append("WHERE 0 = 1 ");

            return sb.ToString();
        }

        #endregion Methods
    }
}
