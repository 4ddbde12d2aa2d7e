/*
 * Runs the simulation step that turns packing-list lines into draft documents and then loads the
 * data that goes with each draft. EseguiSimulazione first creates a master/slave temp-table pair
 * (CreaTempTable1NSimulazione) and a link table (CreaTemporaneoEvasioneDocumenti). It fills them
 * once per transformation criterion and stores both on Entity. CompilaDettaglioMovimentazione,
 * CompilaEvasioneDocumenti and the non-automatic branch of ImpostaDatiTrasporto read
 * Entity.TabelleLinkEvasioneDocumenti, so they depend on the simulation having run first.
 * ImpostaDatiTrasporto reads one editable record per draft document, sets its numbering class,
 * dates and transport totals, then publishes the list both in the result and on
 * Entity.DatiModificabili.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.EstroAF.Services;
using Pellarex.Operativi;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace Pellarex.Vendite
{
    public partial class GenerazioneDocumentiDaPackingListEngine : WizardEngineBase
    {
        /// <summary>
        /// Loads into mDettaglioMovimentazione the movement details of the packing lines linked to
        /// one simulated document, the one whose IdDocRelationInfo is in the given row. The
        /// link-table join keeps only lines that are part of the simulation. The evasion join drops
        /// details whose evasion record has Chiusa = 1. The CASE columns take lot data when IdLotto
        /// &gt; 0 and otherwise serial-number data when IdMatricola &gt; 0, so a detail with both
        /// set reports its lot. A detail with neither gets NULL in those columns.
        /// </summary>
        protected virtual void CompilaDettaglioMovimentazione(DataRow rigaSimulazione)
        {
            // The flag read here is tested twice, once for the attribute columns and once for
            // their joins. Both tests must agree, or the SELECT would name the ATTL/ATTM aliases
            // without joining them.
            ParametriAzienda parAzienda = AlbeTorCommon.GetParametriAzienda(AlbeTor);
            StringBuilder sb = new StringBuilder();
            DataDB DB = DataDBFactory.DBCreate();
            sb.Append("SELECT DM.IdDoc, DM.IdRiga, DM.NrDettaglio, DM.NrDettaglioMov, ");
            // Stock and availability columns such as QtaGiacenzaBase are not read from any table:
            // the query returns them as typed zero or NULL constants.
            sb.Append("DM.QtaDettaglio, DM.QtaDettaglioBase, QtaGiacenzaBase = CONVERT(DECIMAL(19,8),0), ");
            sb.Append("DM.QtaNonFatturata, DM.QtaNonFatturataBase, ");
            sb.Append("DM.FattoreConversione, DM.IdMatricola, DM.IdLotto, DM.IdCoordinataX, DM.IdCoordinataY, DM.IdCoordinataZ, DM.IdCoordinataW, ");
            sb.Append("DM.IdVariante1, DM.IdVariante2, DM.IdVariante3, DM.IdVariante4, DM.IdVariante5, ");
            sb.Append("DM.Attributo, DM.CodCommessa, DM.CodSottoCommessa, ");
            sb.Append("DM.NrDettaglioMovLink, DM.NrRigaDettaglioFiltrato, ");
            sb.Append("R.CodArt AS Articolo, AL.CodLotto Lotto, AM.CodMatricola Matricola, AM.CodMatricolaEsterna, ");
            sb.Append("CASE WHEN DM.IdLotto > 0 THEN AL.Anno WHEN DM.IdMatricola > 0 THEN AM.Anno END As Anno, ");
            sb.Append("CASE WHEN DM.IdLotto > 0 THEN AL.Descrizione WHEN DM.IdMatricola > 0 THEN AM.Descrizione END As DescrizioneDettaglio, ");
            sb.Append("CASE WHEN DM.IdLotto > 0 THEN AL.IdAnagrafica WHEN DM.IdMatricola > 0 THEN AM.IdAnagrafica END As IdAnagrafica, ");
            sb.Append("CASE WHEN DM.IdLotto > 0 THEN AL.DataProduzione WHEN DM.IdMatricola > 0 THEN AM.DataProduzione END As DataProduzione, ");
            sb.Append("CASE WHEN DM.IdLotto > 0 THEN AL.DataCarico WHEN DM.IdMatricola > 0 THEN AM.DataCarico END As DataCarico, ");
            sb.Append("CASE WHEN DM.IdLotto > 0 THEN AL.DataScadenza WHEN DM.IdMatricola > 0 THEN AM.DataScadenza END As DataScadenza, ");
            sb.Append("CASE WHEN DM.IdLotto > 0 THEN AL.Riferimento WHEN DM.IdMatricola > 0 THEN AM.Riferimento END As Riferimento, ");
            sb.Append("CASE WHEN DM.IdLotto > 0 THEN AL.StatoQualita WHEN DM.IdMatricola > 0 THEN AM.StatoQualita END As StatoQualita, ");
            sb.Append("CX.Descrizione CoordinataX, CY.Descrizione CoordinataY, CZ.Descrizione CoordinataZ, CW.Descrizione CoordinataW, ");
            sb.Append("V1.Descrizione Variante1, V2.Descrizione Variante2, V3.Descrizione Variante3, V4.Descrizione Variante4, V5.Descrizione Variante5, ");
            sb.Append("C.FlagQtaDisponibile, QtaGiacenza = CONVERT(DECIMAL(19,8),0),  ");
            sb.Append("QtaPresuntoDisponibile = CONVERT(DECIMAL(19,8),0), QtaPresuntoDisponibileBase = CONVERT(DECIMAL(19,8),0), ");
            sb.Append("QtaVendibile = CONVERT(DECIMAL(19,8),0), QtaVendibileBase = CONVERT(DECIMAL(19,8),0), ");
            sb.Append("CriterioScarico = 0, DataCarico = CONVERT(Datetime,Null), DataScadenza = CONVERT(Datetime,Null), ");
            sb.Append("CAST(0 As int) As DettaglioSostituzione, CAST(0 As Bit) As DettaglioFittizioDaImportazione, DM.RigaSostituita, ");
            // This fragment ends without a trailing comma, so it can be the last column before
            // FROM when attributes are disabled.
            sb.Append("CAST(0 As int) As TipoDocumentoCollegato, CAST(0 As Int) As IdRigaDocumentoCollegata, CAST(0 As Int) As IdDocumentoCollegato ");
            if (parAzienda.AbilitaGestioneAttributiDettagli)
            {
                // Supplies the comma the previous fragment leaves out. Without it, the first
                // attribute column would run straight into the last fixed column.
                sb.Append(",");
                sb.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText1 WHEN DM.IdMatricola > 0 THEN ATTM.AttText1 END As AttText1, ");
                sb.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText2 WHEN DM.IdMatricola > 0 THEN ATTM.AttText2 END As AttText2, ");
                sb.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText3 WHEN DM.IdMatricola > 0 THEN ATTM.AttText3 END As AttText3, ");
                sb.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText4 WHEN DM.IdMatricola > 0 THEN ATTM.AttText4 END As AttText4, ");
                sb.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText5 WHEN DM.IdMatricola > 0 THEN ATTM.AttText5 END As AttText5, ");
                sb.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText6 WHEN DM.IdMatricola > 0 THEN ATTM.AttText6 END As AttText6, ");
                sb.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText7 WHEN DM.IdMatricola > 0 THEN ATTM.AttText7 END As AttText7, ");
                sb.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText8 WHEN DM.IdMatricola > 0 THEN ATTM.AttText8 END As AttText8, ");
                sb.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText9 WHEN DM.IdMatricola > 0 THEN ATTM.AttText9 END As AttText9, ");
                sb.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttText10 WHEN DM.IdMatricola > 0 THEN ATTM.AttText10 END As AttText10, ");
                sb.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttNum1 WHEN DM.IdMatricola > 0 THEN ATTM.AttNum1 END As AttNum1, ");
                sb.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttNum2 WHEN DM.IdMatricola > 0 THEN ATTM.AttNum2 END As AttNum2, ");
                sb.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttNum3 WHEN DM.IdMatricola > 0 THEN ATTM.AttNum3 END As AttNum3, ");
                sb.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttNum4 WHEN DM.IdMatricola > 0 THEN ATTM.AttNum4 END As AttNum4, ");
                sb.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttNum5 WHEN DM.IdMatricola > 0 THEN ATTM.AttNum5 END As AttNum5, ");
                sb.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttDate1 WHEN DM.IdMatricola > 0 THEN ATTM.AttDate1 END As AttDate1, ");
                sb.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttDate2 WHEN DM.IdMatricola > 0 THEN ATTM.AttDate2 END As AttDate2, ");
                sb.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttDate3 WHEN DM.IdMatricola > 0 THEN ATTM.AttDate3 END As AttDate3, ");
                sb.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttDate4 WHEN DM.IdMatricola > 0 THEN ATTM.AttDate4 END As AttDate4, ");
                sb.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttDate5 WHEN DM.IdMatricola > 0 THEN ATTM.AttDate5 END As AttDate5, ");
                sb.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool1 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool1 END As AttBool1, ");
                sb.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool2 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool2 END As AttBool2, ");
                sb.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool3 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool3 END As AttBool3, ");
                sb.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool4 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool4 END As AttBool4, ");
                sb.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool5 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool5 END As AttBool5, ");
                sb.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool6 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool6 END As AttBool6, ");
                sb.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool7 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool7 END As AttBool7, ");
                sb.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool8 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool8 END As AttBool8, ");
                sb.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool9 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool9 END As AttBool9, ");
                sb.Append("CASE WHEN DM.IdLotto > 0 THEN ATTL.AttBool10 WHEN DM.IdMatricola > 0 THEN ATTM.AttBool10 END As AttBool10 ");
            }
            // The FROM clause starts after an optional column block that ends without a comma, so
            // the column list stays valid in both cases.
            sb.Append("FROM ATTPackingDettaglioMovimentazione DM ");
            sb.Append("INNER JOIN ATTPackingDettaglioRighe DR ON DM.IdDoc = DR.IdDoc AND DM.IdRiga = DR.IdRiga AND DM.NrDettaglio = DR.NrDettaglio ");
            sb.Append("INNER JOIN ATTPackingRighe R ON DR.IdDoc = R.IdDoc AND DR.IdRiga = R.IdRiga ");
            sb.Append("INNER JOIN ATTPackingDettaglioEvasione DE ON DM.IdDoc = DE.IdDoc AND DM.IdRiga = DE.IdRiga AND DM.NrDettaglio = DE.NrDettaglio ");
            // DE.Chiusa <> 1 is part of the inner join. A movement whose evasion record is closed
            // is therefore excluded entirely, not merely returned with nulls.
            sb.Append("AND DM.NrDettaglioMov = DE.NrDettaglioMov AND DE.Chiusa <> 1 ");
            // The link-table name is taken from Entity at call time, so
            // Entity.TabelleLinkEvasioneDocumenti must already be set by EseguiSimulazione.
            sb.AppendFormat("INNER JOIN {0} AS Simulazione ON R.IdDoc = Simulazione.IdDocPacking AND R.IdRiga = Simulazione.IdRigaPacking ", Entity.TabelleLinkEvasioneDocumenti.TableName);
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
            // The warehouse-causal join is made on the detail row's causal and supplies
            // FlagQtaDisponibile. A causal missing from MAGCausaliMagazzino leaves that flag NULL.
            sb.Append("LEFT OUTER JOIN MAGCausaliMagazzino C ON DR.Codcausale = C.Codcausale ");
            if (parAzienda.AbilitaGestioneAttributiDettagli)
            {
                sb.Append("LEFT OUTER JOIN MAGAttributiLotto ATTL ON ATTL.IdLotto = AL.IdLotto ");
                sb.Append("LEFT OUTER JOIN MAGAttributiMatricola ATTM ON ATTM.IdMatricola = AM.IdMatricola ");
            }
            sb.Append("WHERE IdDocRelationInfo = @IdDocRelationInfo ");
            // The whole list is replaced on every call, so it only ever holds the details of the
            // last simulated document requested.
            this.mDettaglioMovimentazione = DB.ExecuteRead<List<RigaDettaglioMovimentazioneBase>>(sb.ToString(),
                        new DataParameter("@IdDocRelationInfo", DataType.Int, DataTableHelper.GetField<int>(rigaSimulazione, "IdDocRelationInfo")));
        }
        /// <summary>
        /// Loads into mEvasioneDocumenti every link-table row of the same simulated document, keyed
        /// by the IdDocRelationInfo of the given row. SELECT * means each link-table column is
        /// mapped by name onto RigaEvasioneDocumentiDaPacking. The field is replaced on each call.
        /// </summary>
        protected void CompilaEvasioneDocumenti(DataRow rigaSimulazione)
        {
            StringBuilder SQL = new StringBuilder();
            DataDB DB = DataDBFactory.DBCreate();
            SQL.Append("SELECT * ");
            SQL.AppendFormat("FROM {0} ", Entity.TabelleLinkEvasioneDocumenti.TableName);
            SQL.Append("WHERE IdDocRelationInfo = @IdDocRelationInfo");

            mEvasioneDocumenti = DB.ExecuteRead<List<RigaEvasioneDocumentiDaPacking>>(SQL.ToString(),
                new DataParameter("@IdDocRelationInfo", DataType.Int, DataTableHelper.GetField<int>(rigaSimulazione, "IdDocRelationInfo")));
        }

        /// <summary>
        /// Reads one editable record per row of tempTable. Each record holds IdDocRelationInfo,
        /// TipoDocumento and the tail (Coda) fields that the criteria in
        /// Entity.CriteriTrasformazioneInfoList put in the select. Rows are ordered by
        /// RagioneSociale, so tempTable must contain that column.
        /// </summary>
        protected virtual List<GenerazineDocumentiDaPackingListDatiModificabili> LeggiDatiModificabili(string tempTable)
        {
            var SQL = new StringBuilder();

            String criteriTrasformazione = String.Empty;
            criteriTrasformazione = UtilityCriteriTrasformazione.GetCriterioTrasformazione(Entity.CriteriTrasformazioneInfoList, TipoCriterio.Select, TipoTabellaCriterio.Coda);

            // The format string has no placeholders, so the empty argument array makes this a
            // plain append.
            SQL.AppendFormat("SELECT IdDocRelationInfo, TipoDocumento ", new object[0]);
            // The separating comma is added only when the criteria produce a field list. With no
            // criteria the query selects just the two fixed columns instead of ending in a
            // dangling comma.
            if (!string.IsNullOrWhiteSpace(criteriTrasformazione))
                SQL.Append(", ");

            SQL.Append(criteriTrasformazione);

            SQL.AppendFormat(" FROM {0} TS ", new object[1]
            {
                tempTable
            });
            SQL.Append("ORDER BY RagioneSociale");
            return DataDBFactory.DBCreate().ExecuteRead<List<GenerazineDocumentiDaPackingListDatiModificabili>>(SQL.ToString());
        }

        /// <summary>
        /// Completes each editable record for the simulated documents listed in tempTable. It sets
        /// the numbering class, the document and registration dates, an optional transport date and
        /// time, and the parcel, weight and cubage totals. It then serialises the list into
        /// resultEntity and keeps the same list on Entity.DatiModificabili.
        /// </summary>
        private void ImpostaDatiTrasporto(string tempTable, string tempTableSlave, ResultEntity resultEntity)
        {
            var datiTrasporto = LeggiDatiModificabili(tempTable);

            var pars = AlbeTorCommon.GetParametriAziendaVendite(base.AlbeTor);
            string clsNumerazione = String.Empty;
            // The destination property is resolved once. It supplies the default VAT register or
            // book that each iteration starts from.
            ProprietaDocumentoOperativo propDoc = AlbeTorCommon.GetProprietaDocumentoOperativo(base.AlbeTor, TipoFamigliaDocumento.CicloAttivo, Entity.ProprietaDestinazione);
            foreach (var datiSingoloTrasporto in datiTrasporto)
            {
                // The default is recomputed on every iteration because later steps may overwrite
                // it with one customer's register. Without the reset, that value would carry over
                // to the next document. Invoices and receipts start from SezionaleIva, all other
                // types from Bollettario.
                if (Entity.TipoDocumentoDestinazione == TipologiaDocumento.FatturaEmessa || Entity.TipoDocumentoDestinazione == TipologiaDocumento.Scontrini)
                {
                    clsNumerazione = propDoc.SezionaleIva;
                }
                else
                {
                    clsNumerazione = propDoc.Bollettario;
                }
                datiSingoloTrasporto.Proprieta = Entity.ProprietaDestinazione;
                // An explicit numbering class on Entity takes precedence over every per-customer
                // rule below.
                if (!String.IsNullOrWhiteSpace(Entity.ClasseNumerazioneDestinazione))
                {
                    datiSingoloTrasporto.ClasseNumerazione = Entity.ClasseNumerazioneDestinazione;
                }
                else
                {
                    // Order of precedence for invoices and receipts is default register, then the
                    // customer's register, then the record's own SezionaleIva. Example: property
                    // gives "A", customer gives "B" and the record gives "C": the result is "C".
                    // If the record's value is blank it is "B", and if the customer has none it is
                    // "A". The record's value is used only when the criterion's select contains
                    // SezionaleIva.
                    if (Entity.TipoDocumentoDestinazione == TipologiaDocumento.FatturaEmessa || Entity.TipoDocumentoDestinazione == TipologiaDocumento.Scontrini)
                    {
                        AnagraficaOperativa anagrafica = AlbeTorCommon.GetAnagraficaOperativa(base.AlbeTor, TipoAnagraficaOperativa.Cliente, datiSingoloTrasporto.IdAnagrafica);
                        // If no valid customer record is found, the property default is kept.
                        if (anagrafica.IsValid)
                        {
                            clsNumerazione = !String.IsNullOrWhiteSpace(anagrafica.SezionaleIva) ? anagrafica.SezionaleIva : clsNumerazione;
                        }
                        string criteriTrasf = UtilityCriteriTrasformazione.GetCriterioTrasformazione(Entity.CriterioTrasformazione, TipoCriterio.Select, TipoTabellaCriterio.Coda);
                        // This is a substring test on the generated field list. It checks whether
                        // SezionaleIva was read into the record before trusting that property.
                        if (criteriTrasf.Contains("SezionaleIva"))
                        {
                            clsNumerazione = !String.IsNullOrWhiteSpace(datiSingoloTrasporto.SezionaleIva) ? datiSingoloTrasporto.SezionaleIva : clsNumerazione;
                        }
                    }
                    datiSingoloTrasporto.ClasseNumerazione = clsNumerazione;
                }
                datiSingoloTrasporto.DataDocumento = Entity.DataDocumento;
                datiSingoloTrasporto.DataRegistrazione = Entity.DataRegistrazione;

                // The transport date comes from the user context's application date. The time
                // comes from the machine clock as zero-padded hours and minutes, for example 9:05
                // becomes "09:05".
                if (pars.PrecompilaDataTrasporto)
                {
                    datiSingoloTrasporto.DataTrasporto = UserContext.Current.DataApplicazione;
                    datiSingoloTrasporto.OraTrasporto = String.Format("{0:D2}:{1:D2}", DateTime.Now.Hour, DateTime.Now.Minute);
                }
                // With automatic packaging the totals are summed from the simulated rows.
                // Otherwise they come from the tail records of the source documents linked to this
                // draft.
                if (datiSingoloTrasporto.ImballaggioAutomatico)
                {
                    CalcolaImballaggiAutomatici(datiSingoloTrasporto, tempTableSlave);
                }
                else
                {
                    if (Entity.TabelleLinkEvasioneDocumenti != null)
                    {
                        var SQL = new StringBuilder();
                        var DB = DataDBFactory.DBCreate();
                        DataTable sommaTotali = new DataTable();
                        SQL.Clear();
                        // The inner query takes MAX per source IdDoc because the join repeats a
                        // document's tail row once per linked line. Example: document 10 linked by
                        // three lines with TotNumColli 4 contributes 4, not 12. Added to document
                        // 11 with 2, that gives 6. The outer query then sums those per-document
                        // values.
                        SQL.Append("SELECT TotaleNumColli = SUM(TMP.TotNumColli), TotalePesoNetto = SUM(TMP.TotPesoNetto), TotalePesoLordo =SUM(TMP.TotPesoLordo), TotaleCubaggio =SUM(TMP.TotCubaggio) ");
                        SQL.Append("FROM (");
                        SQL.Append("SELECT TotNumColli = MAX(C.TotNumColli), TotPesoNetto = MAX(C.TotPesoNetto), TotPesoLordo = MAX(C.TotPesoLordo),  TotCubaggio = MAX(C.TotCubaggio) ");
                        SQL.AppendFormat("FROM {0} L ", Entity.TabelleLinkEvasioneDocumenti.TableName);
                        SQL.Append("INNER JOIN ATTDocCoda C ON L.IdDoc = C.IdDoc ");
                        // Rows whose IdDoc equals IdDocPacking are excluded from the totals.
                        SQL.Append("WHERE L.IdDocRelationInfo = @IdDocRelationInfo AND L.IdDoc <> L.IdDocPacking ");
                        SQL.Append("GROUP BY L.IdDoc) TMP");
                        var param = new DataParameters();
                        param.Add(new DataParameter("@IdDocRelationInfo", DataType.Int, datiSingoloTrasporto.IdDocRelationInfo));
                        DB.ExecuteRead(sommaTotali, SQL.ToString(), param);
                        // The outer aggregate has no GROUP BY, so it returns a single row even
                        // when nothing matches.
                        if (sommaTotali.Rows.Count > 0)
                        {
                            datiSingoloTrasporto.TotaleNumeroColli = DataTableHelper.GetField<int>(sommaTotali.Rows[0], "TotaleNumColli");
                            datiSingoloTrasporto.TotalePesoNetto = DataTableHelper.GetField<decimal>(sommaTotali.Rows[0], "TotalePesoNetto");
                            datiSingoloTrasporto.TotalePesoLordo = DataTableHelper.GetField<decimal>(sommaTotali.Rows[0], "TotalePesoLordo");
                            datiSingoloTrasporto.TotaleCubaggio = DataTableHelper.GetField<decimal>(sommaTotali.Rows[0], "TotaleCubaggio");
                        }
                    }
                }
            }
            // The serialised list and Entity.DatiModificabili refer to the same records after the
            // changes above.
            resultEntity.Data.Add("DatiCreazioneDocumentoDaPackingList", SerializeHelper.DataContractSerialize(datiTrasporto, false));
            Entity.DatiModificabili = datiTrasporto;
        }

        /// <summary>
        /// Sets the transport totals of one simulated document to the sums of NumeroColli,
        /// PesoNetto, PesoLordo and Cubaggio over its rows in the given simulation table. The
        /// totals are zeroed first, so values already loaded into the record are replaced rather
        /// than added to. A document with no rows ends with all totals at zero.
        /// </summary>
        private void CalcolaImballaggiAutomatici(GenerazineDocumentiDaPackingListDatiModificabili datiTrasporto, string simulazioneOrdiniRighe)
        {
            DataDB DB = DataDBFactory.DBCreate();
            StringBuilder SQL = new StringBuilder();
            SQL.AppendFormat("SELECT * FROM {0} ", simulazioneOrdiniRighe);
            // The IdDocRelationInfo is an int and is written into the SQL text here rather than
            // passed as a parameter.
            SQL.AppendFormat("WHERE IdDocRelationInfo = {0}", datiTrasporto.IdDocRelationInfo);
            List<RigaSimulazioneDocumentoPicking> elementiDaPesare = DB.ExecuteRead<List<RigaSimulazioneDocumentoPicking>>(SQL.ToString());

            datiTrasporto.TotaleNumeroColli = 0;
            datiTrasporto.TotalePesoNetto = decimal.Zero;
            datiTrasporto.TotalePesoLordo = decimal.Zero;
            datiTrasporto.TotaleCubaggio = decimal.Zero;

            foreach (var rigaPesata in elementiDaPesare)
            {
                datiTrasporto.TotaleNumeroColli += rigaPesata.NumeroColli;
                datiTrasporto.TotalePesoNetto += rigaPesata.PesoNetto;
                datiTrasporto.TotalePesoLordo += rigaPesata.PesoLordo;
                datiTrasporto.TotaleCubaggio += rigaPesata.Cubaggio;
            }
        }

        protected void EseguiSimulazione<TM, TS, I, R> (ResultEntity resultEntity, List<CriterioTrasformazioneInfo> criteriTrasformazione)
            where TM : TestaSimulazioneDocumento, new()
            where TS : RigaSimulazioneDocumentoDaPackingList, new()
            where I : Impostazioni, new()
            where R : RigaDocumentoOperativo, new()
        {
            // Stored first because the empty-simulation warning below is written through mResult.
            mResult = resultEntity;

            TempTable1N tempTable1N;
            TempTable tempTableEvasioneDocumenti;
            DataTable criteri = new DataTable();
            tempTable1N = CreaTempTable1NSimulazione<TM, TS>(criteriTrasformazione);
            tempTableEvasioneDocumenti = CreaTemporaneoEvasioneDocumenti();
            // This holds the Slave table of the pair, despite the variable name, and it is what
            // InserisciRigheSlave receives.
            TempTable tempTableMaster = tempTable1N.Slave;
            // Both counters are passed by ref and declared outside the loop. Numbering therefore
            // continues across criteria instead of restarting for each one.
            int idRigaElaborazione = 1;
            int nrRigaDoc = 0;
            foreach (var criterioTrasformazione in criteriTrasformazione)
            {
                string criteriRotturaInsertInto = string.Empty;
                string criteriRotturaGroupBy = string.Empty;
                string criteriRotturaSelect = string.Empty;
                this.LeggiCriteriTraformazione(criterioTrasformazione.Criterio, ref criteriRotturaInsertInto, ref criteriRotturaSelect, ref criteriRotturaGroupBy);
                this.InserisciRigheMaster(criteriRotturaInsertInto, criteriRotturaSelect, criteriRotturaGroupBy, tempTable1N.Master.TableName, criterioTrasformazione.TipoDocumentoDestinazione, ref nrRigaDoc);
                // Overwritten on every iteration and used only in the same iteration by
                // InserisciRigheSlave.
                criteri = this.LeggiRigheDaInserire(criteriRotturaSelect, criteriRotturaGroupBy, criterioTrasformazione.TipoDocumentoDestinazione);
                this.InserisciRigheSlave<I, R>(tempTableMaster, criteri, tempTableEvasioneDocumenti, ref idRigaElaborazione, criterioTrasformazione.TipoDocumentoDestinazione);
            }
            // Both tables are refreshed after all criteria have been processed, before the
            // emptiness check and before they are handed out.
            Refresh(tempTable1N);
            Refresh(tempTableEvasioneDocumenti);
            // An empty master table only adds a warning and sets CurrentState to "Selezione".
            // Execution continues, and the empty tables are still published.
            if (tempTable1N.Master.IsEmpty)
            {
                mResult.MessageList.Add(new MessageItem("Non sono presenti righe da elaborare.", -1, MessageType.Warning));
                mResult.Data.Add("CurrentState", "Selezione");
            }

            resultEntity.Data.Add(tempTable1N);
            resultEntity.Data.Add(tempTableEvasioneDocumenti);
            resultEntity.Data.Add("ListaFormatInfo", Entity.ListaFormatInfo);

            // From here on, the other loaders in this class read the link table through
            // Entity.TabelleLinkEvasioneDocumenti.
            Entity.Simulazione = tempTable1N;
            Entity.TabelleLinkEvasioneDocumenti = tempTableEvasioneDocumenti;
        }

        /// <summary>
        /// Converts one criterion number into three tail-table fragments. The InsertInto and
        /// GroupBy fragments are both built with TipoCriterio.GroupBy, so they hold the same text.
        /// The Select fragment uses TipoCriterio.Select.
        /// </summary>
        protected virtual void LeggiCriteriTraformazione(int criterioTrasformazione, ref string criteriRotturaInsertInto, ref string criteriRotturaSelect, ref string criteriRotturaGroupBy)
        {
            criteriRotturaInsertInto = UtilityCriteriTrasformazione.GetCriterioTrasformazione(criterioTrasformazione, TipoCriterio.GroupBy, TipoTabellaCriterio.Coda);
            criteriRotturaSelect = UtilityCriteriTrasformazione.GetCriterioTrasformazione(criterioTrasformazione, TipoCriterio.Select, TipoTabellaCriterio.Coda);
            criteriRotturaGroupBy = UtilityCriteriTrasformazione.GetCriterioTrasformazione(criterioTrasformazione, TipoCriterio.GroupBy, TipoTabellaCriterio.Coda);
        }
        /// <summary>
        /// Creates the empty master/slave pair for the simulation, related on IdDocRelationInfo.
        /// The master layout comes from CreaStrutturaMaster for the given criteria. The slave
        /// layout is defined by a SELECT INTO over document rows whose WHERE 0 = 1 copies column
        /// shapes without copying rows. The CAST columns fix the types of fields that only later
        /// steps fill.
        /// </summary>
        protected virtual TempTable1N CreaTempTable1NSimulazione<TM, TS>(List<CriterioTrasformazioneInfo> criteriTrasformazione)
            where TM : TestaSimulazioneDocumento, new()
            where TS : RigaSimulazioneDocumento, new()
        {
            StringBuilder structureMaster = new StringBuilder();
            StringBuilder insertInto = new StringBuilder();
            structureMaster = CreaStrutturaMaster(criteriTrasformazione);

            insertInto.Clear();
            insertInto.Append("SELECT CAST(0 As Int) As IdRigaElaborazione, R.IdDoc, R.IdRiga, NrRiga, CAST(0 As Int) As IdDocRelationInfo, TipoRiga, R.CodArt, R.Descrizione, CodDep As Deposito, CodCausale ");
            // The layout follows Entity.TipoDocumentoDestinazione, not the destination type of
            // each criterion. Only a DDTEmesso destination gets the extra Deposito2 and
            // CodCausale2 columns, seeded from the same source columns.
            if (Entity.TipoDocumentoDestinazione == TipologiaDocumento.DDTEmesso)
                insertInto.Append(", CodDep As Deposito2, CodCausale AS  CodCausale2 ");
            insertInto.Append(",CodUnMis, Qta, ValoreUnitario,");

            insertInto.Append("R.PercSconto1, R.PercSconto2, R.PercSconto3, R.PercSconto4, R.ScontoAValore, Imponibile, Imposta, Totale, R.NrColli, R.PesoNetto, R.PesoLordo, R.Cubaggio, DataPresConsegnaRichiesta As DataPresuntaConsegna, CAST(0 As Int) AS IdRigaLinkDoc, R.ChiudiRigaLinkDoc, ");
            insertInto.Append("CAST(0 As Bit) As RigaAccorpata, CAST(0 as Decimal) as ImportoSconto, ");
            insertInto.Append("NrGiorniRateiRisconti, DataInizioRateiRisconti, DataFineRateiRisconti ");
            insertInto.Append(", CAST(0 AS INT) AS IdMovCdcManuale, CAST(0 AS INT) AS IdMovComManuale, CAST(0 AS INT) AS IdMovCdcDettagliManuale ");
            // The source document and row keys are also kept as IdDocPacking and IdRigaPacking,
            // alongside IdDoc and IdRiga.
            insertInto.Append(", R.QtaNonFatturata, R.IdDoc AS IdDocPacking, R.IdRiga AS IdRigaPacking, CAST(0 As Bit) As AddebitaArticolo, CAST(0 As Bit) As ArticoloCollo  ");
            insertInto.AppendFormat("INTO {0} ", TempTablePlaceHolder);
            insertInto.Append("FROM ATTDocRighe R ");
            // The details table is joined only on NrDettaglio = 1, so each document row yields at
            // most one row here.
            insertInto.Append("LEFT JOIN ATTDocDettaglioRighe D ON R.IdDoc = D.IdDoc AND R.IdRiga = D.IdRiga AND D.NrDettaglio = 1 ");
            insertInto.Append("LEFT JOIN MAGAnagraficaArticoli ON R.CodArt = MAGAnagraficaArticoli.CodArt ");
            // This predicate is never true, so the table is created with the right columns but no
            // rows.
            insertInto.Append("WHERE 0 = 1 ");
            DataParameters parms = new DataParameters();

            // The same empty parameter set serves both the master and the slave creation, since
            // neither statement uses parameters.
            return CreateTempTable1N<TM, TS>("Simulazione", structureMaster.ToString(), parms, insertInto.ToString(), parms, new PropertyRelation("IdDocRelationInfo", "IdDocRelationInfo", DataType.Int), true);
        }
    }
}
