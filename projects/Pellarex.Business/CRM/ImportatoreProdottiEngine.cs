/*
 * Imports customer products into the CRM from either issued DDT documents or production orders,
 * chosen by ImportatoreDaOpi. The Refresh action fills a master/detail pair of temporary tables,
 * document heads and their lines, where selection is marked through IsSelected. The Ok action
 * checks that something is selected, reads the selected lines joined back to their document head,
 * and for each one fills, checks and saves a product through a ProdottiEngine. Both search paths
 * leave out lines that already have a matching CRMProdotti record. Every filter value comes from
 * the entity's fields and is bound as a parameter.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Text;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Magazzino;

namespace Pellarex.CRM
{
    public class ImportatoreProdottiEngine : ModalEngineBase
    {
        #region Construction
        protected ImportatoreProdottiEngine(string itemName) : base(itemName) { }
        #endregion

        #region Properties
        /// <summary>
        /// The as cast gives null if mEntity holds another entity type.
        /// </summary>
        public ImportatoreProdottiEntity Entity
        {
            get { return mEntity as ImportatoreProdottiEntity; }
        }
        #endregion

        #region AbstractEngine Members
        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            mEntity = base.Read(param);

            // Numbering settings are loaded on every read. They are later passed to
            // ComponiRiferimentoDocumento when building a DDT reference.
            ParametriAziendaVendite parametriConti = Common.AlbeTorCommon.GetParametriAziendaVendite(AlbeTor);
            Entity.DataDocumentoInRiferimento = parametriConti.DataDocumentoInRiferimento;
            Entity.CodiceNumerazioneInRiferimento = parametriConti.CodiceNumerazioneInRiferimento;

            ImportatoreProdottiParamEntity myParam = param as ImportatoreProdottiParamEntity;
            // Without this parameter type, ImportatoreDaOpi and StatoOrdine keep the values
            // base.Read produced, and Refresh follows that value.
            if (myParam != null)
            {
                Entity.ImportatoreDaOpi = myParam.ImportatoreDaOpi;
                // This starts the order-state filter at Aperta. ComponiSqlWhereDaOpiMaster adds a
                // StatoOrdine condition unless the value is Tutto.
                Entity.StatoOrdine = StatoChiusuraDocumentoReport.Aperta;
            }

            return Entity; 
        }

        protected override ResultEntity Action(string actionName)
        {
            ResultEntity res = new ResultEntity();
            switch (actionName)
            {
                // Runs the search again for the current filters and returns the new master/detail
                // temp table in res.Data.
                case "Refresh":
                    if (Entity.ImportatoreDaOpi)
                        res = LeggiOrdiniProduzione();
                    else
                        res = LeggiDDTEmessi();
                    break;
                case "Ok":
                    // Both null cases give the same message and skip the import. The errore flag
                    // keeps Slave from being dereferenced when TesteRighe is null.
                    bool errore = false;
                    if (Entity.TesteRighe == null)
                    {
                        res.MessageList.Add(new MessageItem("Non sono stati selezionati documenti o righe per l'importazione dei prodotti", -1));
                        errore = true;
                    }
                    else if(Entity.TesteRighe.Slave == null)
                    {
                        res.MessageList.Add(new MessageItem("Non sono stati selezionati documenti o righe per l'importazione dei prodotti", -1));
                        errore = true;
                    }

                    if (!errore)
                    {
                        // The selection check runs on the lines table. Any message it adds makes
                        // MessageList non-empty and stops the import.
                        res.MessageList.Add(ControlloTesteSelezionate(Entity.TesteRighe.Slave.TableName));

                        if (res.MessageList.IsEmpty)
                        {
                            // Only lines with IsSelected equal to 1 are read, each already
                            // carrying its document number and date.
                            List<RigaImportatoreProdotti> righeSelezionate = LeggiRigheSelezionate(Entity.TesteRighe.Slave.TableName);
                            if (righeSelezionate != null && righeSelezionate.Count() > 0)
                            {
                                List<RigaProdottoContratto> listProdottiCreati = new List<RigaProdottoContratto>();
                                // A single engine serves all lines. Each iteration calls
                                // ExecuteRead to obtain a product entity, fills it, then runs the
                                // check and the update on the same engine, so these calls must
                                // stay in this order.
                                ProdottiEngine prodottiEngine = CreateEngine<ProdottiEngine>("Prodotti");
                                foreach (RigaImportatoreProdotti rigaSelezionata in righeSelezionate)
                                {
                                    ProdottiEntity prodottoEntity = prodottiEngine.ExecuteRead<ProdottiEntity>() as ProdottiEntity;
                                    prodottoEntity.Articolo = rigaSelezionata.CodArt;

                                    ProdottiArticoli articolo = Common.AlbeTorCommon.GetProdottiArticoli(AlbeTor, rigaSelezionata.CodArt);
                                    prodottoEntity.SetInfoArticolo(articolo);

                                    // The family lookup runs only when Famiglia is non-blank after
                                    // the article data has been applied.
                                    if (!string.IsNullOrWhiteSpace(prodottoEntity.Famiglia))
                                    {
                                        Famiglia famiglia = Pellarex.Common.AlbeTorCommon.GetFamiglieProdotto(AlbeTor, prodottoEntity.Famiglia);
                                        prodottoEntity.SetInfoFamiglia(famiglia);
                                    }

                                    prodottoEntity.IdAnagrafica = Entity.IdAnagrafica;

                                    // An IdAnagrafica of 0 counts as no customer, as it does in
                                    // ComponiSqlWhere. In that case no location is looked up, and
                                    // the location also stays as read when the customer record is
                                    // not valid.
                                    if (prodottoEntity.IdAnagrafica != 0)
                                    {
                                        Common.AnagraficaCliente anagCliente = Common.AlbeTorCommon.GetAnagraficaCliente(AlbeTor, prodottoEntity.IdAnagrafica);
                                        if (anagCliente.IsValid)
                                            prodottoEntity.IdIndirizzoUbicazione = (int)anagCliente.IdIndirizzoUbicazioneProdotti;
                                    }

                                    // This links the product back to its source: a document type
                                    // chosen by import mode, the document and line ids, and the
                                    // movement detail number. That number is 0 for articles not
                                    // managed by serial number, per the lines queries.
                                    prodottoEntity.TipoDocumento = Entity.ImportatoreDaOpi ? TipologiaDocumento.OrdineProduzione : TipologiaDocumento.DDTEmesso;
                                    prodottoEntity.IdDoc = rigaSelezionata.IdDoc;
                                    prodottoEntity.IdRiga = rigaSelezionata.IdRiga;

                                    prodottoEntity.NrDettaglioMovimentazione = rigaSelezionata.NrDettaglioMov;
                                    string riferimentoDoc = string.Empty;
                                    if (Entity.ImportatoreDaOpi)
                                    {
                                        // Production orders get a fixed text with the number and a
                                        // date formatted by the current user's format info. DDTs
                                        // use the shared reference builder with the numbering
                                        // settings loaded in Read.
                                        FormatInfo tmpFormat = CurrentUserContext.Data(UserContext.Current);
                                        riferimentoDoc = "Rif. Ordine di Produzione " + rigaSelezionata.NumeroDocumento + " del " + rigaSelezionata.DataDocumento.ToString(tmpFormat);
                                    }
                                    else
                                        riferimentoDoc = UtilityGestionale.ComponiRiferimentoDocumento(TipologiaDocumento.DDTEmesso, rigaSelezionata.NumeroDocumento, rigaSelezionata.DataDocumento,
                                                                                                                rigaSelezionata.CodBollettario, Entity.CodiceNumerazioneInRiferimento, Entity.DataDocumentoInRiferimento);

                                    // The reference is cut to 100 characters. For example, a
                                    // 130-character text keeps only characters 0 to 99.
                                    if (riferimentoDoc.Length > 100)
                                        prodottoEntity.RiferimentoDoc = riferimentoDoc.Substring(0, 100);
                                    else
                                        prodottoEntity.RiferimentoDoc = riferimentoDoc;

                                    prodottoEntity.IdMatricola = rigaSelezionata.IdMatricola;
                                    prodottoEntity.WarningOff = true;

                                    // Only errors from the check matter here. A product that fails
                                    // it is skipped without a message and does not appear in the
                                    // returned list.
                                    if (!prodottiEngine.ExecuteCheckEntity().HasErrors)
                                    {
                                        prodottiEngine.ExecuteUpdate();
                                        listProdottiCreati.Add(new RigaProdottoContratto(prodottoEntity.IdProdotto, prodottoEntity.Descrizione));
                                    }
                                }
                                // The created products go back as a data-contract serialized list
                                // under the ProdottiList key. The list is added whenever at least
                                // one line was selected, even if no product passed the check.
                                res.Data.Add("ProdottiList", SerializeHelper.DataContractSerialize(listProdottiCreati, false));
                            }
                        }
                    }
                    break;
            }
            return res;
        }
        
        /// <summary>
        /// Builds the DDT search. A heads query fills a temp table, then a lines query joins to
        /// that table, and both use the same WHERE clause and parameters from ComponiSqlWhere.
        /// </summary>
        private ResultEntity LeggiDDTEmessi()
        {
            ResultEntity res = new ResultEntity();

            StringBuilder strBuilder = new StringBuilder();
            StringBuilder sbRighe = new StringBuilder();
            StringBuilder sbWhere = new StringBuilder();
            
            DataDBFactory.DBCreate();
            DataParameters tdpWhere = new DataParameters();

            // DISTINCT is needed because the joins down to movement details return one row per
            // detail for each document.
            strBuilder.Append("SELECT DISTINCT T.IdDoc, T.NumeroDocumento, T.DataDocumento, T.CodDivisa, A.RagioneSociale ");
            strBuilder.AppendFormat(" INTO {0} ", TempTablePlaceHolder);
            strBuilder.Append("FROM ATTDocTeste T ");
            strBuilder.Append("INNER JOIN ATTDocRighe R ON T.IdDoc = R.IdDoc ");
            strBuilder.Append("INNER JOIN ATTDocDettaglioRighe DR ON R.IdDoc = DR.IdDoc AND R.IdRiga = DR.IdRiga ");
            strBuilder.Append("INNER JOIN ATTDocDettaglioMovimentazione DM ON DR.IdDoc = DM.IdDoc AND DR.IdRiga = DM.IdRiga AND DR.NrDettaglio = DM.NrDettaglio ");
            strBuilder.Append("INNER JOIN STDAnagrafiche A ON T.IdAnagrafica = A.IdAnagrafica ");
            strBuilder.Append("INNER JOIN MAGAnagraficaArticoli AA on AA.CodArt = R.CodArt ");
            // The clause refers to aliases T, R, DR, DM and AA, so both the heads and lines
            // queries must keep those aliases for it to be reused.
            sbWhere = ComponiSqlWhere(ref tdpWhere);
            strBuilder.Append(sbWhere);
            strBuilder.Append("ORDER BY DataDocumento DESC, NumeroDocumento DESC");
            // The heads table is built first because the lines query joins on its table name,
            // which limits lines to the listed documents.
            TempTable tmpTestaTable = CreateTempTable<TestaImportatoreProdotti>("Testa", strBuilder.ToString(), tdpWhere);

            //la tabella delle righe è legata alla testa da una 1-n in quanto devo sapere se selezionati
            //tutti i dettagli di una riga
            sbRighe.Append("SELECT DISTINCT R.IdDoc, R.IdRiga, R.NrRiga, R.TipoRiga, R.CodArt, R.Descrizione, DM.IdMatricola, AM.CodMatricola, AM.CodMatricolaEsterna, ");
            // For articles not managed by serial number the detail number becomes 0. For example,
            // a line with three movement details then yields one row when the other columns match,
            // while a serial-managed article keeps three rows.
            sbRighe.Append("NrDettaglioMovimentazione = CASE WHEN AA.GestitoMatricole = 1 THEN DM.NrDettaglioMov ELSE 0 END ");
            sbRighe.AppendFormat(" INTO {0} ", TempTablePlaceHolder);
            sbRighe.Append("FROM ATTDocRighe R ");
            sbRighe.Append("INNER JOIN ATTDocTeste T ON R.IdDoc = T.IdDoc ");
            sbRighe.Append("INNER JOIN ATTDocDettaglioRighe DR ON R.IdDoc = DR.IdDoc AND R.IdRiga = DR.IdRiga ");
            sbRighe.Append("INNER JOIN " + tmpTestaTable.TableName + " ON R.IdDoc = " + tmpTestaTable.TableName + ".IdDoc ");
            sbRighe.Append("INNER JOIN ATTDocDettaglioMovimentazione DM ON DR.IdDoc = DM.IdDoc AND DR.IdRiga = DM.IdRiga AND DR.NrDettaglio = DM.NrDettaglio ");
            sbRighe.Append("INNER JOIN STDAnagrafiche A ON T.IdAnagrafica = A.IdAnagrafica ");
            sbRighe.Append("INNER JOIN MAGAnagraficaArticoli AA on AA.CodArt = R.CodArt ");
            sbRighe.Append("LEFT JOIN MAGAnagraficaMatricole AM on AA.CodArt = AM.CodArt AND AM.IdMatricola = DM.IdMatricola ");
            sbRighe.Append(sbWhere);
            sbRighe.Append("ORDER BY R.NrRiga");
            // The master/detail table runs the heads query text again together with the lines
            // query, linked on IdDoc. tdpWhere can serve both because both use the same WHERE.
            TempTable1N tmpTestaRighe = CreateTempTable1N<TestaImportatoreProdotti, RigaImportatoreProdotti>("TesteRighe", strBuilder.ToString(), tdpWhere,
                                                                                        sbRighe.ToString(), tdpWhere, new PropertyRelation("IdDoc", "IdDoc", DataType.Int));
            res.Data.Add(tmpTestaRighe);
            return res;
        }

        /// <summary>
        /// Builds the production-order search. Heads come from PRDDocTeste, and lines are a union
        /// of one row for the order's own article and its component lines. Heads left without lines
        /// are then removed and the pair is refreshed.
        /// </summary>
        private ResultEntity LeggiOrdiniProduzione()
        {
            ResultEntity res = new ResultEntity();

            StringBuilder strBuilder = new StringBuilder();
            StringBuilder sbRighe = new StringBuilder();
            StringBuilder sbWhere = new StringBuilder();

            DataDBFactory.DBCreate();
            DataParameters tdpWhere = new DataParameters();
            // Lines get their own parameter set because their WHERE differs from the heads' one.
            // The two union branches add @CodArt and @CodArtSlave, so both fit in this set without
            // a name clash.
            DataParameters tdpWhereRighe = new DataParameters();

            strBuilder.Append("SELECT DISTINCT T.IdDoc, T.NumeroDocumento, T.DataRegistrazione, T.QtaDaProdurre, T.QtaProdotta, T.StatoOrdine ");
            strBuilder.AppendFormat(" INTO {0} ", TempTablePlaceHolder);
            strBuilder.Append("FROM PRDDocTeste T ");
            strBuilder.Append("INNER JOIN PRDDocRighe R ON T.IdDoc = R.IdDoc ");
            strBuilder.Append("INNER JOIN PRDDocTesteDettaglio DR ON R.IdDoc = DR.IdDoc AND R.IdRiga = DR.IdRiga ");
            strBuilder.Append("INNER JOIN PRDDocTesteDettaglioMovimentazione DM ON DR.IdDoc = DM.IdDoc AND DR.IdRiga = DM.IdRiga AND DR.NrDettaglio = DM.NrDettaglio ");
            strBuilder.Append("INNER JOIN MAGAnagraficaArticoli AA on AA.CodArt = T.CodArt ");
            
            // In this clause the Articolo filter tests both T.CodArt and R.CodArt, so an order
            // matches on its own article or on any component.
            sbWhere = ComponiSqlWhereDaOpiMaster(ref tdpWhere);
            strBuilder.Append(sbWhere);
            strBuilder.Append("ORDER BY DataRegistrazione DESC, NumeroDocumento DESC");
            // As in the DDT path, the heads table must exist before the lines query, which joins
            // on its table name.
            TempTable tmpTestaTable = CreateTempTable<TestaImportatoreProdotti>("Testa", strBuilder.ToString(), tdpWhere);

            ////la tabella delle righe è legata alla testa da una 1-n in quanto devo sapere se selezionati
            ////tutti i dettagli di una riga

            //bisogna mostrare anche le PF dell'ordine 
            //creo anche un fake per l'articolo principe
            sbRighe.Append("SELECT IdDoc, IdRiga, NrRiga, TipoRiga, CodArt, Descrizione, IdMatricola, CodMatricola, CodMatricolaEsterna, NrDettaglioMovimentazione ");
            sbRighe.AppendFormat(" INTO {0} ", TempTablePlaceHolder);
            sbRighe.Append("FROM ( ");
            
            //articolo principe
            sbRighe.Append("SELECT DISTINCT T.IdDoc, IdRiga =0 , NrRiga = 0, TipoRiga = 7, T.CodArt, AA.Descrizione, DM.IdMatricola, AM.CodMatricola, AM.CodMatricolaEsterna, ");
            sbRighe.Append("NrDettaglioMovimentazione = CASE WHEN AA.GestitoMatricole = 1 THEN DM.NrDettaglioMov ELSE 0 END ");
            sbRighe.Append("FROM PRDDocTeste T ");
            sbRighe.Append("INNER JOIN PRDDocTesteDettaglio DR ON T.IdDoc = DR.IdDoc AND DR.IdRiga = 1  ");
            sbRighe.Append("INNER JOIN " + tmpTestaTable.TableName + " ON T.IdDoc = " + tmpTestaTable.TableName + ".IdDoc ");
            sbRighe.Append("INNER JOIN PRDDocTesteDettaglioMovimentazione DM ON DR.IdDoc = DM.IdDoc AND DR.IdRiga = DM.IdRiga AND DR.NrDettaglio = DM.NrDettaglio ");
            sbRighe.Append("INNER JOIN MAGAnagraficaArticoli AA on AA.CodArt = T.CodArt ");
            sbRighe.Append("LEFT JOIN MAGAnagraficaMatricole AM on AA.CodArt = AM.CodArt AND AM.IdMatricola = DM.IdMatricola ");
            // Passing true selects the head-article variant of the lines WHERE.
            sbRighe.Append(ComponiSqlWhereDaOpiSlave(ref tdpWhereRighe, true));

            // UNION ALL keeps both branches as they are, since each one already applies DISTINCT.
            sbRighe.Append(" UNION ALL ");
            //prendo le righe, eliminando dalle PF
            sbRighe.Append("SELECT DISTINCT R.IdDoc, R.IdRiga, R.Sequenza AS NrRiga, R.TipoRiga, R.CodArt, R.Descrizione, DM.IdMatricola, AM.CodMatricola, AM.CodMatricolaEsterna, ");
            sbRighe.Append("NrDettaglioMovimentazione = CASE WHEN AA.GestitoMatricole = 1 THEN DM.NrDettaglioMov ELSE 0 END ");
            sbRighe.Append("FROM PRDDocRighe R ");
            sbRighe.Append("INNER JOIN PRDDocTeste T ON R.IdDoc = T.IdDoc ");
            sbRighe.Append("INNER JOIN PRDDocDettaglioRighe DR ON R.IdDoc = DR.IdDoc AND R.IdRiga = DR.IdRiga ");
            sbRighe.Append("INNER JOIN " + tmpTestaTable.TableName + " ON T.IdDoc = " + tmpTestaTable.TableName + ".IdDoc ");
            sbRighe.Append("INNER JOIN PRDDocDettaglioMovimentazione DM ON DR.IdDoc = DM.IdDoc AND DR.IdRiga = DM.IdRiga AND DR.NrDettaglio = DM.NrDettaglio ");
            sbRighe.Append("INNER JOIN MAGAnagraficaArticoli AA on AA.CodArt = R.CodArt ");
            sbRighe.Append("LEFT JOIN MAGAnagraficaMatricole AM on AA.CodArt = AM.CodArt AND AM.IdMatricola = DM.IdMatricola ");
            sbRighe.Append(ComponiSqlWhereDaOpiSlave(ref tdpWhereRighe, false));
            sbRighe.Append(" ) S ");
            sbRighe.Append("ORDER BY NrRiga");
            // The master uses TestaImportatoreProdottiDaOpi for the order head columns and is
            // linked to the lines on IdDoc.
            TempTable1N tmpTestaRighe = CreateTempTable1N<TestaImportatoreProdottiDaOpi, RigaImportatoreProdotti>("TesteRighe", strBuilder.ToString(), tdpWhere,
                                                                                        sbRighe.ToString(), tdpWhereRighe, new PropertyRelation("IdDoc", "IdDoc", DataType.Int));

            // The heads query has no CRMProdotti exclusion, so an order whose lines were all
            // filtered out would otherwise stay listed with no lines.
            EliminaTesteDocumentiSenzaRighe(tmpTestaRighe);

            Refresh(tmpTestaRighe);
            res.Data.Add(tmpTestaRighe);
            
            return res;
        }

        /// <summary>
        /// Deletes master rows that have no slave row on IdDoc. The LEFT JOIN leaves R.IdDoc null
        /// when there is no match, and ISNULL maps that to 0.
        /// </summary>
        protected virtual void EliminaTesteDocumentiSenzaRighe(TempTable1N testeRighe)
        {
            StringBuilder strBuilder = new StringBuilder();
            strBuilder.Append("DELETE T ");
            strBuilder.AppendFormat("FROM {0} T ", testeRighe.Master.TableName);
            strBuilder.AppendFormat("LEFT JOIN {0} R ON T.IdDoc = R.IdDoc ", testeRighe.Slave.TableName);
            strBuilder.Append("WHERE ISNULL(R.IdDoc,0) = 0 ");
            DataDBFactory.DBCreate().ExecuteCommand(strBuilder.ToString());
        }

        /// <summary>
        /// Heads filter for production orders: a fixed document type, emitted and registered, plus
        /// one AND clause for each filled entity field.
        /// </summary>
        private StringBuilder ComponiSqlWhereDaOpiMaster(ref DataParameters parWhere)
        {
            StringBuilder sqlWhere = new StringBuilder();
            sqlWhere.Append("WHERE T.TipoDocumento = 93 AND T.Emesso = 1 AND T.Registrato = 1 ");

            if (!string.IsNullOrWhiteSpace(Entity.NumeroDocumento))
            {
                parWhere.Add(new DataParameter("@NumeroDocumento", DataType.String, Entity.NumeroDocumento));
                // LIKE lets the user's text carry SQL wildcards; without any, it matches exactly.
                sqlWhere.Append("AND T.NumeroDocumento LIKE @NumeroDocumento ");
            }

            if (!DBHelper.IsNullDate(Entity.DataDocumento))
            {
                parWhere.Add(new DataParameter("@DataDocumento", DataType.Date, Entity.DataDocumento));
                // The date filter is a lower bound on the registration date.
                sqlWhere.Append("AND T.DataRegistrazione >= @DataDocumento ");
            }

            if (!string.IsNullOrWhiteSpace(Entity.Articolo))
            {
                parWhere.Add(new DataParameter("@CodArt", DataType.String, Entity.Articolo));
                sqlWhere.Append("AND (T.CodArt = @CodArt OR R.CodArt = @CodArt) ");
            }

            if (!string.IsNullOrWhiteSpace(Entity.Commessa))
            {
                parWhere.Add(new DataParameter("@Commessa", DataType.String, Entity.Commessa));
                sqlWhere.Append("AND T.CodCommessa = @Commessa ");
            }

            if (!string.IsNullOrWhiteSpace(Entity.SottoCommessa))
            {
                parWhere.Add(new DataParameter("@SottoCommessa", DataType.String, Entity.SottoCommessa));
                sqlWhere.Append("AND T.CodSottoCommessa = @SottoCommessa ");
            }

            if (Entity.StatoOrdine != StatoChiusuraDocumentoReport.Tutto)
            {
                parWhere.Add(new DataParameter("@StatoOrdine", DataType.Int, Entity.StatoOrdine));
                sqlWhere.Append("AND T.StatoOrdine = @StatoOrdine ");
            }

            return sqlWhere;
        }

        /// <summary>
        /// Builds the WHERE for one union branch: isPF is true for the head-article row and false
        /// for component lines. Each branch leaves out entries already in CRMProdotti with type 93
        /// and the same document and line, using IdRiga 0 for the head article. For serial-managed
        /// articles the match also needs the same movement detail, so other serials of that line
        /// are still offered.
        /// </summary>
        private StringBuilder ComponiSqlWhereDaOpiSlave(ref DataParameters parWhere, bool isPF)
        {
            StringBuilder sqlWhere = new StringBuilder();

            if (!isPF)
                sqlWhere.Append("WHERE R.TipoRiga IN (2,3) ");
            
            

            if (isPF)
            {
                if (!string.IsNullOrWhiteSpace(Entity.Articolo))
                {
                    parWhere.Add(new DataParameter("@CodArt", DataType.String, Entity.Articolo));
                    // The trailing AND joins onto the NOT EXISTS appended below. With no article,
                    // the WHERE leads straight into it.
                    sqlWhere.Append("WHERE T.CodArt = @CodArt AND ");
                }
                else
                    sqlWhere.Append("WHERE ");

                sqlWhere.Append(" NOT EXISTS(Select iddoc FROM CRMProdotti where TipoDocumento = 93 AND IdDoc = t.IdDoc AND IdRiga = 0 AND ((NrDettaglioMov = DM.NrDettaglioMov AND isnull(AA.GestitoMatricole, 0) = 1) OR(isnull(AA.GestitoMatricole, 0) = 0))) ");
            }
            else
            {
                if (!string.IsNullOrWhiteSpace(Entity.Articolo))
                {
                    parWhere.Add(new DataParameter("@CodArtSlave", DataType.String, Entity.Articolo));
                    // Component lines are restricted to R.CodArt only, while the heads filter also
                    // accepts a match on the order's own article.
                    sqlWhere.Append("AND R.CodArt = @CodArtSlave ");
                }
                sqlWhere.Append("AND NOT EXISTS(Select iddoc FROM CRMProdotti where TipoDocumento = 93 AND IdDoc = t.IdDoc AND IdRiga = r.idriga AND ((NrDettaglioMov = DM.NrDettaglioMov AND isnull(AA.GestitoMatricole, 0) = 1) OR(isnull(AA.GestitoMatricole, 0) = 0)))");
            }
            

            return sqlWhere;
        }

        /// <summary>
        /// Shared WHERE for DDT heads and lines: a fixed type, emitted, line types 1 or 4, and only
        /// detail number 1. A customer filter applies when IdAnagrafica is non-zero, the date is a
        /// lower bound, and Numerazione matches the bollettario code.
        /// </summary>
        private StringBuilder ComponiSqlWhere(ref DataParameters parWhere)
        {
            StringBuilder sqlWhere = new StringBuilder();
            sqlWhere.Append("WHERE T.TipoDocumento = 3 AND T.Emesso = 1 AND R.TipoRiga IN (1,4) AND DR.NrDettaglio = 1 ");

            if (Entity.IdAnagrafica != 0)
            {
                parWhere.Add(new DataParameter("@IdAnagrafica", DataType.Int, Entity.IdAnagrafica));
                sqlWhere.Append("AND T.IdAnagrafica = @IdAnagrafica ");
            }

            if (!DBHelper.IsNullDate(Entity.DataDocumento))
            {
                parWhere.Add(new DataParameter("@DataDocumento", DataType.Date, Entity.DataDocumento));
                sqlWhere.Append("AND T.DataDocumento >= @DataDocumento ");
            }

            if (!string.IsNullOrWhiteSpace(Entity.NumeroDocumento))
            {
                parWhere.Add(new DataParameter("@NumeroDocumento", DataType.String, Entity.NumeroDocumento));
                sqlWhere.Append("AND T.NumeroDocumento LIKE @NumeroDocumento ");
            }

            if (!string.IsNullOrWhiteSpace(Entity.Articolo))
            {
                parWhere.Add(new DataParameter("@CodArt", DataType.String, Entity.Articolo));
                sqlWhere.Append("AND R.CodArt = @CodArt ");
            }

            if (!string.IsNullOrWhiteSpace(Entity.Numerazione))
            {
                parWhere.Add(new DataParameter("@CodBollettario", DataType.String, Entity.Numerazione));
                sqlWhere.Append("AND T.CodBollettario = @CodBollettario ");
            }
            // This applies the same CRMProdotti exclusion as the production path, with type 3.
            // Because it sits in the shared clause, it removes heads whose lines all match as
            // well, so this path needs no empty-head cleanup.
            sqlWhere.Append("AND NOT EXISTS(Select iddoc FROM CRMProdotti where TipoDocumento = 3 AND IdDoc = t.IdDoc AND IdRiga = r.idriga AND ((NrDettaglioMov = DM.NrDettaglioMov AND isnull(AA.GestitoMatricole, 0) = 1) OR(isnull(aa.GestitoMatricole, 0) = 0)))");
            return sqlWhere;
        }

        /// <summary>
        /// Looks in the lines table for any non-zero IsSelected, grouped by document. No rows gives
        /// a single error message; otherwise the returned list stays empty.
        /// </summary>
        private MessageList ControlloTesteSelezionate(string tmpTableName)
        {
            MessageList _MessageList = new MessageList();
            StringBuilder strSql = new StringBuilder();
            DataDB _DataDB = DataDBFactory.DBCreate();
            strSql.AppendFormat("SELECT IsSelected FROM {0}  WHERE IsSelected <> " + ((short)0).ToString() + " GROUP BY IdDoc, IsSelected ", tmpTableName);

            System.Data.DataTable dt = new System.Data.DataTable();
            _DataDB.ExecuteRead(dt, strSql.ToString());
            if (dt.Rows.Count <= 0)
                _MessageList.Add(new MessageItem("Non sono stati selezionati documenti o righe per l'importazione", -1));

            return _MessageList;
        }

        /// <summary>
        /// Joins the selected lines back to their document head to add the number and date. For
        /// production orders DataRegistrazione is aliased to DataDocumento so both modes fill the
        /// same property, and only DDTs add CodBollettario for the reference builder.
        /// </summary>
        private List<RigaImportatoreProdotti> LeggiRigheSelezionate(string tmpTableName)
        {
            StringBuilder sqlSelect = new StringBuilder();
            DataDB _DataDB = DataDBFactory.DBCreate();
            sqlSelect.Clear();
            sqlSelect.AppendFormat("SELECT {0}.*, T.NumeroDocumento,  ", tmpTableName);
            if (Entity.ImportatoreDaOpi)
                sqlSelect.Append("T.DataRegistrazione AS DataDocumento ");
            else
                sqlSelect.Append("T.DataDocumento, T.CodBollettario ");
            
            sqlSelect.AppendFormat("FROM {0} ", tmpTableName);

            if (Entity.ImportatoreDaOpi)
            {
                sqlSelect.AppendFormat(" INNER JOIN PRDDocTeste T ON {0}.IdDoc = T.IdDoc ", tmpTableName);
            }
            else
            {
                sqlSelect.AppendFormat(" INNER JOIN ATTDocTeste T ON {0}.IdDoc = T.IdDoc ", tmpTableName);
            }
            
            // Only rows whose IsSelected is exactly 1 are imported, while the selection check
            // accepts any non-zero value.
            sqlSelect.Append(" WHERE IsSelected = " + (short)1);
            return _DataDB.ExecuteRead<List<RigaImportatoreProdotti>>(sqlSelect.ToString());
        }
        #endregion
    }

}
