/*
 * Turns packing-list simulation groups into saved sales documents and records the outcome of each
 * one in temporary tables. CompilaCodaDestinazione fills a destination document's footer from the
 * source footer row and from the user-editable data for the group. ElaboraDocumento checks the
 * document. A valid document is saved through SalvaDocumento, and an invalid one is recorded with
 * its messages through AddDocumentoNonCreato. SalvaDocumento commits the save, records the
 * success, deletes the group's simulation rows and collects the consolidated row ids, which
 * CancellaRefresh later deletes in batches. Entity.ListaControllo switches every step between a
 * check-only control list and a real save, and the outcome tables on Entity are created once and
 * reused.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using  System.Text;
using Pellarex.EstroAF;
using Pellarex.Operativi;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Vendite
{
    public partial class GenerazioneDocumentiDaPackingListEngine : WizardEngineBase
    {
        /// <summary>
        /// Reads the source footer from ATTDocCoda into codaSorgenteEntity, replacing whatever it
        /// held. It then copies expenses, addresses, extensions, notes and transport data, takes
        /// packaging, weights and carrier data from the group's DatiModificabili entry, and finally
        /// copies sales-only fields. Both footers must be CodaDocumentoVendita, otherwise the casts
        /// at the end throw InvalidCastException.
        /// </summary>
        protected virtual void CompilaCodaDestinazione (DocumentoOperativoEntity entityDestinazione, CodaDocumentoOperativo codaSorgenteEntity,
                                                        System.Data.DataRow rigaSimulazione)
        {
            // Leggi la coda del documento di destinazione in quanto il foglio elaborazione (packinglist) contiene solo 
            // il lordo dei totali del documento e non tutti i campi [in particolare le condizioni di pagamento

            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            DataDB db = DataDBFactory.DBCreate();
            
            sb.Append("SELECT * FROM ATTDocCoda ");
            sb.Append("WHERE IdDoc = @IdDoc");

            DataParameters dbParams = new DataParameters();
            // The document id comes from the simulation row's IdDoc column, so the footer read is
            // the one of the document that row was generated from.
            dbParams.Add(new DataParameter("@IdDoc", DataType.Int, DataTableHelper.GetField<int>(rigaSimulazione, "IdDoc")));

            // Fills codaSorgenteEntity from the query result; every field copied below comes from
            // this read.
            db.ExecuteRead(codaSorgenteEntity, sb.ToString(), dbParams);

            // spese
            entityDestinazione.CodaDocumento.AddebitaSpeseSpedizione = codaSorgenteEntity.AddebitaSpeseSpedizione;
            entityDestinazione.CodaDocumento.UsaCategorieCostoTrasporto = codaSorgenteEntity.UsaCategorieCostoTrasporto;
            entityDestinazione.CodaDocumento.AddebitaSpeseIncasso = codaSorgenteEntity.AddebitaSpeseIncasso;
            entityDestinazione.CodaDocumento.SpeseIncasso = codaSorgenteEntity.SpeseIncasso;
            entityDestinazione.CodaDocumento.AddebitaBolli = codaSorgenteEntity.AddebitaBolli;
            entityDestinazione.CodaDocumento.TipologiaTariffario = codaSorgenteEntity.TipologiaTariffario;
            entityDestinazione.CodaDocumento.Network = codaSorgenteEntity.Network;
            entityDestinazione.CodaDocumento.SpeseSpedizioneManuali = codaSorgenteEntity.SpeseSpedizioneManuali;
            entityDestinazione.CodaDocumento.Sconto = codaSorgenteEntity.Sconto;
            entityDestinazione.CodaDocumento.Maggiorazione = codaSorgenteEntity.Maggiorazione;

            // Runs after the expense settings above have been copied, so the destination already
            // carries them when it is called.
            SommaSpeseDocumenti (entityDestinazione, codaSorgenteEntity, rigaSimulazione);

            // indirizzi
            entityDestinazione.CodaDocumento.IndirizzoFattura = codaSorgenteEntity.IndirizzoFattura;
            entityDestinazione.CodaDocumento.RagioneSocialeSpedizione = codaSorgenteEntity.RagioneSocialeSpedizione;
            entityDestinazione.CodaDocumento.IndirizzoSpedizione = codaSorgenteEntity.IndirizzoSpedizione;
            entityDestinazione.CodaDocumento.CittaSpedizione = codaSorgenteEntity.CittaSpedizione;
            entityDestinazione.CodaDocumento.CapSpedizione = codaSorgenteEntity.CapSpedizione;
            entityDestinazione.CodaDocumento.ProvinciaSpedizione = codaSorgenteEntity.ProvinciaSpedizione;
            entityDestinazione.CodaDocumento.NazioneSpedizione = codaSorgenteEntity.NazioneSpedizione;

            // extensions
            if (entityDestinazione.CodaDocumento.Extensions != null && codaSorgenteEntity.Extensions != null)
            {
                // Walks the source definitions and copies only names the destination also defines;
                // destination extensions with no source match keep their values, and nothing is
                // copied when either side has no Extensions.
                foreach (var fieldInfo in codaSorgenteEntity.Extensions.Definitions)
                {
                    if (entityDestinazione.CodaDocumento.Extensions.Contains(fieldInfo.Name))
                    {
                        entityDestinazione.CodaDocumento.Extensions[fieldInfo.Name] = codaSorgenteEntity.Extensions[fieldInfo.Name];
                    }
                }
            }

            //Note
            this.LeggiNoteDocumentiSorgente(entityDestinazione,codaSorgenteEntity);

            // Gestione automatismi per eventuale passaggio da DDT a Fattura
            this.CompilaCodaSchedaTrasporto(entityDestinazione, codaSorgenteEntity);

            // dati di coda da riga packinglist
            int IdDocRelationInfo = DataTableHelper.GetField<int>(rigaSimulazione, "IdDocRelationInfo") - 1;
            // IdDocRelationInfo in the row is 1-based and DatiModificabili is 0-based, so group 3
            // reads entry 2; the value must lie between 1 and the list's count or the indexing
            // throws.
            entityDestinazione.CodaDocumento.ImballaggioAutomatico = Entity.DatiModificabili[IdDocRelationInfo].ImballaggioAutomatico;
            entityDestinazione.CodaDocumento.TotaleNumeroColli = Entity.DatiModificabili[IdDocRelationInfo].TotaleNumeroColli;
            entityDestinazione.CodaDocumento.TotalePesoNetto = Entity.DatiModificabili[IdDocRelationInfo].TotalePesoNetto;
            entityDestinazione.CodaDocumento.TotalePesoLordo = Entity.DatiModificabili[IdDocRelationInfo].TotalePesoLordo;
            entityDestinazione.CodaDocumento.TotaleCubaggio = Entity.DatiModificabili[IdDocRelationInfo].TotaleCubaggio;
            entityDestinazione.CodaDocumento.Aspetto = Entity.DatiModificabili[IdDocRelationInfo].Aspetto;
            entityDestinazione.CodaDocumento.Porto = Entity.DatiModificabili[IdDocRelationInfo].Porto;
            entityDestinazione.CodaDocumento.CausaleTrasporto = Entity.DatiModificabili[IdDocRelationInfo].CausaleTrasporto;
            entityDestinazione.CodaDocumento.Trasporto = Entity.DatiModificabili[IdDocRelationInfo].Trasporto;
            entityDestinazione.CodaDocumento.OraTrasporto = Entity.DatiModificabili[IdDocRelationInfo].OraTrasporto;
            entityDestinazione.CodaDocumento.DataTrasporto = Entity.DatiModificabili[IdDocRelationInfo].DataTrasporto;
            entityDestinazione.CodaDocumento.Vettore1 = Entity.DatiModificabili[IdDocRelationInfo].Vettore1;
            entityDestinazione.CodaDocumento.Vettore2 = Entity.DatiModificabili[IdDocRelationInfo].Vettore2;
            entityDestinazione.CodaDocumento.Vettore3 = Entity.DatiModificabili[IdDocRelationInfo].Vettore3;
            entityDestinazione.CodaDocumento.IndirizzoMerce = (short)Entity.DatiModificabili[IdDocRelationInfo].IdIndirizzoMerce;

            // dati specifici di vendite
            ((CodaDocumentoVendita)entityDestinazione.CodaDocumento).SoggettoARitenutaAccontoAttiva = ((CodaDocumentoVendita)codaSorgenteEntity).SoggettoARitenutaAccontoAttiva;
            ((CodaDocumentoVendita)entityDestinazione.CodaDocumento).PercentualeRitenutaAccontoAttiva = ((CodaDocumentoVendita)codaSorgenteEntity).PercentualeRitenutaAccontoAttiva;
            ((CodaDocumentoVendita)entityDestinazione.CodaDocumento).RitenutaAccontoManuale = ((CodaDocumentoVendita)codaSorgenteEntity).RitenutaAccontoManuale;
            ((CodaDocumentoVendita)entityDestinazione.CodaDocumento).IdAnagraficaRiferimento = ((CodaDocumentoVendita)codaSorgenteEntity).IdAnagraficaRiferimento;
            ((CodaDocumentoVendita)entityDestinazione.CodaDocumento).IdAnagraficaSpedizione = ((CodaDocumentoVendita)codaSorgenteEntity).IdAnagraficaSpedizione;

            ((CodaDocumentoVendita)entityDestinazione.CodaDocumento).NumeroOrdineCliente = ((CodaDocumentoVendita)codaSorgenteEntity).NumeroOrdineCliente;
            ((CodaDocumentoVendita)entityDestinazione.CodaDocumento).DataNumeroOrdineCliente = ((CodaDocumentoVendita)codaSorgenteEntity).DataNumeroOrdineCliente;

        }

        /// <summary>
        /// Chooses the entity type for the transport-sheet copy: DDTEmessoEntity only when the
        /// destination is DDTEmesso, FatturaEmessaEntity for every other type.
        /// </summary>
        protected virtual void CompilaCodaSchedaTrasporto (DocumentoOperativoEntity entityDestinazione, CodaDocumentoOperativo codaSorgenteEntity)
        {
            if (entityDestinazione.TipoDocumento == Enum.TipologiaDocumento.DDTEmesso)
            {
                this.CompilaSchedaTrasportoDocumento<DDTEmessoEntity>(entityDestinazione, codaSorgenteEntity);
            }
            else
            {
                this.CompilaSchedaTrasportoDocumento<FatturaEmessaEntity>(entityDestinazione, codaSorgenteEntity);
            }
        }

        /// <summary>
        /// Clones the master destination and converts it with as, so the result is null when the
        /// clone is not a T.
        /// </summary>
        protected virtual DocumentoVenditaEntity ClonaEntitaDestinazione<T>(Enum.TipologiaDocumento tipoDocumentoDestinazione, DocumentoVenditaEntity entityDestinazioneMaster) where T : DocumentoVenditaEntity, new()
        {
            DocumentoVenditaEntity entityDestinazioneMasterTemp;

            entityDestinazioneMasterTemp = (entityDestinazioneMaster.Clone() as T);
            return entityDestinazioneMasterTemp;

        }

        /// <summary>
        /// Gets a new destination entity of type T from the sales document engine rather than
        /// copying an existing one.
        /// </summary>
        protected virtual DocumentoVenditaEntity GeneraEntitaDestinazione<T>(Enum.TipologiaDocumento tipoDocumentoDestinazione, DocumentoVenditaEngine documentoVenditaEngine) where T : DocumentoVenditaEntity, new()
        {
            DocumentoVenditaEntity entityDestinazioneMasterTemp;

            entityDestinazioneMasterTemp = documentoVenditaEngine.ExecuteRead<T>();
            return entityDestinazioneMasterTemp;

        }

        /// <summary>
        /// Deletes the consolidated rows from the morphing table, refreshes it, adds it to the
        /// result, and sets RigheTrasformate to tell the caller whether any rows are left to
        /// process.
        /// </summary>
        protected virtual void CancellaRefresh(ResultEntity resultEntity, List<int> righeConsolidate)
        {

            StringBuilder sbIN = new StringBuilder();
            StringBuilder sb = new StringBuilder();

            DataDB db = DataDBFactory.DBCreate();

            // Distinct keeps each id once in the IN lists, so repeated entries collected across
            // documents add no length.
            foreach (int IdRigaPackingList in righeConsolidate.Distinct())
            {
                if (sbIN.Length > 0)
                {
                    sbIN.Append(",");
                }
                else
                {
                    // An empty builder means a new list, so the first id opens the parenthesis and
                    // later ids are preceded by a comma.
                    sbIN.Append("(");
                }
                sbIN.Append(IdRigaPackingList);

                // Once the list text passes 3500 characters it is closed and executed, and a new
                // builder starts the next list. With six-digit ids plus commas, each batch holds
                // roughly 500 ids.
                if (sbIN.Length > 3500)
                {
                    sbIN.Append(")");
                    this.EseguiDeleteConsolidati(sbIN);
                    sbIN = new StringBuilder();
                }

            }

            // With no consolidated rows nothing is deleted or refreshed, and no RigheTrasformate
            // entry is added to the result.
            if (righeConsolidate.Count > 0)
            {
                // The builder is empty here only when the last id triggered a batch at the
                // threshold, and then there is no list left to close.
                if (sbIN.Length > 0)
                {
                    sbIN.Append(")");

                    this.EseguiDeleteConsolidati(sbIN);
                }

                base.Refresh(Entity.DocumentMorphingDocumenti);
                resultEntity.Data.Add(Entity.DocumentMorphingDocumenti);

                // Controllo che non ci siano più righe da consolidare
                sb.Remove(0, sb.Length);
                // Counts every row still in the morphing table, not only the rows just deleted.
                sb.AppendFormat("SELECT COUNT(IdRigaElaborazione) As TotaleRighe FROM {0} ", Entity.DocumentMorphingDocumenti.TableName);
                System.Data.DataTable dt = new System.Data.DataTable();
                db.ExecuteRead(dt, sb.ToString());

                // RigheTrasformate is false while at least one row remains, and true when the
                // count is zero or no result row came back.
                if (dt.Rows.Count > 0)
                {
                    if (DataTableHelper.GetField<int>(dt.Rows[0], "TotaleRighe") > 0)
                    {
                        resultEntity.Data.Add("RigheTrasformate", false);
                    }
                    else
                    {
                        resultEntity.Data.Add("RigheTrasformate", true);
                    }
                }
                else
                {
                    resultEntity.Data.Add("RigheTrasformate", true);
                }

            }

        }

        /// <summary>
        /// Appends the given text as-is after IN, so the caller must pass a parenthesized,
        /// comma-separated list such as "(12,15,40)", as CancellaRefresh builds from int ids.
        /// </summary>
        protected void EseguiDeleteConsolidati (StringBuilder sqlWhereIn)
        {
            StringBuilder sb = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();

            sb.AppendFormat("DELETE FROM {0} WHERE IdRigaElaborazione IN ", Entity.DocumentMorphingDocumenti.TableName);
            sb.Append(sqlWhereIn.ToString());

            db.ExecuteCommand(sb.ToString());

        }

        /// <summary>
        /// In control-list mode returns only the negative control list. Otherwise it returns the
        /// positive and negative outcome tables. Each table is refreshed before it is added, and a
        /// table still null because nothing was ever recorded in it is skipped.
        /// </summary>
        protected void GeneraEsito(ResultEntity resultEntity)
        {
            //Se chiamato da lista di controllo visualizza solo quella
            if (Entity.ListaControllo)
            {
                if (Entity.ListaControlloNegativo != null)
                {
                    base.Refresh(Entity.ListaControlloNegativo);
                    resultEntity.Data.Add(Entity.ListaControlloNegativo);
                }
            }
            else
            {
                if (Entity.EsitoPositivo != null)
                {
                    base.Refresh(Entity.EsitoPositivo);
                    resultEntity.Data.Add(Entity.EsitoPositivo);
                }
                if (Entity.EsitoNegativo != null)
                {
                    base.Refresh(Entity.EsitoNegativo);
                    resultEntity.Data.Add(Entity.EsitoNegativo);
                }
            }
        }

        /// <summary>
        /// Checks the destination document and routes it. In control-list mode only documents that
        /// fail the check produce output. In normal mode a valid document is saved and an invalid
        /// one is recorded as not created.
        /// </summary>
        protected virtual void ElaboraDocumento(DocumentoVenditaEngine documentoVenditaEngine, DocumentoVenditaEntity entityDestinazione,
                                                int idRottura, List<int> righeConsolidate, string ragioneSociale,
                                                List<int> righeConsolidateDocumento, ResultEntity resultEntity,
                                                out MessageList messageList, Enum.TipoAnagrafica tipoAnagraficaSorgente, Common.CriterioTrasformazioneInfo criterioTrasformazione)
        {

            if (Entity.ListaControllo)
            {
                // Totals are recalculated here only in control-list mode, because in that mode the
                // document is checked but never passed to SalvaDocumento.
                entityDestinazione.CalcolaTotali(false);
            }

            if (Entity.ListaControllo)
            {
                // The control list reports every message. A real run drops non-blocking warnings
                // unless Entity.WarningBloccanti is set.
                entityDestinazione.WarningOff = false;  //includi tutti i messaggi                    
            }
            else
            {
                entityDestinazione.WarningOff = !Entity.WarningBloccanti; //escludi i warning non bloccanti
            }


            //Check documento
            messageList = documentoVenditaEngine.ExecuteCheckEntity();

            // Creazione tabelle temporanee
            this.CreaTempTableDocNonCreati();

            //Aggiunta record corretti
            if (entityDestinazione.IsValidated)
            {
                //Salvataggio Documento
                if (Entity.ListaControllo == false)
                {
                    // Reached only for a validated document outside control-list mode, so a valid
                    // document in control-list mode is neither saved nor recorded.
                    this.SalvaDocumento(documentoVenditaEngine, entityDestinazione, idRottura, ragioneSociale,
                                        righeConsolidate, righeConsolidateDocumento, resultEntity, criterioTrasformazione);
                }
            }
            else
            {
                // Records the failed group with all the check messages. CreaTempTableDocNonCreati
                // has already run above, so the target tables for the current mode exist.
                this.AddDocumentoNonCreato(idRottura, ragioneSociale, messageList, criterioTrasformazione.TipoDocumentoDestinazione);

            }


       }

        /// <summary>
        /// Saves the document in its own transaction, then records it as created, queues it for
        /// printing when requested, removes its simulation rows and adds its row ids to the
        /// consolidated list.
        /// </summary>
        protected virtual void SalvaDocumento(DocumentoVenditaEngine documentoVenditaEngine, DocumentoVenditaEntity entityDestinazione, int idRottura, string ragioneSociale,
                                              List<int> righeConsolidate, List<int> righeConsolidateDocumento, ResultEntity resultEntity,
                                              Common.CriterioTrasformazioneInfo criterioTrasformazione)
        {

            string q;
            DataParameter dbParam;

            // Operazioni DataBase
            DataDB db = DataDBFactory.DBCreate();
            // Any failure during the save rolls back and rethrows, so none of the steps after the
            // finally block run and the simulation rows stay in place; the connection is closed in
            // every case.
            try
            {
                db.Open();
                db.BeginTransaction();

                //Salva Documento
                documentoVenditaEngine.ExecuteUpdate(db);

                // Fine operazioni
                db.CommitTransaction();
            }
            catch (Exception)
            {
                db.RollbackTransaction();
                throw;
            }
            finally
            {
                db.Close();
            }

            //Memorizzo il documento come creato
            CreaTempTableDocCreati();
            // The positive outcome table is created on the first successful save, just before the
            // first insert into it.
            this.AddDocumentoCreato(idRottura, ragioneSociale, entityDestinazione, criterioTrasformazione.TipoDocumentoDestinazione);

            //Ottiene id del nuovo documento
            if (Entity.StampaDocumento)
            {
                // The print list is created lazily and filled only when StampaDocumento is set,
                // with one entry per saved document.
                if (mElencoIdDocGenerati == null)
                {
                    mElencoIdDocGenerati = new List<Pellarex.Common.ElencoDocumentiDaStampare>();
                }

                mElencoIdDocGenerati.Add(new Pellarex.Common.ElencoDocumentiDaStampare (entityDestinazione.IdDocumento, criterioTrasformazione.TipoDocumentoDestinazione));
            }

            
            //Cancello Packing List
            q = string.Format("DELETE {0} WHERE IdDocRelationInfo = @IdDocRelationInfo", Entity.Simulazione.Master.TableName);
            // idRottura is the group's IdDocRelationInfo. The same parameter serves both deletes,
            // master first and then slave. These deletes run after the transaction has been
            // committed and closed, so a failure here leaves the saved document in place.
            dbParam = new DataParameter("IdDocRelationInfo", DataType.Int, idRottura);
            db.ExecuteCommand(q, dbParam);
            
            q = string.Format("DELETE {0} WHERE IdDocRelationInfo = @IdDocRelationInfo", Entity.Simulazione.Slave.TableName);
            db.ExecuteCommand(q, dbParam);
            
            // Accumulates this document's row ids for the later batched delete in CancellaRefresh.
            righeConsolidate.AddRange(righeConsolidateDocumento);
            // Reloads the simulation so the deleted group no longer appears.
            base.Refresh(Entity.Simulazione);


        }

        /// <summary>
        /// Creates the positive outcome table only when it does not exist yet, so every saved
        /// document lands in the same table.
        /// </summary>
        protected void CreaTempTableDocCreati()
        {
            if (Entity.EsitoPositivo == null)
            {
                // WHERE 0 = 1 selects no rows, so SELECT ... INTO creates only the column
                // structure given by the CASTs.
                string q = "SELECT CAST(0 As Int) As IdDocRelationInfo, CAST(0 As Int) As IdDocumento, " +
                            "REPLICATE(40, '') AS RagioneSociale, REPLICATE(16, '') AS NumeroDocumento, " +
                            "CAST('' As DateTime) As DataDocumento, CAST('' As money) As TotaleDocumento, " +
                            "CAST(0 As Smallint) As TipoDocumento INTO " + TempTablePlaceHolder + " WHERE 0 = 1 ";
                Entity.EsitoPositivo = this.CreateTempTable<Common.TestaEsitoPositivo>("EsitoPositivo", q);
            }
        }

        /// <summary>
        /// Builds a header table with one row per failed document and a detail table with one row
        /// per message, linked on IdDocRelationInfo. A separate pair is kept for control-list mode
        /// and for normal mode, and each pair is created only once.
        /// </summary>
        protected void CreaTempTableDocNonCreati()
        {
            string sqlEster;
            string sqlFiglio;

            sqlEster = "SELECT CAST(0 As Int) As IdDocRelationInfo, " +
                        "REPLICATE(80, '') AS RagioneSociale, CAST(0 As Smallint) As TipoDocumento INTO " + TempTablePlaceHolder + " WHERE 0 = 1";
            sqlFiglio = "SELECT CAST(0 As Int) As IdDocRelationInfo, REPLICATE(200, '') AS Errore, CAST(0 As Int) As TipoErrore INTO " +
                        TempTablePlaceHolder + " WHERE 0 = 1";

            //Se chiamato da lista di controllo visualizza solo quella
            if (Entity.ListaControllo)
            {
                if (Entity.ListaControlloNegativo == null)
                {
                    this.Entity.ListaControlloNegativo = this.CreateTempTable1N<Common.TestaEsitoNegativo, Common.RigaEsitoNegativo>("ListaControlloNegativo",
                                                            sqlEster, sqlFiglio, new PropertyRelation("IdDocRelationInfo", "IdDocRelationInfo", DataType.Int));
                }
            }
            else
            {

                //Esito negativo
                if (Entity.EsitoNegativo == null)
                {
                    this.Entity.EsitoNegativo = this.CreateTempTable1N<Common.TestaEsitoNegativo, Common.RigaEsitoNegativo>("EsitoNegativo",
                                                            sqlEster, sqlFiglio, new PropertyRelation("IdDocRelationInfo", "IdDocRelationInfo", DataType.Int));
                }
            }
        }

        /// <summary>
        /// Inserts the header first and then one detail row per message, all under the same
        /// IdDocRelationInfo. The target tables follow the current mode and must already exist,
        /// otherwise reading Master throws.
        /// </summary>
        protected void AddDocumentoNonCreato(int idDocRelationInfo, string ragioneSociale, MessageList messageList, Enum.TipologiaDocumento tipoDocumento)
        {

            DataDB db = DataDBFactory.DBCreate();

            string dbValues;
            string dbSQL;
            DataParameters dbParams = new DataParameters();

            dbParams.Add(new DataParameter("@idDocRelationInfo", DataType.Int, idDocRelationInfo));
            dbParams.Add(new DataParameter("@ragioneSociale", DataType.String, ragioneSociale));
            // The document type enum is passed into an Int parameter and stored in the smallint
            // TipoDocumento column.
            dbParams.Add(new DataParameter("@tipoDocumento", DataType.Int, tipoDocumento));

            string tableMaster = string.Empty;
            string tableSlave = string.Empty;

            if (Entity.ListaControllo)
            {
                tableMaster = Entity.ListaControlloNegativo.Master.TableName;
                tableSlave = Entity.ListaControlloNegativo.Slave.TableName;
            }
            else
            {
                tableMaster = Entity.EsitoNegativo.Master.TableName;
                tableSlave = Entity.EsitoNegativo.Slave.TableName;
            }

            dbValues = "@idDocRelationInfo, @ragioneSociale, @tipoDocumento";
            dbSQL = "INSERT INTO " + tableMaster + " (IdDocRelationInfo, RagioneSociale, TipoDocumento) VALUES (" + dbValues + ")";

            db.ExecuteCommand(dbSQL, dbParams);


            foreach (MessageItem messageElement in messageList)
            {
                // Each message gets a new parameter set, so the names can be reused without
                // clashing with the previous insert.
                dbParams = new DataParameters();

                dbParams.Add(new DataParameter("@idDocRelationInfo", DataType.Int, idDocRelationInfo));
                dbParams.Add(new DataParameter("@errore", DataType.String, messageElement.Text));
                // The message type enum is converted to a 16-bit integer for the TipoErrore
                // column.
                dbParams.Add(new DataParameter("@tipoErrore", DataType.Int, Convert.ToInt16(messageElement.Type)));

                dbValues = "@idDocRelationInfo, @errore, @tipoErrore";
                dbSQL = "INSERT INTO " + tableSlave + " (IdDocRelationInfo, Errore, TipoErrore) VALUES (" + dbValues + ")";

                db.ExecuteCommand(dbSQL, dbParams);

            }
        }

    }

}
