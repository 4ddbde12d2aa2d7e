/*
 * Loads the stock-movement detail lines (lot, serial, location coordinates, variants and optional
 * attributes) for the document rows in a document-morphing simulation and stores them in
 * mDettaglioMovimentazione. It builds one SQL statement with placeholders for the row, detail,
 * movement and fulfilment tables, then swaps in the ATT or PAS tables according to the source
 * document family. When the entity names a temporary movement-detail table, its rows replace the
 * stored ones for the same document row. After the query, quantities are copied between paired
 * detail lines and lines with no usable quantity are dropped.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using Pellarex.Entity;

#nullable disable
namespace Pellarex.Operativi
{
  public partial class DocumentMorphingEngine : CategorieArticoliWizardEngine
  {
    /// <summary>
    /// Fills mDettaglioMovimentazione for the relation given by the IdDocRelationInfo field of
    /// rigaSimulazione, replacing any earlier list. Entity.DettagliDisponibili and
    /// Entity.DettagliEvadibili decide both which quantity columns are read and which lines survive
    /// the final filter.
    /// </summary>
    protected virtual void CompilaDettaglioMovimentazione(
      DocumentoOperativoEntity entityDestinazione,
      DocumentMorphingEntity documentMorphingEntity,
      DataRow rigaSimulazione)
    {
      // Company parameters are read once; AbilitaGestioneAttributiDettagli switches both the
      // attribute columns and their joins in each part of the query, keeping the column lists of
      // the two UNION ALL parts the same.
      ParametriAzienda parametriAzienda = AlbeTorCommon.GetParametriAzienda(this.AlbeTor);
      StringBuilder sql = new StringBuilder();
      DataDB dataDb = DataDBFactory.DBCreate();
      sql.Append("SELECT DM.IdDoc, DM.IdRiga, DM.NrDettaglio, DM.NrDettaglioMov, ");
      // With available details, quantities come from the fulfilable-details table joined as DEvad
      // rather than from the stored movement line. Every branch emits the same three columns,
      // QtaDettaglio, QtaDettaglioBase and QtaGiacenzaBase, in the same order.
      if (this.Entity.DettagliDisponibili)
      {
        // DEvad.QtaEvadibile is in the base unit, so it is divided by the conversion factor to get
        // the row unit. For example, 12 base units with factor 6 give QtaDettaglio 2. A factor of
        // 0 leaves the base quantity unchanged and avoids a division by zero.
        sql.Append(" QtaDettaglio = CASE WHEN DM.FattoreConversione <> 0 THEN DEvad.QtaEvadibile/DM.FattoreConversione ELSE DEvad.QtaEvadibile END,  QtaDettaglioBase = DEvad.QtaEvadibile, ");
        sql.Append("QtaGiacenzaBase =  DEvad.QtaDisponibile, ");
      }
      else
        sql.Append("DM.QtaDettaglio, DM.QtaDettaglioBase, QtaGiacenzaBase = CONVERT(DECIMAL(19,8),0), ");
      sql.Append("DM.QtaNonFatturata, DM.QtaNonFatturataBase, ");
      sql.Append("DM.FattoreConversione, DM.IdMatricola, DM.IdLotto, DM.IdCoordinataX, DM.IdCoordinataY, DM.IdCoordinataZ, DM.IdCoordinataW, ");
      sql.Append("DM.IdVariante1, DM.IdVariante2, DM.IdVariante3, DM.IdVariante4, DM.IdVariante5, ");
      sql.Append("DM.Attributo, DM.CodCommessa, DM.CodSottoCommessa, ");
      sql.Append("DM.NrDettaglioMovLink, DM.NrRigaDettaglioFiltrato, ");
      sql.Append("R.CodArt AS Articolo, AL.CodLotto Lotto, AM.CodMatricola Matricola, AM.CodMatricolaEsterna, ");
      // Lot data wins over serial data: the CASE tests IdLotto first, so a line with both IDs
      // takes its year and the fields below from the lot record. With neither ID positive the
      // column is NULL.
      sql.Append("CASE WHEN DM.IdLotto > 0 THEN AL.Anno WHEN DM.IdMatricola > 0 THEN AM.Anno END As Anno, ");
      sql.Append("CASE WHEN DM.IdLotto > 0 THEN AL.Descrizione WHEN DM.IdMatricola > 0 THEN AM.Descrizione END As DescrizioneDettaglio, ");
      sql.Append("CASE WHEN DM.IdLotto > 0 THEN AL.IdAnagrafica WHEN DM.IdMatricola > 0 THEN AM.IdAnagrafica END As IdAnagrafica, ");
      sql.Append("CASE WHEN DM.IdLotto > 0 THEN AL.DataProduzione WHEN DM.IdMatricola > 0 THEN AM.DataProduzione END As DataProduzione, ");
      sql.Append("CASE WHEN DM.IdLotto > 0 THEN AL.DataCarico WHEN DM.IdMatricola > 0 THEN AM.DataCarico END As DataCarico, ");
      sql.Append("CASE WHEN DM.IdLotto > 0 THEN AL.DataScadenza WHEN DM.IdMatricola > 0 THEN AM.DataScadenza END As DataScadenza, ");
      sql.Append("CASE WHEN DM.IdLotto > 0 THEN AL.Riferimento WHEN DM.IdMatricola > 0 THEN AM.Riferimento END As Riferimento, ");
      sql.Append("CASE WHEN DM.IdLotto > 0 THEN AL.StatoQualita WHEN DM.IdMatricola > 0 THEN AM.StatoQualita END As StatoQualita, ");
      sql.Append("CX.Descrizione CoordinataX, CY.Descrizione CoordinataY, CZ.Descrizione CoordinataZ, CW.Descrizione CoordinataW, ");
      sql.Append("V1.Descrizione Variante1, V2.Descrizione Variante2, V3.Descrizione Variante3, V4.Descrizione Variante4, V5.Descrizione Variante5, ");
      // Stock, presumed-available and sellable quantities and the unload criterion are returned as
      // typed zero placeholders, so the rows carry these properties, but this query does not
      // compute them.
      sql.Append("C.FlagQtaDisponibile, QtaGiacenza = CONVERT(DECIMAL(19,8),0),  ");
      sql.Append("QtaPresuntoDisponibile = CONVERT(DECIMAL(19,8),0), QtaPresuntoDisponibileBase = CONVERT(DECIMAL(19,8),0), ");
      sql.Append("QtaVendibile = CONVERT(DECIMAL(19,8),0), QtaVendibileBase = CONVERT(DECIMAL(19,8),0), ");
      sql.Append("CriterioScarico = 0, DataCarico = CONVERT(Datetime,Null), DataScadenza = CONVERT(Datetime,Null), ");
      // Lines read from the stored tables are never substitutes, fictitious import lines or linked
      // to another document. These columns get real values only from the temporary table in the
      // second part.
      sql.Append("CAST(0 As int) As DettaglioSostituzione, CAST(0 As Bit) As DettaglioFittizioDaImportazione, DM.RigaSostituita, ");
      sql.Append("CAST(0 As int) As TipoDocumentoCollegato, CAST(0 As Int) As IdRigaDocumentoCollegata, CAST(0 As Int) As IdDocumentoCollegato ");
      // The leading comma is needed because the fixed column list above ends without one. The last
      // attribute column has no trailing comma, so FROM follows directly.
      if (parametriAzienda.AbilitaGestioneAttributiDettagli)
      {
        sql.Append(",");
        sql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText1 WHEN DM.IdMatricola > 0 THEN ATTM.AttText1 END As AttText1, ");
        sql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText2 WHEN DM.IdMatricola > 0 THEN ATTM.AttText2 END As AttText2, ");
        sql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText3 WHEN DM.IdMatricola > 0 THEN ATTM.AttText3 END As AttText3, ");
        sql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText4 WHEN DM.IdMatricola > 0 THEN ATTM.AttText4 END As AttText4, ");
        sql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText5 WHEN DM.IdMatricola > 0 THEN ATTM.AttText5 END As AttText5, ");
        sql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText6 WHEN DM.IdMatricola > 0 THEN ATTM.AttText6 END As AttText6, ");
        sql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText7 WHEN DM.IdMatricola > 0 THEN ATTM.AttText7 END As AttText7, ");
        sql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText8 WHEN DM.IdMatricola > 0 THEN ATTM.AttText8 END As AttText8, ");
        sql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText9 WHEN DM.IdMatricola > 0 THEN ATTM.AttText9 END As AttText9, ");
        sql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText10 WHEN DM.IdMatricola > 0 THEN ATTM.AttText10 END As AttText10, ");
        sql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttNum1 WHEN DM.IdMatricola > 0 THEN ATTM.AttNum1 END As AttNum1, ");
        sql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttNum2 WHEN DM.IdMatricola > 0 THEN ATTM.AttNum2 END As AttNum2, ");
        sql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttNum3 WHEN DM.IdMatricola > 0 THEN ATTM.AttNum3 END As AttNum3, ");
        sql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttNum4 WHEN DM.IdMatricola > 0 THEN ATTM.AttNum4 END As AttNum4, ");
        sql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttNum5 WHEN DM.IdMatricola > 0 THEN ATTM.AttNum5 END As AttNum5, ");
        sql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttDate1 WHEN DM.IdMatricola > 0 THEN ATTM.AttDate1 END As AttDate1, ");
        sql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttDate2 WHEN DM.IdMatricola > 0 THEN ATTM.AttDate2 END As AttDate2, ");
        sql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttDate3 WHEN DM.IdMatricola > 0 THEN ATTM.AttDate3 END As AttDate3, ");
        sql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttDate4 WHEN DM.IdMatricola > 0 THEN ATTM.AttDate4 END As AttDate4, ");
        sql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttDate5 WHEN DM.IdMatricola > 0 THEN ATTM.AttDate5 END As AttDate5, ");
        sql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool1 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool1 END As AttBool1, ");
        sql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool2 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool2 END As AttBool2, ");
        sql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool3 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool3 END As AttBool3, ");
        sql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool4 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool4 END As AttBool4, ");
        sql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool5 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool5 END As AttBool5, ");
        sql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool6 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool6 END As AttBool6, ");
        sql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool7 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool7 END As AttBool7, ");
        sql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool8 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool8 END As AttBool8, ");
        sql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool9 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool9 END As AttBool9, ");
        sql.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool10 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool10 END As AttBool10 ");
      }
      // {DM}, {D}, {R} and {DE} are placeholders, filled in only after the whole statement is
      // built.
      sql.Append("FROM {DM} DM ");
      sql.Append("INNER JOIN {D} DR ON DM.IdDoc = DR.IdDoc AND DM.IdRiga = DR.IdRiga AND DM.NrDettaglio = DR.NrDettaglio ");
      sql.Append("INNER JOIN {R} R ON DR.IdDoc = R.IdDoc AND DR.IdRiga = R.IdRiga ");
      // The inner join on the fulfilment table with Chiusa <> 1 keeps only movement lines whose
      // fulfilment record is still open. Lines with no fulfilment record are dropped from this
      // part.
      sql.Append("INNER JOIN {DE} DE ON DM.IdDoc = DE.IdDoc AND DM.IdRiga = DE.IdRiga AND DM.NrDettaglio = DE.NrDettaglio ");
      sql.Append("AND DM.NrDettaglioMov = DE.NrDettaglioMov AND DE.Chiusa <> 1 ");
      // The link table of the simulation limits the result to document rows taking part in the
      // morphing.
      sql.AppendFormat("INNER JOIN {0} AS Simulazione ON R.IdDoc = Simulazione.IdDoc AND R.IdRiga = Simulazione.IdRiga ", (object) ((AbstractPagedData) documentMorphingEntity.TabelleLinkEvasioneDocumenti).TableName);
      // The temporary table is joined only to detect whether a document row has replacement lines
      // there; none of its columns are selected in this part.
      if (!string.IsNullOrWhiteSpace(((AbstractPagedData) documentMorphingEntity.TabellaDettagliMovimentazione).TableName))
        sql.AppendFormat("LEFT JOIN {0} AS TempDettagliMovimentazione ON R.IdDoc = TempDettagliMovimentazione.IdDoc AND R.IdRiga = TempDettagliMovimentazione.IdRiga ", (object) ((AbstractPagedData) documentMorphingEntity.TabellaDettagliMovimentazione).TableName);
      sql.Append("LEFT OUTER JOIN MAGAnagraficaLotti AL ON DM.IdLotto = AL.IdLotto ");
      sql.Append("LEFT OUTER JOIN MAGAnagraficaMatricole AM ON DM.IdMatricola = AM.IdMatricola ");
      sql.Append("LEFT OUTER JOIN MAGCoordinate CX ON DM.IdCoordinataX = CX.IdCoordinata ");
      sql.Append("LEFT OUTER JOIN MAGCoordinate CY ON DM.IdCoordinataY = CY.IdCoordinata ");
      sql.Append("LEFT OUTER JOIN MAGCoordinate CZ ON DM.IdCoordinataZ = CZ.IdCoordinata ");
      sql.Append("LEFT OUTER JOIN MAGCoordinate CW ON DM.IdCoordinataW = CW.IdCoordinata ");
      sql.Append("LEFT OUTER JOIN MAGVariantiRighe V1 ON DM.IdVariante1 = V1.IdVariante ");
      sql.Append("LEFT OUTER JOIN MAGVariantiRighe V2 ON DM.IdVariante2 = V2.IdVariante ");
      sql.Append("LEFT OUTER JOIN MAGVariantiRighe V3 ON DM.IdVariante3 = V3.IdVariante ");
      sql.Append("LEFT OUTER JOIN MAGVariantiRighe V4 ON DM.IdVariante4 = V4.IdVariante ");
      sql.Append("LEFT OUTER JOIN MAGVariantiRighe V5 ON DM.IdVariante5 = V5.IdVariante ");
      // The causal of the detail row supplies FlagQtaDisponibile, which the loading/linking pass
      // below uses to find the loading lines.
      sql.Append("LEFT OUTER JOIN MAGCausaliMagazzino C ON DR.Codcausale = C.Codcausale ");
      // The left join keeps movement lines even when the fulfilable-details table has no matching
      // record.
      if (this.Entity.DettagliDisponibili)
      {
        sql.AppendFormat("LEFT JOIN {0} DEvad ON DM.IdDoc = DEvad.IdDoc ", this.Entity.TabellaDettagliEvadibili);
        sql.Append("AND DM.IdRiga = DEvad.IdRiga ");
        sql.Append("AND DM.NrDettaglio = DEvad.NrDettaglio ");
        sql.Append("AND DM.NrDettaglioMov = DEvad.NrDettaglioMov ");
      }
      if (parametriAzienda.AbilitaGestioneAttributiDettagli)
      {
        sql.Append("LEFT OUTER JOIN MAGAttributiLotto ATTL ON ATTL.IdLotto = AL.IdLotto ");
        sql.Append("LEFT OUTER JOIN MAGAttributiMatricola ATTM ON ATTM.IdMatricola = AM.IdMatricola ");
      }
      // The single @IdDocRelationInfo parameter is shared by both parts of the union.
      sql.Append("WHERE IdDocRelationInfo = @IdDocRelationInfo ");
      if (!string.IsNullOrWhiteSpace(((AbstractPagedData) documentMorphingEntity.TabellaDettagliMovimentazione).TableName))
      {
        // This anti-join drops every stored line of a document row that has any line in the
        // temporary table. The UNION ALL part then supplies that row's lines from the temporary
        // table. Replacement therefore works per document row (IdDoc, IdRiga), not per single
        // detail.
        sql.Append("AND TempDettagliMovimentazione.IdDoc is null ");
        sql.Append("UNION ALL ");
        // Lines from the temporary table always keep their own QtaDettaglio and QtaDettaglioBase;
        // only QtaGiacenzaBase still comes from DEvad when details are available.
        sql.Append("SELECT DM.IdDoc, DM.IdRiga, DM.NrDettaglio, DM.NrDettaglioMov, DM.QtaDettaglio, DM.QtaDettaglioBase, ");
        if (this.Entity.DettagliDisponibili)
          sql.Append("QtaGiacenzaBase =  DEvad.QtaDisponibile, ");
        else
          sql.Append("QtaGiacenzaBase = CONVERT(DECIMAL(19,8),0), ");
        sql.Append("DM.QtaNonFatturata, DM.QtaNonFatturataBase, ");
        sql.Append("DM.FattoreConversione, DM.IdMatricola, DM.IdLotto, DM.IdCoordinataX, DM.IdCoordinataY, DM.IdCoordinataZ, DM.IdCoordinataW, ");
        sql.Append("DM.IdVariante1, DM.IdVariante2, DM.IdVariante3, DM.IdVariante4, DM.IdVariante5, ");
        sql.Append("DM.Attributo, DM.CodCommessa, DM.CodSottoCommessa, ");
        sql.Append("DM.NrDettaglioMovLink, DM.NrRigaDettaglioFiltrato, ");
        // Lot, serial and external serial codes fall back to the text stored on the temporary line
        // when no matching master record is found.
        sql.Append("R.CodArt AS Articolo, IsNull(AL.CodLotto, DM.Lotto) As Lotto, IsNull(AM.CodMatricola, DM.Matricola) As Matricola, IsNull(AM.CodMatricolaEsterna, DM.CodMatricolaEsterna) As CodMatricolaEsterna, ");
        sql.Append("CASE WHEN DM.IdLotto > 0 THEN AL.Anno WHEN DM.IdMatricola > 0 THEN AM.Anno END As Anno, ");
        // Description, registry ID, dates and reference are taken as stored on the temporary line,
        // not from the lot or serial records as in the first part.
        sql.Append("DM.DescrizioneDettaglio, DM.IdAnagrafica, DM.DataProduzione, DM.DataCarico, DM.DataScadenza, DM.Riferimento, ");
        sql.Append("CASE WHEN DM.IdLotto > 0 THEN AL.StatoQualita WHEN DM.IdMatricola > 0 THEN AM.StatoQualita END As StatoQualita, ");
        sql.Append("CX.Descrizione CoordinataX, CY.Descrizione CoordinataY, CZ.Descrizione CoordinataZ, CW.Descrizione CoordinataW, ");
        sql.Append("V1.Descrizione Variante1, V2.Descrizione Variante2, V3.Descrizione Variante3, V4.Descrizione Variante4, V5.Descrizione Variante5, ");
        sql.Append("C.FlagQtaDisponibile, QtaGiacenza = CONVERT(DECIMAL(19,8),0),  ");
        sql.Append("QtaPresuntoDisponibile = CONVERT(DECIMAL(19,8),0), QtaPresuntoDisponibileBase = CONVERT(DECIMAL(19,8),0), ");
        sql.Append("QtaVendibile = CONVERT(DECIMAL(19,8),0), QtaVendibileBase = CONVERT(DECIMAL(19,8),0), ");
        sql.Append("CriterioScarico = 0, DataCarico = CONVERT(Datetime,Null), DataScadenza = CONVERT(Datetime,Null), ");
        sql.Append("DM.DettaglioSostituzione, DM.DettaglioFittizioDaImportazione, RigaSostituita, ");
        sql.Append("TipoDocumentoCollegato, IdRigaDocumentoCollegata, IdDocumentoCollegato ");
        // Attribute values also come straight from the temporary line. The lot and serial
        // attribute joins below are still added, so both parts have the same join structure.
        if (parametriAzienda.AbilitaGestioneAttributiDettagli)
        {
          sql.Append(",");
          sql.Append("DM.AttText1, ");
          sql.Append("DM.AttText2, ");
          sql.Append("DM.AttText3, ");
          sql.Append("DM.AttText4, ");
          sql.Append("DM.AttText5, ");
          sql.Append("DM.AttText6, ");
          sql.Append("DM.AttText7, ");
          sql.Append("DM.AttText8, ");
          sql.Append("DM.AttText9, ");
          sql.Append("DM.AttText10, ");
          sql.Append("DM.AttNum1, ");
          sql.Append("DM.AttNum2, ");
          sql.Append("DM.AttNum3, ");
          sql.Append("DM.AttNum4, ");
          sql.Append("DM.AttNum5, ");
          sql.Append("DM.AttDate1, ");
          sql.Append("DM.AttDate2, ");
          sql.Append("DM.AttDate3, ");
          sql.Append("DM.AttDate4, ");
          sql.Append("DM.AttDate5, ");
          sql.Append("DM.AttBool1, ");
          sql.Append("DM.AttBool2, ");
          sql.Append("DM.AttBool3, ");
          sql.Append("DM.AttBool4, ");
          sql.Append("DM.AttBool5, ");
          sql.Append("DM.AttBool6, ");
          sql.Append("DM.AttBool7, ");
          sql.Append("DM.AttBool8, ");
          sql.Append("DM.AttBool9, ");
          sql.Append("DM.AttBool10 ");
        }
        // Here the movement lines come from the temporary table instead of the {DM} table.
        sql.AppendFormat("FROM {0} DM ", (object) ((AbstractPagedData) documentMorphingEntity.TabellaDettagliMovimentazione).TableName);
        sql.Append("INNER JOIN {D} DR ON DM.IdDoc = DR.IdDoc AND DM.IdRiga = DR.IdRiga AND DM.NrDettaglio = DR.NrDettaglio ");
        sql.Append("INNER JOIN {R} R ON DR.IdDoc = R.IdDoc AND DR.IdRiga = R.IdRiga ");
        // The fulfilment table is a left join with no Chiusa filter, so temporary lines are kept
        // even when they have no fulfilment record or it is closed.
        sql.Append("LEFT OUTER JOIN {DE} DE ON DM.IdDoc = DE.IdDoc AND DM.IdRiga = DE.IdRiga AND DM.NrDettaglio = DE.NrDettaglio ");
        sql.Append("AND DM.NrDettaglioMov = DE.NrDettaglioMov ");
        sql.AppendFormat("INNER JOIN {0} AS Simulazione ON R.IdDoc = Simulazione.IdDoc AND R.IdRiga = Simulazione.IdRiga ", (object) ((AbstractPagedData) documentMorphingEntity.TabelleLinkEvasioneDocumenti).TableName);
        sql.Append("LEFT OUTER JOIN MAGAnagraficaLotti AL ON DM.IdLotto = AL.IdLotto ");
        sql.Append("LEFT OUTER JOIN MAGAnagraficaMatricole AM ON DM.IdMatricola = AM.IdMatricola ");
        sql.Append("LEFT OUTER JOIN MAGCoordinate CX ON DM.IdCoordinataX = CX.IdCoordinata ");
        sql.Append("LEFT OUTER JOIN MAGCoordinate CY ON DM.IdCoordinataY = CY.IdCoordinata ");
        sql.Append("LEFT OUTER JOIN MAGCoordinate CZ ON DM.IdCoordinataZ = CZ.IdCoordinata ");
        sql.Append("LEFT OUTER JOIN MAGCoordinate CW ON DM.IdCoordinataW = CW.IdCoordinata ");
        sql.Append("LEFT OUTER JOIN MAGVariantiRighe V1 ON DM.IdVariante1 = V1.IdVariante ");
        sql.Append("LEFT OUTER JOIN MAGVariantiRighe V2 ON DM.IdVariante2 = V2.IdVariante ");
        sql.Append("LEFT OUTER JOIN MAGVariantiRighe V3 ON DM.IdVariante3 = V3.IdVariante ");
        sql.Append("LEFT OUTER JOIN MAGVariantiRighe V4 ON DM.IdVariante4 = V4.IdVariante ");
        sql.Append("LEFT OUTER JOIN MAGVariantiRighe V5 ON DM.IdVariante5 = V5.IdVariante ");
        sql.Append("LEFT OUTER JOIN MAGCausaliMagazzino C ON DR.Codcausale = C.Codcausale ");
        if (this.Entity.DettagliDisponibili)
        {
          sql.AppendFormat("LEFT JOIN {0} DEvad ON DM.IdDoc = DEvad.IdDoc ", this.Entity.TabellaDettagliEvadibili);
          sql.Append("AND DM.IdRiga = DEvad.IdRiga ");
          sql.Append("AND DM.NrDettaglio = DEvad.NrDettaglio ");
          sql.Append("AND DM.NrDettaglioMov = DEvad.NrDettaglioMov ");
        }
        if (parametriAzienda.AbilitaGestioneAttributiDettagli)
        {
          sql.Append("LEFT OUTER JOIN MAGAttributiLotto ATTL ON ATTL.IdLotto = AL.IdLotto ");
          sql.Append("LEFT OUTER JOIN MAGAttributiMatricola ATTM ON ATTM.IdMatricola = AM.IdMatricola ");
        }
        sql.Append("WHERE IdDocRelationInfo = @IdDocRelationInfo ");
      }
      // Both the active-cycle and point-of-sale families read the ATT tables; every other family
      // reads the PAS tables. Because the replacement runs on the whole builder, one call covers
      // the placeholders in both parts of the union.
      bool isCicloAttivo = UtilityGestionale.TipoFamiglia(this.Entity.TipoDocumentoOrigine) == TipoFamigliaDocumento.CicloAttivo;
      bool isPuntoVendita = UtilityGestionale.TipoFamiglia(this.Entity.TipoDocumentoOrigine) == TipoFamigliaDocumento.PuntoVendita;
      sql.Replace("{R}", isCicloAttivo || isPuntoVendita ? "ATTDocRighe" : "PASDocRighe");
      sql.Replace("{D}", isCicloAttivo || isPuntoVendita ? "ATTDocDettaglioRighe" : "PASDocDettaglioRighe");
      sql.Replace("{DM}", isCicloAttivo || isPuntoVendita ? "ATTDocDettaglioMovimentazione" : "PASDocDettaglioMovimentazione");
      sql.Replace("{DE}", isCicloAttivo || isPuntoVendita ? "ATTDocDettaglioEvasione" : "PASDocDettaglioEvasione");
      // The query result is mapped into a new list that replaces mDettaglioMovimentazione. The
      // parameter value is read from the IdDocRelationInfo column of the simulation row.
      this.mDettaglioMovimentazione = dataDb.ExecuteRead<List<RigaDettaglioMovimentazioneBase>>(sql.ToString(), new DataParameter("@IdDocRelationInfo", DataType.Int, rigaSimulazione.GetField<int>("IdDocRelationInfo")));
      // When neither available nor fulfilable details are requested, the lines are kept exactly as
      // read, with no quantity copying and no filtering.
      if (!this.Entity.DettagliDisponibili && !this.Entity.DettagliEvadibili)
        return;
      // Only lines whose causal marks a positive stock sign are adjusted; each takes its
      // quantities from the paired line of the same document row.
      foreach (RigaDettaglioMovimentazioneBase rigaCarico in this.mDettaglioMovimentazione.Where<RigaDettaglioMovimentazioneBase>(a => a.FlagQtaDisponibile == Segno.Positivo))
      {
        // The pair is found by the detail number. Detail 1 looks for detail 2, and any other
        // detail number looks for detail 1. For example, a line with NrDettaglio 1 and movement
        // link 3 looks for the line with NrDettaglio 2 and NrDettaglioMov 3.
        int numeroDettaglio = 1;
        if (rigaCarico.NrDettaglio == 1)
          numeroDettaglio = 2;
        RigaDettaglioMovimentazioneBase rigaCollegata = this.mDettaglioMovimentazione.Where<RigaDettaglioMovimentazioneBase>(a => a.IdDocumento == rigaCarico.IdDocumento && a.IdRiga == rigaCarico.IdRiga && a.NrDettaglio == numeroDettaglio && a.NrDettaglioMovimentazione == rigaCarico.NrDettaglioMovimentazioneLink).FirstOrDefault<RigaDettaglioMovimentazioneBase>();
        // Without a paired line the loading line keeps the quantities it was read with. With more
        // than one match, only the first found is used.
        if (rigaCollegata != null)
        {
          rigaCarico.QtaGiacenzaBase = rigaCollegata.QtaGiacenzaBase;
          rigaCarico.QtaDettaglio = rigaCollegata.QtaDettaglio;
          rigaCarico.QtaDettaglioBase = rigaCollegata.QtaDettaglioBase;
        }
      }
      // && binds tighter than ||, so a line is removed when available details are on and its base
      // stock is at most zero, or when fulfilable details are on and its row quantity is at most
      // zero. ToList takes a snapshot first, because removing from the list while enumerating it
      // directly would throw.
      foreach (RigaDettaglioMovimentazioneBase movimentazioneBase in this.mDettaglioMovimentazione.Where<RigaDettaglioMovimentazioneBase>(a => this.Entity.DettagliDisponibili && a.QtaGiacenzaBase <= Decimal.Zero || this.Entity.DettagliEvadibili && a.QtaDettaglio <= Decimal.Zero).ToList<RigaDettaglioMovimentazioneBase>())
        this.mDettaglioMovimentazione.Remove(movimentazioneBase);
    }
  }
}
