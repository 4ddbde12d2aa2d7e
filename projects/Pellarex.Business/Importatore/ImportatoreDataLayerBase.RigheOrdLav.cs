/*
 * Loads the production-order lines (TipoRiga 8) tied to one evasion row, from the document and
 * line that the row's IdDocumentoLink and IdRigaLink point to. Each of the three methods builds
 * its own SQL text, runs it through a fresh DataDB from DataDBFactory and appends the result to a
 * caller-owned DataTable passed by ref. GetRigheOrdLav returns lines aggregated over their open
 * evasion details, enriched with article, warehouse, price-list and accounting data. The other two
 * return the movement details (lots, serials, coordinates, variants) and the raw evasion details
 * for the same lines. The methods share no state and need no call order; all three read the same
 * source-row fields.
 */
using System;
using System.Data;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Enum;

namespace Pellarex.Importatore
{
    public abstract partial class ImportatoreDataLayerBase : DataLayerBase
    {
        /// <summary>
        /// Builds a two-stage query: a CTE that sums the evasion quantities per document line, then
        /// an outer SELECT that joins each aggregated line back to its row and its lookup tables.
        /// The result is merged into dtRighe, which may arrive null and is created from the first
        /// non-empty result.
        /// </summary>
        protected virtual void GetRigheOrdLav(DataRow drRigheEvasione, string tempTableRighe, ref DataTable dtRighe)
        {
            StringBuilder sb = new StringBuilder();
            // A new DataDB is created per call, so nothing is shared with the other loaders in
            // this class.
            DataDB dataBase = DataDBFactory.DBCreate();

            //UPPER CTE TO GROUP BY BY DOCUMENT AND LINE
            sb.Append("; WITH CTE AS ");
            sb.Append("( ");
            sb.Append("SELECT ");
            // The CTE yields one row per document and line (plus the grouped Chiusa value), which
            // the outer query joins back to PASDocRighe by IdDoc and IdRiga.
            sb.Append("T.IdDoc, R.IdRiga, T.NumeroDocumento, T.DataDocumento, ");

            // The numbering column name comes from a virtual method and is inserted raw; the same
            // expression must also appear in the GROUP BY below, or SQL Server rejects the
            // non-aggregated column.
            sb.Append("T." + this.CampoCodiceNumerazione() + " AS ImportatoreCodiceNumerazione, ");

            // For lines that are not type 3, a line counts as closed when the evaded quantity
            // reaches the detail quantity, with closed details counted at full detail quantity.
            // Because the WHERE keeps only DE.Chiusa = 0, only Qta counts here: details of 10 with
            // 10 evaded give 1; with 4 evaded they give 0.
            sb.Append("Chiusa = CASE WHEN TIPORIGA = 3 ");
            sb.Append("THEN CASE WHEN R.TipoRiga = 3 ");
            sb.Append("THEN DE.Chiusa ELSE CONVERT(bit, 0) END ");
            sb.Append("ELSE CASE WHEN SUM(CASE WHEN de.chiusa = 1 THEN de.qtadettaglio ELSE de.Qta END) >= SUM(de.QtaDettaglio) ");
            sb.Append(" THEN CONVERT(bit, 1) ELSE CONVERT(bit, 0) END END, ");

            // Each SUM runs over all open evasion rows of the line. QtaDaEvadere is detail minus
            // evaded per row, so detail 10 and evaded 4 leave 6 still to evade.
            sb.Append("SUM(DE.QtaDettaglioBase) as QtaDettaglioBase, ");
            sb.Append("SUM(DE.QtaDettaglio) AS QtaDettaglio, ");
            sb.Append("SUM(DE.Qta) AS QtaEvasa, ");
            sb.Append("SUM(DE.QtaBase) AS QtaEvasaBase, ");
            sb.Append("SUM(DE.QtaDettaglio - DE.Qta) AS QtaDaEvadere, ");
            sb.Append("SUM(DE.QtaDettaglioBase - DE.QtaBase) AS QtaDaEvadereBase, ");
            sb.Append("SUM(DE.QtaCrossAreaBase) as QtaCrossAreaBase, ");
            sb.Append("SUM(DE.QtaCrossArea) AS QtaCrossArea, ");

            // Column sets differ by source family. The non-Fiscale branch selects
            // T.ChiusuraAValore without aggregating it, and the GROUP BY below adds that column
            // for the same families, so keep both checks in step.
            if (Entity.TipoFamigliaSource == TipoFamigliaDocumento.Fiscale)
            {
                // Fiscale sources read produced quantities; every other family reads
                // subcontractor, worked and evaded-value columns instead, so the result columns
                // differ by family.
                sb.Append("SUM(DE.QtaProdotta) AS QtaProdotta, ");
                sb.Append("SUM(DE.QtaProdottaBase) AS QtaProdottaBase, ");
            }
            else
            {
                sb.Append("SUM(DE.QtaTerzista) AS QtaTerzista, ");
                sb.Append("SUM(DE.QtaTerzistaBase) AS QtaTerzistaBase, ");
                sb.Append("SUM(DE.QtaLavorata) AS QtaLavorata, ");
                sb.Append("SUM(DE.QtaLavorata) AS QtaLavorataBase, ");
                sb.Append("SUM(DE.ValoreEvaso) AS ValoreEvaso, ");
                sb.Append("T.ChiusuraAValore, ");
            }

            // Marks the line as imported when any evasion row carries a positive
            // TipoDocumentoLink; rows all at 0 give 0.
            sb.Append("RigaImportata = CONVERT(BIT, CASE WHEN SUM(DE.TipoDocumentoLink) > 0 THEN 1 ELSE 0 END), ");
            sb.Append("T.IdAnagrafica, T.TipoAnagrafica, T.TipoDocumento ");
            // Table names are written as placeholders and replaced after the CTE text is complete.
            sb.Append("FROM {T} AS T ");
            sb.Append("INNER JOIN {R} AS R ON T.IdDoc = R.IdDoc ");
            // Only the first detail of each line (NrDettaglio = 1) enters the aggregation.
            sb.Append("INNER JOIN {DR} AS DR ON R.IdDoc = DR.IdDoc AND R.IdRiga = DR.IDRiga AND DR.NrDettaglio = 1 ");
            sb.Append("INNER JOIN {DM} AS DM ON DR.IdDoc = DM.IdDoc AND DR.IDRiga = DM.IdRiga AND DR.NrDettaglio = DM.NrDettaglio ");
            sb.Append("INNER JOIN {DE} AS DE ON DM.IdDoc = DE.IdDoc AND DM.IdRiga = DE.IdRiga AND DM.NrDettaglio = DE.NrDettaglio AND DM.NrDettaglioMov = DE.NrDettaglioMov ");

            // Same filter as the two other loaders: lines of the linked document whose
            // LinkCodArtPadre equals the linked line id. The ids are read as int and formatted
            // straight into the SQL text.
            sb.AppendFormat("WHERE R.IdDoc = {0} ", drRigheEvasione.GetField<int>("IdDocumentoLink"));
            // Closed evasion rows are excluded before grouping, so a line whose details are all
            // closed yields no CTE row and disappears from the result.
            sb.Append("AND R.TipoRiga = 8 AND DE.Chiusa = 0 ");
            sb.AppendFormat("AND R.LinkCodArtPadre = {0} ", drRigheEvasione.GetField<int>("IdRigaLink"));

            // The CASE here repeats the inner CASE of the Chiusa column, so type-3 lines are split
            // by their detail's closed flag while other lines group to a single row.
            sb.Append("GROUP BY T.IdDoc, R.IdRiga, R.TipoRiga, T.IdAnagrafica, T.TipoAnagrafica, T.TipoDocumento, T.NumeroDocumento, T.DataDocumento, T." + this.CampoCodiceNumerazione() + ", CASE WHEN R.TipoRiga = 3 THEN DE.Chiusa ELSE CONVERT(bit, 0) END ");
            if (Entity.TipoFamigliaSource != TipoFamigliaDocumento.Fiscale)
            {
                sb.Append(", T.ChiusuraAValore ");
            }
            sb.Append(") ");

            // First replacement pass, done before the outer query is appended; the outer query's
            // {R} and {D} placeholders are resolved in the second pass further down.
            sb.Replace("{T}", "PASDocTeste");
            sb.Replace("{R}", "PASDocRighe");
            sb.Replace("{DR}", "PASDocDettaglioRighe");
            sb.Replace("{DM}", "PASDocDettaglioMovimentazione");
            sb.Replace("{DE}", "PASDocDettaglioEvasione");

            //SELECT THE CTE TABLE
            sb.Append("SELECT DISTINCT R.*,DE.Chiusa AS RigaChiusa,DE.QtaEvasa,DE.RigaImportata, DE.NumeroDocumento AS ImportatoreNumeroDocumento, DE.DataDocumento AS ImportatoreDataDocumento, ");
            // From here DE is the alias of the CTE, not of PASDocDettaglioEvasione, so DE.QtaEvasa
            // and DE.RigaImportata are the aggregated values.
            sb.Append("DE.ImportatoreCodiceNumerazione, ");

            // Article packing and weight data get an Imp suffix so they do not collide with
            // columns of the same name taken from R.*.
            sb.Append("NrColliImp = MAGAnagraficaArticoli.NrColli, ");
            sb.Append("PesoNettoImp = MAGAnagraficaArticoli.PesoNetto, ");
            sb.Append("PesoLordoImp = MAGAnagraficaArticoli.PesoLordo, ");
            sb.Append("CubaggioImp = MAGAnagraficaArticoli.Cubaggio, ");

            // The article is LEFT JOINed, so ISNULL turns missing flags into 0 and keeps lines
            // without an article in the result.
            sb.Append("MAGAnagraficaArticoli.NrPezziPerCollo, ISNULL(MAGAnagraficaArticoli.FlagSoggettoConai,0) AS FlagSoggettoConai,MAGAnagraficaArticoli.CodMaterialeConai, ");
            sb.Append("MAGAnagraficaArticoli.IdTipologiaConai, ISNULL(MAGAnagraficaArticoli.TipoArticoloProduzione,0) as TipoArticoloProduzione, ");
            sb.Append("ISNULL(MAGAnagraficaArticoli.ContributoRAEE,0) as IsContributoRAEE, ");
            sb.Append("ISNULL(MAGAnagraficaArticoli.SoggettoContributoRAEE,0) as SoggettoRAEE, ");
            sb.Append("ISNULL(MAGAnagraficaArticoli.GestitoLotti,0) as GestitoLotti, ");
            sb.Append("ISNULL(MAGAnagraficaArticoli.LottiAutomatici,0) as LottiAutomatici, ");
            sb.Append("MAGParametriLotti.CaricoAutomatico As LottiCaricoAutomatico, ");
            sb.Append("MAGParametriLotti.ScaricoAutomatico As LottiScaricoAutomatico, ");
            sb.Append("ISNULL(MAGAnagraficaArticoli.GeneraCodiceLottoPreSalvataggio,0) as GeneraCodiceLottoPreSalvataggio, ");
            sb.Append("ISNULL(MAGAnagraficaArticoli.GestitoMatricole,0) as GestitoMatricole, ");
            sb.Append("ISNULL(MAGAnagraficaArticoli.MatricoleAutomatiche,0) as MatricoleAutomatiche, ");
            sb.Append("MAGParametriMatricole.CaricoAutomatico As MatricoleCaricoAutomatico, ");
            sb.Append("MAGParametriMatricole.ScaricoAutomatico As MatricoleScaricoAutomatico, ");
            sb.Append("ISNULL(MAGAnagraficaArticoli.MatricolaEsterna,0) as MatricolaEsterna, ISNULL(MAGAnagraficaArticoli.MatricolaEsternaObbligatoria, 0) as MatricolaEsternaObbligatoria, ");
            sb.Append("ISNULL(MAGAnagraficaArticoli.GeneraCodiceMatricolaPreSalvataggio,0) as GeneraCodiceMatricolaPreSalvataggio, ");
            sb.Append("ISNULL(MAGAnagraficaArticoli.GestitoVarianti,0) as GestitoVarianti,   ISNULL(MAGAnagraficaArticoli.NrVarianti,0) as NrVarianti, ");
            sb.Append("ISNULL(MAGAnagraficaArticoli.CodUnMisBase,'') as CodUnMisBase, ");

            sb.Append("MAGAnagraficaArticoli.CodClasseNumerazioneLotti, MAGAnagraficaArticoli.CodClasseNumerazioneMatricole, ");
            sb.Append("Deposito1.GestisceUbicazioni as Deposito1_GestisceUbicazioni, Deposito2.GestisceUbicazioni as Deposito2_GestisceUbicazioni, ");
            sb.Append("Deposito1.UbicazioniFacoltative as Deposito1_UbicazioniFacoltative, Deposito2.UbicazioniFacoltative as Deposito2_UbicazioniFacoltative, ");
            sb.Append("Deposito1.NumeroCoordinate as Deposito1_NumeroCoordinate, Deposito2.NumeroCoordinate as Deposito2_NumeroCoordinate, ");
            sb.Append("MAGAnagraficaArticoli.IdClasseCollaudo, Deposito1.TipologiaDepositoQualita as Deposito1_TipoDepositoQualita, Deposito2.TipologiaDepositoQualita as Deposito2_TipoDepositoQualita, ");
            sb.Append("ISNULL(GeneraRateiRisconti,0) As GeneraRateiRisconti, MAGAnagraficaArticoli.FattoreConversioneVariabile, ");
            sb.Append("ISNULL(MAGContributiCONAI.ImportoContributoConaiTONEURO,0) As MAGImportoContributoConaiTONEURO ,");
            sb.Append("ISNULL(MAGArticoliDatiIntra.NonGenerareDatiIntrastat,0) as NonGenerareDatiIntrastat, ");
            sb.Append("ISNULL(MAGAnagraficaArticoli.CodLineaProdotto,'') as CodLineaProdotto, ");
            // CONAI amounts are returned as zero-valued columns with fixed types; the query
            // computes no CONAI value.
            sb.Append("convert(money,0) As PercEsenzConai, convert(bit,0) AS FlagSoggettoConaiAnagrafico,");
            sb.Append("convert(money,0) As ImportoContributoConaiTONEURO, ");
            sb.Append("convert(money,0) As ImportoConai, convert(money,0) As ImportoConaiVB, convert(decimal(19,8),0) As qtaConai, ");
            sb.Append("MAGAnagraficaArticoli.TipoAcquisizione, ");
            // CodUnitaBusiness is always returned empty.
            sb.Append("'' as CodUnitaBusiness, ");

            //Flag per gestire le giacenze
            sb.Append("Causale1.MovDaDepADep As Causale1_MovDaDepADep, Causale1.MovimentoAValore AS Causale1_MovimentoAValore, Causale1.FlagQtaDisponibile As Causale1_FlagQtaDisponibile, ");
            // Causale1 and Causale2 belong to detail 1 and detail 2 of the line, giving flags for
            // both movement sides.
            sb.Append("Causale2.MovDaDepADep As Causale2_MovDaDepADep, Causale2.FlagQtaDisponibile As Causale2_FlagQtaDisponibile, ");

            //Dalle causali posso estrapolare i dati che mi servono
            //Mi servono i dati delle causali magazzino lato uscita e lato entrata per poter movimentare successivamente la giacenza untilizzando quelle informazioni
            sb.Append("Dettaglio1.CodCausale AS CodCausale1, Dettaglio1.CodDep AS CodDep1, ");
            sb.Append("Dettaglio2.CodCausale AS CodCausale2, Dettaglio2.CodDep AS CodDep2, ");
            sb.Append("Convert(money,0) as percEsenzConai, Convert(money,0) as ImportoContributoConaiTONEURO, ");
            sb.Append("Convert(money,0) as ImportoConai, Convert(money,0) as ImportoConaiVB, Convert(decimal(19,8),0) as QtaConai, ");

            // Remaining quantity taken from the CTE aggregation, not from the row table.
            sb.Append("DE.QtaDaEvadere, ");
            // Maps NoMagazzino 0 to 1 and 1 to 0; a missing article (NULL) falls to ELSE and gives
            // 0.
            sb.Append("IsRigaDiMagazzino = CONVERT(BIT,CASE MAGAnagraficaArticoli.NoMagazzino WHEN 0 THEN 1 WHEN 1 THEN 0 ELSE 0 END), ");
            sb.Append("Listino.DescrizioneListino, TipoPrezzoListino= ISNULL(Listino.TipoPrezzo,0),  TipoListino = ISNULL(Listino.TipoListino,0) ");
            sb.Append(", QtaTotale = STDPromozioneTesta.QtaTotale, QtaPagata = STDPromozioneTesta.QtaPagata ");
            // The C# literal puts a quoted single-quote string into the SQL, used both as the
            // ISNULL default and as the comparison value, so a missing PRDDistintaTesta match
            // gives 0 and a found code gives 1.
            sb.Append(", IsDistintaBase = CONVERT(BIT, CASE ISNULL(PRDDistintaTesta.CodDistinta,'''') WHEN '''' THEN 0 ELSE 1 END) ");
            sb.Append(", TipoDistinta = ISNULL(PRDDistintaTesta.TipoDistinta,0) ");
            sb.Append(", GeneraMovCDC = STDPianoDeiConti.GeneraMovCDC, GeneraMovCom = STDPianoDeiConti.GeneraMovCom, CodRipartoAna = STDPianoDeiConti.CodRipartoAna, CategoriaMerceologica = MAGAnagraficaArticoli.CodMerc ");

            //Aggiunta gestione Kit e Bundle
            sb.Append(", ElementoDiKit = CAST(0 AS BIT), ElementoDiBundle = CAST(0 AS BIT) ");

            //Aggiunta gestione flag gestioneQuantita da Fatturare
            sb.Append(", AbilitaGestioneQuantitaNonFatturata = MAGFamiglie.AbilitaGestioneQuantitaNonFatturata ");

            //Aggiunta riferimento riga DDT ricevuto collegato a questa riga
            sb.AppendFormat(", IdDocumentoDdtRicevutoCollegato = {0} ", drRigheEvasione.GetField<int>("IdDoc"));
            // Both ids come from the evasion row being processed, so every returned line carries
            // the same back-reference to that row.
            sb.AppendFormat(", IdRigaDdtRicevutoCollegato = {0} ", drRigheEvasione.GetField<int>("IdRiga"));

            //Joined with the CTE table
            sb.Append("FROM CTE DE ");

            //Inner Joined with the hub table
            sb.Append("INNER JOIN {R} R ON DE.IdDoc = R.IdDoc AND DE.IdRiga = R.IdRiga ");

            //Di default questi campi riempiono l'informazione relativa al riferimento 1
            //Di default Left join per recuperare e popolare le informazioni del magazzino
            sb.Append("LEFT JOIN {D} As Dettaglio1 ON R.IdDoc = Dettaglio1.IdDoc AND R.IdRiga = Dettaglio1.IdRiga AND Dettaglio1.NrDettaglio = 1 ");

            //In base alle informazioni oggetto estrapolo i record su tabelle diverse.
            sb.Append("LEFT JOIN MAGCausaliMagazzino As Causale1 ON Dettaglio1.CodCausale = Causale1.CodCausale ");
            // LEFT JOINs keep the line when detail 1, its causal or its depot is missing; the
            // related columns are then NULL.
            sb.Append("LEFT JOIN MAGDepositi As Deposito1 ON Dettaglio1.CodDep = Deposito1.CodDep ");

            // Detail 2, when present, supplies the second causal and depot.
            sb.Append("LEFT JOIN {D} As Dettaglio2 ON R.IdDoc = Dettaglio2.IdDoc AND R.IdRiga = Dettaglio2.IdRiga AND Dettaglio2.NrDettaglio = 2 ");
            sb.Append("LEFT JOIN MAGCausaliMagazzino As Causale2 ON Dettaglio2.CodCausale = Causale2.CodCausale ");
            sb.Append("LEFT JOIN MAGDepositi As Deposito2 ON Dettaglio2.CodDep = Deposito2.CodDep ");

            //Left join finali dove recupero i record di tutte le righe generiche con i record dell'articolo
            sb.Append("LEFT JOIN MAGAnagraficaArticoli ON R.CodArt = MAGAnagraficaArticoli.CodArt ");
            // Each lookup is a LEFT JOIN, so missing CONAI, account, price list, promotion, lot or
            // serial parameters only leave their columns NULL.
            sb.Append("LEFT JOIN MAGContributiCONAI ON MAGAnagraficaArticoli.CodMaterialeConai = MAGContributiCONAI.CodMateriale ");
            sb.Append("LEFT JOIN STDPianoDeiConti on R.CodConto = STDPianoDeiConti.CodConto ");
            sb.Append("LEFT JOIN STDListinoTesta Listino ON R.IdListino = Listino.IdListino ");
            sb.Append("LEFT JOIN ANACommesse ON R.CodCommessa = ANACommesse.CodCommessa ");
            sb.Append("LEFT JOIN STDAnagraficaClienti ON ANACommesse.IdCliente = STDAnagraficaClienti.IdAnagrafica ");
            sb.Append("LEFT JOIN STDPromozioneTesta ON R.IdPromozione = STDPromozioneTesta.IdPromozione ");
            sb.Append("LEFT JOIN MAGParametriLotti ON MAGAnagraficaArticoli.CodClasseNumerazioneLotti = MAGParametriLotti.CodClasse ");
            sb.Append("LEFT JOIN MAGParametriMatricole ON MAGAnagraficaArticoli.CodClasseNumerazioneMatricole = MAGParametriMatricole.CodClasse ");
            sb.Append("LEFT JOIN MAGArticoliDatiIntra ON MAGAnagraficaArticoli.CodArt = MAGArticoliDatiIntra.CodArt ");
            // A bill of materials is matched by article code, which feeds IsDistintaBase and
            // TipoDistinta.
            sb.Append("LEFT JOIN PRDDistintaTesta ON MAGAnagraficaArticoli.CodArt = PRDDistintaTesta.CodDistinta ");
            sb.Append("LEFT JOIN MAGFamiglie ON MAGAnagraficaArticoli.CodFamiglia = MAGFamiglie.CodFamiglia ");

            sb.Append("ORDER BY ");

            // Lines-only mode without per-document ordering sorts by the linked document's number;
            // every other combination sorts by document id, then line number.
            if(!Entity.OrdinaPerDocumento && Entity.SoloRighe)
            {
                sb.Append("DE.NumeroDocumento ASC, R.NrRiga ");
            }
            else
            {
                sb.Append("R.IdDoc ASC, R.NrRiga ASC ");
            }

            // Second pass for the outer query's placeholders; the earlier pass left no
            // placeholders in the CTE text.
            sb.Replace("{R}", "PASDocRighe");
            sb.Replace("{T}", "PASDocTeste");
            sb.Replace("{D}", "PASDocDettaglioRighe");

            DataTable righeTeste = new DataTable();

            // ExecuteRead fills the new table, so its schema is whatever columns the query
            // returned.
            dataBase.ExecuteRead(righeTeste, sb.ToString());

            // ElementoDiKit and ElementoDiBundle come back from SQL as 0; the table is handed to
            // this method before it is merged into the accumulator.
            ImpostaElementoDiKitOrBundle(righeTeste);

            // An empty result leaves dtRighe untouched, including when it is still null. The first
            // non-empty result becomes the accumulator itself; later ones are copied in row by row
            // with ImportRow, so the first table's columns are the ones kept.
            if (righeTeste.Rows.Count > 0)
            {
                if (dtRighe == null)
                    dtRighe = righeTeste;
                else
                {
                    foreach (DataRow r in righeTeste.Rows)
                    {
                        dtRighe.ImportRow(r);
                    }
                }
            }
        }

        /// <summary>
        /// Reads the movement details of the same production-order lines, with lot or serial data,
        /// coordinate and variant descriptions, and the causal's availability flag, then merges
        /// them into dtRigheDettMovimentazione the same way GetRigheOrdLav merges its lines.
        /// </summary>
        protected virtual void GetRigheOrdLavDettaglioMovimentazione(DataRow drRigheEvasione, ref DataTable dtRigheDettMovimentazione)
        {
            StringBuilder sb = new StringBuilder();

            DataDB dataBase = DataDBFactory.DBCreate();

            // Every movement column is kept, and article, lot and serial codes are added under
            // readable names.
            sb.Append("SELECT DM.* , R.CodArt AS Articolo, AL.CodLotto Lotto, AM.CodMatricola Matricola, AM.CodMatricolaEsterna, ");

            // Lot data win when IdLotto is positive, otherwise serial data when IdMatricola is
            // positive; with neither, these CASE columns are NULL.
            sb.Append("CASE WHEN DM.IdLotto > 0 THEN AL.Anno WHEN DM.IdMatricola > 0 THEN AM.Anno END As Anno, ");

            sb.Append("CX.Descrizione CoordinataX, CY.Descrizione CoordinataY, CZ.Descrizione CoordinataZ, CW.Descrizione CoordinataW, ");

            sb.Append("DM.IdVariante1, ISNULL(V1.Descrizione,'') AS Variante1, DM.IdVariante2, ISNULL(V2.Descrizione,'') AS Variante2, ");
            sb.Append("DM.IdVariante3, ISNULL(V3.Descrizione,'') AS Variante3, DM.IdVariante4, ISNULL(V4.Descrizione,'') AS Variante4, ");
            sb.Append("DM.IdVariante5, ISNULL(V5.Descrizione,'') AS Variante5, ");

            sb.Append("ISNULL(DM.Attributo,'') As Attributo, ISNULL(DM.CodCommessa, '') As CodCommessa, ISNULL(DM.CodSottoCommessa, '') As CodSottoCommessa, ");

            sb.Append("CASE WHEN DM.IdLotto > 0 THEN AL.Descrizione WHEN DM.IdMatricola > 0 THEN AM.Descrizione END As DescrizioneDettaglio, ");
            sb.Append("CASE WHEN DM.IdLotto > 0 THEN AL.IdAnagrafica WHEN DM.IdMatricola > 0 THEN AM.IdAnagrafica END As IdAnagrafica, ");
            sb.Append("CASE WHEN DM.IdLotto > 0 THEN AL.DataProduzione WHEN DM.IdMatricola > 0 THEN AM.DataProduzione END As DataProduzione, ");
            sb.Append("CASE WHEN DM.IdLotto > 0 THEN AL.DataCarico WHEN DM.IdMatricola > 0 THEN AM.DataCarico END As DataCarico, ");
            sb.Append("CASE WHEN DM.IdLotto > 0 THEN AL.DataScadenza WHEN DM.IdMatricola > 0 THEN AM.DataScadenza END As DataScadenza, ");
            sb.Append("CASE WHEN DM.IdLotto > 0 THEN AL.Riferimento WHEN DM.IdMatricola > 0 THEN AM.Riferimento END As Riferimento, ");
            sb.Append("CASE WHEN DM.IdLotto > 0 THEN AL.StatoQualita WHEN DM.IdMatricola > 0 THEN AM.StatoQualita END As StatoQualita, ");

            // The stock, availability and packing columns are constants (zero, NULL or empty), so
            // the returned table carries them even though the query computes no value for them.
            sb.Append("C.FlagQtaDisponibile, QtaGiacenza = CONVERT(DECIMAL(19,8),0), QtaGiacenzaBase = CONVERT(DECIMAL(19,8),0), ");
            sb.Append("QtaPresuntoDisponibile = CONVERT(DECIMAL(19,8),0), QtaPresuntoDisponibileBase = CONVERT(DECIMAL(19,8),0), ");
            sb.Append("QtaVendibile = CONVERT(DECIMAL(19,8),0), QtaVendibileBase = CONVERT(DECIMAL(19,8),0), ");
            sb.Append("CriterioScarico = 0, DataCarico = CONVERT(Datetime,Null), DataScadenza = CONVERT(Datetime,Null), DataProduzione = CONVERT(Datetime,Null), ");
            sb.Append("ColloF = CONVERT(VARCHAR(25),''), ColloP = CONVERT(VARCHAR(25),'') ");

            sb.Append("FROM PASDocDettaglioMovimentazione DM ");

            // Unlike GetRigheOrdLav, all detail numbers are included, not only detail 1.
            sb.Append("INNER JOIN PASDocDettaglioRighe DR ON DM.IdDoc = DR.IdDoc AND DM.IdRiga = DR.IdRiga AND DM.NrDettaglio = DR.NrDettaglio ");

            sb.Append("INNER JOIN PASDOCRighe R ON DR.IdDoc = R.IdDoc AND DR.IdRiga = R.IdRiga ");

            // The inner join to the evasion details keeps only movements that have a matching
            // evasion row.
            sb.Append("INNER JOIN PASDocDettaglioEvasione DE ON DM.IdDoc = DE.IdDoc AND DM.IdRiga = DE.IdRiga AND DM.NrDettaglio = DE.NrDettaglio ");
            sb.Append("AND DM.NrDettaglioMov = DE.NrDettaglioMov ");

            // Lots, serials, coordinates and variants are optional, so outer joins keep the
            // movement and leave their descriptions NULL; variant descriptions are turned into
            // empty strings by ISNULL.
            sb.Append("LEFT OUTER JOIN MAGAnagraficaLotti AL ON DM.IdLotto = AL.IdLotto ");
            sb.Append("LEFT OUTER JOIN MAGAnagraficaMatricole AM ON DM.IdMatricola = AM.IdMatricola ");

            sb.Append("LEFT OUTER JOIN MAGCoordinate CX ON DM.IdCoordinataX = CX.IdCoordinata ");
            sb.Append("LEFT OUTER JOIN MAGCoordinate CY ON DM.IdCoordinataY = CY.IdCoordinata ");
            sb.Append("LEFT OUTER JOIN MAGCoordinate CZ ON DM.IdCoordinataZ = CZ.IdCoordinata ");
            sb.Append("LEFT OUTER JOIN MAGCoordinate CW ON DM.IdCoordinataW = CW.IdCoordinata ");

            sb.Append("LEFT OUTER JOIN MAGVariantiRighe V1 ON DM.IdVariante1 = V1.IdVariante ");
            sb.Append("LEFT OUTER JOIN MAGVariantiRighe V2 ON DM.IdVariante2 = V2.IdVariante ");
            sb.Append("LEFT OUTER JOIN MAGVariantiRighe V3 ON DM.IdVariante3 = V3.IdVariante ");
            sb.Append("LEFT OUTER JOIN MAGVariantiRighe V4 ON DM.IdVariante4 = V4.IdVariante ");
            sb.Append("LEFT OUTER JOIN MAGVariantiRighe V5 ON DM.IdVariante5 = V5.IdVariante ");

            // The causal is resolved from the movement's own detail row, so detail 1 and detail 2
            // can carry different flags.
            sb.Append("LEFT OUTER JOIN MAGCausaliMagazzino C ON DR.Codcausale = C.Codcausale ");

            // Same line filter as the other loaders, but without the DE.Chiusa = 0 condition, so
            // movements of closed evasion rows are returned too.
            sb.AppendFormat("WHERE R.IdDoc = {0} ", drRigheEvasione.GetField<int>("IdDocumentoLink"));
            sb.Append("AND R.TipoRiga = 8 ");
            sb.AppendFormat("AND R.LinkCodArtPadre = {0} ", drRigheEvasione.GetField<int>("IdRigaLink"));

            DataTable righeDetMovimentazione = new DataTable();

            dataBase.ExecuteRead(righeDetMovimentazione, sb.ToString());

            // Same merge rule: nothing happens on an empty result, the first non-empty table is
            // adopted, and later rows are imported into it.
            if (righeDetMovimentazione.Rows.Count > 0)
            {
                if (dtRigheDettMovimentazione == null)
                    dtRigheDettMovimentazione = righeDetMovimentazione;
                else
                {
                    foreach (DataRow r in righeDetMovimentazione.Rows)
                    {
                        dtRigheDettMovimentazione.ImportRow(r);
                    }
                }
            }
        }

        /// <summary>
        /// Reads the raw evasion details of the same production-order lines and merges them into
        /// dtRigheDettEvasione, using the same merge rule as the other two loaders.
        /// </summary>
        protected virtual void GetRigheOrdLavDettaglioEvasione(DataRow drRigheEvasione, ref DataTable dtRigheDettEvasione)
        {
            StringBuilder sb = new StringBuilder();

            DataDB dataBase = DataDBFactory.DBCreate();

            // All evasion columns plus the line number, so callers can relate each detail to its
            // line.
            sb.Append("SELECT DE.*, R.NrRiga ");

            sb.Append("FROM PASDOCRighe AS R ");
            // As in GetRigheOrdLav, only the first detail of each line is joined; evasion rows
            // under other detail numbers are not returned.
            sb.Append("INNER JOIN PASDocDettaglioRighe AS DR ON R.IdDoc = DR.IdDoc AND R.IdRiga = DR.IDRiga AND DR.NrDettaglio = 1 ");
            sb.Append("INNER JOIN PASDocDettaglioMovimentazione AS DM ON DR.IdDoc = DM.IdDoc AND DR.IDRiga = DM.IdRiga AND DR.NrDettaglio = DM.NrDettaglio ");
            sb.Append("INNER JOIN PASDocDettaglioEvasione AS DE ON DM.IdDoc = DE.IdDoc AND DM.IdRiga = DE.IdRiga AND DM.NrDettaglio = DE.NrDettaglio AND DM.NrDettaglioMov = DE.NrDettaglioMov ");

            // No closed filter here, so closed and open evasion rows are both returned, unlike the
            // aggregated query.
            sb.AppendFormat("WHERE R.IdDoc = {0} ", drRigheEvasione.GetField<int>("IdDocumentoLink"));
            sb.Append("AND R.TipoRiga = 8 ");
            sb.AppendFormat("AND R.LinkCodArtPadre = {0} ", drRigheEvasione.GetField<int>("IdRigaLink"));

            DataTable righeDestEvasione = new DataTable();

            dataBase.ExecuteRead(righeDestEvasione, sb.ToString());

            // An empty result leaves the accumulator unchanged, including when it is still null.
            if (righeDestEvasione.Rows.Count > 0)
            {
                if (dtRigheDettEvasione == null)
                    dtRigheDettEvasione = righeDestEvasione;
                else
                {
                    foreach (DataRow r in righeDestEvasione.Rows)
                    {
                        dtRigheDettEvasione.ImportRow(r);
                    }
                }
            }
        }
    }
}
