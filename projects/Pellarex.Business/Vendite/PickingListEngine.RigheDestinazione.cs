/*
 * Supplies the picking-list steps of document morphing: it picks the transport-sheet type for the
 * destination, then builds destination rows from a simulation table. CompilaRigheDestinazione runs
 * one query that joins the simulation rows to their source rows and to article, depot, price list
 * and customer data, sorted by simulation row number. Each result row fills two objects: an order
 * row, which is appended to the source entity, and a picking row, which is kept in a list. The two
 * are then paired by position and passed to CreaRigaDocumento. Analytic expense rows, withholding
 * tax and, optionally, note-row links are handled afterwards, in that order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Pellarex.Operativi;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Vendite
{
    public partial class PickingListEngine : DocumentMorphingEngine
    {
        /// <summary>
        /// A destination of type DDTEmesso is compiled as DDTEmessoEntity, and every other
        /// destination type falls through to FatturaEmessaEntity.
        /// </summary>
        protected override void CompilaCodaSchedaTrasporto(DocumentoOperativoEntity entityDestinazione, CodaDocumentoOperativo codaSorgenteEntity)
        {
            if (entityDestinazione.TipoDocumento == TipologiaDocumento.DDTEmesso)
                CompilaSchedaTrasportoDocumento<DDTEmessoEntity>(entityDestinazione, codaSorgenteEntity);
            else
                CompilaSchedaTrasportoDocumento<FatturaEmessaEntity>(entityDestinazione, codaSorgenteEntity);
            return;
        }
        /// <summary>
        /// Returns the list that CreaRigaDocumento receives for each row; this method adds nothing
        /// to it itself, so any ids it holds come from that call.
        /// </summary>
        protected override List<int> CompilaRigheDestinazione<R>(DocumentMorphingEntity documentMorphingEntity,
                                                                    DocumentoOperativoEntity entityDestinazione,
                                                                    DocumentoOperativoEntity testaSorgenteEntity,
                                                                    int idDocRelationInfo,
                                                                    CriterioTrasformazioneInfo criterioTrasformazione)
        {
            StringBuilder sqlCommand = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();
            sqlCommand.Remove(0, sqlCommand.Length);
            // DISTINCT only collapses result rows that are identical in every column, including
            // the whole ATTDocRighe row.
            sqlCommand.Append("SELECT DISTINCT ");
            sqlCommand.Append("STDPianoDeiConti.GeneraMovCdc, STDPianoDeiConti.GeneraMovCom, STDPianoDeiConti.CodRipartoAna, ");
            // The simulation row's own id and number are aliased to IdRigaLink and NrRigaLink so
            // they stay apart from ATTDocRighe.IdRiga and NrRiga, which arrive through
            // ATTDocRighe.*.
            sqlCommand.Append("T.IdRigaElaborazione, IdRigaLink = T.IdRiga, NrRigaLink = T.NrRiga, T.TipoRiga, T.Descrizione, T.Qta As QtaUtilizzata, RigaAccorpata,");
            // The quantities from the simulation carry a Simulazione suffix, which keeps them
            // distinct from the values on the source row.
            sqlCommand.Append("T.NrColli As NrColliSimulazione, T.PesoNetto As PesoNettoSimulazione, ");
            sqlCommand.Append("T.PesoLordo As PesoLordoSimulazione, T.Cubaggio As CubaggioSimulazione, ");
            sqlCommand.Append("Causale1.MovDaDepADep AS Causale1_MovDaDepADep, Causale1.MovimentoAValore AS Causale1_MovimentoAValore, Causale1.FlagQtaDisponibile AS Causale1_FlagQtaDisponibile, Causale2.FlagQtaDisponibile AS Causale2_FlagQtaDisponibile, ");
            sqlCommand.Append("Causale2.MovDaDepADep AS Causale2_MovDaDepADep, Dettaglio1.CodCausale AS CodCausale1, Dettaglio1.CodDep AS CodDep1, Dettaglio2.CodCausale AS CodCausale2, Dettaglio2.CodDep AS CodDep2, ");
            // NoMagazzino 0 gives 1 and NoMagazzino 1 gives 0; any other value, including NULL
            // when no article matches, also gives 0, so an unmatched article counts as a non-stock
            // row.
            sqlCommand.Append("ISNULL(MAGAnagraficaArticoli.TipoArticoloProduzione,0) as TipoArticoloProduzione, IsRigaDiMagazzino = CONVERT(BIT, CASE MAGAnagraficaArticoli.NoMagazzino WHEN 0 THEN 1 WHEN 1 THEN 0 ELSE 0 END), ");
            sqlCommand.Append("Deposito1.GestisceUbicazioni as Deposito1_GestisceUbicazioni, Deposito2.GestisceUbicazioni as Deposito2_GestisceUbicazioni, ");
            sqlCommand.Append("Deposito1.NumeroCoordinate as Deposito1_NumeroCoordinate, Deposito2.NumeroCoordinate as Deposito2_NumeroCoordinate, ");
            sqlCommand.Append("Deposito1.UbicazioniFacoltative as Deposito1_UbicazioniFacoltative, Deposito2.UbicazioniFacoltative as Deposito2_UbicazioniFacoltative, ");
            sqlCommand.Append("Deposito1.TipologiaDepositoQualita as Deposito1_TipoDepositoQualita, Deposito2.TipologiaDepositoQualita as Deposito2_TipoDepositoQualita, ");
            sqlCommand.Append("ISNULL(MAGAnagraficaArticoli.GestitoLotti,0) as GestitoLotti, ");
            sqlCommand.Append("ISNULL(MAGAnagraficaArticoli.LottiAutomatici,0) as LottiAutomatici, ");
            sqlCommand.Append("MAGParametriLotti.CaricoAutomatico As LottiCaricoAutomatico, ");
            sqlCommand.Append("MAGParametriLotti.ScaricoAutomatico As LottiScaricoAutomatico, ");
            sqlCommand.Append("MAGParametriMatricole.CaricoAutomatico As MatricoleCaricoAutomatico, ");
            sqlCommand.Append("MAGParametriMatricole.ScaricoAutomatico As MatricoleScaricoAutomatico, ");
            sqlCommand.Append("ISNULL(MAGAnagraficaArticoli.GeneraCodiceLottoPreSalvataggio,0) as GeneraCodiceLottoPreSalvataggio, ");
            sqlCommand.Append("ISNULL(MAGAnagraficaArticoli.GestitoMatricole,0) as GestitoMatricole, ");
            sqlCommand.Append("ISNULL(MAGAnagraficaArticoli.MatricoleAutomatiche,0) as MatricoleAutomatiche, ");
            sqlCommand.Append("ISNULL(MAGAnagraficaArticoli.MatricolaEsterna,0) as MatricolaEsterna, ISNULL(MAGAnagraficaArticoli.MatricolaEsternaObbligatoria, 0) as MatricolaEsternaObbligatoria, ");
            sqlCommand.Append("ISNULL(MAGAnagraficaArticoli.GeneraCodiceMatricolaPreSalvataggio,0) as GeneraCodiceMatricolaPreSalvataggio, ");
            sqlCommand.Append("MAGAnagraficaArticoli.GestitoVarianti, MAGAnagraficaArticoli.NrVarianti, ");
            sqlCommand.Append("ISNULL(MAGAnagraficaArticoli.CodUnMisBase,'') as CodUnMisBase, ");
            // This is 1 only when TipoServizioPrepagato equals 2; a NULL is read as 0, so it gives
            // 0.
            sqlCommand.Append("IsServizioDetratto = CONVERT(BIT,CASE WHEN ISNULL(MAGAnagraficaArticoli.TipoServizioPrepagato,0) <> 2 THEN 0 ELSE 1 END), ");
            sqlCommand.Append("MAGAnagraficaArticoli.CodClasseNumerazioneLotti, MAGAnagraficaArticoli.CodClasseNumerazioneMatricole, ");
            sqlCommand.Append("ISNULL(MAGAnagraficaArticoli.ContributoRAEE,0) as IsContributoRAEE, ISNULL(MAGAnagraficaArticoli.SoggettoContributoRAEE,0) as SoggettoRAEE,  ISNULL(MAGAnagraficaArticoli.FlagSoggettoConai,0) as FlagSoggettoConai, ");
            sqlCommand.Append("ISNULL(MAGArticoliDatiIntra.NonGenerareDatiIntrastat,0) as NonGenerareDatiIntrastat, ");
            // An article counts as a bill of materials only when a PRDDistintaTesta row exists
            // with that article code and a non-empty CodDistinta.
            sqlCommand.Append("IsDistintaBase = CONVERT(BIT, CASE ISNULL(PRDDistintaTesta.CodDistinta,'') WHEN '' THEN 0 ELSE 1 END), ");
            sqlCommand.Append("TipoDistinta = ISNULL(PRDDistintaTesta.TipoDistinta,0), ");
            sqlCommand.Append("T.IdMovCdcManuale, T.IdMovComManuale, T.IdMovCdcDettagliManuale, MAGAnagraficaArticoli.CodLineaProdotto, ");
            sqlCommand.Append("Listino.DescrizioneListino, TipoPrezzoListino= ISNULL(Listino.TipoPrezzo,0),  TipoListino = ISNULL(Listino.TipoListino,0), ");
            sqlCommand.Append("STDAnagrafiche.RagioneSociale as RagioneSociale, DescrizioneListinoAcquisto = LF.DescrizioneListino, TipoListinoAcquisto = ISNULL(LF.TipoListino,0), ");
            sqlCommand.Append("QtaTotale = STDPromozioneTesta.QtaTotale, QtaPagata = STDPromozioneTesta.QtaPagata, MAGAnagraficaArticoli.FattoreConversioneVariabile, STDAnagraficaClienti.CodUnitaBusiness, ");
            // ElementoDiKit and ElementoDiBundle are fixed at false for every row this query
            // returns.
            sqlCommand.Append("ElementoDiKit = CAST(0 AS BIT), ElementoDiBundle = CAST(0 AS BIT), ISNULL(GeneraRateiRisconti,0) As GeneraRateiRisconti, ChiudiRigaLinkDoc = T.ChiudiRigaLinkDoc, ");
            sqlCommand.Append("ISNULL(MAGArticoliProduzione.Provenienza,0) as Provenienza, ");
            sqlCommand.Append("ISNULL(MAGArticoliClienti.GestisciMultipli,0) as GestisciMultipli, ");
            sqlCommand.Append("ISNULL(MAGContributiCONAI.ImportoContributoConaiTONEURO,0) As MAGImportoContributoConaiTONEURO ,");
            sqlCommand.Append("ISNULL(AC.FlagSoggettoConai,0) As FlagSoggettoConaiAnagrafico, ");
            sqlCommand.Append("AbilitaGestioneQuantitaNonFatturata = MAGFamiglie.AbilitaGestioneQuantitaNonFatturata, ");
            // QtaNetta subtracts the non-invoiced quantity from the source quantity, so 10 and 3
            // give 7; if either value is NULL, the result is NULL.
            sqlCommand.Append("QtaNetta = ATTDocRighe.Qta - ATTDocRighe.QtaNonFatturata, T.QtaNonFatturata As QtaUtilizzataNonFatturata, MAGAnagraficaArticoli.IdClasseCollaudo, ");
            sqlCommand.Append("ATTDocRighe.* ");
            // The table name is formatted straight into the SQL text from the simulation's slave
            // table, unlike the id, which is sent as a parameter.
            sqlCommand.AppendFormat("FROM {0} T ", documentMorphingEntity.Simulazione.Slave.TableName);
            // With a LEFT JOIN, a simulation row without a matching source row is still returned,
            // and all its ATTDocRighe columns are NULL.
            sqlCommand.Append("LEFT JOIN ATTDocRighe ON T.IdDoc = ATTDocRighe.IdDoc AND T.IdRigaLinkDoc = ATTDocRighe.IdRiga ");
            // The master simulation table is joined to supply IdAnagrafica, which the
            // MAGArticoliClienti and AC joins below rely on.
            sqlCommand.AppendFormat("LEFT JOIN {0} MS ON T.IdDocRelationInfo = MS.IdDocRelationInfo ", documentMorphingEntity.Simulazione.Master.TableName);
            // Detail 1 and detail 2 are joined separately, each with its own causal and depot,
            // which produces the paired ...1 and ...2 columns.
            sqlCommand.Append("LEFT JOIN ATTDocDettaglioRighe Dettaglio1 ON (ATTDocRighe.IdDoc = Dettaglio1.IdDoc AND ATTDocRighe.IdRiga = Dettaglio1.IdRiga AND Dettaglio1.NrDettaglio = 1) ");
            sqlCommand.Append("LEFT JOIN MAGCausaliMagazzino Causale1 ON (Dettaglio1.CodCausale = Causale1.CodCausale) ");
            sqlCommand.Append("LEFT JOIN MAGDepositi  Deposito1 ON (Dettaglio1.CodDep = Deposito1.CodDep) ");
            sqlCommand.Append("LEFT JOIN ATTDocDettaglioRighe Dettaglio2 ON (ATTDocRighe.IdDoc = Dettaglio2.IdDoc AND ATTDocRighe.IdRiga = Dettaglio2.IdRiga AND Dettaglio2.NrDettaglio = 2) ");
            sqlCommand.Append("LEFT JOIN MAGCausaliMagazzino Causale2 ON (Dettaglio2.CodCausale = Causale2.CodCausale) ");
            sqlCommand.Append("LEFT JOIN MAGDepositi  Deposito2 ON (Dettaglio2.CodDep = Deposito2.CodDep)  ");
            sqlCommand.Append("LEFT JOIN STDPianoDeiConti ON ATTDocRighe.CodConto = STDPianoDeiConti.CodConto ");
            sqlCommand.Append("LEFT JOIN MAGAnagraficaArticoli ON ATTDocRighe.CodArt = MAGAnagraficaArticoli.CodArt ");
            sqlCommand.Append("LEFT JOIN MAGParametriLotti ON MAGAnagraficaArticoli.CodClasseNumerazioneLotti = MAGParametriLotti.CodClasse ");
            sqlCommand.Append("LEFT JOIN MAGParametriMatricole	ON MAGAnagraficaArticoli.CodClasseNumerazioneMatricole = MAGParametriMatricole.CodClasse ");
            sqlCommand.Append("LEFT JOIN MAGArticoliDatiIntra ON MAGAnagraficaArticoli.CodArt = MAGArticoliDatiIntra.CodArt ");
            sqlCommand.Append("LEFT JOIN PRDDistintaTesta ON MAGAnagraficaArticoli.CodArt = PRDDistintaTesta.CodDistinta ");
            sqlCommand.Append("LEFT JOIN STDListinoTesta Listino ON ATTDocRighe.IdListino = Listino.IdListino ");
            sqlCommand.Append("LEFT JOIN STDAnagrafiche ON ATTDocRighe.IdAnagraficaFornitore = STDAnagrafiche.IdAnagrafica ");
            sqlCommand.Append("LEFT JOIN STDAnagraficaClienti ON STDAnagrafiche.IdAnagrafica  = STDAnagraficaClienti.IdAnagrafica ");
            sqlCommand.Append("LEFT JOIN STDListinoTesta LF ON ATTDocRighe.IdListinoAcquisto = LF.IdListino ");
            sqlCommand.Append("LEFT JOIN STDPromozioneTesta ON ATTDocRighe.IdPromozione = STDPromozioneTesta.IdPromozione ");
            sqlCommand.Append("LEFT JOIN MAGArticoliProduzione ON ATTDocRighe.CodArt = MAGArticoliProduzione.CodArt ");
            sqlCommand.Append("LEFT JOIN MAGContributiCONAI ON MAGAnagraficaArticoli.CodMaterialeConai = MAGContributiCONAI.CodMateriale ");
            // Customer article settings are matched on both the article and the master's
            // IdAnagrafica, so GestisciMultipli reflects only this customer.
            sqlCommand.Append("LEFT JOIN MAGArticoliClienti ON MAGAnagraficaArticoli.CodArt = MAGArticoliClienti.CodArt AND MS.IdAnagrafica = MAGArticoliClienti.IdAnagrafica ");
            sqlCommand.Append("LEFT JOIN MAGFamiglie ON MAGAnagraficaArticoli.CodFamiglia = MAGFamiglie.CodFamiglia ");
            sqlCommand.Append("LEFT JOIN STDAnagraficaClienti AC ON MS.IdAnagrafica  = AC.IdAnagrafica ");
            // Only rows of the given document relation are read; ordering by NrRiga fixes the
            // sequence that the positional pairing below depends on.
            sqlCommand.Append("WHERE T.IdDocRelationInfo = @IdDocRelationInfo ");
            sqlCommand.Append("ORDER BY T.NrRiga ");

            DataTable dataTable = new DataTable();
            // The id is passed as a typed Int parameter rather than placed in the SQL text.
            db.ExecuteRead(dataTable, sqlCommand.ToString(),
                new DataParameter("@IdDocRelationInfo", DataType.Int, idDocRelationInfo));
            List<RigaDocumentoPicking> righeDocumenti = new List<RigaDocumentoPicking>();
            foreach (DataRow row in dataTable.Rows)
            {
                // A new order row is created from the source entity's own row collection and added
                // to it, so the source entity grows by one row per result row.
                RigaDocumentoOrdineDaCliente rigaDatabase = (RigaDocumentoOrdineDaCliente)testaSorgenteEntity.GetRigheDocumento<RigaDocumentoOrdineDaCliente>().CreateRow();
                testaSorgenteEntity.GetRigheDocumento<RigaDocumentoOrdineDaCliente>().Add(rigaDatabase);
                // The third argument is the 1-based position of the data row in the result; the
                // same mProprietaEscluse set is passed to both fills.
                Pellarex.Trasporti.ImportatorePerRitiriClienteEngine.FillEntityFromDataRow(rigaDatabase, row, dataTable.Rows.IndexOf(row) + 1, mProprietaEscluse);
                // The same data row also fills a separate picking row, which carries the
                // simulation values such as IdRigaLink.
                RigaDocumentoPicking righeDocumento = new RigaDocumentoPicking();
                Pellarex.Trasporti.ImportatorePerRitiriClienteEngine.FillEntityFromDataRow(righeDocumento, row, dataTable.Rows.IndexOf(row) + 1, mProprietaEscluse);
                righeDocumenti.Add(righeDocumento);
            }
            List<int> listaIdRigheDestinazioni = new List<int>();
            // The index walks righeDocumenti in step with the source rows. The pairing holds only
            // when the source collection contains exactly the rows added above, in the same order;
            // an extra row beyond righeDocumenti's count would make the indexer throw.
            int index = 0;
            foreach (RigaDocumentoOrdineDaCliente rigaDocumentoOrigine in testaSorgenteEntity.GetRigheDocumento<RigaDocumentoOrdineDaCliente>())
            {
                // Each destination row is built from the order row, the matching picking row and
                // the simulation row id taken from IdRigaLink.
                RigaDocumentoOperativo rigaDocumentoDestinazione =
                    CreaRigaDocumento<R>(entityDestinazione, rigaDocumentoOrigine, righeDocumenti[index], listaIdRigheDestinazioni,
                                            righeDocumenti[index].IdRigaLink, criterioTrasformazione);

                // When note links are not reassigned, the link is cleared to 0 so the destination
                // row points to no other row.
                if (!Entity.RiassegnaLinkNote)
                {
                    rigaDocumentoDestinazione.RigaCollegata = 0;
                }
                index++;
            }

            // Aggiungo le righe che compongono i movimenti analitici, ma non appartengono ad al documento fiscale
            AggiungiRigheSpeseMovimentoAnalitico(entityDestinazione);

            ((DocumentoVenditaEntity)entityDestinazione).CalcolaRitenutaAccontoAttiva();

            // Quando si effettua il morphig di documenti è necessario riagganciare le relazioni tra le righe descrittive/note con le righe che riferiscono
            // se non viene eseguito il morphing delle righe di riferimento

            if (Entity.RiassegnaLinkNote)
            {
                // Only source rows that point to another row (RigaCollegata greater than 0) are
                // re-linked, and each one goes through AggiornaLinkPadre against the finished
                // destination.
                foreach (RigaDocumentoOrdineDaCliente rigaOrdine in testaSorgenteEntity.GetRigheDocumento<RigaDocumentoOrdineDaCliente>().Where(a => a.RigaCollegata > 0))
                {
                    AggiornaLinkPadre(entityDestinazione, rigaOrdine);
                }
            }

            // The list is returned as CreaRigaDocumento left it.
            return listaIdRigheDestinazioni;
        }


    }



}
