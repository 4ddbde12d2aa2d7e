/*
 * Turns the rows of a packing-list simulation into the lines of a destination sales document.
 * CompilaRigheDestinazione reads the simulation rows that are not package articles, joined to
 * their source document lines and to article, warehouse, price-list and analytic data. For each
 * row it fills one source order line and one picking line, then hands each pair in the same order
 * to CreaRigaDocumento. Package-article rows are appended next, followed by copies of the stored
 * expense analytic movements; the withholding tax is then recalculated and parent links are
 * optionally reassigned. A shared list collects the ids of the processed simulation rows and is
 * returned to the caller.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using Pellarex.Operativi;
using Pellarex.Enum;

namespace Pellarex.Vendite
{
    public partial class GenerazioneDocumentiDaPackingListEngine : Pellarex.EstroAF.Engines.WizardEngineBase
    {
        /// <summary>
        /// Fills entityDestinazione with lines of type R built from the simulation rows of
        /// idDocRelationInfo, using testaSorgenteEntity as a scratch container for the rebuilt
        /// source lines. It returns the simulation row ids that CreaRigaDocumento and
        /// CreaRigaDocumentoCollo record in the shared list.
        /// </summary>
        protected virtual List<int> CompilaRigheDestinazione<R>(DocumentoVenditaEntity entityDestinazione, DocumentoVenditaEntity testaSorgenteEntity, int idDocRelationInfo, CriterioTrasformazioneInfo criterioTrasformazione)
            where R : RigaDocumentoVendita, new()
        {
            StringBuilder sb = new StringBuilder();
            Pellarex.EstroAF.DataDB db = DataDBFactory.DBCreate();

            sb.Remove(0, sb.Length);
            // DISTINCT keeps the many LEFT JOINs below from returning the same row twice. The
            // aliases match the property names that FillEntityFromDataRow writes into the source
            // and picking lines.
            sb.Append("SELECT DISTINCT ");
            sb.Append("STDPianoDeiConti.GeneraMovCdc, STDPianoDeiConti.GeneraMovCom, STDPianoDeiConti.CodRipartoAna, ");
            // IdRigaLink and NrRigaLink carry the simulation row's own id and number, and
            // QtaUtilizzata is the simulated quantity. ATTDocRighe.Qta, selected through
            // ATTDocRighe.*, stays the quantity of the original line.
            sb.Append("T.IdRigaElaborazione, IdRigaLink = T.IdRiga, NrRigaLink = T.NrRiga, T.TipoRiga, T.Descrizione, T.Qta As QtaUtilizzata, RigaAccorpata,");
            sb.Append("T.NrColli As NrColliSimulazione, T.PesoNetto As PesoNettoSimulazione, ");
            sb.Append("T.PesoLordo As PesoLordoSimulazione, T.Cubaggio As CubaggioSimulazione, ");
            // Causale1/Causale2 and Deposito1/Deposito2 come from the detail rows with NrDettaglio
            // 1 and 2, so each line exposes the reason code and warehouse of both movement legs.
            sb.Append("Causale1.MovDaDepADep AS Causale1_MovDaDepADep, Causale1.MovimentoAValore AS Causale1_MovimentoAValore, Causale1.FlagQtaDisponibile AS Causale1_FlagQtaDisponibile, Causale2.FlagQtaDisponibile AS Causale2_FlagQtaDisponibile, ");
            sb.Append("Causale2.MovDaDepADep AS Causale2_MovDaDepADep, Dettaglio1.CodCausale AS CodCausale1, Dettaglio1.CodDep AS CodDep1, Dettaglio2.CodCausale AS CodCausale2, Dettaglio2.CodDep AS CodDep2, ");
            // IsRigaDiMagazzino inverts NoMagazzino: 0 gives 1, 1 gives 0, and NULL (no matching
            // article, for example a note line) falls to ELSE and gives 0.
            sb.Append("ISNULL(MAGAnagraficaArticoli.TipoArticoloProduzione,0) as TipoArticoloProduzione, IsRigaDiMagazzino = CONVERT(BIT, CASE MAGAnagraficaArticoli.NoMagazzino WHEN 0 THEN 1 WHEN 1 THEN 0 ELSE 0 END), ");
            sb.Append("Deposito1.GestisceUbicazioni as Deposito1_GestisceUbicazioni, Deposito2.GestisceUbicazioni as Deposito2_GestisceUbicazioni, ");
            sb.Append("Deposito1.NumeroCoordinate as Deposito1_NumeroCoordinate, Deposito2.NumeroCoordinate as Deposito2_NumeroCoordinate, ");
            sb.Append("Deposito1.UbicazioniFacoltative as Deposito1_UbicazioniFacoltative, Deposito2.UbicazioniFacoltative as Deposito2_UbicazioniFacoltative, ");
            sb.Append("Deposito1.TipologiaDepositoQualita as Deposito1_TipoDepositoQualita, Deposito2.TipologiaDepositoQualita as Deposito2_TipoDepositoQualita, ISNULL(MAGAnagraficaArticoli.IdClasseCollaudo,0) as IdClasseCollaudo, ");
            sb.Append("ISNULL(MAGAnagraficaArticoli.GestitoLotti,0) as GestitoLotti, ");
            sb.Append("ISNULL(MAGAnagraficaArticoli.LottiAutomatici,0) as LottiAutomatici, ");
            sb.Append("MAGParametriLotti.CaricoAutomatico As LottiCaricoAutomatico, ");
            sb.Append("MAGParametriLotti.ScaricoAutomatico As LottiScaricoAutomatico, ");
            sb.Append("MAGParametriMatricole.CaricoAutomatico As MatricoleCaricoAutomatico, ");
            sb.Append("MAGParametriMatricole.ScaricoAutomatico As MatricoleScaricoAutomatico, ");
            sb.Append("ISNULL(MAGAnagraficaArticoli.GeneraCodiceLottoPreSalvataggio,0) as GeneraCodiceLottoPreSalvataggio, ");
            sb.Append("ISNULL(MAGAnagraficaArticoli.GestitoMatricole,0) as GestitoMatricole, ");
            sb.Append("ISNULL(MAGAnagraficaArticoli.MatricoleAutomatiche,0) as MatricoleAutomatiche, ");
            sb.Append("ISNULL(MAGAnagraficaArticoli.MatricolaEsterna,0) as MatricolaEsterna, ISNULL(MAGAnagraficaArticoli.MatricolaEsternaObbligatoria, 0) as MatricolaEsternaObbligatoria, ");
            sb.Append("ISNULL(MAGAnagraficaArticoli.GeneraCodiceMatricolaPreSalvataggio,0) as GeneraCodiceMatricolaPreSalvataggio, ");
            sb.Append("MAGAnagraficaArticoli.GestitoVarianti, MAGAnagraficaArticoli.NrVarianti, ");
            sb.Append("ISNULL(MAGAnagraficaArticoli.CodUnMisBase,'') as CodUnMisBase, ");
            // IsServizioDetratto is 1 only when TipoServizioPrepagato equals 2. A NULL value
            // becomes 0 and so gives 0.
            sb.Append("IsServizioDetratto = CONVERT(BIT,CASE WHEN ISNULL(MAGAnagraficaArticoli.TipoServizioPrepagato,0) <> 2 THEN 0 ELSE 1 END), ");
            sb.Append("MAGAnagraficaArticoli.CodClasseNumerazioneLotti, MAGAnagraficaArticoli.CodClasseNumerazioneMatricole, ");
            sb.Append("ISNULL(MAGAnagraficaArticoli.ContributoRAEE,0) as IsContributoRAEE, ISNULL(MAGAnagraficaArticoli.SoggettoContributoRAEE,0) as SoggettoRAEE,  ISNULL(MAGAnagraficaArticoli.FlagSoggettoConai,0) as FlagSoggettoConai, ");
            sb.Append("ISNULL(MAGArticoliDatiIntra.NonGenerareDatiIntrastat,0) as NonGenerareDatiIntrastat, ");
            // IsDistintaBase is true when PRDDistintaTesta holds a bill of materials whose code
            // equals the article code. If no such row exists, the joined code is NULL, ISNULL
            // turns it into '', and the result is false.
            sb.Append("IsDistintaBase = CONVERT(BIT, CASE ISNULL(PRDDistintaTesta.CodDistinta,'') WHEN '' THEN 0 ELSE 1 END), ");
            sb.Append("TipoDistinta = ISNULL(PRDDistintaTesta.TipoDistinta,0), ");
            sb.Append("T.IdMovCdcManuale, T.IdMovComManuale, T.IdMovCdcDettagliManuale, MAGAnagraficaArticoli.CodLineaProdotto, ");
            sb.Append("Listino.DescrizioneListino, TipoPrezzoListino= ISNULL(Listino.TipoPrezzo,0),  TipoListino = ISNULL(Listino.TipoListino,0), ");
            sb.Append("STDAnagrafiche.RagioneSociale as RagioneSociale, DescrizioneListinoAcquisto = LF.DescrizioneListino, TipoListinoAcquisto = ISNULL(LF.TipoListino,0), ");
            sb.Append("QtaTotale = STDPromozioneTesta.QtaTotale, QtaPagata = STDPromozioneTesta.QtaPagata, MAGAnagraficaArticoli.FattoreConversioneVariabile, STDAnagraficaClienti.CodUnitaBusiness, ");
            // ElementoDiKit and ElementoDiBundle are always false for every row read here.
            sb.Append("ElementoDiKit = CAST(0 AS BIT), ElementoDiBundle = CAST(0 AS BIT), ISNULL(GeneraRateiRisconti,0) As GeneraRateiRisconti, ChiudiRigaLinkDoc = T.ChiudiRigaLinkDoc, ");
            sb.Append("ISNULL(MAGArticoliProduzione.Provenienza,0) as Provenienza, ");
            sb.Append("ISNULL(MAGArticoliClienti.GestisciMultipli,0) as GestisciMultipli, ");
            sb.Append("ISNULL(MAGContributiCONAI.ImportoContributoConaiTONEURO,0) As MAGImportoContributoConaiTONEURO ,");
            sb.Append("ISNULL(AC.FlagSoggettoConai,0) As FlagSoggettoConaiAnagrafico, ");
            sb.Append("AbilitaGestioneQuantitaNonFatturata = MAGFamiglie.AbilitaGestioneQuantitaNonFatturata, ");
            // QtaNetta is the original quantity minus its non-invoiced part; for example Qta 10
            // with QtaNonFatturata 2 gives 8. T.QtaNonFatturata is the simulated non-invoiced
            // quantity.
            sb.Append("QtaNetta = ATTDocRighe.Qta - ATTDocRighe.QtaNonFatturata, T.QtaNonFatturata As QtaUtilizzataNonFatturata, ");
            sb.Append("ATTDocRighe.* ");
            // The simulation tables are named by Entity.Simulazione. T is the row table, and its
            // master table, aliased MS, supplies the customer used by the MAGArticoliClienti and
            // AC joins.
            sb.AppendFormat("FROM {0} T ",Entity.Simulazione.Slave.TableName);
            // Every join is a LEFT JOIN, so a simulation row whose source line or master data is
            // missing is still returned, with NULLs in those columns.
            sb.Append("LEFT JOIN ATTDocRighe ON T.IdDoc = ATTDocRighe.IdDoc AND T.IdRigaLinkDoc = ATTDocRighe.IdRiga ");
            sb.AppendFormat("LEFT JOIN {0} MS ON T.IdDocRelationInfo = MS.IdDocRelationInfo ", Entity.Simulazione.Master.TableName);
            sb.Append("LEFT JOIN ATTDocDettaglioRighe Dettaglio1 ON (ATTDocRighe.IdDoc = Dettaglio1.IdDoc AND ATTDocRighe.IdRiga = Dettaglio1.IdRiga AND Dettaglio1.NrDettaglio = 1) ");
            sb.Append("LEFT JOIN MAGCausaliMagazzino Causale1 ON (Dettaglio1.CodCausale = Causale1.CodCausale) ");
            sb.Append("LEFT JOIN MAGDepositi  Deposito1 ON (Dettaglio1.CodDep = Deposito1.CodDep) ");
            sb.Append("LEFT JOIN ATTDocDettaglioRighe Dettaglio2 ON (ATTDocRighe.IdDoc = Dettaglio2.IdDoc AND ATTDocRighe.IdRiga = Dettaglio2.IdRiga AND Dettaglio2.NrDettaglio = 2) ");
            sb.Append("LEFT JOIN MAGCausaliMagazzino Causale2 ON (Dettaglio2.CodCausale = Causale2.CodCausale) ");
            sb.Append("LEFT JOIN MAGDepositi  Deposito2 ON (Dettaglio2.CodDep = Deposito2.CodDep)  ");
            sb.Append("LEFT JOIN STDPianoDeiConti ON ATTDocRighe.CodConto = STDPianoDeiConti.CodConto ");
            sb.Append("LEFT JOIN MAGAnagraficaArticoli ON ATTDocRighe.CodArt = MAGAnagraficaArticoli.CodArt ");
            sb.Append("LEFT JOIN MAGParametriLotti ON MAGAnagraficaArticoli.CodClasseNumerazioneLotti = MAGParametriLotti.CodClasse ");
            sb.Append("LEFT JOIN MAGParametriMatricole	ON MAGAnagraficaArticoli.CodClasseNumerazioneMatricole = MAGParametriMatricole.CodClasse ");
            sb.Append("LEFT JOIN MAGArticoliDatiIntra ON MAGAnagraficaArticoli.CodArt = MAGArticoliDatiIntra.CodArt ");
            sb.Append("LEFT JOIN PRDDistintaTesta ON MAGAnagraficaArticoli.CodArt = PRDDistintaTesta.CodDistinta ");
            sb.Append("LEFT JOIN STDListinoTesta Listino ON ATTDocRighe.IdListino = Listino.IdListino ");
            sb.Append("LEFT JOIN STDAnagrafiche ON ATTDocRighe.IdAnagraficaFornitore = STDAnagrafiche.IdAnagrafica ");
            sb.Append("LEFT JOIN STDAnagraficaClienti ON STDAnagrafiche.IdAnagrafica  = STDAnagraficaClienti.IdAnagrafica ");
            sb.Append("LEFT JOIN STDListinoTesta LF ON ATTDocRighe.IdListinoAcquisto = LF.IdListino ");
            sb.Append("LEFT JOIN STDPromozioneTesta ON ATTDocRighe.IdPromozione = STDPromozioneTesta.IdPromozione ");
            sb.Append("LEFT JOIN MAGArticoliProduzione ON ATTDocRighe.CodArt = MAGArticoliProduzione.CodArt ");
            sb.Append("LEFT JOIN MAGContributiCONAI ON MAGAnagraficaArticoli.CodMaterialeConai = MAGContributiCONAI.CodMateriale ");
            // Customer-specific article data is matched on both the article and the customer of
            // the simulation master, so GestisciMultipli depends on who the document is for.
            sb.Append("LEFT JOIN MAGArticoliClienti ON MAGAnagraficaArticoli.CodArt = MAGArticoliClienti.CodArt AND MS.IdAnagrafica = MAGArticoliClienti.IdAnagrafica ");
            sb.Append("LEFT JOIN MAGFamiglie ON MAGAnagraficaArticoli.CodFamiglia = MAGFamiglie.CodFamiglia ");
            sb.Append("LEFT JOIN STDAnagraficaClienti AC ON MS.IdAnagrafica  = AC.IdAnagrafica ");
            // Rows flagged ArticoloCollo are left out here; CreaRigaDocumentoCollo reads them
            // separately and appends them after the normal lines.
            sb.Append("WHERE T.IdDocRelationInfo = @IdDocRelationInfo AND T.ArticoloCollo = 0 ");
            // The NrRiga order fixes both the order of the new source lines and the positions in
            // righePicking that the index-based loop below relies on.
            sb.Append("ORDER BY T.NrRiga ");

            DataTable table = new DataTable();
            db.ExecuteRead(table, sb.ToString(), new Pellarex.EstroAF.DataParameter("@IdDocRelationInfo", DataType.Decimal, idDocRelationInfo));

            List<RigaDocumentoPicking> righePicking = new List<RigaDocumentoPicking>();

            // Each DataRow is loaded twice: into an order line appended to the source entity, and
            // into a picking line kept locally. The second argument is the 1-based position of the
            // row in the result.
            foreach (DataRow drDataRow in table.Rows)
            {
                // CreateRow only builds a line shaped for the collection; the following Add is
                // what puts it into the source entity.
                RigaDocumentoOrdineDaCliente rigaFrom = (RigaDocumentoOrdineDaCliente)RigheDocumentoExt.CreateRow(testaSorgenteEntity.GetRigheDocumento<RigaDocumentoOrdineDaCliente>());
                RigheDocumentoExt.Add(testaSorgenteEntity.GetRigheDocumento<RigaDocumentoOrdineDaCliente>(), rigaFrom);
                // mProprietaEscluse names properties that FillEntityFromDataRow must not copy from
                // the row.
                Pellarex.Trasporti.ImportatorePerRitiriClienteEngine.FillEntityFromDataRow(rigaFrom, drDataRow, table.Rows.IndexOf(drDataRow) + 1, mProprietaEscluse);
                RigaDocumentoPicking temp = new RigaDocumentoPicking();
                Pellarex.Trasporti.ImportatorePerRitiriClienteEngine.FillEntityFromDataRow(temp, drDataRow, table.Rows.IndexOf(drDataRow) + 1, mProprietaEscluse);
                righePicking.Add(temp);
            }

            // Shared with CreaRigaDocumento and CreaRigaDocumentoCollo, which append the ids of
            // the simulation rows they turned into destination lines.
            List<int> righeConsolidateDocumento = new List<int>();

            int index = 0;
            // The index pairs the n-th source line with the n-th picking line. The source entity's
            // line collection must therefore hold exactly the lines added above, in the same
            // order, or righePicking[index] will point at the wrong row or go out of range.
            foreach(RigaDocumentoOrdineDaCliente rigaDocumento in testaSorgenteEntity.GetRigheDocumento<RigaDocumentoOrdineDaCliente>())
            {                
                // The picking line's IdRigaLink, which is T.IdRiga of the simulation row,
                // identifies the row that the new destination line comes from.
                RigaDocumentoOperativo rigaDestinazione = CreaRigaDocumento<R>(entityDestinazione, rigaDocumento, righePicking[index], righeConsolidateDocumento, righePicking[index].IdRigaLink, criterioTrasformazione);
                // Without link reassignment, links copied from the source line are cleared, so no
                // destination line points at another line. With it, the links are rebuilt by
                // AggiornaLinkPadre once every line exists.
                if (!Entity.RiassegnaLinkNote)
                {
                    rigaDestinazione.RigaCollegata = 0;
                }
                index++;
            }

            // Package-article lines are created only after all normal lines, so they follow them
            // in the destination document.
            CreaRigaDocumentoCollo<R>(entityDestinazione, idDocRelationInfo, righeConsolidateDocumento);

            // Expense movements are added after all lines have been built, so the new LinkNrRiga
            // values come after those already used in the analytic movements.
            AggiungiRigheSpeseMovimentoAnalitico(entityDestinazione);

            // The withholding tax is recalculated after every line, including package lines, is in
            // place, so it covers the whole document.
            entityDestinazione.CalcolaRitenutaAccontoAttiva();
            
            if(Entity.RiassegnaLinkNote)
            {
                // Only source lines that point at another line (RigaCollegata greater than 0) need
                // their parent link remapped in the destination.
                foreach (RigaDocumentoOrdineDaCliente rigaDocumento in testaSorgenteEntity.GetRigheDocumento<RigaDocumentoOrdineDaCliente>().Where(a => a.RigaCollegata > 0))
                {
                    AggiornaLinkPadre(entityDestinazione, rigaDocumento);
                }
            }
            
            return righeConsolidateDocumento;
        }

        /// <summary>
        /// Appends one destination line of type R for each package-article simulation row of
        /// idDocRelationInfo. It sets up the line's stock data, prices, totals and analytic data,
        /// and records each simulation row id in righeConsolidateDocumento.
        /// </summary>
        protected virtual void CreaRigaDocumentoCollo<R>(DocumentoVenditaEntity entityDestinazione, int idDocRelationInfo, List<int> righeConsolidateDocumento)
            where R : RigaDocumentoVendita, new()
        {
            StringBuilder sb = new StringBuilder();
            Pellarex.EstroAF.DataDB db = DataDBFactory.DBCreate();

            sb.Clear();
            // SELECT * is mapped by name onto RigaSimulazioneDocumentoDaPackingList, so its
            // properties follow the columns of the simulation table.
            sb.Append("SELECT * ");
            sb.AppendFormat("FROM {0} T ", Entity.Simulazione.Slave.TableName);
            sb.Append("WHERE T.IdDocRelationInfo = @IdDocRelationInfo AND T.ArticoloCollo = 1 ");
            sb.Append("ORDER BY T.NrRiga ");

            List<RigaSimulazioneDocumentoDaPackingList> righeCollo = db.ExecuteRead<List<RigaSimulazioneDocumentoDaPackingList>>(sb.ToString(), new Pellarex.EstroAF.DataParameter("@IdDocRelationInfo", DataType.Decimal, idDocRelationInfo));

            if(righeCollo.Count > 0)
            {
                foreach(RigaSimulazioneDocumentoDaPackingList rigaCollo in righeCollo)
                {
                    // The new line is created from the destination collection and added to it
                    // before any field is set, so the totals calculated below already see it in
                    // the document.
                    RigaDocumentoVendita rigaDestinazioneCollo = (RigaDocumentoVendita)RigheDocumentoExt.CreateRow(entityDestinazione.GetRigheDocumento<R>());
                    RigheDocumentoExt.Add(entityDestinazione.GetRigheDocumento<R>(), rigaDestinazioneCollo);

                    rigaDestinazioneCollo.TipoRiga = rigaCollo.TipoRiga;
                    // A note line receives only its description; every other line type receives
                    // article, quantity, stock, price and analytic data.
                    if (rigaCollo.TipoRiga != TipoRigaDocumento.Nota)
                    {
                        rigaDestinazioneCollo.Articolo = rigaCollo.Articolo;
                        rigaDestinazioneCollo.Descrizione = rigaCollo.Descrizione;
                        rigaDestinazioneCollo.Quantita = rigaCollo.Quantita;
                        // QuantitaBase equals Quantita because the conversion factor is forced to
                        // 1 just below; for example, 5 packages in the line unit are also 5 in the
                        // base unit.
                        rigaDestinazioneCollo.QuantitaBase = rigaCollo.Quantita;
                        // The reason code and warehouse codes of the simulation row are resolved
                        // to master-data objects and applied through the entity's setters for the
                        // first movement leg.
                        Pellarex.Common.CausaliMagazzino _causaleMagazzino = AlbeTorCommon.GetCausaliMagazzino(base.AlbeTor, rigaCollo.Causale);
                        entityDestinazione.SetCausale1Magazzino(rigaDestinazioneCollo, _causaleMagazzino);
                        Pellarex.Common.Deposito _deposito = AlbeTorCommon.GetDeposito(base.AlbeTor, rigaCollo.Deposito);
                        entityDestinazione.SetDeposito1(rigaDestinazioneCollo, _deposito);
                        rigaDestinazioneCollo.FattoreConversione = 1;
                        rigaDestinazioneCollo.QuantitaNonFatturata = rigaCollo.QuantitaNonFatturata;
                        
                        rigaDestinazioneCollo.UnitaMisura = rigaCollo.UnitaMisura;
                        rigaDestinazioneCollo.ValoreUnitario = rigaCollo.ValoreUnitario;
                        rigaDestinazioneCollo.Sconto1 = rigaCollo.Sconto1;
                        rigaDestinazioneCollo.Sconto2 = rigaCollo.Sconto2;
                        rigaDestinazioneCollo.Sconto3 = rigaCollo.Sconto3;
                        rigaDestinazioneCollo.Sconto4 = rigaCollo.Sconto4;
                        rigaDestinazioneCollo.ScontoAValore = rigaCollo.ScontoAValore;
                        rigaDestinazioneCollo.NumeroColli = rigaCollo.NumeroColli;
                        rigaDestinazioneCollo.PesoNetto = rigaCollo.PesoNetto;
                        rigaDestinazioneCollo.PesoLordo = rigaCollo.PesoLordo;
                        rigaDestinazioneCollo.Cubaggio = rigaCollo.Cubaggio;
                        // A package that is not to be charged stays in the document but is marked
                        // not to be printed.
                        if (!rigaCollo.AddebitaArticolo)
                        {
                            rigaDestinazioneCollo.NonStampa = true;
                        }
                        
                        // The result is computed from the line as filled so far. It is applied
                        // only when valid, and nrRiga is passed by reference so SetRigaDocumento
                        // can change the line number.
                        RigaDocumentoVenditaResult rigaDocumentoVenditaResult = AlbeTorVendite.GetRigaDocumentoVenditaResult(base.AlbeTor, rigaDestinazioneCollo, entityDestinazione, true, true);
                        int nrRiga = rigaDestinazioneCollo.NumeroRiga;
                        if (rigaDocumentoVenditaResult.IsValid)
                        {
                            entityDestinazione.SetRigaDocumento(rigaDestinazioneCollo, rigaDocumentoVenditaResult, ref nrRiga);
                        }
                        // Line totals are computed even when the result above was not valid, using
                        // the document's exchange rate, VAT rate, discount and agent settings.
                        entityDestinazione.CalcolaTotaliRiga(rigaDestinazioneCollo,
                            entityDestinazione.CambioDocumentoEDI,
                            entityDestinazione.Impostazioni.NoScontoSuOmaggio,
                            entityDestinazione.TipoDocumento,
                            entityDestinazione.CastellettoIvaEDI.LeggiAliquotaIva(rigaDestinazioneCollo.Iva),
                            entityDestinazione.ValoreUnitarioIvato,
                            entityDestinazione.QuadraImpostaInValuta,
                            entityDestinazione.DettaglioAgentiEDI,
                            entityDestinazione.Impostazioni.TipoScontoListino,
                            entityDestinazione.Impostazioni.ScontoAValoreUnitario);

                        // Document totals are recomputed after each package line, so they are up
                        // to date before the next one is added.
                        entityDestinazione.CalcolaTotali(false);

                        // With the analytic module licensed, the package line inherits the cost
                        // centre, sub-centre, job and sub-job of the document header.
                        if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
                        {
                            rigaDestinazioneCollo.CentroDiCosto = entityDestinazione.CentroDiCosto;
                            rigaDestinazioneCollo.Sottocentro = entityDestinazione.SottocentroDiCosto;
                            rigaDestinazioneCollo.Commessa = entityDestinazione.Commessa;
                            rigaDestinazioneCollo.Sottocommessa = entityDestinazione.Sottocommessa;
                        }

                        // The warehouse movement details of the new line are updated from the
                        // package simulation row identified by rigaCollo.IdRiga.
                        AggiornaDettaglioMovimentazione(entityDestinazione, rigaDestinazioneCollo, rigaCollo.IdRiga);
                    }
                    else
                    {
                        rigaDestinazioneCollo.Descrizione = rigaCollo.Descrizione;
                    }
                    // The simulation row id is recorded for note and non-note package rows alike.
                    righeConsolidateDocumento.Add(rigaCollo.IdRigaElaborazione);
                }
            }
        }

        /// <summary>
        /// Copies the expense analytic movements held in mRigheSpeseCommessa and
        /// mRigheSpeseCdcDettagli into the destination's job and cost-centre movements. Each copy
        /// gets a fresh link number and a label for its expense type. Nothing happens unless the
        /// analytic module is licensed.
        /// </summary>
        protected void AggiungiRigheSpeseMovimentoAnalitico(DocumentoVenditaEntity entityDestinazione)
        {
            if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
            {
                if (mRigheSpeseCommessa != null && mRigheSpeseCommessa.Count() > 0)
                {
                    foreach (KeyValuePair<int, List<RigaMovimentoAnaliticoComCollegatoEntity>> itemSpeseCom in mRigheSpeseCommessa)
                    {
                        foreach (RigaMovimentoAnaliticoComCollegatoEntity rigaMovComSpeseIncasso in itemSpeseCom.Value)
                        {
                            RigaMovimentoAnaliticoComCollegatoEntity rigaMovimentoAnaliticoComCollegatoEntity = entityDestinazione.GetMovimentoAnaliticoCom().Righe.CreateRow();
                            // The id and link number are left out of the copy, so the new row does
                            // not reuse the source movement's identity or numbering.
                            EntityMapper.Copy(rigaMovComSpeseIncasso, rigaMovimentoAnaliticoComCollegatoEntity, new List<string> { "IdMovCommessa", "LinkNrRiga" });

                            // The link number continues after the highest one already present;
                            // with rows numbered 1, 2 and 5 the copy gets 6. The row is added only
                            // after this, so each later copy in the loop gets the next number.
                            rigaMovimentoAnaliticoComCollegatoEntity.LinkNrRiga = entityDestinazione.GetMovimentoAnaliticoCom().Righe.Max(r => r.LinkNrRiga) + 1;
                            // A negative LinkIdRiga marks the movement as an expense rather than a
                            // document line. Each code from -1 to -6 maps to its expense label,
                            // and any other value leaves the description empty.
                            switch (rigaMovimentoAnaliticoComCollegatoEntity.LinkIdRiga)
                            {
                                case -5:
                                    rigaMovimentoAnaliticoComCollegatoEntity.DescrizioneLinkIdRiga = "Spese Accessorie";
                                    break;
                                case -1:
                                    rigaMovimentoAnaliticoComCollegatoEntity.DescrizioneLinkIdRiga = "Spese Bolli";
                                    break;
                                case -4:
                                    rigaMovimentoAnaliticoComCollegatoEntity.DescrizioneLinkIdRiga = "Spese Imballo";
                                    break;
                                case -2:
                                    rigaMovimentoAnaliticoComCollegatoEntity.DescrizioneLinkIdRiga = "Spese Incasso";
                                    break;
                                case -3:
                                    rigaMovimentoAnaliticoComCollegatoEntity.DescrizioneLinkIdRiga = "Spese Spedizione";
                                    break;
                                case -6:
                                    rigaMovimentoAnaliticoComCollegatoEntity.DescrizioneLinkIdRiga = "Spese Varie";
                                    break;
                                default:
                                    rigaMovimentoAnaliticoComCollegatoEntity.DescrizioneLinkIdRiga = string.Empty;
                                    break;
                            }

                            // The row joins the job movement only after numbering and labelling,
                            // so the next Max in the loop already counts it.
                            entityDestinazione.GetMovimentoAnaliticoCom().Righe.Add(rigaMovimentoAnaliticoComCollegatoEntity);
                        }
                    }
                }
                // The cost-centre details follow the same steps as the job movements above,
                // leaving out IdMovCdc instead of IdMovCommessa.
                if (mRigheSpeseCdcDettagli != null && mRigheSpeseCdcDettagli.Count() > 0)
                {
                    foreach (KeyValuePair<int, List<RigaMovimentoAnaliticoCdcCollegatoEntity>> rigaMovSpeseCdc in mRigheSpeseCdcDettagli)
                    {

                        foreach (RigaMovimentoAnaliticoCdcCollegatoEntity rigaMovCdcSpeseIncasso in rigaMovSpeseCdc.Value)
                        {

                            RigaMovimentoAnaliticoCdcCollegatoEntity rigaMovimentoAnaliticoCdcCollegatoEntity = entityDestinazione.GetMovimentoAnaliticoCdc().Righe.CreateRow();
                            EntityMapper.Copy(rigaMovCdcSpeseIncasso, rigaMovimentoAnaliticoCdcCollegatoEntity, new List<string> { "IdMovCdc", "LinkNrRiga" });

                            // As with the job rows, the link number is one past the current
                            // highest; after a copy numbered 3 the next copy gets 4.
                            rigaMovimentoAnaliticoCdcCollegatoEntity.LinkNrRiga = entityDestinazione.GetMovimentoAnaliticoCdc().Righe.Max(r => r.LinkNrRiga) + 1;
                            switch (rigaMovimentoAnaliticoCdcCollegatoEntity.LinkIdRiga)
                            {
                                case -5:
                                    rigaMovimentoAnaliticoCdcCollegatoEntity.DescrizioneLinkIdRiga = "Spese Accessorie";
                                    break;
                                case -1:
                                    rigaMovimentoAnaliticoCdcCollegatoEntity.DescrizioneLinkIdRiga = "Spese Bolli";
                                    break;
                                case -4:
                                    rigaMovimentoAnaliticoCdcCollegatoEntity.DescrizioneLinkIdRiga = "Spese Imballo";
                                    break;
                                case -2:
                                    rigaMovimentoAnaliticoCdcCollegatoEntity.DescrizioneLinkIdRiga = "Spese Incasso";
                                    break;
                                case -3:
                                    rigaMovimentoAnaliticoCdcCollegatoEntity.DescrizioneLinkIdRiga = "Spese Spedizione";
                                    break;
                                case -6:
                                    rigaMovimentoAnaliticoCdcCollegatoEntity.DescrizioneLinkIdRiga = "Spese Varie";
                                    break;
                                default:
                                    rigaMovimentoAnaliticoCdcCollegatoEntity.DescrizioneLinkIdRiga = string.Empty;
                                    break;
                            }

                            // The row is added after numbering, so it counts toward the next
                            // copy's link number.
                            entityDestinazione.GetMovimentoAnaliticoCdc().Righe.Add(rigaMovimentoAnaliticoCdcCollegatoEntity);
                        }
                    }
                }
            }
        }
    }
}
