/*
 * Backs the modal that shows a product's price history for a customer or supplier. Read copies the
 * filters from the parameter into the entity; when an article is given it loads the documents,
 * otherwise it marks the line as new. Action reloads the list on Refresh and adds a message on Ok
 * when no list is loaded. LeggiDocumenti builds a two-statement SQL batch over the active-cycle or
 * passive-cycle tables. The first statement is a CTE that aggregates the fulfilment details of
 * each row, and the second selects still-open, unfulfilled rows into the temp table named Ordini.
 */
namespace Pellarex.Operativi
{
    using System.Text;
    using Pellarex.Common;
    using Pellarex.EstroAF;
    using Pellarex.EstroAF.Engines;
    using Pellarex.EstroAF.Factories;
    /// <summary>
    /// Engine del Modale StoricoPrezzi
    /// </summary>
    public class StoricoPrezziEngine : ModalEngineBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="StoricoPrezziEngine"/> class.
        /// </summary>
        /// <param name="itemName">Field come parametro standard già implementato nella datalayer base.<para>
        /// Non viene utilizzato in questo engine ma aperto a future implementazioni.</para></param>
        protected StoricoPrezziEngine(string itemName)
            : base(itemName)
        {
        }

        /// <summary>
        /// Entity protected di questo engine
        /// </summary>
        protected StoricoPrezziEntity Entity
        {
            get
            {
                // The `as` cast yields null when mEntity is another type; Read and LeggiDocumenti
                // then fail on first access.
                return this.mEntity as StoricoPrezziEntity;
            }
        }

        /// <summary>
        /// Read della entity
        /// </summary>
        /// <param name="param">Parametri.
        /// </param>
        /// <returns>
        /// L'entity caricata.
        /// </returns>
        protected override Pellarex.EstroAF.AbstractModalEntity Read(GenericParamEntity param)
        {
            this.mEntity = base.Read(param);
            var myParam = param as StoricoPrezziParamEntity;
            this.Entity.IdAnagrafica = myParam.IdAnagrafica;
            this.Entity.Prodotto = myParam.Articolo;
            this.Entity.DataDocumentoDa = myParam.DataDa;
            this.Entity.DataDocumentoA = myParam.DataA;
            this.Entity.TipoAnagrafica = myParam.TipoAnagrafica;
            this.Entity.NumeroSconti = myParam.NumeroSconti;
            this.Entity.TipoDocumento = myParam.TipoDocumento;

            // With a blank article, UnitaMisura and Quantita are not copied and Ordini is not
            // loaded; only NuovaRiga is set.
            if (!string.IsNullOrWhiteSpace(myParam.Articolo))
            {
                this.Entity.UnitaMisura = myParam.UnitaMisura;
                this.Entity.Quantita = myParam.Quantita;
                this.Entity.NuovaRiga = false;
                // LeggiDocumenti reads its filters from Entity, so the field assignments above
                // must come before this call.
                this.Entity.Ordini = this.LeggiDocumenti();
            }
            else
            {
                this.Entity.NuovaRiga = true;
            }

            return this.mEntity;
        }

        /// <summary>
        /// Handler dell'evento proveniente dalla Wpf.
        /// </summary>
        /// <param name="actionName">All'interno di questa attribuiamo all'entity sia dei valori.
        /// Arriva anche il nome dell'azione che é stata "messo in bind" nel comando xaml.</param>
        /// <returns>
        /// Ritorna un messaggio di errore in caso di eccezione.
        /// </returns>
        protected override ResultEntity Action(string actionName)
        {
            var result = new StoricoPrezziResult();
            
            switch (actionName)
            {
                // Re-reads with the entity's current filters, which may have changed since Read,
                // and passes the new table back in result.Data.
                case "Refresh":
                    this.Entity.Ordini = this.LeggiDocumenti();
                    result.Data.Add(this.Entity.Ordini);
                    break;                    
                // Ok checks only that a list was loaded; an empty list passes.
                case "Ok":
                    if (this.Entity.Ordini == null)
                    {
                        result.MessageList.Add(new MessageItem("Non è stata selezionata nessuna riga ",-1));
                    }
                    
                    break;
            }

            return result;
        }

        /// <summary>
        /// Parameters and query text are built separately. The family of Entity.TipoDocumento picks
        /// both the ATT or PAS tables and the document-type filter, and it is recomputed at each
        /// use.
        /// </summary>
        private TempTable LeggiDocumenti()
        {
            var parameters = new DataParameters();
            // An IdAnagrafica of 0 turns off the party filter through the "OR @IdAnagrafica = 0"
            // clause.
            parameters.Add(new DataParameter("@IdAnagrafica", DataType.Decimal, this.Entity.IdAnagrafica));
            parameters.Add(new DataParameter("@TipoAnagrafica", DataType.Decimal, this.Entity.TipoAnagrafica));
            parameters.Add(new DataParameter("@Articolo", DataType.String, this.Entity.Prodotto));
            parameters.Add(new DataParameter("@DataDocumentoDa", DataType.Date, this.Entity.DataDocumentoDa));
            parameters.Add(new DataParameter("@DataDocumentoA", DataType.Date, this.Entity.DataDocumentoA));
            // The unit parameter is always added but is referenced only when UnitaMisura is
            // non-empty.
            parameters.Add(new DataParameter("@UnitaMisura", DataType.String, this.Entity.UnitaMisura));

            var sb = new StringBuilder();
            sb.Append("; WITH CTE AS ");
            sb.Append("( ");
            sb.Append("SELECT ");
            sb.Append("R.IdDoc, R.IdRiga, ");
            sb.Append("SUM(DE.Qta) AS QtaEvasa, ");
            // For row type 3 the closure flag of the detail itself is used. Otherwise the row
            // counts as closed when the summed quantity (QtaDettaglio for closed details, Qta for
            // open ones) reaches the summed QtaDettaglio. Example: two details of QtaDettaglio 10,
            // one closed and one open with Qta 6, give 10 + 6 = 16 < 20, so the row is open.
            sb.Append("Chiusa = CASE WHEN TIPORIGA = 3 ");
            sb.Append("THEN CASE WHEN R.TipoRiga = 3 ");
            sb.Append("THEN DE.Chiusa ELSE CONVERT(bit, 0) END ");
            sb.Append("ELSE CASE WHEN SUM(CASE WHEN de.chiusa = 1 THEN de.qtadettaglio ELSE de.Qta END) >= SUM(de.QtaDettaglio) ");
            sb.Append(" THEN CONVERT(bit, 1) ELSE CONVERT(bit, 0) END END ");
            // {T}, {R}, {DR}, {DM} and {DE} are placeholders replaced with real table names after
            // the CTE text is complete.
            sb.Append("FROM {T} AS T ");
            sb.Append("INNER JOIN {R} AS R ON T.IdDoc = R.IdDoc ");
            // Only detail number 1 of each row joins, so each row is aggregated over the
            // fulfilment records of its first detail.
            sb.Append("INNER JOIN {DR} AS DR ON R.IdDoc = DR.IdDoc AND R.IdRiga = DR.IDRiga AND DR.NrDettaglio = 1 ");
            sb.Append("INNER JOIN {DM} AS DM ON DR.IdDoc = DM.IdDoc AND DR.IDRiga = DM.IdRiga AND DR.NrDettaglio = DM.NrDettaglio ");
            sb.Append("INNER JOIN {DE} AS DE ON DM.IdDoc = DE.IdDoc AND DM.IdRiga = DE.IdRiga AND DM.NrDettaglio = DE.NrDettaglio AND DM.NrDettaglioMov = DE.NrDettaglioMov ");
            sb.Append("WHERE (T.IdAnagrafica = @IdAnagrafica OR @IdAnagrafica = 0)");
            sb.Append("AND T.TipoAnagrafica = @TipoAnagrafica AND ");
            // The text ends with AND; the document-type block appended next completes the
            // condition.
            sb.Append("R.CodArt = @Articolo AND T.DataDocumento BETWEEN @DataDocumentoDa AND @DataDocumentoA AND ");
            // Active-cycle documents qualify by type together with their Registrato or Emesso
            // flag; the else branch lists the passive-cycle types.
            if (UtilityGestionale.TipoFamiglia(this.Entity.TipoDocumento) == Enum.TipoFamigliaDocumento.CicloAttivo)
            {
                sb.Append("((T.TipoDocumento = 2 AND T.Registrato = 1) OR (T.TipoDocumento = 3 AND T.Emesso = 1) ");
                sb.Append("OR (T.TipoDocumento = 1 AND T.Emesso = 1) OR (T.TipoDocumento IN (4,6) AND T.Registrato = 1)) ");
            }
            else
            {
                sb.Append("((T.TipoDocumento = 11 AND T.Registrato = 1) OR(T.TipoDocumento = 12 AND T.Registrato = 1) ");
                sb.Append("OR(T.TipoDocumento = 18 AND T.Emesso = 1) OR(T.TipoDocumento IN (13,17) AND T.Registrato = 1)) ");
            }

            if (!string.IsNullOrEmpty(this.Entity.UnitaMisura))
            {
                sb.Append("AND R.CodUnMis = @UnitaMisura ");
            }

            // Grouping by the same CASE as the select gives type-3 rows one group per distinct
            // closure flag. This line also closes the CTE parenthesis.
            sb.Append("GROUP BY R.IdDoc, R.IdRiga, R.TipoRiga, CASE WHEN R.TipoRiga = 3 THEN DE.Chiusa ELSE CONVERT(bit, 0) END) ");
            // The replacements run before the final SELECT is appended, and that SELECT names its
            // tables directly.
            sb.Replace("{T}", UtilityGestionale.TipoFamiglia(this.Entity.TipoDocumento) == Enum.TipoFamigliaDocumento.CicloAttivo ? "ATTDocTeste" : "PASDocTeste");
            sb.Replace("{R}", UtilityGestionale.TipoFamiglia(this.Entity.TipoDocumento) == Enum.TipoFamigliaDocumento.CicloAttivo ? "ATTDocRighe" : "PASDocRighe");
            sb.Replace("{DR}", UtilityGestionale.TipoFamiglia(this.Entity.TipoDocumento) == Enum.TipoFamigliaDocumento.CicloAttivo ? "ATTDocDettaglioRighe" : "PASDocDettaglioRighe");
            sb.Replace("{DM}", UtilityGestionale.TipoFamiglia(this.Entity.TipoDocumento) == Enum.TipoFamigliaDocumento.CicloAttivo ? "ATTDocDettaglioMovimentazione" : "PASDocDettaglioMovimentazione");
            sb.Replace("{DE}", UtilityGestionale.TipoFamiglia(this.Entity.TipoDocumento) == Enum.TipoFamigliaDocumento.CicloAttivo ? "ATTDocDettaglioEvasione" : "PASDocDettaglioEvasione");
            // The second statement writes into TempTablePlaceHolder, the INTO target the
            // temp-table helper expects.
            if (UtilityGestionale.TipoFamiglia(this.Entity.TipoDocumento) == Enum.TipoFamigliaDocumento.CicloAttivo)
            {
                sb.Append("SELECT TipoDocumento, NumeroDocumento, DataDocumento, ValoreUnitario, Divisa = ATTDocTeste.CodDivisa, PercSconto1, PercSconto2, PercSconto3, PercSconto4, ScontoAValore, UnitaMisura = CodUnMis, ");
                sb.Append("ValoreAcquistoVB, A.IdAnagrafica, A.RagioneSociale, Qta, CP.CodPagamento, DescrizionePagamento = CP.Descrizione ");
                sb.AppendFormat("INTO {0} ", this.TempTablePlaceHolder);
                sb.Append("FROM CTE DE ");
                sb.Append("INNER JOIN ATTDocTeste ON DE.IdDoc = ATTDocTeste.IdDoc ");
                sb.Append("INNER JOIN ATTDocRighe ON ATTDocTeste.IdDoc = ATTDocRighe.IdDoc AND DE.IdRiga = ATTDocRighe.IdRiga ");

                // For active documents customers come from the header IdAnagrafica; otherwise the
                // row's IdAnagraficaFornitore is looked up. Both are in STDAnagrafiche.
                if (this.Entity.TipoAnagrafica == Enum.TipoAnagrafica.Cliente)
                {
                    sb.Append("LEFT OUTER JOIN STDAnagrafiche A ON ATTDocTeste.IdAnagrafica = A.IdAnagrafica ");
                }
                else
                {
                    sb.Append("LEFT OUTER JOIN STDAnagrafiche A ON ATTDocRighe.IdAnagraficaFornitore = A.IdAnagrafica ");
                }

                sb.Append("LEFT OUTER JOIN STDCondizioniPagamentoTeste CP ON ATTDocTeste.CodPagamento = CP.CodPagamento ");                
                // Keeps only groups that are not closed and whose summed fulfilled quantity
                // (QtaEvasa) is zero.
                sb.Append("WHERE DE.Chiusa = 0 AND DE.QtaEvasa = 0 ");                
                // Newest first: by document type, then date, then number, all descending.
                sb.Append("ORDER BY ATTDocTeste.TipoDocumento DESC, ATTDocTeste.DataDocumento DESC, NumeroDocumento DESC ");
            }
            else
            {
                sb.Append("SELECT TipoDocumento, NumeroDocumento, DataDocumento, ValoreUnitario, Divisa = PASDocTeste.CodDivisa, PercSconto1, PercSconto2, PercSconto3, PercSconto4, ScontoAValore, UnitaMisura = CodUnMis, Qta, ");
                sb.Append("CP.CodPagamento, DescrizionePagamento = CP.Descrizione, A.IdAnagrafica, A.RagioneSociale ");
                sb.AppendFormat("INTO {0} ", this.TempTablePlaceHolder);
                sb.Append("FROM CTE DE ");
                sb.Append("INNER JOIN PASDocTeste ON DE.IdDoc = PASDocTeste.IdDoc ");
                sb.Append("INNER JOIN PASDocRighe ON PASDocTeste.IdDoc = PASDocRighe.IdDoc AND DE.IdRiga = PASDocRighe.IdRiga ");
                // In the passive cycle the party always comes from the header, whatever
                // TipoAnagrafica is.
                sb.Append("LEFT OUTER JOIN STDAnagrafiche A ON PASDocTeste.IdAnagrafica = A.IdAnagrafica ");                
                sb.Append("LEFT OUTER JOIN STDCondizioniPagamentoTeste CP ON PASDocTeste.CodPagamento = CP.CodPagamento ");
                sb.Append("WHERE DE.Chiusa = 0 AND DE.QtaEvasa = 0 ");                
                sb.Append("ORDER BY PASDocTeste.TipoDocumento DESC, PASDocTeste.DataDocumento DESC, NumeroDocumento DESC ");
            }

            var db = DataDBFactory.DBCreate();
            // The finished batch and its parameters fill the "Ordini" temp table, whose rows map
            // to RigaOrdineStoricoPrezzi.
            return this.CreateTempTable<RigaOrdineStoricoPrezzi>("Ordini", sb.ToString(), parameters);
        }
    }
}
