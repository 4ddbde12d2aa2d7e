/*
 * Loads the warehouse movement details of one production document into a
 * MovimentoMagazzinoAvanzamentoOrdineProduzione, but only when the advancement is a pick
 * (TipoAvanzamento.Prelievo). It runs two SQL reads, each built in a StringBuilder. The first read
 * takes header-level details from the PRDDocTeste tables, joined to the OrdiniProduzione.Master
 * temp table. The second takes row-level details from the PRDDocRighe tables, joined to
 * OrdiniProduzione.Slave, and appends them after the first. Both reads subtract the summed evasion
 * quantities from each stored detail. When a DettagliMovimentazioneTeste or
 * DettagliMovimentazioneRighe table name is set, a UNION ALL branch takes the rows of that temp
 * table in place of the stored details, and the company flag AbilitaGestioneAttributiDettagli adds
 * thirty attribute columns to every branch at once.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Magazzino;
using Pellarex.Produzione;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Pellarex.Entity;
using Pellarex.Enum;

namespace Pellarex.ProduzioneAvanzata
{
    public partial class ComandoProduzioneDataLayer : DataLayerBase
    {
        /// <summary>
        /// Fills movimentoMagazzinoAvanzamentoOrdineProduzione.DettagliMovimentazione for the
        /// document in its IdDocumento. The temp tables named by OrdiniProduzione.Master and
        /// OrdiniProduzione.Slave must already be filled before the call, because both queries
        /// inner-join them and read their selection and quantity columns in the WHERE clauses. A
        /// document with no selected row there yields no details from that query.
        /// </summary>
        protected void CompilaDettaglioMovimentazione_MovimentoMagazzinoAvanzamentoOrdineProduzione(TipoAvanzamento tipoAvanzamento, ComandoProduzioneEntity comandoProduzioneEntity, MovimentoMagazzinoAvanzamentoOrdineProduzione movimentoMagazzinoAvanzamentoOrdineProduzione)
        {
            // One builder serves both queries, so it is cleared before each of them and the
            // row-level SQL never carries text from the header-level SQL.
            StringBuilder queryString = new StringBuilder();
            // The same DataDB instance runs both reads, first the header-level one and then the
            // row-level one.
            DataDB dataDB = DataDBFactory.DBCreate();
            // Company parameters are read once. Their AbilitaGestioneAttributiDettagli flag is
            // tested at every point where attribute columns or attribute joins are emitted, so the
            // outer list and every inner branch always agree on column count.
            ParametriAzienda parOrdineFatturazione = AlbeTorCommon.GetParametriAzienda(AlbeTor);

            // Only picking loads details here. Any other tipoAvanzamento skips the whole block and
            // leaves DettagliMovimentazione exactly as the caller passed it.
            if (tipoAvanzamento == TipoAvanzamento.Prelievo)
            {
                #region Query dettagli prodotto finito

                // Header-level query: movement details attached to the document head, each with
                // the quantity still open after evasion.
                queryString.Clear();
                // The CTE totals the evasion rows for each movement detail key (IdDoc, IdRiga,
                // NrDettaglio, NrDettaglioMov). Example: two evasion rows for the same key with
                // Qta 3 and 2 give one CTE row with Qta 5, and the branch below subtracts that 5
                // from the stored quantity.
                queryString.Append(";WITH CTE_PRDDocTesteDettaglioEvasione AS( ");
                queryString.Append("    SELECT DISTINCT DE.IdDoc, DE.IdRiga, DE.NrDettaglio, DE.NrDettaglioMov, ");
                queryString.Append("        QtaDettaglio = SUM(DE.QtaDettaglio), QtaDettaglioBase = SUM(DE.QtaDettaglioBase), ");
                queryString.Append("        Qta = SUM(DE.Qta), QtaBase = SUM(DE.QtaBase) ");
                queryString.Append("    FROM PRDDocTesteDettaglioEvasione DE ");
                // Limits the totals to documents present in the master temp table, so evasion rows
                // of other documents are never summed.
                queryString.AppendFormat("INNER JOIN {0} AS Simulazione ON DE.IdDoc = Simulazione.IdDoc ", OrdiniProduzione.Master.TableName);
                queryString.Append("    GROUP BY DE.IdDoc, DE.IdRiga, DE.NrDettaglio, DE.NrDettaglioMov    ) ");
                // The outer SELECT reads the derived table Dettagli, which may combine stored
                // details and temp-table details. DISTINCT drops rows that match in every listed
                // column, even when the two matching rows come from different branches. Each
                // column named here must exist in the first inner branch, because that branch
                // names the derived table's columns.
                queryString.Append("SELECT DISTINCT ");
                queryString.Append("Dettagli.IdDoc, Dettagli.IdRiga, Dettagli.NrDettaglio,  ");
                queryString.Append("Dettagli.NrDettaglioMov, ");
                queryString.Append("Dettagli.QtaDettaglio, Dettagli.QtaDettaglioBase, Dettagli.QtaNonFatturata, Dettagli.QtaNonFatturataBase, Dettagli.FattoreConversione, Dettagli.IdMatricola, Dettagli.IdLotto, Dettagli.IdCoordinataX,  ");
                queryString.Append("Dettagli.IdCoordinataY, Dettagli.IdCoordinataZ, Dettagli.IdCoordinataW, Dettagli.IdVariante1, Dettagli.IdVariante2, Dettagli.IdVariante3, Dettagli.IdVariante4, Dettagli.IdVariante5, Dettagli.Attributo, Dettagli.CodCommessa, Dettagli.CodSottoCommessa, Dettagli.NrDettaglioMovLink,  ");
                queryString.Append("Dettagli.NrRigaDettaglioFiltrato, Dettagli.Articolo, Dettagli.Lotto, Dettagli.Matricola, Dettagli.CoordinataX, Dettagli.CoordinataY,  ");
                queryString.Append("Dettagli.CoordinataZ, Dettagli.CoordinataW, Dettagli.Variante1, Dettagli.Variante2, Dettagli.Variante3, Dettagli.Variante4, Dettagli.Variante5,  ");
                queryString.Append("Dettagli.DescrizioneDettaglio, Dettagli.IdAnagrafica, Dettagli.DataProduzione, Dettagli.DataCarico, Dettagli.DataScadenza, Dettagli.Riferimento, Dettagli.StatoQualita, Dettagli.FlagQtaDisponibile, Dettagli.QtaGiacenza, Dettagli.QtaGiacenzaBase,  ");
                queryString.Append("Dettagli.CriterioScarico, Dettagli.DettaglioSostituzione, Dettagli.DettaglioFittizioDaImportazione, Dettagli.RigaSostituita,  ");
                // The fixed list ends without a trailing comma, so the optional attribute block
                // below starts with one.
                queryString.Append("Dettagli.TipoDocumentoCollegato, Dettagli.IdRigaDocumentoCollegata, Dettagli.IdDocumentoCollegato ");
                // Thirty attribute columns are listed only when the company flag is on: ten text,
                // five numeric, five date and ten boolean. Both inner branches add the same thirty
                // under the same flag, in the same order, so the UNION ALL stays aligned.
                if (parOrdineFatturazione.AbilitaGestioneAttributiDettagli)
                {
                    queryString.Append(", Dettagli.AttText1, Dettagli.AttText2, Dettagli.AttText3, Dettagli.AttText4, Dettagli.AttText5, Dettagli.AttText6, Dettagli.AttText7, Dettagli.AttText8, Dettagli.AttText9, Dettagli.AttText10, ");
                    queryString.Append("Dettagli.AttNum1, Dettagli.AttNum2, Dettagli.AttNum3, Dettagli.AttNum4, Dettagli.AttNum5, Dettagli.AttDate1, Dettagli.AttDate2, Dettagli.AttDate3, Dettagli.AttDate4, Dettagli.AttDate5, Dettagli.AttBool1, Dettagli.AttBool2, Dettagli.AttBool3, Dettagli.AttBool4, Dettagli.AttBool5, Dettagli.AttBool6,  ");
                    queryString.Append("Dettagli.AttBool7, Dettagli.AttBool8, Dettagli.AttBool9, Dettagli.AttBool10 ");
                }
                queryString.Append("FROM( ");
                // First branch: details stored in PRDDocTesteDettaglioMovimentazione for the
                // document.
                queryString.Append("SELECT DISTINCT DM.IdDoc, DM.IdRiga, DM.NrDettaglio, ");
                // QtaDettaglio and QtaDettaglioBase become the open quantity: the stored quantity
                // minus the evaded total from the CTE, using Qta and QtaBase respectively.
                // Example: DM.QtaDettaglio 12 with evaded Qta totalling 7 returns 5. The
                // QtaNonFatturata columns are constant zeros in this branch, while the temp-table
                // branch reads them from its own rows.
                queryString.Append("DM.NrDettaglioMov, QtaDettaglio = DM.QtaDettaglio - DE.Qta, QtaDettaglioBase = DM.QtaDettaglioBase - DE.QtaBase, CAST(0 As decimal(19,8)) As QtaNonFatturata, CAST(0 As decimal(19,8)) As QtaNonFatturataBase, DM.FattoreConversione, ");
                queryString.Append("DM.IdMatricola, DM.IdLotto, DM.IdCoordinataX, DM.IdCoordinataY, DM.IdCoordinataZ, DM.IdCoordinataW, ");
                queryString.Append("DM.IdVariante1, DM.IdVariante2, DM.IdVariante3, DM.IdVariante4, DM.IdVariante5, DM.Attributo, DM.CodCommessa, DM.CodSottoCommessa, ");
                queryString.Append("DM.NrDettaglioMovLink, DM.NrRigaDettaglioFiltrato, ");
                // The article code comes from the document head T, so every detail in this branch
                // carries the head's article.
                queryString.Append("T.CodArt AS Articolo, AL.CodLotto Lotto, AM.CodMatricola Matricola, ");
                queryString.Append("CX.Descrizione CoordinataX, CY.Descrizione CoordinataY, CZ.Descrizione CoordinataZ, CW.Descrizione CoordinataW, ");
                queryString.Append("V1.Descrizione Variante1, V2.Descrizione Variante2, V3.Descrizione Variante3, V4.Descrizione Variante4, V5.Descrizione Variante5, ");
                // Each CASE takes lot data when IdLotto is positive, otherwise serial data when
                // IdMatricola is positive, and gives NULL when neither is set. Lot wins when both
                // are set. Example: IdLotto 0 and IdMatricola 8 take the values from AM.
                queryString.Append("CASE WHEN DM.IdLotto > 0 THEN AL.Descrizione WHEN DM.IdMatricola > 0 THEN AM.Descrizione END As DescrizioneDettaglio, ");
                queryString.Append("CASE WHEN DM.IdLotto > 0 THEN AL.IdAnagrafica WHEN DM.IdMatricola > 0 THEN AM.IdAnagrafica END As IdAnagrafica, ");
                queryString.Append("CASE WHEN DM.IdLotto > 0 THEN AL.DataProduzione WHEN DM.IdMatricola > 0 THEN AM.DataProduzione END As DataProduzione, ");
                queryString.Append("CASE WHEN DM.IdLotto > 0 THEN AL.DataCarico WHEN DM.IdMatricola > 0 THEN AM.DataCarico END As DataCarico, ");
                queryString.Append("CASE WHEN DM.IdLotto > 0 THEN AL.DataScadenza WHEN DM.IdMatricola > 0 THEN AM.DataScadenza END As DataScadenza, ");
                queryString.Append("CASE WHEN DM.IdLotto > 0 THEN AL.Riferimento WHEN DM.IdMatricola > 0 THEN AM.Riferimento END As Riferimento, ");
                queryString.Append("CASE WHEN DM.IdLotto > 0 THEN AL.StatoQualita WHEN DM.IdMatricola > 0 THEN AM.StatoQualita END As StatoQualita, ");
                // FlagQtaDisponibile comes from the causale of the detail row through the join
                // aliased C. The stock quantities and CriterioScarico are constant zeros, not
                // computed from any stock table.
                queryString.Append("C.FlagQtaDisponibile, QtaGiacenza = CONVERT(DECIMAL(19,8),0), QtaGiacenzaBase = CONVERT(DECIMAL(19,8),0), ");
                queryString.Append("CriterioScarico = 0, ");
                // Substitution, import and linked-document fields are constant zeros for stored
                // details; only RigaSostituita is read from DM.
                queryString.Append("CAST(0 As int) As DettaglioSostituzione, CAST(0 As Bit) As DettaglioFittizioDaImportazione, DM.RigaSostituita, ");
                queryString.Append("CAST(0 As int) As TipoDocumentoCollegato, CAST(0 As Int) As IdRigaDocumentoCollegata, CAST(0 As Int) As IdDocumentoCollegato ");
                if (parOrdineFatturazione.AbilitaGestioneAttributiDettagli)
                {
                    // This leading comma joins the attribute block to the fixed column list, which
                    // ends without one.
                    queryString.Append(",");                                                                   
                    // Attribute values follow the same lot-then-serial rule, reading the
                    // MAGAttributiLotto or MAGAttributiMatricola row joined further down.
                    queryString.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText1 WHEN DM.IdMatricola > 0 THEN ATTM.AttText1 END As AttText1, ");
                    queryString.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText2 WHEN DM.IdMatricola > 0 THEN ATTM.AttText2 END As AttText2, ");
                    queryString.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText3 WHEN DM.IdMatricola > 0 THEN ATTM.AttText3 END As AttText3, ");
                    queryString.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText4 WHEN DM.IdMatricola > 0 THEN ATTM.AttText4 END As AttText4, ");
                    queryString.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText5 WHEN DM.IdMatricola > 0 THEN ATTM.AttText5 END As AttText5, ");
                    queryString.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText6 WHEN DM.IdMatricola > 0 THEN ATTM.AttText6 END As AttText6, ");
                    queryString.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText7 WHEN DM.IdMatricola > 0 THEN ATTM.AttText7 END As AttText7, ");
                    queryString.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText8 WHEN DM.IdMatricola > 0 THEN ATTM.AttText8 END As AttText8, ");
                    queryString.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText9 WHEN DM.IdMatricola > 0 THEN ATTM.AttText9 END As AttText9, ");
                    queryString.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText10 WHEN DM.IdMatricola > 0 THEN ATTM.AttText10 END As AttText10, ");
                    queryString.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttNum1 WHEN DM.IdMatricola > 0 THEN ATTM.AttNum1 END As AttNum1, ");
                    queryString.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttNum2 WHEN DM.IdMatricola > 0 THEN ATTM.AttNum2 END As AttNum2, ");
                    queryString.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttNum3 WHEN DM.IdMatricola > 0 THEN ATTM.AttNum3 END As AttNum3, ");
                    queryString.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttNum4 WHEN DM.IdMatricola > 0 THEN ATTM.AttNum4 END As AttNum4, ");
                    queryString.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttNum5 WHEN DM.IdMatricola > 0 THEN ATTM.AttNum5 END As AttNum5, ");
                    queryString.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttDate1 WHEN DM.IdMatricola > 0 THEN ATTM.AttDate1 END As AttDate1, ");
                    queryString.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttDate2 WHEN DM.IdMatricola > 0 THEN ATTM.AttDate2 END As AttDate2, ");
                    queryString.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttDate3 WHEN DM.IdMatricola > 0 THEN ATTM.AttDate3 END As AttDate3, ");
                    queryString.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttDate4 WHEN DM.IdMatricola > 0 THEN ATTM.AttDate4 END As AttDate4, ");
                    queryString.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttDate5 WHEN DM.IdMatricola > 0 THEN ATTM.AttDate5 END As AttDate5, ");
                    queryString.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool1 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool1 END As AttBool1, ");
                    queryString.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool2 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool2 END As AttBool2, ");
                    queryString.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool3 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool3 END As AttBool3, ");
                    queryString.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool4 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool4 END As AttBool4, ");
                    queryString.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool5 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool5 END As AttBool5, ");
                    queryString.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool6 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool6 END As AttBool6, ");
                    queryString.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool7 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool7 END As AttBool7, ");
                    queryString.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool8 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool8 END As AttBool8, ");
                    queryString.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool9 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool9 END As AttBool9, ");
                    queryString.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool10 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool10 END As AttBool10 ");
                }
                // Inner joins to the detail row DR and the head T drop any movement detail that
                // lacks either of them.
                queryString.Append("FROM PRDDocTesteDettaglioMovimentazione DM ");
                queryString.Append("INNER JOIN PRDDocTesteDettaglio DR ON DM.IdDoc = DR.IdDoc AND DM.IdRiga = DR.IdRiga AND DM.NrDettaglio = DR.NrDettaglio ");
                queryString.Append("INNER JOIN PRDDocTeste T ON DR.IdDoc = T.IdDoc ");
                // Inner join to the evasion totals on the full four-part key. A stored detail with
                // no evasion row for that key is not returned by this branch.
                queryString.Append("INNER JOIN CTE_PRDDocTesteDettaglioEvasione DE ON DM.IdDoc = DE.IdDoc AND DM.IdRiga = DE.IdRiga AND DM.NrDettaglio = DE.NrDettaglio ");
                queryString.Append("AND DM.NrDettaglioMov = DE.NrDettaglioMov ");
                // Joined on IdDoc only, because head details belong to the whole document. The
                // selection and quantity columns tested in the WHERE clause come from this alias.
                queryString.AppendFormat("INNER JOIN {0} AS Simulazione ON T.IdDoc = Simulazione.IdDoc ", OrdiniProduzione.Master.TableName);
                // The override join and the IS NULL filter further down are emitted under the same
                // test, because the filter refers to the alias that only this join defines.
                if (!String.IsNullOrWhiteSpace(DettagliMovimentazioneTeste.TableName))
                {
                    // A document matches only if the temp table holds a row for it with IdRiga 1.
                    // Such a document then takes its details from the UNION ALL branch instead of
                    // the stored ones.
                    queryString.AppendFormat("LEFT JOIN {0} AS TempDettagliMovimentazione ON T.IdDoc = TempDettagliMovimentazione.IdDoc AND 1 = TempDettagliMovimentazione.IdRiga ", DettagliMovimentazioneTeste.TableName);
                }
                // Registry joins are left outer, so a detail with no lot, serial, coordinate or
                // variant still appears, with NULL codes and descriptions.
                queryString.Append("LEFT OUTER JOIN MAGAnagraficaLotti AL ON DM.IdLotto = AL.IdLotto ");
                queryString.Append("LEFT OUTER JOIN MAGAnagraficaMatricole AM ON DM.IdMatricola = AM.IdMatricola ");
                queryString.Append("LEFT OUTER JOIN MAGCoordinate CX ON DM.IdCoordinataX = CX.IdCoordinata ");
                queryString.Append("LEFT OUTER JOIN MAGCoordinate CY ON DM.IdCoordinataY = CY.IdCoordinata ");
                queryString.Append("LEFT OUTER JOIN MAGCoordinate CZ ON DM.IdCoordinataZ = CZ.IdCoordinata ");
                queryString.Append("LEFT OUTER JOIN MAGCoordinate CW ON DM.IdCoordinataW = CW.IdCoordinata ");
                queryString.Append("LEFT OUTER JOIN MAGVariantiRighe V1 ON DM.IdVariante1 = V1.IdVariante ");
                queryString.Append("LEFT OUTER JOIN MAGVariantiRighe V2 ON DM.IdVariante2 = V2.IdVariante ");
                queryString.Append("LEFT OUTER JOIN MAGVariantiRighe V3 ON DM.IdVariante3 = V3.IdVariante ");
                queryString.Append("LEFT OUTER JOIN MAGVariantiRighe V4 ON DM.IdVariante4 = V4.IdVariante ");
                queryString.Append("LEFT OUTER JOIN MAGVariantiRighe V5 ON DM.IdVariante5 = V5.IdVariante ");
                // The causale is looked up through the detail row's Codcausale, not through the
                // head's.
                queryString.Append("LEFT OUTER JOIN MAGCausaliMagazzino C ON DR.Codcausale = C.Codcausale ");
                // Attribute tables are joined through the registry keys. If the lot or serial has
                // no registry row, its attributes come back NULL as well.
                if (parOrdineFatturazione.AbilitaGestioneAttributiDettagli)
                {
                    queryString.Append("LEFT OUTER JOIN MAGAttributiLotto ATTL ON ATTL.IdLotto = AL.IdLotto ");
                    queryString.Append("LEFT OUTER JOIN MAGAttributiMatricola ATTM ON ATTM.IdMatricola = AM.IdMatricola ");
                }
                // Keeps only the document passed as @IdDoc, provided it is selected in the master
                // temp table, has a positive QtaDaVersare and has
                // CodCausaleCaricoPF_FlagQtaDisponibile equal to 1.
                queryString.Append("WHERE Simulazione.IsSelected <> 0 AND DM.IdDoc = @IdDoc AND Simulazione.QtaDaVersare > 0 AND Simulazione.CodCausaleCaricoPF_FlagQtaDisponibile = 1 ");
                // Drops keys that are already fully evaded, comparing the CTE's own two totals.
                // Example: evasion QtaDettaglio totalling 10 with Qta 10 is excluded; with Qta 6
                // the key stays and returns DM.QtaDettaglio minus 6.
                queryString.Append("AND de.Qta < de.QtaDettaglio ");
                if (!String.IsNullOrWhiteSpace(DettagliMovimentazioneTeste.TableName))
                {
                    // Excludes overridden documents from the stored branch, so the result never
                    // holds both stored and temp details for the same document.
                    queryString.Append("AND TempDettagliMovimentazione.IdDoc is null ");
                    // Second branch: details from the DettagliMovimentazioneTeste temp table. Its
                    // columns must match the first branch in count, order and compatible type, or
                    // the UNION ALL fails.
                    queryString.Append("UNION ALL ");
                    // Quantities are taken as the temp row holds them, with no evasion subtracted,
                    // and QtaNonFatturata is read instead of being zeroed.
                    queryString.Append("SELECT DISTINCT DM.IdDoc, DM.IdRiga, DM.NrDettaglio, DM.NrDettaglioMov, DM.QtaDettaglio, DM.QtaDettaglioBase, DM.QtaNonFatturata, DM.QtaNonFatturataBase, DM.FattoreConversione, ");
                    queryString.Append("DM.IdMatricola, DM.IdLotto, DM.IdCoordinataX, DM.IdCoordinataY, DM.IdCoordinataZ, DM.IdCoordinataW, ");
                    queryString.Append("DM.IdVariante1, DM.IdVariante2, DM.IdVariante3, DM.IdVariante4, DM.IdVariante5, DM.Attributo, DM.CodCommessa, DM.CodSottoCommessa, ");
                    queryString.Append("DM.NrDettaglioMovLink, DM.NrRigaDettaglioFiltrato, ");
                    // Lot and serial codes fall back to the text stored in the temp row when the
                    // registry join finds no match.
                    queryString.Append("T.CodArt AS Articolo, IsNull(AL.CodLotto, DM.Lotto) As Lotto, IsNull(AM.CodMatricola, DM.Matricola) As Matricola, ");
                    queryString.Append("CX.Descrizione CoordinataX, CY.Descrizione CoordinataY, CZ.Descrizione CoordinataZ, CW.Descrizione CoordinataW, ");
                    queryString.Append("V1.Descrizione Variante1, V2.Descrizione Variante2, V3.Descrizione Variante3, V4.Descrizione Variante4, V5.Descrizione Variante5, ");
                    // Description, registry id and dates come from the temp row itself instead of
                    // the lot or serial registry. Only StatoQualita still follows the
                    // lot-then-serial CASE.
                    queryString.Append("DM.DescrizioneDettaglio, DM.IdAnagrafica, DM.DataProduzione, DM.DataCarico, DM.DataScadenza, DM.Riferimento, ");
                    queryString.Append("CASE WHEN DM.IdLotto > 0 THEN AL.StatoQualita WHEN DM.IdMatricola > 0 THEN AM.StatoQualita END As StatoQualita, ");
                    queryString.Append("C.FlagQtaDisponibile, QtaGiacenza = CONVERT(DECIMAL(19,8),0), QtaGiacenzaBase = CONVERT(DECIMAL(19,8),0), ");
                    queryString.Append("CriterioScarico = 0, ");
                    // Substitution, import and linked-document fields carry real values from the
                    // temp row instead of constant zeros.
                    queryString.Append("DM.DettaglioSostituzione, DM.DettaglioFittizioDaImportazione, RigaSostituita, ");
                    queryString.Append("TipoDocumentoCollegato, IdRigaDocumentoCollegata, IdDocumentoCollegato ");
                    if (parOrdineFatturazione.AbilitaGestioneAttributiDettagli)
                    {
                        // When attributes are enabled, this branch reads them directly from the
                        // temp row rather than from the attribute tables.
                        queryString.Append(",");
                        queryString.Append("DM.AttText1, ");
                        queryString.Append("DM.AttText2, ");
                        queryString.Append("DM.AttText3, ");
                        queryString.Append("DM.AttText4, ");
                        queryString.Append("DM.AttText5, ");
                        queryString.Append("DM.AttText6, ");
                        queryString.Append("DM.AttText7, ");
                        queryString.Append("DM.AttText8, ");
                        queryString.Append("DM.AttText9, ");
                        queryString.Append("DM.AttText10, ");
                        queryString.Append("DM.AttNum1, ");
                        queryString.Append("DM.AttNum2, ");
                        queryString.Append("DM.AttNum3, ");
                        queryString.Append("DM.AttNum4, ");
                        queryString.Append("DM.AttNum5, ");
                        queryString.Append("DM.AttDate1, ");
                        queryString.Append("DM.AttDate2, ");
                        queryString.Append("DM.AttDate3, ");
                        queryString.Append("DM.AttDate4, ");
                        queryString.Append("DM.AttDate5, ");
                        queryString.Append("DM.AttBool1, ");
                        queryString.Append("DM.AttBool2, ");
                        queryString.Append("DM.AttBool3, ");
                        queryString.Append("DM.AttBool4, ");
                        queryString.Append("DM.AttBool5, ");
                        queryString.Append("DM.AttBool6, ");
                        queryString.Append("DM.AttBool7, ");
                        queryString.Append("DM.AttBool8, ");
                        queryString.Append("DM.AttBool9, ");
                        queryString.Append("DM.AttBool10 ");
                    }
                    // Reads the header temp table under the alias DM, so the join conditions below
                    // mirror those of the first branch.
                    queryString.AppendFormat("FROM {0} DM ", DettagliMovimentazioneTeste.TableName);
                    queryString.Append("INNER JOIN PRDDocTesteDettaglio DR ON DM.IdDoc = DR.IdDoc AND DM.IdRiga = DR.IdRiga AND DM.NrDettaglio = DR.NrDettaglio ");
                    queryString.Append("INNER JOIN PRDDocTeste T ON DR.IdDoc = T.IdDoc ");
                    // Left join, unlike the first branch: temp details are returned whether or not
                    // they have evasion records, and no open-quantity filter is applied to them.
                    queryString.Append("LEFT JOIN CTE_PRDDocTesteDettaglioEvasione DE ON DM.IdDoc = DE.IdDoc AND DM.IdRiga = DE.IdRiga AND DM.NrDettaglio = DE.NrDettaglio ");
                    queryString.Append("AND DM.NrDettaglioMov = DE.NrDettaglioMov ");
                    queryString.AppendFormat("INNER JOIN {0} AS Simulazione ON T.IdDoc = Simulazione.IdDoc ", OrdiniProduzione.Master.TableName);
                    queryString.Append("LEFT OUTER JOIN MAGAnagraficaLotti AL ON DM.IdLotto = AL.IdLotto ");
                    queryString.Append("LEFT OUTER JOIN MAGAnagraficaMatricole AM ON DM.IdMatricola = AM.IdMatricola ");
                    queryString.Append("LEFT OUTER JOIN MAGCoordinate CX ON DM.IdCoordinataX = CX.IdCoordinata ");
                    queryString.Append("LEFT OUTER JOIN MAGCoordinate CY ON DM.IdCoordinataY = CY.IdCoordinata ");
                    queryString.Append("LEFT OUTER JOIN MAGCoordinate CZ ON DM.IdCoordinataZ = CZ.IdCoordinata ");
                    queryString.Append("LEFT OUTER JOIN MAGCoordinate CW ON DM.IdCoordinataW = CW.IdCoordinata ");
                    queryString.Append("LEFT OUTER JOIN MAGVariantiRighe V1 ON DM.IdVariante1 = V1.IdVariante ");
                    queryString.Append("LEFT OUTER JOIN MAGVariantiRighe V2 ON DM.IdVariante2 = V2.IdVariante ");
                    queryString.Append("LEFT OUTER JOIN MAGVariantiRighe V3 ON DM.IdVariante3 = V3.IdVariante ");
                    queryString.Append("LEFT OUTER JOIN MAGVariantiRighe V4 ON DM.IdVariante4 = V4.IdVariante ");
                    queryString.Append("LEFT OUTER JOIN MAGVariantiRighe V5 ON DM.IdVariante5 = V5.IdVariante ");
                    queryString.Append("LEFT OUTER JOIN MAGCausaliMagazzino C ON DR.Codcausale = C.Codcausale ");
                    if (parOrdineFatturazione.AbilitaGestioneAttributiDettagli)
                    {
                        queryString.Append("LEFT OUTER JOIN MAGAttributiLotto ATTL ON ATTL.IdLotto = AL.IdLotto ");
                        queryString.Append("LEFT OUTER JOIN MAGAttributiMatricola ATTM ON ATTM.IdMatricola = AM.IdMatricola ");
                    }
                    // Same document, selection and quantity filters as the first branch, but
                    // without the evasion and override conditions.
                    queryString.Append("WHERE Simulazione.IsSelected <> 0 AND DM.IdDoc = @IdDoc AND Simulazione.QtaDaVersare > 0 AND Simulazione.CodCausaleCaricoPF_FlagQtaDisponibile = 1 ");
                }
                // Closes the derived table Dettagli that the outer SELECT reads.
                queryString.Append(") AS Dettagli ");

                // The assignment replaces whatever list DettagliMovimentazione held, and @IdDoc
                // carries IdDocumento as an int. It must run before the row-level read, which
                // appends to this list.
                movimentoMagazzinoAvanzamentoOrdineProduzione.DettagliMovimentazione = dataDB.ExecuteRead<List<RigaDettaglioMovimentazioneBase>>(queryString.ToString(),
                                                                                    new DataParameter("IdDoc", DataType.Int, movimentoMagazzinoAvanzamentoOrdineProduzione.IdDocumento));
                #endregion

                #region Query dettagli materie prime

                // Row-level query. The builder is cleared here so that none of the header SQL is
                // carried into this statement.
                queryString.Clear();
                // The row-level evasion totals use the same four-part grouping key as the header
                // CTE.
                queryString.Append(";WITH CTE_PRDDocDettaglioEvasione AS( ");
                queryString.Append("    SELECT DISTINCT DE.IdDoc, DE.IdRiga, DE.NrDettaglio, DE.NrDettaglioMov, ");
                queryString.Append("        QtaDettaglio = SUM(DE.QtaDettaglio), QtaDettaglioBase = SUM(DE.QtaDettaglioBase), ");
                queryString.Append("        Qta = SUM(DE.Qta), QtaBase = SUM(DE.QtaBase) ");
                queryString.Append("    FROM PRDDocDettaglioEvasione DE ");
                // Limits the totals to rows present in the slave temp table, matched on both IdDoc
                // and IdRiga.
                queryString.AppendFormat("INNER JOIN {0} AS Simulazione ON DE.IdDoc = Simulazione.IdDoc  AND DE.IdRiga = Simulazione.IdRiga ", OrdiniProduzione.Slave.TableName);               
                // Only evasion rows with Chiusa 0 or NULL count toward the totals. A closed
                // evasion therefore does not reduce the open quantity.
                queryString.Append("    WHERE ISNULL(DE.Chiusa, 0) = 0 ");
                queryString.Append("    GROUP BY DE.IdDoc, DE.IdRiga, DE.NrDettaglio, DE.NrDettaglioMov ) ");
                // There is no DISTINCT and no wrapping derived table here: the two branches are
                // combined directly, and UNION ALL keeps any duplicate rows.
                queryString.Append("SELECT DM.IdDoc, DM.IdRiga, DM.NrDettaglio, DM.NrDettaglioMov, ");
                // The open quantity is computed as in the header query. Example: DM.QtaDettaglio 8
                // with open evasion Qta totalling 3 returns 5. This query returns no
                // QtaNonFatturata columns.
                queryString.Append("QtaDettaglio = DM.QtaDettaglio - DE.Qta, QtaDettaglioBase = DM.QtaDettaglioBase - DE.QtaBase, DM.FattoreConversione, ");
                queryString.Append("DM.IdMatricola, DM.IdLotto, DM.IdCoordinataX, DM.IdCoordinataY, DM.IdCoordinataZ, DM.IdCoordinataW, ");
                queryString.Append("DM.IdVariante1, DM.IdVariante2, DM.IdVariante3, DM.IdVariante4, DM.IdVariante5, DM.Attributo, DM.CodCommessa, DM.CodSottoCommessa, ");
                queryString.Append("DM.NrDettaglioMovLink, DM.NrRigaDettaglioFiltrato, ");
                // The article code comes from the document row R, so each row's details carry that
                // row's article.
                queryString.Append("R.CodArt AS Articolo, AL.CodLotto Lotto, AM.CodMatricola Matricola, ");
                queryString.Append("CX.Descrizione CoordinataX, CY.Descrizione CoordinataY, CZ.Descrizione CoordinataZ, CW.Descrizione CoordinataW, ");
                queryString.Append("V1.Descrizione Variante1, V2.Descrizione Variante2, V3.Descrizione Variante3, V4.Descrizione Variante4, V5.Descrizione Variante5, ");
                queryString.Append("CASE WHEN DM.IdLotto > 0 THEN AL.Descrizione WHEN DM.IdMatricola > 0 THEN AM.Descrizione END As DescrizioneDettaglio, ");
                queryString.Append("CASE WHEN DM.IdLotto > 0 THEN AL.IdAnagrafica WHEN DM.IdMatricola > 0 THEN AM.IdAnagrafica END As IdAnagrafica, ");
                queryString.Append("CASE WHEN DM.IdLotto > 0 THEN AL.DataProduzione WHEN DM.IdMatricola > 0 THEN AM.DataProduzione END As DataProduzione, ");
                queryString.Append("CASE WHEN DM.IdLotto > 0 THEN AL.DataCarico WHEN DM.IdMatricola > 0 THEN AM.DataCarico END As DataCarico, ");
                queryString.Append("CASE WHEN DM.IdLotto > 0 THEN AL.DataScadenza WHEN DM.IdMatricola > 0 THEN AM.DataScadenza END As DataScadenza, ");
                queryString.Append("CASE WHEN DM.IdLotto > 0 THEN AL.Riferimento WHEN DM.IdMatricola > 0 THEN AM.Riferimento END As Riferimento, ");
                queryString.Append("CASE WHEN DM.idlotto > 0 THEN AL.StatoQualita WHEN DM.IdMatricola > 0 THEN AM.StatoQualita END As StatoQualita, ");
                queryString.Append("C.FlagQtaDisponibile, QtaGiacenza = CONVERT(DECIMAL(19,8),0), QtaGiacenzaBase = CONVERT(DECIMAL(19,8),0), ");
                // CriterioScarico is a constant zero. DataCarico and DataScadenza are listed a
                // second time as NULL datetimes, after the CASE columns computed above.
                queryString.Append("CriterioScarico = 0, DataCarico = CONVERT(Datetime,Null), DataScadenza = CONVERT(Datetime,Null), ");
                queryString.Append("CAST(0 As int) As DettaglioSostituzione, CAST(0 As Bit) As DettaglioFittizioDaImportazione, DM.RigaSostituita, ");
                queryString.Append("CAST(0 As int) As TipoDocumentoCollegato, CAST(0 As Int) As IdRigaDocumentoCollegata, CAST(0 As Int) As IdDocumentoCollegato ");
                // The attribute block is gated by the same company flag and opens with a comma, as
                // in the header query.
                if (parOrdineFatturazione.AbilitaGestioneAttributiDettagli)
                {
                    queryString.Append(",");
                    queryString.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText1 WHEN DM.IdMatricola > 0 THEN ATTM.AttText1 END As AttText1, ");
                    queryString.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText2 WHEN DM.IdMatricola > 0 THEN ATTM.AttText2 END As AttText2, ");
                    queryString.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText3 WHEN DM.IdMatricola > 0 THEN ATTM.AttText3 END As AttText3, ");
                    queryString.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText4 WHEN DM.IdMatricola > 0 THEN ATTM.AttText4 END As AttText4, ");
                    queryString.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText5 WHEN DM.IdMatricola > 0 THEN ATTM.AttText5 END As AttText5, ");
                    queryString.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText6 WHEN DM.IdMatricola > 0 THEN ATTM.AttText6 END As AttText6, ");
                    queryString.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText7 WHEN DM.IdMatricola > 0 THEN ATTM.AttText7 END As AttText7, ");
                    queryString.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText8 WHEN DM.IdMatricola > 0 THEN ATTM.AttText8 END As AttText8, ");
                    queryString.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText9 WHEN DM.IdMatricola > 0 THEN ATTM.AttText9 END As AttText9, ");
                    queryString.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText10 WHEN DM.IdMatricola > 0 THEN ATTM.AttText10 END As AttText10, ");
                    queryString.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttNum1 WHEN DM.IdMatricola > 0 THEN ATTM.AttNum1 END As AttNum1, ");
                    queryString.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttNum2 WHEN DM.IdMatricola > 0 THEN ATTM.AttNum2 END As AttNum2, ");
                    queryString.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttNum3 WHEN DM.IdMatricola > 0 THEN ATTM.AttNum3 END As AttNum3, ");
                    queryString.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttNum4 WHEN DM.IdMatricola > 0 THEN ATTM.AttNum4 END As AttNum4, ");
                    queryString.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttNum5 WHEN DM.IdMatricola > 0 THEN ATTM.AttNum5 END As AttNum5, ");
                    queryString.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttDate1 WHEN DM.IdMatricola > 0 THEN ATTM.AttDate1 END As AttDate1, ");
                    queryString.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttDate2 WHEN DM.IdMatricola > 0 THEN ATTM.AttDate2 END As AttDate2, ");
                    queryString.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttDate3 WHEN DM.IdMatricola > 0 THEN ATTM.AttDate3 END As AttDate3, ");
                    queryString.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttDate4 WHEN DM.IdMatricola > 0 THEN ATTM.AttDate4 END As AttDate4, ");
                    queryString.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttDate5 WHEN DM.IdMatricola > 0 THEN ATTM.AttDate5 END As AttDate5, ");
                    queryString.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool1 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool1 END As AttBool1, ");
                    queryString.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool2 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool2 END As AttBool2, ");
                    queryString.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool3 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool3 END As AttBool3, ");
                    queryString.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool4 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool4 END As AttBool4, ");
                    queryString.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool5 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool5 END As AttBool5, ");
                    queryString.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool6 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool6 END As AttBool6, ");
                    queryString.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool7 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool7 END As AttBool7, ");
                    queryString.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool8 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool8 END As AttBool8, ");
                    queryString.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool9 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool9 END As AttBool9, ");
                    queryString.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool10 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool10 END As AttBool10 ");
                }

                // Stored row-level details are joined to the detail row DR and the document row R;
                // the inner joins drop details that lack either.
                queryString.Append("FROM PRDDocDettaglioMovimentazione DM ");
                queryString.Append("INNER JOIN PRDDocDettaglioRighe DR ON DM.IdDoc = DR.IdDoc AND DM.IdRiga = DR.IdRiga AND DM.NrDettaglio = DR.NrDettaglio ");
                queryString.Append("INNER JOIN PRDDocRighe R ON DR.IdDoc = R.IdDoc AND DR.IdRiga = R.IdRiga ");
                // Inner join: a stored detail with no open evasion record for its key is left out
                // of this branch.
                queryString.Append("INNER JOIN CTE_PRDDocDettaglioEvasione DE ON DM.IdDoc = DE.IdDoc AND DM.IdRiga = DE.IdRiga AND DM.NrDettaglio = DE.NrDettaglio ");
                queryString.Append("AND DM.NrDettaglioMov = DE.NrDettaglioMov ");
                // Joined on both IdDoc and IdRiga, so selection and quantities are read per
                // document row.
                queryString.AppendFormat("INNER JOIN {0} AS Simulazione ON R.IdDoc = Simulazione.IdDoc AND R.IdRiga = Simulazione.IdRiga ", OrdiniProduzione.Slave.TableName);
                if (!String.IsNullOrWhiteSpace(DettagliMovimentazioneRighe.TableName))
                {
                    // The override applies per row here, not per document: any temp row with the
                    // same IdDoc and IdRiga sends that document row to the UNION ALL branch
                    // instead of its stored details.
                    queryString.AppendFormat("LEFT JOIN {0} AS TempDettagliMovimentazione ON R.IdDoc = TempDettagliMovimentazione.IdDoc AND R.IdRiga = TempDettagliMovimentazione.IdRiga ", DettagliMovimentazioneRighe.TableName);
                }
                queryString.Append("LEFT OUTER JOIN MAGAnagraficaLotti AL ON DM.IdLotto = AL.IdLotto ");
                queryString.Append("LEFT OUTER JOIN MAGAnagraficaMatricole AM ON DM.IdMatricola = AM.IdMatricola ");
                queryString.Append("LEFT OUTER JOIN MAGCoordinate CX ON DM.IdCoordinataX = CX.IdCoordinata ");
                queryString.Append("LEFT OUTER JOIN MAGCoordinate CY ON DM.IdCoordinataY = CY.IdCoordinata ");
                queryString.Append("LEFT OUTER JOIN MAGCoordinate CZ ON DM.IdCoordinataZ = CZ.IdCoordinata ");
                queryString.Append("LEFT OUTER JOIN MAGCoordinate CW ON DM.IdCoordinataW = CW.IdCoordinata ");
                queryString.Append("LEFT OUTER JOIN MAGVariantiRighe V1 ON DM.IdVariante1 = V1.IdVariante ");
                queryString.Append("LEFT OUTER JOIN MAGVariantiRighe V2 ON DM.IdVariante2 = V2.IdVariante ");
                queryString.Append("LEFT OUTER JOIN MAGVariantiRighe V3 ON DM.IdVariante3 = V3.IdVariante ");
                queryString.Append("LEFT OUTER JOIN MAGVariantiRighe V4 ON DM.IdVariante4 = V4.IdVariante ");
                queryString.Append("LEFT OUTER JOIN MAGVariantiRighe V5 ON DM.IdVariante5 = V5.IdVariante ");
                // The causale, and so FlagQtaDisponibile, is looked up through the document row's
                // Codcausale.
                queryString.Append("LEFT OUTER JOIN MAGCausaliMagazzino C ON R.Codcausale = C.Codcausale ");
                if (parOrdineFatturazione.AbilitaGestioneAttributiDettagli)
                {
                    queryString.Append("LEFT OUTER JOIN MAGAttributiLotto ATTL ON ATTL.IdLotto = AL.IdLotto ");
                    queryString.Append("LEFT OUTER JOIN MAGAttributiMatricola ATTM ON ATTM.IdMatricola = AM.IdMatricola ");
                }
                // Keeps rows of the document selected in the slave temp table whose
                // TempTableColumnState is not 3, whose QtaDaScaricare is positive and whose
                // CodCausaleScarico_FlagQtaDisponibile equals -1. DR.NrDettaglio = 1 restricts
                // each row to its first detail record.
                queryString.Append("WHERE Simulazione.IsSelected <> 0 AND Simulazione.TempTableColumnState <> 3 AND DM.IdDoc = @IdDoc AND DR.NrDettaglio = 1 AND Simulazione.QtaDaScaricare > 0 AND Simulazione.CodCausaleScarico_FlagQtaDisponibile = -1 ");
                if (!String.IsNullOrWhiteSpace(DettagliMovimentazioneRighe.TableName))
                {
                    // Drops overridden rows from the stored branch, so each of them is returned
                    // only by the temp-table branch.
                    queryString.Append("AND TempDettagliMovimentazione.IdDoc is null ");
                    queryString.Append("UNION ALL ");
                    // Temp-table branch for rows. Quantities are the stored ones with no evasion
                    // subtracted, and the column order must match the first branch.
                    queryString.Append("SELECT DM.IdDoc, DM.IdRiga, DM.NrDettaglio, DM.NrDettaglioMov, DM.QtaDettaglio, DM.QtaDettaglioBase, DM.FattoreConversione, ");
                    queryString.Append("DM.IdMatricola, DM.IdLotto, DM.IdCoordinataX, DM.IdCoordinataY, DM.IdCoordinataZ, DM.IdCoordinataW, ");
                    queryString.Append("DM.IdVariante1, DM.IdVariante2, DM.IdVariante3, DM.IdVariante4, DM.IdVariante5, DM.Attributo, DM.CodCommessa, DM.CodSottoCommessa, ");
                    queryString.Append("DM.NrDettaglioMovLink, DM.NrRigaDettaglioFiltrato, ");
                    // Unlike the header temp branch, lot and serial codes come only from the
                    // registries, so a temp detail whose id has no registry row returns NULL
                    // codes.
                    queryString.Append("R.CodArt AS Articolo, AL.CodLotto Lotto, AM.CodMatricola Matricola, ");
                    queryString.Append("CX.Descrizione CoordinataX, CY.Descrizione CoordinataY, CZ.Descrizione CoordinataZ, CW.Descrizione CoordinataW, ");
                    queryString.Append("V1.Descrizione Variante1, V2.Descrizione Variante2, V3.Descrizione Variante3, V4.Descrizione Variante4, V5.Descrizione Variante5, ");
                    // Description, registry id and dates are read from the temp row; StatoQualita
                    // still follows the lot-then-serial CASE.
                    queryString.Append("DM.DescrizioneDettaglio, DM.IdAnagrafica, DM.DataProduzione, DM.DataCarico, DM.DataScadenza, DM.Riferimento, ");
                    queryString.Append("CASE WHEN DM.IdLotto > 0 THEN AL.StatoQualita WHEN DM.IdMatricola > 0 THEN AM.StatoQualita END As StatoQualita, ");
                    queryString.Append("C.FlagQtaDisponibile, QtaGiacenza = CONVERT(DECIMAL(19,8),0), QtaGiacenzaBase = CONVERT(DECIMAL(19,8),0), ");
                    queryString.Append("CriterioScarico = 0, DataCarico = CONVERT(Datetime,Null), DataScadenza = CONVERT(Datetime,Null) ,");
                    queryString.Append("DM.DettaglioSostituzione, DM.DettaglioFittizioDaImportazione, RigaSostituita, ");
                    queryString.Append("TipoDocumentoCollegato, IdRigaDocumentoCollegata, IdDocumentoCollegato ");
                    if (parOrdineFatturazione.AbilitaGestioneAttributiDettagli)
                    {
                        queryString.Append(",");
                        queryString.Append("DM.AttText1, ");
                        queryString.Append("DM.AttText2, ");
                        queryString.Append("DM.AttText3, ");
                        queryString.Append("DM.AttText4, ");
                        queryString.Append("DM.AttText5, ");
                        queryString.Append("DM.AttText6, ");
                        queryString.Append("DM.AttText7, ");
                        queryString.Append("DM.AttText8, ");
                        queryString.Append("DM.AttText9, ");
                        queryString.Append("DM.AttText10, ");
                        queryString.Append("DM.AttNum1, ");
                        queryString.Append("DM.AttNum2, ");
                        queryString.Append("DM.AttNum3, ");
                        queryString.Append("DM.AttNum4, ");
                        queryString.Append("DM.AttNum5, ");
                        queryString.Append("DM.AttDate1, ");
                        queryString.Append("DM.AttDate2, ");
                        queryString.Append("DM.AttDate3, ");
                        queryString.Append("DM.AttDate4, ");
                        queryString.Append("DM.AttDate5, ");
                        queryString.Append("DM.AttBool1, ");
                        queryString.Append("DM.AttBool2, ");
                        queryString.Append("DM.AttBool3, ");
                        queryString.Append("DM.AttBool4, ");
                        queryString.Append("DM.AttBool5, ");
                        queryString.Append("DM.AttBool6, ");
                        queryString.Append("DM.AttBool7, ");
                        queryString.Append("DM.AttBool8, ");
                        queryString.Append("DM.AttBool9, ");
                        queryString.Append("DM.AttBool10 ");
                    }
                    // Reads the row temp table under the alias DM, so the joins below mirror those
                    // of the first branch.
                    queryString.AppendFormat("FROM {0} DM ", DettagliMovimentazioneRighe.TableName);
                    queryString.Append("INNER JOIN PRDDocDettaglioRighe DR ON DM.IdDoc = DR.IdDoc AND DM.IdRiga = DR.IdRiga AND DM.NrDettaglio = DR.NrDettaglio ");
                    queryString.Append("INNER JOIN PRDDocRighe R ON DR.IdDoc = R.IdDoc AND DR.IdRiga = R.IdRiga ");
                    // This left join keeps temp details that have no evasion record.
                    queryString.Append("LEFT JOIN CTE_PRDDocDettaglioEvasione DE ON DM.IdDoc = DE.IdDoc AND DM.IdRiga = DE.IdRiga AND DM.NrDettaglio = DE.NrDettaglio ");
                    queryString.Append("AND DM.NrDettaglioMov = DE.NrDettaglioMov ");
                    queryString.AppendFormat("INNER JOIN {0} AS Simulazione ON R.IdDoc = Simulazione.IdDoc AND R.IdRiga = Simulazione.IdRiga ", OrdiniProduzione.Slave.TableName);
                    queryString.Append("LEFT OUTER JOIN MAGAnagraficaLotti AL ON DM.IdLotto = AL.IdLotto ");
                    queryString.Append("LEFT OUTER JOIN MAGAnagraficaMatricole AM ON DM.IdMatricola = AM.IdMatricola ");
                    queryString.Append("LEFT OUTER JOIN MAGCoordinate CX ON DM.IdCoordinataX = CX.IdCoordinata ");
                    queryString.Append("LEFT OUTER JOIN MAGCoordinate CY ON DM.IdCoordinataY = CY.IdCoordinata ");
                    queryString.Append("LEFT OUTER JOIN MAGCoordinate CZ ON DM.IdCoordinataZ = CZ.IdCoordinata ");
                    queryString.Append("LEFT OUTER JOIN MAGCoordinate CW ON DM.IdCoordinataW = CW.IdCoordinata ");
                    queryString.Append("LEFT OUTER JOIN MAGVariantiRighe V1 ON DM.IdVariante1 = V1.IdVariante ");
                    queryString.Append("LEFT OUTER JOIN MAGVariantiRighe V2 ON DM.IdVariante2 = V2.IdVariante ");
                    queryString.Append("LEFT OUTER JOIN MAGVariantiRighe V3 ON DM.IdVariante3 = V3.IdVariante ");
                    queryString.Append("LEFT OUTER JOIN MAGVariantiRighe V4 ON DM.IdVariante4 = V4.IdVariante ");
                    queryString.Append("LEFT OUTER JOIN MAGVariantiRighe V5 ON DM.IdVariante5 = V5.IdVariante ");
                    queryString.Append("LEFT OUTER JOIN MAGCausaliMagazzino C ON R.Codcausale = C.Codcausale ");
                    if (parOrdineFatturazione.AbilitaGestioneAttributiDettagli)
                    {
                        queryString.Append("LEFT OUTER JOIN MAGAttributiLotto ATTL ON ATTL.IdLotto = AL.IdLotto ");
                        queryString.Append("LEFT OUTER JOIN MAGAttributiMatricola ATTM ON ATTM.IdMatricola = AM.IdMatricola ");
                    }
                    // Uses the same filters as the first branch, including the first-detail
                    // restriction, but without the override condition.
                    queryString.Append("WHERE Simulazione.IsSelected <> 0 AND Simulazione.TempTableColumnState <> 3 AND DM.IdDoc = @IdDoc AND DR.NrDettaglio = 1 AND Simulazione.QtaDaScaricare > 0 AND Simulazione.CodCausaleScarico_FlagQtaDisponibile = -1 ");
                }

                // Appends the row-level details after the header ones. The list must already have
                // been assigned by the header read above.
                movimentoMagazzinoAvanzamentoOrdineProduzione.DettagliMovimentazione.AddRange(dataDB.ExecuteRead<List<RigaDettaglioMovimentazioneBase>>(queryString.ToString(),
                                                                                    new DataParameter("IdDoc", DataType.Int, movimentoMagazzinoAvanzamentoOrdineProduzione.IdDocumento)));

                #endregion

            }
        }
    }
}
