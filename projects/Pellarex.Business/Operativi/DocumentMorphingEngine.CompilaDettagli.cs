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
    /// Loads the stock movement details for the source rows of the given simulation relation into
    /// mDettaglioMovimentazione. Incoming details take their quantities from the linked detail, and
    /// details without an available or deliverable quantity are dropped.
    /// </summary>
    protected virtual void CompilaDettaglioMovimentazione(
      DocumentoOperativoEntity entityDestinazione,
      DocumentMorphingEntity documentMorphingEntity,
      DataRow rigaSimulazione)
    {
      ParametriAzienda parametriAzienda = AlbeTorCommon.GetParametriAzienda((EDIAbstractFactoryBase) this.AlbeTor);
      StringBuilder cSqlText1 = new StringBuilder();
      DataDB dataDb = DataDBFactory.DBCreate();
      cSqlText1.Append("SELECT DM.IdDoc, DM.IdRiga, DM.NrDettaglio, DM.NrDettaglioMov, ");
      // With DettagliDisponibili the quantities come from the deliverable-details table joined as
      // DEvad. Otherwise they come from the stored detail, with a zero available quantity.
      if (this.Entity.DettagliDisponibili)
      {
        // The deliverable quantity is in base units and is divided back into the row unit. For
        // example, 24 base units with a factor of 12 give QtaDettaglio 2. A zero factor leaves the
        // base quantity unchanged instead of dividing by zero.
        cSqlText1.Append(" QtaDettaglio = CASE WHEN DM.FattoreConversione <> 0 THEN DEvad.QtaEvadibile/DM.FattoreConversione ELSE DEvad.QtaEvadibile END,  QtaDettaglioBase = DEvad.QtaEvadibile, ");
        cSqlText1.Append("QtaGiacenzaBase =  DEvad.QtaDisponibile, ");
      }
      else
        cSqlText1.Append("DM.QtaDettaglio, DM.QtaDettaglioBase, QtaGiacenzaBase = CONVERT(DECIMAL(19,8),0), ");
      cSqlText1.Append("DM.QtaNonFatturata, DM.QtaNonFatturataBase, ");
      cSqlText1.Append("DM.FattoreConversione, DM.IdMatricola, DM.IdLotto, DM.IdCoordinataX, DM.IdCoordinataY, DM.IdCoordinataZ, DM.IdCoordinataW, ");
      cSqlText1.Append("DM.IdVariante1, DM.IdVariante2, DM.IdVariante3, DM.IdVariante4, DM.IdVariante5, ");
      cSqlText1.Append("DM.Attributo, DM.CodCommessa, DM.CodSottoCommessa, ");
      cSqlText1.Append("DM.NrDettaglioMovLink, DM.NrRigaDettaglioFiltrato, ");
      cSqlText1.Append("R.CodArt AS Articolo, AL.CodLotto Lotto, AM.CodMatricola Matricola, AM.CodMatricolaEsterna, ");
      // When both a lot and a serial number are set, the lot's data wins. When neither is set, the
      // column is NULL.
      cSqlText1.Append("CASE WHEN DM.IdLotto > 0 THEN AL.Anno WHEN DM.IdMatricola > 0 THEN AM.Anno END As Anno, ");
      cSqlText1.Append("CASE WHEN DM.IdLotto > 0 THEN AL.Descrizione WHEN DM.IdMatricola > 0 THEN AM.Descrizione END As DescrizioneDettaglio, ");
      cSqlText1.Append("CASE WHEN DM.IdLotto > 0 THEN AL.IdAnagrafica WHEN DM.IdMatricola > 0 THEN AM.IdAnagrafica END As IdAnagrafica, ");
      cSqlText1.Append("CASE WHEN DM.IdLotto > 0 THEN AL.DataProduzione WHEN DM.IdMatricola > 0 THEN AM.DataProduzione END As DataProduzione, ");
      cSqlText1.Append("CASE WHEN DM.IdLotto > 0 THEN AL.DataCarico WHEN DM.IdMatricola > 0 THEN AM.DataCarico END As DataCarico, ");
      cSqlText1.Append("CASE WHEN DM.IdLotto > 0 THEN AL.DataScadenza WHEN DM.IdMatricola > 0 THEN AM.DataScadenza END As DataScadenza, ");
      cSqlText1.Append("CASE WHEN DM.IdLotto > 0 THEN AL.Riferimento WHEN DM.IdMatricola > 0 THEN AM.Riferimento END As Riferimento, ");
      cSqlText1.Append("CASE WHEN DM.IdLotto > 0 THEN AL.StatoQualita WHEN DM.IdMatricola > 0 THEN AM.StatoQualita END As StatoQualita, ");
      cSqlText1.Append("CX.Descrizione CoordinataX, CY.Descrizione CoordinataY, CZ.Descrizione CoordinataZ, CW.Descrizione CoordinataW, ");
      cSqlText1.Append("V1.Descrizione Variante1, V2.Descrizione Variante2, V3.Descrizione Variante3, V4.Descrizione Variante4, V5.Descrizione Variante5, ");
      // These constant columns only provide typed placeholders that are filled in later. The
      // second branch repeats them so the two UNION ALL branches stay aligned.
      cSqlText1.Append("C.FlagQtaDisponibile, QtaGiacenza = CONVERT(DECIMAL(19,8),0),  ");
      cSqlText1.Append("QtaPresuntoDisponibile = CONVERT(DECIMAL(19,8),0), QtaPresuntoDisponibileBase = CONVERT(DECIMAL(19,8),0), ");
      cSqlText1.Append("QtaVendibile = CONVERT(DECIMAL(19,8),0), QtaVendibileBase = CONVERT(DECIMAL(19,8),0), ");
      cSqlText1.Append("CriterioScarico = 0, DataCarico = CONVERT(Datetime,Null), DataScadenza = CONVERT(Datetime,Null), ");
      cSqlText1.Append("CAST(0 As int) As DettaglioSostituzione, CAST(0 As Bit) As DettaglioFittizioDaImportazione, DM.RigaSostituita, ");
      cSqlText1.Append("CAST(0 As int) As TipoDocumentoCollegato, CAST(0 As Int) As IdRigaDocumentoCollegata, CAST(0 As Int) As IdDocumentoCollegato ");
      // The leading comma is needed because the fixed column list ends without one, and the last
      // attribute column also has none before FROM.
      if (parametriAzienda.AbilitaGestioneAttributiDettagli)
      {
        cSqlText1.Append(",");
        cSqlText1.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText1 WHEN DM.IdMatricola > 0 THEN ATTM.AttText1 END As AttText1, ");
        cSqlText1.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText2 WHEN DM.IdMatricola > 0 THEN ATTM.AttText2 END As AttText2, ");
        cSqlText1.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText3 WHEN DM.IdMatricola > 0 THEN ATTM.AttText3 END As AttText3, ");
        cSqlText1.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText4 WHEN DM.IdMatricola > 0 THEN ATTM.AttText4 END As AttText4, ");
        cSqlText1.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText5 WHEN DM.IdMatricola > 0 THEN ATTM.AttText5 END As AttText5, ");
        cSqlText1.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText6 WHEN DM.IdMatricola > 0 THEN ATTM.AttText6 END As AttText6, ");
        cSqlText1.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText7 WHEN DM.IdMatricola > 0 THEN ATTM.AttText7 END As AttText7, ");
        cSqlText1.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText8 WHEN DM.IdMatricola > 0 THEN ATTM.AttText8 END As AttText8, ");
        cSqlText1.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText9 WHEN DM.IdMatricola > 0 THEN ATTM.AttText9 END As AttText9, ");
        cSqlText1.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText10 WHEN DM.IdMatricola > 0 THEN ATTM.AttText10 END As AttText10, ");
        cSqlText1.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttNum1 WHEN DM.IdMatricola > 0 THEN ATTM.AttNum1 END As AttNum1, ");
        cSqlText1.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttNum2 WHEN DM.IdMatricola > 0 THEN ATTM.AttNum2 END As AttNum2, ");
        cSqlText1.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttNum3 WHEN DM.IdMatricola > 0 THEN ATTM.AttNum3 END As AttNum3, ");
        cSqlText1.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttNum4 WHEN DM.IdMatricola > 0 THEN ATTM.AttNum4 END As AttNum4, ");
        cSqlText1.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttNum5 WHEN DM.IdMatricola > 0 THEN ATTM.AttNum5 END As AttNum5, ");
        cSqlText1.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttDate1 WHEN DM.IdMatricola > 0 THEN ATTM.AttDate1 END As AttDate1, ");
        cSqlText1.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttDate2 WHEN DM.IdMatricola > 0 THEN ATTM.AttDate2 END As AttDate2, ");
        cSqlText1.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttDate3 WHEN DM.IdMatricola > 0 THEN ATTM.AttDate3 END As AttDate3, ");
        cSqlText1.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttDate4 WHEN DM.IdMatricola > 0 THEN ATTM.AttDate4 END As AttDate4, ");
        cSqlText1.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttDate5 WHEN DM.IdMatricola > 0 THEN ATTM.AttDate5 END As AttDate5, ");
        cSqlText1.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool1 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool1 END As AttBool1, ");
        cSqlText1.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool2 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool2 END As AttBool2, ");
        cSqlText1.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool3 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool3 END As AttBool3, ");
        cSqlText1.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool4 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool4 END As AttBool4, ");
        cSqlText1.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool5 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool5 END As AttBool5, ");
        cSqlText1.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool6 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool6 END As AttBool6, ");
        cSqlText1.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool7 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool7 END As AttBool7, ");
        cSqlText1.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool8 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool8 END As AttBool8, ");
        cSqlText1.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool9 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool9 END As AttBool9, ");
        cSqlText1.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool10 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool10 END As AttBool10 ");
      }
      cSqlText1.Append("FROM {DM} DM ");
      cSqlText1.Append("INNER JOIN {D} DR ON DM.IdDoc = DR.IdDoc AND DM.IdRiga = DR.IdRiga AND DM.NrDettaglio = DR.NrDettaglio ");
      cSqlText1.Append("INNER JOIN {R} R ON DR.IdDoc = R.IdDoc AND DR.IdRiga = R.IdRiga ");
      // Inner join with Chiusa <> 1, so details whose evasion record is closed or missing are left
      // out.
      cSqlText1.Append("INNER JOIN {DE} DE ON DM.IdDoc = DE.IdDoc AND DM.IdRiga = DE.IdRiga AND DM.NrDettaglio = DE.NrDettaglio ");
      cSqlText1.Append("AND DM.NrDettaglioMov = DE.NrDettaglioMov AND DE.Chiusa <> 1 ");
      // Only rows listed in the simulation link table are read.
      cSqlText1.AppendFormat("INNER JOIN {0} AS Simulazione ON R.IdDoc = Simulazione.IdDoc AND R.IdRiga = Simulazione.IdRiga ", (object) ((AbstractPagedData) documentMorphingEntity.TabelleLinkEvasioneDocumenti).TableName);
      if (!string.IsNullOrWhiteSpace(((AbstractPagedData) documentMorphingEntity.TabellaDettagliMovimentazione).TableName))
        cSqlText1.AppendFormat("LEFT JOIN {0} AS TempDettagliMovimentazione ON R.IdDoc = TempDettagliMovimentazione.IdDoc AND R.IdRiga = TempDettagliMovimentazione.IdRiga ", (object) ((AbstractPagedData) documentMorphingEntity.TabellaDettagliMovimentazione).TableName);
      // Outer joins keep details that have no lot, serial, coordinate or variant, with NULL
      // descriptions.
      cSqlText1.Append("LEFT OUTER JOIN MAGAnagraficaLotti AL ON DM.IdLotto = AL.IdLotto ");
      cSqlText1.Append("LEFT OUTER JOIN MAGAnagraficaMatricole AM ON DM.IdMatricola = AM.IdMatricola ");
      cSqlText1.Append("LEFT OUTER JOIN MAGCoordinate CX ON DM.IdCoordinataX = CX.IdCoordinata ");
      cSqlText1.Append("LEFT OUTER JOIN MAGCoordinate CY ON DM.IdCoordinataY = CY.IdCoordinata ");
      cSqlText1.Append("LEFT OUTER JOIN MAGCoordinate CZ ON DM.IdCoordinataZ = CZ.IdCoordinata ");
      cSqlText1.Append("LEFT OUTER JOIN MAGCoordinate CW ON DM.IdCoordinataW = CW.IdCoordinata ");
      cSqlText1.Append("LEFT OUTER JOIN MAGVariantiRighe V1 ON DM.IdVariante1 = V1.IdVariante ");
      cSqlText1.Append("LEFT OUTER JOIN MAGVariantiRighe V2 ON DM.IdVariante2 = V2.IdVariante ");
      cSqlText1.Append("LEFT OUTER JOIN MAGVariantiRighe V3 ON DM.IdVariante3 = V3.IdVariante ");
      cSqlText1.Append("LEFT OUTER JOIN MAGVariantiRighe V4 ON DM.IdVariante4 = V4.IdVariante ");
      cSqlText1.Append("LEFT OUTER JOIN MAGVariantiRighe V5 ON DM.IdVariante5 = V5.IdVariante ");
      cSqlText1.Append("LEFT OUTER JOIN MAGCausaliMagazzino C ON DR.Codcausale = C.Codcausale ");
      if (this.Entity.DettagliDisponibili)
      {
        // Left join: details missing from the deliverable table are still read.
        cSqlText1.AppendFormat("LEFT JOIN {0} DEvad ON DM.IdDoc = DEvad.IdDoc ", (object) this.Entity.TabellaDettagliEvadibili);
        cSqlText1.Append("AND DM.IdRiga = DEvad.IdRiga ");
        cSqlText1.Append("AND DM.NrDettaglio = DEvad.NrDettaglio ");
        cSqlText1.Append("AND DM.NrDettaglioMov = DEvad.NrDettaglioMov ");
      }
      // Attribute tables are joined only when the select list asks for their columns. The two
      // conditions must stay in step.
      if (parametriAzienda.AbilitaGestioneAttributiDettagli)
      {
        cSqlText1.Append("LEFT OUTER JOIN MAGAttributiLotto ATTL ON ATTL.IdLotto = AL.IdLotto ");
        cSqlText1.Append("LEFT OUTER JOIN MAGAttributiMatricola ATTM ON ATTM.IdMatricola = AM.IdMatricola ");
      }
      cSqlText1.Append("WHERE IdDocRelationInfo = @IdDocRelationInfo ");
      // The temporary details table overrides whole document rows. The first branch skips every
      // IdDoc/IdRiga present in it, and UNION ALL adds that row's details from the temporary table
      // instead. Both branches must list the same columns in the same order and with compatible
      // types, so a column added to one must be added to the other at the same position.
      if (!string.IsNullOrWhiteSpace(((AbstractPagedData) documentMorphingEntity.TabellaDettagliMovimentazione).TableName))
      {
        cSqlText1.Append("AND TempDettagliMovimentazione.IdDoc is null ");
        cSqlText1.Append("UNION ALL ");
        // In this branch the detail quantities always come from the temporary table, even with
        // DettagliDisponibili. Only QtaGiacenzaBase is taken from the deliverable table.
        cSqlText1.Append("SELECT DM.IdDoc, DM.IdRiga, DM.NrDettaglio, DM.NrDettaglioMov, DM.QtaDettaglio, DM.QtaDettaglioBase, ");
        if (this.Entity.DettagliDisponibili)
          cSqlText1.Append("QtaGiacenzaBase =  DEvad.QtaDisponibile, ");
        else
          cSqlText1.Append("QtaGiacenzaBase = CONVERT(DECIMAL(19,8),0), ");
        cSqlText1.Append("DM.QtaNonFatturata, DM.QtaNonFatturataBase, ");
        cSqlText1.Append("DM.FattoreConversione, DM.IdMatricola, DM.IdLotto, DM.IdCoordinataX, DM.IdCoordinataY, DM.IdCoordinataZ, DM.IdCoordinataW, ");
        cSqlText1.Append("DM.IdVariante1, DM.IdVariante2, DM.IdVariante3, DM.IdVariante4, DM.IdVariante5, ");
        cSqlText1.Append("DM.Attributo, DM.CodCommessa, DM.CodSottoCommessa, ");
        cSqlText1.Append("DM.NrDettaglioMovLink, DM.NrRigaDettaglioFiltrato, ");
        // IsNull falls back to the codes stored on the temporary row when the lot or serial
        // registry has no matching entry.
        cSqlText1.Append("R.CodArt AS Articolo, IsNull(AL.CodLotto, DM.Lotto) As Lotto, IsNull(AM.CodMatricola, DM.Matricola) As Matricola, IsNull(AM.CodMatricolaEsterna, DM.CodMatricolaEsterna) As CodMatricolaEsterna, ");
        cSqlText1.Append("CASE WHEN DM.IdLotto > 0 THEN AL.Anno WHEN DM.IdMatricola > 0 THEN AM.Anno END As Anno, ");
        cSqlText1.Append("DM.DescrizioneDettaglio, DM.IdAnagrafica, DM.DataProduzione, DM.DataCarico, DM.DataScadenza, DM.Riferimento, ");
        cSqlText1.Append("CASE WHEN DM.IdLotto > 0 THEN AL.StatoQualita WHEN DM.IdMatricola > 0 THEN AM.StatoQualita END As StatoQualita, ");
        cSqlText1.Append("CX.Descrizione CoordinataX, CY.Descrizione CoordinataY, CZ.Descrizione CoordinataZ, CW.Descrizione CoordinataW, ");
        cSqlText1.Append("V1.Descrizione Variante1, V2.Descrizione Variante2, V3.Descrizione Variante3, V4.Descrizione Variante4, V5.Descrizione Variante5, ");
        cSqlText1.Append("C.FlagQtaDisponibile, QtaGiacenza = CONVERT(DECIMAL(19,8),0),  ");
        cSqlText1.Append("QtaPresuntoDisponibile = CONVERT(DECIMAL(19,8),0), QtaPresuntoDisponibileBase = CONVERT(DECIMAL(19,8),0), ");
        cSqlText1.Append("QtaVendibile = CONVERT(DECIMAL(19,8),0), QtaVendibileBase = CONVERT(DECIMAL(19,8),0), ");
        cSqlText1.Append("CriterioScarico = 0, DataCarico = CONVERT(Datetime,Null), DataScadenza = CONVERT(Datetime,Null), ");
        cSqlText1.Append("DM.DettaglioSostituzione, DM.DettaglioFittizioDaImportazione, RigaSostituita, ");
        cSqlText1.Append("TipoDocumentoCollegato, IdRigaDocumentoCollegata, IdDocumentoCollegato ");
        if (parametriAzienda.AbilitaGestioneAttributiDettagli)
        {
          cSqlText1.Append(",");
          cSqlText1.Append("DM.AttText1, ");
          cSqlText1.Append("DM.AttText2, ");
          cSqlText1.Append("DM.AttText3, ");
          cSqlText1.Append("DM.AttText4, ");
          cSqlText1.Append("DM.AttText5, ");
          cSqlText1.Append("DM.AttText6, ");
          cSqlText1.Append("DM.AttText7, ");
          cSqlText1.Append("DM.AttText8, ");
          cSqlText1.Append("DM.AttText9, ");
          cSqlText1.Append("DM.AttText10, ");
          cSqlText1.Append("DM.AttNum1, ");
          cSqlText1.Append("DM.AttNum2, ");
          cSqlText1.Append("DM.AttNum3, ");
          cSqlText1.Append("DM.AttNum4, ");
          cSqlText1.Append("DM.AttNum5, ");
          cSqlText1.Append("DM.AttDate1, ");
          cSqlText1.Append("DM.AttDate2, ");
          cSqlText1.Append("DM.AttDate3, ");
          cSqlText1.Append("DM.AttDate4, ");
          cSqlText1.Append("DM.AttDate5, ");
          cSqlText1.Append("DM.AttBool1, ");
          cSqlText1.Append("DM.AttBool2, ");
          cSqlText1.Append("DM.AttBool3, ");
          cSqlText1.Append("DM.AttBool4, ");
          cSqlText1.Append("DM.AttBool5, ");
          cSqlText1.Append("DM.AttBool6, ");
          cSqlText1.Append("DM.AttBool7, ");
          cSqlText1.Append("DM.AttBool8, ");
          cSqlText1.Append("DM.AttBool9, ");
          cSqlText1.Append("DM.AttBool10 ");
        }
        // The second branch reads from the temporary table in place of {DM}. {D}, {R} and {DE} are
        // still placeholders here.
        cSqlText1.AppendFormat("FROM {0} DM ", (object) ((AbstractPagedData) documentMorphingEntity.TabellaDettagliMovimentazione).TableName);
        cSqlText1.Append("INNER JOIN {D} DR ON DM.IdDoc = DR.IdDoc AND DM.IdRiga = DR.IdRiga AND DM.NrDettaglio = DR.NrDettaglio ");
        cSqlText1.Append("INNER JOIN {R} R ON DR.IdDoc = R.IdDoc AND DR.IdRiga = R.IdRiga ");
        // Unlike the first branch, this join is outer and does not exclude closed evasion details.
        cSqlText1.Append("LEFT OUTER JOIN {DE} DE ON DM.IdDoc = DE.IdDoc AND DM.IdRiga = DE.IdRiga AND DM.NrDettaglio = DE.NrDettaglio ");
        cSqlText1.Append("AND DM.NrDettaglioMov = DE.NrDettaglioMov ");
        cSqlText1.AppendFormat("INNER JOIN {0} AS Simulazione ON R.IdDoc = Simulazione.IdDoc AND R.IdRiga = Simulazione.IdRiga ", (object) ((AbstractPagedData) documentMorphingEntity.TabelleLinkEvasioneDocumenti).TableName);
        cSqlText1.Append("LEFT OUTER JOIN MAGAnagraficaLotti AL ON DM.IdLotto = AL.IdLotto ");
        cSqlText1.Append("LEFT OUTER JOIN MAGAnagraficaMatricole AM ON DM.IdMatricola = AM.IdMatricola ");
        cSqlText1.Append("LEFT OUTER JOIN MAGCoordinate CX ON DM.IdCoordinataX = CX.IdCoordinata ");
        cSqlText1.Append("LEFT OUTER JOIN MAGCoordinate CY ON DM.IdCoordinataY = CY.IdCoordinata ");
        cSqlText1.Append("LEFT OUTER JOIN MAGCoordinate CZ ON DM.IdCoordinataZ = CZ.IdCoordinata ");
        cSqlText1.Append("LEFT OUTER JOIN MAGCoordinate CW ON DM.IdCoordinataW = CW.IdCoordinata ");
        cSqlText1.Append("LEFT OUTER JOIN MAGVariantiRighe V1 ON DM.IdVariante1 = V1.IdVariante ");
        cSqlText1.Append("LEFT OUTER JOIN MAGVariantiRighe V2 ON DM.IdVariante2 = V2.IdVariante ");
        cSqlText1.Append("LEFT OUTER JOIN MAGVariantiRighe V3 ON DM.IdVariante3 = V3.IdVariante ");
        cSqlText1.Append("LEFT OUTER JOIN MAGVariantiRighe V4 ON DM.IdVariante4 = V4.IdVariante ");
        cSqlText1.Append("LEFT OUTER JOIN MAGVariantiRighe V5 ON DM.IdVariante5 = V5.IdVariante ");
        cSqlText1.Append("LEFT OUTER JOIN MAGCausaliMagazzino C ON DR.Codcausale = C.Codcausale ");
        if (this.Entity.DettagliDisponibili)
        {
          cSqlText1.AppendFormat("LEFT JOIN {0} DEvad ON DM.IdDoc = DEvad.IdDoc ", (object) this.Entity.TabellaDettagliEvadibili);
          cSqlText1.Append("AND DM.IdRiga = DEvad.IdRiga ");
          cSqlText1.Append("AND DM.NrDettaglio = DEvad.NrDettaglio ");
          cSqlText1.Append("AND DM.NrDettaglioMov = DEvad.NrDettaglioMov ");
        }
        if (parametriAzienda.AbilitaGestioneAttributiDettagli)
        {
          cSqlText1.Append("LEFT OUTER JOIN MAGAttributiLotto ATTL ON ATTL.IdLotto = AL.IdLotto ");
          cSqlText1.Append("LEFT OUTER JOIN MAGAttributiMatricola ATTM ON ATTM.IdMatricola = AM.IdMatricola ");
        }
        cSqlText1.Append("WHERE IdDocRelationInfo = @IdDocRelationInfo ");
      }
      // Sales and point-of-sale documents use the ATT tables, and every other family uses the PAS
      // tables.
      bool flag1 = UtilityGestionale.TipoFamiglia(this.Entity.TipoDocumentoOrigine) == TipoFamigliaDocumento.CicloAttivo;
      bool flag2 = UtilityGestionale.TipoFamiglia(this.Entity.TipoDocumentoOrigine) == TipoFamigliaDocumento.PuntoVendita;
      // Replace swaps every occurrence, so it has to run after both branches are fully built.
      cSqlText1.Replace("{R}", flag1 || flag2 ? "ATTDocRighe" : "PASDocRighe");
      cSqlText1.Replace("{D}", flag1 || flag2 ? "ATTDocDettaglioRighe" : "PASDocDettaglioRighe");
      cSqlText1.Replace("{DM}", flag1 || flag2 ? "ATTDocDettaglioMovimentazione" : "PASDocDettaglioMovimentazione");
      cSqlText1.Replace("{DE}", flag1 || flag2 ? "ATTDocDettaglioEvasione" : "PASDocDettaglioEvasione");
      // IdDocRelationInfo is read from the simulation row as an int and bound to the single
      // parameter used by both branches. The result replaces any previous list.
      this.mDettaglioMovimentazione = dataDb.ExecuteRead<List<RigaDettaglioMovimentazioneBase>>(cSqlText1.ToString(), new DataParameter("@IdDocRelationInfo", (DataType) 4, (object) rigaSimulazione.GetField<int>("IdDocRelationInfo")));
      // With neither flag set, every detail is kept as read and no quantities are copied.
      if (!this.Entity.DettagliDisponibili && !this.Entity.DettagliEvadibili)
        return;
      // This copy must run before the removal below, so incoming rows are tested against the
      // linked detail's quantities rather than their own.
      foreach (RigaDettaglioMovimentazioneBase riga1 in this.mDettaglioMovimentazione.Where<RigaDettaglioMovimentazioneBase>((Func<RigaDettaglioMovimentazioneBase, bool>) (a => a.FlagQtaDisponibile == Segno.Positivo)))
      {
        // The linked detail sits on the same document row but under the other NrDettaglio: detail
        // 1 looks in detail 2, and any other detail looks in detail 1.
        int numeroDettaglio = 1;
        if (riga1.NrDettaglio == 1)
          numeroDettaglio = 2;
        // The match uses this row's NrDettaglioMovimentazioneLink, and only the first match is
        // taken. When nothing matches, the incoming row keeps its own quantities.
        RigaDettaglioMovimentazioneBase riga2 = this.mDettaglioMovimentazione.Where<RigaDettaglioMovimentazioneBase>((Func<RigaDettaglioMovimentazioneBase, bool>) (a => a.IdDocumento == riga1.IdDocumento && a.IdRiga == riga1.IdRiga && a.NrDettaglio == numeroDettaglio && a.NrDettaglioMovimentazione == riga1.NrDettaglioMovimentazioneLink)).FirstOrDefault<RigaDettaglioMovimentazioneBase>();
        if (riga2 != null)
        {
          riga1.QtaGiacenzaBase = riga2.QtaGiacenzaBase;
          riga1.QtaDettaglio = riga2.QtaDettaglio;
          riga1.QtaDettaglioBase = riga2.QtaDettaglioBase;
        }
      }
      // The ToList copy is needed because removing from mDettaglioMovimentazione while a lazy
      // Where still enumerates it would throw. A row is dropped when DettagliDisponibili is set
      // and its base available quantity is zero or less, or when DettagliEvadibili is set and its
      // deliverable quantity is zero or less. Either flag alone is enough to drop it.
      foreach (RigaDettaglioMovimentazioneBase movimentazioneBase in this.mDettaglioMovimentazione.Where<RigaDettaglioMovimentazioneBase>((Func<RigaDettaglioMovimentazioneBase, bool>) (a => this.Entity.DettagliDisponibili && a.QtaGiacenzaBase <= Decimal.Zero || this.Entity.DettagliEvadibili && a.QtaDettaglio <= Decimal.Zero)).ToList<RigaDettaglioMovimentazioneBase>())
        this.mDettaglioMovimentazione.Remove(movimentazioneBase);
    }
  }
}
