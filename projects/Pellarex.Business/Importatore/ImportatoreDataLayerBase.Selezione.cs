/*
 * Validates and gathers the data needed to import selected source documents into a destination
 * document. CheckTeste runs one grouped query over the header rows of the selected documents. It
 * then compares each returned row, field by field, against the values held in
 * Entity.CampiTrasformazioneSorgenteList, and writes each row's values back into that list.
 * GetSelezioneRighe and GetSelezioneTeste first run the check hooks into one MessageList. Only if
 * that list holds no errors do they load the row, agent, tail, stock-movement, fulfilment and
 * subcontractor work-order tables. Each table goes into the caller's array at its
 * ImportatoreTransazioniTableType index, and a slot is set to null when its table is not loaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Operativi;
using Pellarex.Enum;
using Pellarex.Acquisti;
using Pellarex.Vendite;
using Pellarex.Magazzino;
using Pellarex.Terzisti;



namespace Pellarex.Importatore
{
    /// <summary>
    /// Livello dati base per l'oggetto Importatore
    /// </summary>
    public abstract partial class ImportatoreDataLayerBase : DataLayerBase
    {
        #region metodi (protected)

        /// <summary>
        /// Esegue la verifica su alcuni campi della testa del documento (es. partita iva, codice valuta, tipo pagamento, banca di appoggio)
        /// in caso di elaborazione di più DdT
        /// </summary>
        /// <param name="righeSlave">recordset delle righe slave (Terzista)</param>
        /// <param name="result">messagelist di ritorno</param>
        /// <param name="dt">datatable risultante</param>
        /// <remarks>
        /// </remarks>
        protected virtual void CheckTeste(TempTable righeSlave, MessageList result, DataTable dt)
        {
            StringBuilder sqlString = new StringBuilder();

            // A new DataDB is created on every call and is used only for the single read below.
            DataDB edi = DataDBFactory.DBCreate();

            //Query per nome tabella di trasferimento
            string nomeTabella = righeSlave.TableName;

            // Both strings come from the same Entity.CriterioTrasformazione, read once for the
            // SELECT list and once for the GROUP BY list, so the two lists must agree column by
            // column.
            string sqlCriterio = string.Empty;
            string sqlGroupBy = string.Empty;

            // With ControlloIntegrita set, the full transformation criterion is used; otherwise
            // the default criterion for the same header table type is used.
            if (this.Entity.ControlloIntegrita)
            {
                sqlCriterio = UtilityCriteriTrasformazione.GetCriterioTrasformazione(Entity.CriterioTrasformazione, TipoCriterio.Select, TipoTabellaCriterio.Testa);
                sqlGroupBy = UtilityCriteriTrasformazione.GetCriterioTrasformazione(Entity.CriterioTrasformazione, TipoCriterio.GroupBy, TipoTabellaCriterio.Testa);
            }
            else
            {
                sqlCriterio = UtilityCriteriTrasformazione.GetCriterioTrasformazioneDefault(Entity.CriterioTrasformazione, TipoCriterio.Select, TipoTabellaCriterio.Testa);
                sqlGroupBy = UtilityCriteriTrasformazione.GetCriterioTrasformazioneDefault(Entity.CriterioTrasformazione, TipoCriterio.GroupBy, TipoTabellaCriterio.Testa);
            }

            // A blank SELECT criterion skips the whole check. In that case no query runs, dt is
            // left as the caller passed it, no message is added and no field value is refreshed.
            if(!String.IsNullOrWhiteSpace(sqlCriterio))
            {
                sqlString.Clear();
                sqlString.Append("SELECT ");
                // The criterion text is followed directly by "FROM", so it has to end with
                // whitespace for the statement to stay valid.
                sqlString.Append(sqlCriterio);
                // The {0} placeholder is filled in only after the whole statement is built, by the
                // Replace call at the end of this block.
                sqlString.Append("FROM {0} TS ");
                sqlString.Append("INNER JOIN " + nomeTabella + " As TempTable ON TS.IdDoc = TempTable.IdDoc ");
                // Parcelle documents still read PASDocTeste, because any family other than
                // CicloAttivo maps there, and they also bring in their parcel data through a left
                // join on IdParcella.
                if (Entity.TipoFamigliaSource == TipoFamigliaDocumento.Parcelle)
                {
                    sqlString.Append("LEFT JOIN PRCDatiParcelle TP ON TS.IdParcella = TP.IdParcella ");
                }
                // Any IsSelected state other than Unselected counts as selected, so more than one
                // selected state is accepted.
                sqlString.Append("WHERE TempTable.IsSelected <> " + (short)TempTableColumnIsSelected.Unselected + " ");
                sqlString.Append("GROUP BY ");
                // Grouping collapses the join, which has one row per selected line, into one row
                // per distinct combination of header values. Documents with identical headers
                // therefore produce a single row and are never compared with each other.
                sqlString.Append(sqlGroupBy);
                // CicloAttivo reads active-cycle headers; every other family, including Parcelle,
                // reads PASDocTeste.
                sqlString.Replace("{0}", Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloAttivo ? "ATTDocTeste" : "PASDocTeste");

                //Esegue la read
                edi.ExecuteRead(dt, sqlString.ToString());

                //Effettua i check suoi record tornati per valorizzare poi un oggetto specifico
                //per trasformazioni Id->Id
                if (dt.Rows.Count >= 1)
                {
                    #region Selezione del primo documento di testa (fix su alcuni campi)

                    // For the first row, comparisons against an empty or zero stored value run
                    // only when Entity.TestaImportata is set, which means a header has already
                    // been imported.
                    bool isPrintable = Entity.TestaImportata;

                    #endregion

                    // Rows are processed in order, and each row is compared against
                    // campo.ValoreCampo, which after the previous row holds that row's value. The
                    // chain works like this: row 2 is checked against row 1, row 3 against row 2,
                    // and after the loop the list holds the last row's values.
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        #region Selezione del primo documento di testa (fix su alcuni campi)

                        // From the second row on isPrintable is forced to true, so a comparison is
                        // made even when the stored value is zero, empty, false or a null date,
                        // because that value now comes from the previous row.
                        if (i > 0)
                        {
                            //Nel caso di più selezioni di DdT, per le modalità di trasferimento successive alla prima si ignorano tutti i controlli
                            //sulla partita iva, tipo pagamento, codice valuta e banca d'appoggio, perchè si ripone successivamente come valore
                            //predefinito il valore del primo DdT selezionato
                            isPrintable = true;
                        }

                        #endregion

                        //Si analizzano i campi in testa e ne valorizza alcuni per i campi significativi
                        //a testata specifica per la testa slave
                        foreach (CampoTrasformazioneSorgente campo in Entity.CampiTrasformazioneSorgenteList)
                        {
                            // Only fields from the three header tables are checked, using a
                            // case-insensitive name match. Fields from other tables keep their
                            // value untouched.
                            if (campo.NomeTabella.ToUpper() == "ATTDocTeste".ToUpper() ||
                                campo.NomeTabella.ToUpper() == "PASDocTeste".ToUpper() || campo.NomeTabella.ToUpper() == "PRCDatiParcelle".ToUpper())
                            {
                                // The switch matches the CLR type name stored as text. A field
                                // whose TipoCampo is not one of these six names is neither checked
                                // nor refreshed.
                                switch (campo.TipoCampo)
                                {
                                    case "System.Int16":
                                        // For this field a -1 on either the stored side or the row
                                        // side skips the comparison, and the check runs only when
                                        // isPrintable is true, whatever the stored value.
                                        if (campo.NomeCampo == "TipoRipartoCausaleAnalitica")
                                        {
                                            if (isPrintable && (Convert.ToInt16(campo.ValoreCampo) != -1) && (DataTableHelper.GetField<short>(dt.Rows[i], campo.NomeCampo) != -1) &&
                                                Convert.ToInt16(campo.ValoreCampo) != DataTableHelper.GetField<short>(dt.Rows[i], campo.NomeCampo))
                                            {
                                                result.Add(new MessageItem("{0} incongruente con documento corrente", -1, MessageType.Error, campo.DescrizioneCampo));
                                            }
                                        }
                                        else
                                        {
                                            // Example: with TestaImportata false and a stored 0, a
                                            // first row value of 5 raises nothing and 5 is stored.
                                            // A second row value of 7 is then compared because
                                            // isPrintable is now true, and an error is added.
                                            if (isPrintable || Convert.ToInt16(campo.ValoreCampo) != 0)
                                            {
                                                if (Convert.ToInt16(campo.ValoreCampo) != DataTableHelper.GetField<short>(dt.Rows[i], campo.NomeCampo))
                                                {
                                                    result.Add(new MessageItem("{0} incongruente con documento corrente", -1, MessageType.Error, campo.DescrizioneCampo));
                                                }
                                            }
                                        }
                                        // The row value always replaces the stored one, even after
                                        // a mismatch, so the next row is compared against this row
                                        // rather than the original.
                                        campo.ValoreCampo = DataTableHelper.GetField<short>(dt.Rows[i], campo.NomeCampo);
                                        break;
                                    case "System.Int32":
                                        // Unlike the Int16 case, this unboxing cast needs
                                        // ValoreCampo to hold a boxed int exactly; a short or long
                                        // boxed value would throw InvalidCastException. The
                                        // decimal case below has the same requirement.
                                        if (isPrintable || (int)campo.ValoreCampo != 0)
                                        {
                                            if ((int)campo.ValoreCampo != DataTableHelper.GetField<int>(dt.Rows[i], campo.NomeCampo))
                                            {
                                                result.Add(new MessageItem("{0} incongruente con documento corrente", -1, MessageType.Error, campo.DescrizioneCampo));
                                            }
                                        }
                                        campo.ValoreCampo = DataTableHelper.GetField<int>(dt.Rows[i], campo.NomeCampo);
                                        break;
                                    case "System.Decimal":
                                        if (isPrintable || (decimal)campo.ValoreCampo != 0)
                                        {
                                            if ((decimal)campo.ValoreCampo != DataTableHelper.GetField<decimal>(dt.Rows[i], campo.NomeCampo))
                                            {
                                                result.Add(new MessageItem("{0} incongruente con documento corrente", -1, MessageType.Error, campo.DescrizioneCampo));
                                            }
                                        }
                                        campo.ValoreCampo = DataTableHelper.GetField<decimal>(dt.Rows[i], campo.NomeCampo);
                                        break;
                                    case "System.Boolean":
                                        // When ScadenzeModificate is already true, the message is
                                        // added with the constructor's default type instead of
                                        // Error, and the equality comparison is skipped.
                                        if (campo.NomeCampo == "ScadenzeModificate")
                                        {
                                            if ((bool)campo.ValoreCampo)
                                            {
                                                result.Add(new MessageItem("Attenzione, le scadenze del documento corrente sono state modificate, non è possibile importare altri documenti", -1));
                                            }
                                            else if (isPrintable || (bool)campo.ValoreCampo)
                                            {
                                                // In this branch the stored value is false, so the
                                                // comparison runs only when isPrintable is true.
                                                if ((bool)campo.ValoreCampo != DataTableHelper.GetField<bool>(dt.Rows[i], campo.NomeCampo))
                                                {
                                                    result.Add(new MessageItem("{0} incongruente con documento corrente", -1, MessageType.Error, campo.DescrizioneCampo));
                                                }
                                            }
                                        }
                                        else if (campo.NomeCampo == "ANADettaglio")
                                        {
                                            // ANADettaglio is compared only when isPrintable is
                                            // true; a stored true does not by itself force the
                                            // check as it does for other booleans.
                                            if (isPrintable && (bool)campo.ValoreCampo != DataTableHelper.GetField<bool>(dt.Rows[i], campo.NomeCampo))
                                            {
                                                result.Add(new MessageItem("{0} incongruente con documento corrente", -1, MessageType.Error, campo.DescrizioneCampo));
                                            }
                                        }
                                        else
                                        {
                                            // A stored false with isPrintable false skips the
                                            // check, so the first document that sets a flag is
                                            // never reported.
                                            if (isPrintable || (bool)campo.ValoreCampo)
                                            {
                                                if ((bool)campo.ValoreCampo != DataTableHelper.GetField<bool>(dt.Rows[i], campo.NomeCampo))
                                                {
                                                    result.Add(new MessageItem("{0} incongruente con documento corrente", -1, MessageType.Error, campo.DescrizioneCampo));
                                                }
                                            }
                                        }
                                        campo.ValoreCampo = DataTableHelper.GetField<bool>(dt.Rows[i], campo.NomeCampo);
                                        break;
                                    case "System.String":
                                        // Partita uses a stricter emptiness test than other
                                        // strings, so the literal "Da Assegnare" counts like a
                                        // blank value when deciding whether a stored value exists.
                                        if (campo.NomeCampo == "Partita")
                                        {
                                            if (isPrintable || (!String.IsNullOrWhiteSpace(((string)campo.ValoreCampo)) && ((string)campo.ValoreCampo) != "Da Assegnare"))
                                            {
                                                if (((string)campo.ValoreCampo) != DataTableHelper.GetField<string>(dt.Rows[i], campo.NomeCampo))
                                                {
                                                    // A difference is reported only when at least one
                                                    // side is non-blank. For example, null against an
                                                    // empty or all-space string counts as equal.
                                                    if (!String.IsNullOrWhiteSpace(((string)campo.ValoreCampo)) || !String.IsNullOrWhiteSpace(DataTableHelper.GetField<string>(dt.Rows[i], campo.NomeCampo)))
                                                    {
                                                        result.Add(new MessageItem("{0} incongruente con documento corrente", -1, MessageType.Error, campo.DescrizioneCampo));
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // For other strings, a blank stored value with
                                            // isPrintable false skips the check.
                                            if (isPrintable || !String.IsNullOrWhiteSpace(((string)campo.ValoreCampo)))
                                            {
                                                if (((string)campo.ValoreCampo) != DataTableHelper.GetField<string>(dt.Rows[i], campo.NomeCampo))
                                                {
                                                    if (!String.IsNullOrWhiteSpace(((string)campo.ValoreCampo)) || !String.IsNullOrWhiteSpace(DataTableHelper.GetField<string>(dt.Rows[i], campo.NomeCampo)))
                                                    {
                                                        result.Add(new MessageItem("{0} incongruente con documento corrente", -1, MessageType.Error, campo.DescrizioneCampo));
                                                    }
                                                }
                                            }
                                        }
                                        // The stored value becomes the row's string, which may be
                                        // null.
                                        campo.ValoreCampo = DataTableHelper.GetField<string>(dt.Rows[i], campo.NomeCampo);
                                        break;
                                    case "System.DateTime":
                                        // DataIva and DataDocumento run their own checks
                                        // regardless of isPrintable and add Question messages, not
                                        // Error, so they never block the import by themselves.
                                        if (campo.NomeCampo == "DataIva")
                                        {
                                            // Only month and year are compared, and only when both
                                            // dates are non-null. Two dates in the same month of
                                            // different years still raise the message.
                                            if (!DBHelper.IsNullDate((DateTime)campo.ValoreCampo) && !DBHelper.IsNullDate(DataTableHelper.GetField<DateTime>(dt.Rows[i], campo.NomeCampo)) &&
                                                (((DateTime)campo.ValoreCampo).Month != DataTableHelper.GetField<DateTime>(dt.Rows[i], "DataIva").Month || ((DateTime)campo.ValoreCampo).Year != DataTableHelper.GetField<DateTime>(dt.Rows[i], "DataIva").Year))
                                            {
                                                result.Add(new MessageItem("I documenti selezionati devono avere una data di competenza iva all'interno dello stesso periodo", -1, MessageType.Question));
                                            }
                                        }
                                        else if (campo.NomeCampo == "DataDocumento")
                                        {
                                            //La data di un documento che si sta importando non deve avere data documento inferiore di un mese rispetto alla data fattura.
                                            DateTime dtFT = Entity.DataDocumentoPadre;
                                            // The row date is measured against
                                            // Entity.DataDocumentoPadre with DifferenzaMesi. The
                                            // message appears only when the result is greater than
                                            // 1 and the destination is one of the two
                                            // incoming-invoice types. The stored value takes no
                                            // part in this check.
                                            if (DifferenzaMesi(dtFT, DataTableHelper.GetField<DateTime>(dt.Rows[i], campo.NomeCampo)) > 1 &&
                                                (this.Entity.Destination == TipologiaDocumento.FatturaRicevuta || this.Entity.Destination == TipologiaDocumento.FatturaParcellaAcquisto))
                                            {
                                                result.Add(new MessageItem("La data di un documento che si sta importando ha data documento inferiore di un mese rispetto alla data fattura.", -1, MessageType.Question));
                                            }
                                        }
                                        else
                                        {
                                            // Other dates are compared exactly, time included,
                                            // when isPrintable is set or the stored date is not
                                            // null.
                                            if (isPrintable || !DBHelper.IsNullDate((DateTime)campo.ValoreCampo))
                                            {
                                                if (((DateTime)campo.ValoreCampo) != DataTableHelper.GetField<DateTime>(dt.Rows[i], campo.NomeCampo))
                                                {
                                                    result.Add(new MessageItem("{0} incongruente con documento corrente", -1, MessageType.Error, campo.DescrizioneCampo));
                                                }
                                            }
                                        }
                                        // The stored date is replaced by the row date, so DataIva
                                        // and DataDocumento also pass their latest value on to the
                                        // next row.
                                        campo.ValoreCampo = DataTableHelper.GetField<DateTime>(dt.Rows[i], campo.NomeCampo);
                                        break;
                                }
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Esegue la verifica sulle righe
        /// </summary>
        /// <param name="righe">datatable completo</param>
        /// <param name="result">messagelist di ritorno</param>
        /// <remarks>
        /// </remarks>
        protected virtual void CheckRighe(TempTable righe, MessageList result)
        {
        }

        /// <summary>
        /// Metodo per determinare tutte le righe selezionate
        /// </summary>
        /// <param name="righe">tabella temporanea delle righe</param>
        /// <param name="righePregresso">tabella temporanea del pregresso</param>
        /// <param name="tables">tabelle di righe e importi da sostituire a quelle presenti in memoria</param>
        /// <returns>elenco messaggi di errore</returns>
        /// <remarks>
        /// </remarks>
        public virtual MessageList GetSelezioneRighe(TempTable righe, TempTable righePregresso, DataTable[] tables)
        {
            // Every check writes into this single list, and it is returned to the caller whether
            // or not the data tables are loaded.
            MessageList messages = new MessageList();

            DataTable righeDataTable = null;
            DataTable agentiDataTable = null;
            DataTable movimentazioneDataTable = null;
            DataTable evasioneDataTable = null;

            DataTable geOrdLavDataTable = null;
            DataTable movOrdLavDataTable = null;
            DataTable eveOrdLavDataTable = null;

            // CheckRighe has an empty body in this class, so the only messages come from an
            // override in a derived class.
            CheckRighe(righe, messages);

            // Messages without errors, such as Question items, do not stop the loading. Any Error
            // message leaves every table in this method null.
            if (messages.IsEmpty || !messages.HasErrors)
            {
                // An empty header table name is passed because only lines are selected in this
                // path.
                righeDataTable = GetRigheTesteSelezionate(String.Empty, righe.TableName, righePregresso.TableName);

                // Agent rows are loaded only when both the source and the destination belong to
                // the active cycle and the document type is not FaxOrdineClienti.
                if (this.Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloAttivo && this.Entity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo && this.Entity.TipoDocumento != TipologiaDocumento.FaxOrdineClienti)
                {
                    agentiDataTable = GetRigheAgentiSelezionate(righe.TableName, righePregresso.TableName);
                }

                // Stock-movement and fulfilment details for the selected lines and the backlog
                // table are loaded next. The fulfilment table is then used as the driver for the
                // subcontractor step.
                movimentazioneDataTable = GetRigheDettaglioMovimentazioneSelezionate(righe.TableName, righePregresso.TableName);
                evasioneDataTable = GetRigheDettaglioEvasioneSelezionate(righe.TableName, righePregresso.TableName);

                //Se DDT proveniente da terzista, procedo con l'individuare gli ODL selezionati sulle righe
                if ((this.Entity.DDTProvenienteTerzista) && (evasioneDataTable.Rows.Count > 0))
                {
                    // For each fulfilment row the three work-order tables are passed by ref, so
                    // each callee can create or replace its table. The same variables carry across
                    // iterations and end up in the result slots.
                    foreach (DataRow dr in evasioneDataTable.Rows)
                    {
                        GetRigheOrdLav(dr, righe.TableName, ref geOrdLavDataTable);
                        GetRigheOrdLavDettaglioMovimentazione(dr, ref movOrdLavDataTable);
                        GetRigheOrdLavDettaglioEvasione(dr, ref eveOrdLavDataTable);
                    }
                }
            }

            // On errors, each of these slots is overwritten with null. Slots this method does not
            // list, such as header and tail, keep whatever the caller left there.
            tables[(int)ImportatoreTransazioniTableType.RigheDestination] = righeDataTable;
            tables[(int)ImportatoreTransazioniTableType.AgentiDestination] = agentiDataTable;
            tables[(int)ImportatoreTransazioniTableType.DettaglioMovimentazioneDestination] = movimentazioneDataTable;
            tables[(int)ImportatoreTransazioniTableType.DettaglioEvasioneDestination] = evasioneDataTable;

            tables[(int)ImportatoreTransazioniTableType.OrdLavRigheDestination] = geOrdLavDataTable;
            tables[(int)ImportatoreTransazioniTableType.OrdLavDettaglioMovimentazioneDestination] = movOrdLavDataTable;
            tables[(int)ImportatoreTransazioniTableType.OrdLavDettaglioEvasioneDestination] = eveOrdLavDataTable;

            return messages;
        }

        /// <summary>
        /// Metodo per determinare tutte le testate da importare
        /// </summary>
        /// <param name="teste">tabella temporanea delle teste</param>
        /// <param name="righe">tabella temporanea delle righe</param>
        /// <param name="righePregresso">tabella temporanea del pregresso</param>
        /// <param name="tables">tabelle di righe e importi da sostituire a quelle presenti in memoria</param>
        /// <returns>elenco messaggi di errore</returns>
        /// <remarks>
        /// </remarks>
        public virtual MessageList GetSelezioneTeste(TempTable teste, TempTable righe, TempTable righePregresso, DataTable[] tables)
        {
            MessageList messages = new MessageList();

            // righeSlave refers to the same TempTable as righe, so the header check and the row
            // checks read one temporary table.
            TempTable righeSlave = righe;

            // tempDataTable receives the grouped header rows read by CheckTeste.
            DataTable tempDataTable = new DataTable();

            DataTable testeDataTable = null;
            DataTable righeDataTable = null;
            DataTable codaDataTable = null;
            DataTable codaOffertaDataTable = null;
            DataTable agentiDataTable = null;
            DataTable codaPADataTable = null;
            DataTable movimentazioneDataTable = null;
            DataTable evasioneDataTable = null;
            DataTable noteDataTable = null;

            DataTable geOrdLavDataTable = null;
            DataTable movOrdLavDataTable = null;
            DataTable eveOrdLavDataTable = null;
            DataTable servTraspDataTable = null;


            // The header consistency check is skipped only when the source is CommessaProduzione;
            // the row and tail checks always run.
            if (this.Entity.Source != TipologiaDocumento.CommessaProduzione)
            {
                CheckTeste(righeSlave, messages, tempDataTable);
            }

            // All check hooks add to the same list, and a single error from any of them blocks the
            // loading below.
            CheckRighe(righe, messages);
            CheckCoda(righe, messages);

            if (this.Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloAttivo && this.Entity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo && this.Entity.TipoDocumento != TipologiaDocumento.FaxOrdineClienti)
            {
                // CheckCodaPA runs under the same active-cycle condition used later to load the PA
                // tail table.
                CheckCodaPA(righeSlave, messages);
            }

            if (messages.IsEmpty || !messages.HasErrors)
            {
                // noteDataTable holds one row per selected header and becomes the header slot of
                // the result.
                noteDataTable = GetTesteSelezionate(righe.TableName);
                righeDataTable = GetRigheTesteSelezionate(teste.TableName, righe.TableName, righePregresso.TableName);

                if (this.Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloAttivo && this.Entity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo && this.Entity.TipoDocumento != TipologiaDocumento.FaxOrdineClienti)
                {
                    agentiDataTable = GetRigheAgentiSelezionate(righe.TableName, righePregresso.TableName);
                }

                // Full header and tail merging happens when the source and destination families
                // match, or when the destination is FatturaImmediataFiscale.
                if (this.Entity.TipoFamiglia == this.Entity.TipoFamigliaSource || this.Entity.Destination == TipologiaDocumento.FatturaImmediataFiscale)
                {
                    // With more than one header, the down payment, rebate and cash-on-delivery
                    // amounts are totalled and written into the first row.
                    if (noteDataTable.Rows.Count > 1)
                    {
                        DataTable noteTmp = new DataTable();

                        StringBuilder sqlString = new StringBuilder();

                        DataDB edi = DataDBFactory.DBCreate();

                        sqlString.Clear();
                        // The join repeats each header value once per selected line, so MAX per
                        // IdDoc takes each document's value once and the outer SUM adds across
                        // documents. For example, document A with three lines and Acconto 100 plus
                        // document B with one line and Acconto 50 gives 100+50=150, not 350.
                        sqlString.Append("SELECT TotaleAcconto = SUM(TMP.Acconto), TotaleAbbuono = SUM(TMP.Abbuono), TotaleContrassegno =SUM(TMP.Contrassegno)  ");
                        sqlString.Append("FROM (");
                        sqlString.Append("SELECT Acconto = MAX(T.Acconto), Abbuono = MAX(T.Abbuono), Contrassegno = MAX(T.Contrassegno) ");
                        sqlString.Append("FROM " + righe.TableName + " L ");
                        sqlString.AppendFormat("INNER JOIN {0} T ON L.IdDoc = T.IdDoc ", this.Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloAttivo ? "ATTDocTeste" : "PASDocTeste");
                        sqlString.Append("WHERE L.IsSelected <> " + (short)TempTableColumnIsSelected.Unselected + " ");
                        // Only lines that pass this filter count: TipoRiga 3 with QtaDaEvadere
                        // equal to 0, or any other TipoRiga with a positive QtaDaEvadere.
                        sqlString.Append("AND ((L.QtaDaEvadere = 0 AND L.TipoRiga = 3) OR (L.TipoRiga <> 3 AND L.QtaDaEvadere > 0))");
                        sqlString.Append("GROUP BY L.IdDoc) TMP");

                        //Esegue la read
                        edi.ExecuteRead(noteTmp, sqlString.ToString());

                        // The totals replace the first row's values; the other header rows keep
                        // their own figures.
                        if (noteTmp.Rows.Count > 0)
                        {
                            noteDataTable.Rows[0]["Acconto"] = noteTmp.Rows[0]["TotaleAcconto"];
                            noteDataTable.Rows[0]["Abbuono"] = noteTmp.Rows[0]["TotaleAbbuono"];
                            noteDataTable.Rows[0]["Contrassegno"] = noteTmp.Rows[0]["TotaleContrassegno"];
                        }
                    }
                    // CostoBeneEsportato is summed over all header rows with no per-line filter,
                    // and this runs even when only one header is present.
                    if (noteDataTable.Rows.Count > 0 && this.Entity.Source == TipologiaDocumento.FatturaRicevuta)
                    {
                        noteDataTable.Rows[0]["CostoBeneEsportato"] = noteDataTable.AsEnumerable().Sum(x => x.Field<decimal>("CostoBeneEsportato"));
                    }

                    // The PercSconto and PercMagg adjustments that follow this block read
                    // codaDataTable.Rows[0], so this branch expects at least one tail row.
                    codaDataTable = GetCodaTesteSelezionate(righe.TableName);

                    // Merging of tail rows happens only when more than one document is selected; a
                    // single tail row is used as read.
                    if (codaDataTable.Rows.Count > 1)
                    {
                        //Gestione sconti/magg/spese
                        List<int> ids = new List<int>();
                        decimal percSconto = 0;
                        decimal percMagg = 0;
                        bool isSpesaSconto = false;
                        bool isSpesaMagg = false;
                        // The first non-zero percentage becomes the reference, and any later
                        // different value, zero included, raises the flag. For example, discounts
                        // 0, 5, 5, 10 take 5 as the reference, and the 10 sets isSpesaSconto; 5
                        // followed by 0 would set it too.
                        foreach (DataRow dr in codaDataTable.Rows)
                        {
                            ids.Add(DataTableHelper.GetField<int>(dr, "IdDoc"));

                            if (!isSpesaSconto)
                            {
                                //Per lo sconto
                                if (percSconto == 0)
                                {
                                    percSconto = DataTableHelper.GetField<decimal>(dr, "PercSconto");
                                }
                                else if (percSconto != DataTableHelper.GetField<decimal>(dr, "PercSconto"))
                                {
                                    isSpesaSconto = true;
                                }
                            }
                            if (!isSpesaMagg)
                            {
                                //Per la maggiorazione
                                if (percMagg == 0)
                                {
                                    percMagg = DataTableHelper.GetField<decimal>(dr, "PercMagg");
                                }
                                else if (percMagg != DataTableHelper.GetField<decimal>(dr, "PercMagg"))
                                {
                                    isSpesaMagg = true;
                                }
                            }
                        }
                        // Notes of all selected documents are fetched in one call and written into
                        // the first tail row only when the result is valid.
                        NoteDocumentiResult tmpNote = AlbeTorOperativo.GetNoteDocumenti(this.AlbeTor, ids, this.Entity.TipoFamigliaSource);
                        if (tmpNote.IsValid)
                        {
                            codaDataTable.Rows[0]["NoteTesta"] = tmpNote.NoteTesta;
                            codaDataTable.Rows[0]["NoteCoda"] = tmpNote.NoteCoda;
                        }

                        DataTable codaTmp = new DataTable();

                        StringBuilder sqlString = new StringBuilder();

                        DataDB edi = DataDBFactory.DBCreate();

                        sqlString.Clear();
                        // The same MAX-per-document and SUM-across-documents pattern as the header
                        // query totals charges, package counts, weights, volume and discount or
                        // surcharge amounts, using the same line filter.
                        sqlString.Append("SELECT TotaleSpedizione = SUM(TMP.SpeseSped), TotaleImballo = SUM(TMP.SpeseImballo), TotaleAccessorie =SUM(TMP.SpeseAcc), TotaleVarie =SUM(TMP.SpeseVarie) ");
                        sqlString.Append(", TotaleNumColli = SUM(TMP.TotNumColli), TotalePesoNetto = SUM(TMP.TotPesoNetto), TotalePesoLordo =SUM(TMP.TotPesoLordo), TotaleCubaggio =SUM(TMP.TotCubaggio) ");
                        sqlString.Append(", TotaleImportoSconto = SUM(TMP.TotImpSconto), TotaleImportoMaggiorazione = SUM(TMP.TotImpoMagg) ");
                        sqlString.Append("FROM (");
                        sqlString.Append("SELECT SpeseSped = MAX(C.SpeseSped), SpeseImballo = MAX(C.SpeseImballo), SpeseAcc = MAX(C.SpeseAcc),  SpeseVarie = MAX(C.SpeseVarie) ");
                        sqlString.Append(", TotNumColli = MAX(C.TotNumColli), TotPesoNetto = MAX(C.TotPesoNetto), TotPesoLordo = MAX(C.TotPesoLordo),  TotCubaggio = MAX(C.TotCubaggio) ");
                        sqlString.Append(", TotImpSconto = MAX(C.ImportoSconto), TotImpoMagg = MAX(C.ImportoMagg) ");
                        sqlString.Append("FROM " + righe.TableName + " L ");
                        sqlString.AppendFormat("INNER JOIN {0} C ON L.IdDoc = C.IdDoc ", this.Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloAttivo ? "ATTDocCoda" : "PASDocCoda");
                        sqlString.Append("WHERE L.IsSelected <> " + (short)TempTableColumnIsSelected.Unselected + " ");
                        sqlString.Append("AND ((L.QtaDaEvadere = 0 AND L.TipoRiga = 3) OR (L.TipoRiga <> 3 AND L.QtaDaEvadere > 0))");
                        sqlString.Append("GROUP BY L.IdDoc) TMP");

                        //Esegue la read
                        edi.ExecuteRead(codaTmp, sqlString.ToString());

                        if (codaTmp.Rows.Count > 0)
                        {
                            codaDataTable.Rows[0]["SpeseSped"] = codaTmp.Rows[0]["TotaleSpedizione"];
                            codaDataTable.Rows[0]["SpeseImballo"] = codaTmp.Rows[0]["TotaleImballo"];
                            codaDataTable.Rows[0]["SpeseAcc"] = codaTmp.Rows[0]["TotaleAccessorie"];
                            codaDataTable.Rows[0]["SpeseVarie"] = codaTmp.Rows[0]["TotaleVarie"];
                            codaDataTable.Rows[0]["TotNumColli"] = codaTmp.Rows[0]["TotaleNumColli"];
                            codaDataTable.Rows[0]["TotPesoNetto"] = codaTmp.Rows[0]["TotalePesoNetto"];
                            codaDataTable.Rows[0]["TotPesoLordo"] = codaTmp.Rows[0]["TotalePesoLordo"];
                            codaDataTable.Rows[0]["TotCubaggio"] = codaTmp.Rows[0]["TotaleCubaggio"];
                            codaDataTable.Rows[0]["ImportoSconto"] = codaTmp.Rows[0]["TotaleImportoSconto"];
                            codaDataTable.Rows[0]["ImportoMagg"] = codaTmp.Rows[0]["TotaleImportoMaggiorazione"];
                            // A percentage that differs between documents is reset to 0 in the
                            // merged row, while the summed amounts are kept.
                            codaDataTable.Rows[0]["PercSconto"] = isSpesaSconto ? 0 : codaDataTable.Rows[0]["PercSconto"];
                            codaDataTable.Rows[0]["PercMagg"] = isSpesaMagg ? 0 : codaDataTable.Rows[0]["PercMagg"];
                        }
                        // A mixed percentage adds a Question, not an Error, warning that on a
                        // partial import the discount or surcharge amount is not split
                        // automatically.
                        if (isSpesaSconto || isSpesaMagg)
                        {
                            messages.Add(new MessageItem("In caso di importazione parziale del documento, l'importo sconto/maggiorazione non verrà ripartito in automatico", -1, MessageType.Question));
                        }
                    }

                    //Fix per lo sconto default
                    if (this.Entity.Sconto != DataTableHelper.GetField<decimal>(codaDataTable.Rows[0], "PercSconto") && this.Entity.TestaImportata)
                    {
                        //Imposto lo sconto a 0(zero) così non mantiene lo sconto del DdT
                        codaDataTable.Rows[0]["PercSconto"] = 0;
                    }

                    //Fix per la maggiorazione default
                    if (this.Entity.Maggiorazione != DataTableHelper.GetField<decimal>(codaDataTable.Rows[0], "PercMagg") && this.Entity.TestaImportata)
                    {
                        //Imposto la maggiorazione a 0(zero) così non mantiene la maggiorazione del DdT
                        codaDataTable.Rows[0]["PercMagg"] = 0;
                    }

                    // Transport service rows are loaded in this branch only when the destination
                    // is not FatturaImmediataFiscale.
                    if (this.Entity.Destination != TipologiaDocumento.FatturaImmediataFiscale)
                    {
                        servTraspDataTable = GetRigheServiziTrasportoTesteSelezionate(righe.TableName);
                    }
                }
                else if ((this.Entity.Source == TipologiaDocumento.OrdineAFornitore && this.Entity.Destination == TipologiaDocumento.CaricoMagazzino) ||
                         (this.Entity.Source == TipologiaDocumento.OrdineAFornitore && this.Entity.Destination == TipologiaDocumento.DDT) ||
                         (this.Entity.Source == TipologiaDocumento.OrdineAFornitore && this.Entity.Destination == TipologiaDocumento.OrdineDaCliente) ||
                         (this.Entity.Source == TipologiaDocumento.OrdineDaCliente && this.Entity.Destination == TipologiaDocumento.DDTConto) ||
                         (this.Entity.Source == TipologiaDocumento.OrdineDaCliente && this.Entity.Destination == TipologiaDocumento.FaxOrdineClienti) ||
                         (this.Entity.Source == TipologiaDocumento.Prodotto && this.Entity.Destination == TipologiaDocumento.PrelievoMagazzino))
                {
                    //Esegue il fix su note coda ed abbuoni nel caso in cui ci siano solo note coda diverse tra loro, in questo caso viene eseguito il merge delle note coda
                    codaDataTable = GetCodaTesteSelezionate(righe.TableName);
                    // In this branch notes are merged even for a single document, and charges and
                    // percentages are left as read.
                    if (codaDataTable.Rows.Count > 0)
                    {
                        //Gestione note coda
                        List<int> ids = new List<int>();
                        foreach (DataRow dr in codaDataTable.Rows)
                        {
                            ids.Add(DataTableHelper.GetField<int>(dr, "IdDoc"));
                            // ids grows by one per row and the notes call is repeated each time.
                            // The first tail row ends with the notes of the last valid call, which
                            // covers every document when that last call is valid.
                            NoteDocumentiResult tmpNote = AlbeTorOperativo.GetNoteDocumenti(this.AlbeTor, ids, this.Entity.TipoFamigliaSource);
                            if (tmpNote.IsValid)
                            {
                                codaDataTable.Rows[0]["NoteTesta"] = tmpNote.NoteTesta;
                                codaDataTable.Rows[0]["NoteCoda"] = tmpNote.NoteCoda;
                            }
                        }
                    }
                }
                else if (this.Entity.Destination == TipologiaDocumento.Sollecito ||
                         this.Entity.Destination == TipologiaDocumento.Estratto ||
                         (this.Entity.Source == TipologiaDocumento.Preventivo && this.Entity.Destination == TipologiaDocumento.FaxOrdineClienti))
                {
                    // For these destinations the tail rows are passed on unmerged. Any combination
                    // not covered by the branches above leaves the tail slot null.
                    codaDataTable = GetCodaTesteSelezionate(righe.TableName);
                }

                if (this.Entity.Destination == TipologiaDocumento.Prodotto)
                {
                    // The offer tail is loaded only when the destination is Prodotto.
                    codaOffertaDataTable = GetCodaOffertaTesteSelezionate(righe.TableName);
                }

                if (this.Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloAttivo && this.Entity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo && this.Entity.TipoDocumento != TipologiaDocumento.FaxOrdineClienti)
                {
                    // The PA tail uses the same active-cycle condition as the agent rows and
                    // CheckCodaPA.
                    codaPADataTable = GetCodaPATesteSelezionate(righe.TableName);
                }

                // Movement and fulfilment details are loaded for every combination once the checks
                // pass, as in GetSelezioneRighe.
                movimentazioneDataTable = GetRigheDettaglioMovimentazioneSelezionate(righe.TableName, righePregresso.TableName);
                evasioneDataTable = GetRigheDettaglioEvasioneSelezionate(righe.TableName, righePregresso.TableName);

                //Se DDT proveniente da terzista, procedo con l'individuare gli ODL selezionati sulle righe
                if ((this.Entity.DDTProvenienteTerzista) && (evasioneDataTable.Rows.Count > 0))
                {
                    // The subcontractor work-order tables are built per fulfilment row through ref
                    // parameters, exactly as in GetSelezioneRighe.
                    foreach (DataRow dr in evasioneDataTable.Rows)
                    {
                        GetRigheOrdLav(dr, righe.TableName, ref geOrdLavDataTable);
                        GetRigheOrdLavDettaglioMovimentazione(dr, ref movOrdLavDataTable);
                        GetRigheOrdLavDettaglioEvasione(dr, ref eveOrdLavDataTable);
                    }
                }
            }

            // All twelve slots are written on every call; on errors each is set to null, and
            // tables a branch did not load stay null as well.
            tables[(int)ImportatoreTransazioniTableType.TestaDestination] = noteDataTable;
            tables[(int)ImportatoreTransazioniTableType.RigheDestination] = righeDataTable;
            tables[(int)ImportatoreTransazioniTableType.CodaDestination] = codaDataTable;
            tables[(int)ImportatoreTransazioniTableType.CodaOffertaDestination] = codaOffertaDataTable;
            tables[(int)ImportatoreTransazioniTableType.AgentiDestination] = agentiDataTable;
            tables[(int)ImportatoreTransazioniTableType.CodaAggPassivoAttivoDestination] = codaPADataTable;
            tables[(int)ImportatoreTransazioniTableType.DettaglioMovimentazioneDestination] = movimentazioneDataTable;
            tables[(int)ImportatoreTransazioniTableType.DettaglioEvasioneDestination] = evasioneDataTable;

            tables[(int)ImportatoreTransazioniTableType.OrdLavRigheDestination] = geOrdLavDataTable;
            tables[(int)ImportatoreTransazioniTableType.OrdLavDettaglioMovimentazioneDestination] = movOrdLavDataTable;
            tables[(int)ImportatoreTransazioniTableType.OrdLavDettaglioEvasioneDestination] = eveOrdLavDataTable;

            tables[(int)ImportatoreTransazioniTableType.ServiziTrasportoTesteDestination] = servTraspDataTable;

            return messages;
        }

        #endregion

    }

}
