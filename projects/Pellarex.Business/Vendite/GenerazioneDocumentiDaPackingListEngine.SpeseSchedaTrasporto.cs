/*
 * Helpers for building documents from linked source documents. One method empties the
 * negative-outcome tables, and another records each created document in the positive-outcome
 * table; the table names come from Entity. Charges, discounts and packing totals of the linked
 * source tails are aggregated with SQL into the destination tail. Transport-sheet fields are
 * copied field by field. Agent detail rows are taken from the shared lists mDettaglioAgenti and
 * mDettaglioEvasione, then recalculated or re-pointed to the destination row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Pellarex.Acquisti;
using Pellarex.Agenti;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Fido;
using Pellarex.Magazzino;
using Pellarex.Operativi;
using Pellarex.Trasporti;

using Pellarex.EstroAF.Engines;


namespace Pellarex.Vendite
{
    public partial class GenerazioneDocumentiDaPackingListEngine : WizardEngineBase
    {
        /// <summary>
        /// Entity.ListaControllo picks which pair to clear: ListaControlloNegativo when true,
        /// EsitoNegativo otherwise. Both the master and the slave table of that pair are emptied.
        /// When the chosen pair is null, nothing runs.
        /// </summary>
        private void PulisciEsito()
        {
            if (Entity.ListaControllo)
            {
                if(Entity.ListaControlloNegativo != null)
                {
                    var db = DataDBFactory.DBCreate();
                    // The DELETE has no WHERE clause, so it removes every row in the table, not
                    // only rows for the current run. The master table is cleared before the slave
                    // table.
                    string commandText = string.Format("DELETE {0}", Entity.ListaControlloNegativo.Master.TableName);
                    db.ExecuteCommand(commandText);
                    commandText = string.Format("DELETE {0}", Entity.ListaControlloNegativo.Slave.TableName);
                    db.ExecuteCommand(commandText);
                }
            }
            else
            {
                if (Entity.EsitoNegativo != null)
                {
                    var db = DataDBFactory.DBCreate();
                    string commandText = string.Format("DELETE {0}", Entity.EsitoNegativo.Master.TableName);
                    db.ExecuteCommand(commandText);
                    commandText = string.Format("DELETE {0}", Entity.EsitoNegativo.Slave.TableName);
                    db.ExecuteCommand(commandText);
                }
            }

        }
        /// <summary>
        /// Overwrites the destination tail's charges, discount and markup amounts, and optionally
        /// packing totals, with sums over every source document linked to the simulation row's
        /// IdDocRelationInfo. Does nothing when Entity.TabelleLinkEvasioneDocumenti is null.
        /// </summary>
        private void SommaSpeseDocumenti(DocumentoOperativoEntity entityDestinazione, CodaDocumentoOperativo codaSorgenteEntity,
            DataRow rigaSimulazione)
        {
            if (Entity.TabelleLinkEvasioneDocumenti != null)
            {
                StringBuilder builder = new StringBuilder();
                var db = DataDBFactory.DBCreate();
                var dt = new DataTable();
                builder.Clear();

                //Prepariamo la query per fare la somma delle spese di tutti i documenti raggrupando per Docs.Id
                builder.Append("SELECT TotaleSpedizione = SUM(TMP.SpeseSped), TotaleImballo = SUM(TMP.SpeseImballo), TotaleAccessorie =SUM(TMP.SpeseAcc), TotaleVarie =SUM(TMP.SpeseVarie) ");
                // The outer SELECT adds up, across documents, the per-document values produced by
                // the inner query.
                builder.Append(", TotaleNumColli = SUM(TMP.TotNumColli), TotalePesoNetto = SUM(TMP.TotPesoNetto), TotalePesoLordo =SUM(TMP.TotPesoLordo), TotaleCubaggio =SUM(TMP.TotCubaggio) ");
                builder.Append(", TotaleImportoSconto = SUM(TMP.TotImpSconto), TotaleImportoMaggiorazione = SUM(TMP.TotImpoMagg), TotalePercSconto = SUM(TMP.TotPercSconto), TotalePercMagg = SUM(TMP.TotPercMagg) ");

                builder.Append("FROM (");
                // The inner query groups by L.IdDoc and takes MAX per column, so a document linked
                // by several link rows is counted once. Example: doc A linked twice with SpeseSped
                // 10, and doc B once with 5, gives inner rows 10 and 5, so TotaleSpedizione is 15.
                builder.Append("SELECT SpeseSped = MAX(C.SpeseSped), SpeseImballo = MAX(C.SpeseImballo), SpeseAcc = MAX(C.SpeseAcc),  SpeseVarie = MAX(C.SpeseVarie) ");
                builder.Append(", TotNumColli = MAX(C.TotNumColli), TotPesoNetto = MAX(C.TotPesoNetto), TotPesoLordo = MAX(C.TotPesoLordo),  TotCubaggio = MAX(C.TotCubaggio) ");
                builder.Append(", TotImpSconto = MAX(C.ImportoSconto), TotImpoMagg = MAX(C.ImportoMagg), TotPercSconto =  MAX(C.PercSconto), TotPercMagg = MAX(C.PercMagg) ");

                builder.AppendFormat("FROM {0} L ", Entity.TabelleLinkEvasioneDocumenti.TableName);
                // This aggregate always reads ATTDocCoda, while the percentage query below chooses
                // its table by document family.
                builder.Append("INNER JOIN ATTDocCoda C ON L.IdDoc = C.IdDoc ");
                builder.Append("WHERE L.IdDocRelationInfo = @IdDocRelationInfo ");
                builder.Append("GROUP BY L.IdDoc) TMP");
                
                var parameterDoc = new DataParameters();
                // The same IdDocRelationInfo value from the simulation row filters both queries in
                // this method.
                parameterDoc.Add(new DataParameter("@IdDocRelationInfo", DataType.Int, rigaSimulazione.GetField<int>("IdDocRelationInfo")));
                db.ExecuteRead(dt, builder.ToString(), parameterDoc);
                // All further assignments happen only when the aggregate query returned a row.
                if (dt.Rows.Count > 0)
                {
                    // These six values are always replaced by the sums, whatever the destination
                    // tail held before.
                    entityDestinazione.CodaDocumento.SpeseSpedizione = dt.Rows[0].GetField<decimal>("TotaleSpedizione");
                    entityDestinazione.CodaDocumento.SpeseImballo = dt.Rows[0].GetField<decimal>("TotaleImballo");
                    entityDestinazione.CodaDocumento.SpeseAccessorie = dt.Rows[0].GetField<decimal>("TotaleAccessorie");
                    entityDestinazione.CodaDocumento.SpeseVarie = dt.Rows[0].GetField<decimal>("TotaleVarie");
                    entityDestinazione.CodaDocumento.ImportoSconto = dt.Rows[0].GetField<decimal>("TotaleImportoSconto");
                    entityDestinazione.CodaDocumento.ImportoMaggiorazione = dt.Rows[0].GetField<decimal>("TotaleImportoMaggiorazione");

                    // The row-by-row percentage scan runs only when either summed percentage is
                    // non-zero.
                    if (dt.Rows[0].GetField<decimal>("TotalePercSconto") != 0 || dt.Rows[0].GetField<decimal>("TotalePercMagg") != 0)
                    {
                        DataTable dtPerc = new DataTable();

                        builder.Clear();

                        // This query has no GROUP BY, so it returns one row per link row, not one
                        // per document.
                        builder.Append("SELECT PercSconto, PercMagg ");

                        builder.AppendFormat("FROM {0} L ", Entity.TabelleLinkEvasioneDocumenti.TableName);
                        // Documents of the CicloAttivo or Arrivo family read ATTDocCoda, and every
                        // other family reads PASDocCoda.
                        builder.AppendFormat("INNER JOIN {0} C ON L.IdDoc = C.IdDoc ", UtilityGestionale.TipoFamiglia(Entity.TipoDocumentoOrigine) == TipoFamigliaDocumento.CicloAttivo || UtilityGestionale.TipoFamiglia(Entity.TipoDocumentoOrigine) == TipoFamigliaDocumento.Arrivo ? "ATTDocCoda" : "PASDocCoda");
                        builder.Append("WHERE L.IdDocRelationInfo = @IdDocRelationInfo ");
                        var parameterDocDettaglio = new DataParameters();
                        parameterDocDettaglio.Add(new DataParameter("@IdDocRelationInfo", DataType.Int, rigaSimulazione.GetField<int>("IdDocRelationInfo")));
                        db.ExecuteRead(dtPerc, builder.ToString(), parameterDocDettaglio);
                        // The check is on dt, which is already known to have rows, so this block
                        // runs whenever it is reached. If dtPerc is empty, the loop does nothing,
                        // both flags stay false and the source percentages are copied.
                        if (dt.Rows.Count > 0)
                        {
                            decimal percSconto = 0;
                            decimal percMagg = 0;

                            bool multiplePercSconto = false;
                            bool multiplePercMagg = false;
                            // The first row sets the reference percentage. After
                            // that, any row with a different value, zero included, marks the
                            // percentage as mixed and stops further checks. A document linked more
                            // than once only repeats its own value, so it never causes a mismatch.
                            foreach (DataRow item in dtPerc.Rows)
                            {
                                if (!multiplePercSconto)
                                {
                                    // Reference equality with Rows[0] identifies the first row,
                                    // which seeds the comparison value.
                                    if (item == dtPerc.Rows[0])
                                        percSconto = item.GetField<decimal>("PercSconto");
                                    else
                                    {
                                        // Once set true, the flag is never reset, because this
                                        // branch is skipped on later rows.
                                        multiplePercSconto = (percSconto != item.GetField<decimal>("PercSconto"));
                                    }
                                }

                                if (!multiplePercMagg)
                                {
                                    if (item == dtPerc.Rows[0])
                                        percMagg = item.GetField<decimal>("PercMagg");
                                    else
                                    {
                                        multiplePercMagg = (percMagg != item.GetField<decimal>("PercMagg"));
                                    }
                                }

                            }

                            // A mixed percentage becomes 0. Otherwise the value comes from the
                            // source tail, not from the query rows. Example: rows 5 and 5 copy
                            // codaSorgenteEntity.Sconto, while rows 5 and 0 give 0.
                            entityDestinazione.CodaDocumento.Sconto = multiplePercSconto ? 0 : codaSorgenteEntity.Sconto;
                            entityDestinazione.CodaDocumento.Maggiorazione = multiplePercMagg ? 0 : codaSorgenteEntity.Maggiorazione;
                        }
                    }

                    // Colli, weights and volume are overwritten only when the source tail does not
                    // use automatic packing; otherwise the destination keeps its own values.
                    if (!codaSorgenteEntity.ImballaggioAutomatico)
                    {
                        // The colli total is read as int, while the weight and volume totals are
                        // read as decimal.
                        entityDestinazione.CodaDocumento.TotaleNumeroColli = dt.Rows[0].GetField<int>("TotaleNumColli");
                        entityDestinazione.CodaDocumento.TotalePesoNetto = dt.Rows[0].GetField<decimal>("TotalePesoNetto");
                        entityDestinazione.CodaDocumento.TotalePesoLordo = dt.Rows[0].GetField<decimal>("TotalePesoLordo");
                        entityDestinazione.CodaDocumento.TotaleCubaggio = dt.Rows[0].GetField<decimal>("TotaleCubaggio");
                    } 
                }
            }
        }
        /// <summary>
        /// Copies transport-sheet data only when both the destination and the source tail have the
        /// sheet enabled. The direct casts require entityDestinazione to be a T and
        /// codaSorgenteEntity to be a CodaDocumentoVendita, otherwise an InvalidCastException is
        /// thrown. Each field is copied only when the source holds a meaningful value, so existing
        /// destination values survive blank or default source fields.
        /// </summary>
        private void CompilaSchedaTrasportoDocumento<T>(DocumentoOperativoEntity entityDestinazione, CodaDocumentoOperativo codaSorgenteEntity) where T : DocumentoVenditaEntity, new()
        {
            if (((T)entityDestinazione).CodaDocumento.AbilitaSchedaDiTrasporto && ((CodaDocumentoVendita)codaSorgenteEntity).AbilitaSchedaDiTrasporto)
            {
                // Ids count as present only when greater than zero, so zero and negative ids leave
                // the destination unchanged.
                if (((CodaDocumentoVendita)codaSorgenteEntity).VettoreSchedaTrasporto > 0)
                {
                    ((T)entityDestinazione).CodaDocumento.VettoreSchedaTrasporto = ((CodaDocumentoVendita)codaSorgenteEntity).VettoreSchedaTrasporto;
                }
                if (!string.IsNullOrWhiteSpace(((CodaDocumentoVendita)codaSorgenteEntity).DatiVettore))
                {
                    ((T)entityDestinazione).CodaDocumento.DatiVettore = ((CodaDocumentoVendita)codaSorgenteEntity).DatiVettore;
                }
                // TipoAnagraficaSchedaTrasporto.Nessuno is treated as "not set" and is never
                // copied over.
                if (((CodaDocumentoVendita)codaSorgenteEntity).TipoCommittente != TipoAnagraficaSchedaTrasporto.Nessuno)
                {
                    ((T)entityDestinazione).CodaDocumento.TipoCommittente = ((CodaDocumentoVendita)codaSorgenteEntity).TipoCommittente;
                }
                if (((CodaDocumentoVendita)codaSorgenteEntity).Committente > 0)
                {
                    ((T)entityDestinazione).CodaDocumento.Committente = ((CodaDocumentoVendita)codaSorgenteEntity).Committente;
                }
                // IsNullOrWhiteSpace means a source text of only spaces does not overwrite the
                // destination.
                if (!string.IsNullOrWhiteSpace(((CodaDocumentoVendita)codaSorgenteEntity).DatiCommittente))
                {
                    ((T)entityDestinazione).CodaDocumento.DatiCommittente = ((CodaDocumentoVendita)codaSorgenteEntity).DatiCommittente;
                }
                if (((CodaDocumentoVendita)codaSorgenteEntity).TipoCaricatore != TipoAnagraficaSchedaTrasporto.Nessuno)
                {
                    ((T)entityDestinazione).CodaDocumento.TipoCaricatore = ((CodaDocumentoVendita)codaSorgenteEntity).TipoCaricatore;
                }
                if (((CodaDocumentoVendita)codaSorgenteEntity).Caricatore > 0)
                {
                    ((T)entityDestinazione).CodaDocumento.Caricatore = ((CodaDocumentoVendita)codaSorgenteEntity).Caricatore;
                }
                if (!string.IsNullOrWhiteSpace(((CodaDocumentoVendita)codaSorgenteEntity).DatiCaricatore))
                {
                    ((T)entityDestinazione).CodaDocumento.DatiCaricatore = ((CodaDocumentoVendita)codaSorgenteEntity).DatiCaricatore;
                }
                if (((CodaDocumentoVendita)codaSorgenteEntity).TipoProprietarioMerce != TipoAnagraficaSchedaTrasporto.Nessuno)
                {
                    ((T)entityDestinazione).CodaDocumento.TipoProprietarioMerce = ((CodaDocumentoVendita)codaSorgenteEntity).TipoProprietarioMerce;
                }
                if (((CodaDocumentoVendita)codaSorgenteEntity).ProprietarioMerce > 0)
                {
                    ((T)entityDestinazione).CodaDocumento.ProprietarioMerce = ((CodaDocumentoVendita)codaSorgenteEntity).ProprietarioMerce;
                }
                if (!string.IsNullOrWhiteSpace(((CodaDocumentoVendita)codaSorgenteEntity).DatiProprietarioMerce))
                {
                    ((T)entityDestinazione).CodaDocumento.DatiProprietarioMerce = ((CodaDocumentoVendita)codaSorgenteEntity).DatiProprietarioMerce;
                }
                if (!string.IsNullOrWhiteSpace(((CodaDocumentoVendita)codaSorgenteEntity).Dichiarazioni))
                {
                    ((T)entityDestinazione).CodaDocumento.Dichiarazioni = ((CodaDocumentoVendita)codaSorgenteEntity).Dichiarazioni;
                }
                if (!string.IsNullOrWhiteSpace(((CodaDocumentoVendita)codaSorgenteEntity).TipologiaMerce))
                {
                    ((T)entityDestinazione).CodaDocumento.TipologiaMerce = ((CodaDocumentoVendita)codaSorgenteEntity).TipologiaMerce;
                }
                // Any non-zero quantity, negative included, is copied. Only exactly zero is
                // skipped.
                if (((CodaDocumentoVendita)codaSorgenteEntity).QuantitaMerce != 0)
                {
                    ((T)entityDestinazione).CodaDocumento.QuantitaMerce = ((CodaDocumentoVendita)codaSorgenteEntity).QuantitaMerce;
                }
                // The weight follows the same rule: only a zero source value is skipped.
                if (((CodaDocumentoVendita)codaSorgenteEntity).PesoMerce != 0)
                {
                    ((T)entityDestinazione).CodaDocumento.PesoMerce = ((CodaDocumentoVendita)codaSorgenteEntity).PesoMerce;
                }
                if (!string.IsNullOrWhiteSpace(((CodaDocumentoVendita)codaSorgenteEntity).LuogoCarico))
                {
                    ((T)entityDestinazione).CodaDocumento.LuogoCarico = ((CodaDocumentoVendita)codaSorgenteEntity).LuogoCarico;
                }
                if (!string.IsNullOrWhiteSpace(((CodaDocumentoVendita)codaSorgenteEntity).LuogoScarico))
                {
                    ((T)entityDestinazione).CodaDocumento.LuogoScarico = ((CodaDocumentoVendita)codaSorgenteEntity).LuogoScarico;
                }
                if (!string.IsNullOrWhiteSpace(((CodaDocumentoVendita)codaSorgenteEntity).Osservazioni))
                {
                    ((T)entityDestinazione).CodaDocumento.Osservazioni = ((CodaDocumentoVendita)codaSorgenteEntity).Osservazioni;
                }
                if (!string.IsNullOrWhiteSpace(((CodaDocumentoVendita)codaSorgenteEntity).Istruzioni))
                {
                    ((T)entityDestinazione).CodaDocumento.Istruzioni = ((CodaDocumentoVendita)codaSorgenteEntity).Istruzioni;
                }
            }
        }
        /// <summary>
        /// Writes one row into the Entity.EsitoPositivo table describing a generated document: its
        /// id, number, date, total, type and the given company name, keyed by idDocRelationInfo.
        /// There is no duplicate check, so each call adds a new row.
        /// </summary>
        private void AddDocumentoCreato(int idDocRelationInfo, string ragioneSociale, DocumentoVenditaEntity entityDestinazione, TipologiaDocumento tipoDocumento)
        {
            DataParameters parameter = new DataParameters();

            parameter.Add(new DataParameter("@idDocRelationInfo", DataType.Int, idDocRelationInfo));
            parameter.Add(new DataParameter("@idDocumento", DataType.Int, entityDestinazione.IdDocumento));
            parameter.Add(new DataParameter("@ragioneSociale", DataType.String, ragioneSociale));
            parameter.Add(new DataParameter("@numeroDocumento", DataType.String, entityDestinazione.NumeroDocumento));
            parameter.Add(new DataParameter("@dataDocumento", DataType.Date, entityDestinazione.DataDocumento));
            parameter.Add(new DataParameter("@totaleDocumento", DataType.Decimal, entityDestinazione.TotaleDocumento));
            // The tipoDocumento enum value is bound as an Int parameter.
            parameter.Add(new DataParameter("@tipoDocumento", DataType.Int, tipoDocumento));

            var db = DataDBFactory.DBCreate();

            string values = "@idDocRelationInfo, @idDocumento, @ragioneSociale, @numeroDocumento, @dataDocumento, @totaleDocumento, @tipoDocumento";
            // Only the table name is concatenated into the SQL, and every value travels as a
            // parameter.
            string commandText = "INSERT INTO " + Entity.EsitoPositivo.TableName + " (IdDocRelationInfo, IdDocumento, RagioneSociale, NumeroDocumento, DataDocumento, TotaleDocumento, TipoDocumento) VALUES (" + values + ")";

            db.ExecuteCommand(commandText, parameter);
        }
        /// <summary>
        /// Chooses which column of dr supplies the numbering class. Arrivo reads CodClasse,
        /// ResoVendite reads CodBollettario, and any other type returns an empty string.
        /// </summary>
        private string AssegnaClasseNumerazione(TipologiaDocumento tipoDocumento, DataRow dr)
        {
            string classe = String.Empty;

            switch (tipoDocumento)
            {
                case TipologiaDocumento.Arrivo:
                    classe = dr.GetField<string>("CodClasse");
                    break;
                case TipologiaDocumento.ResoVendite:
                    classe = dr.GetField<string>("CodBollettario");
                    break;
            }

            return classe;
        }
        /// <summary>
        /// Returns a new list of ten names on every call, so a caller may change its copy without
        /// affecting later calls.
        /// </summary>
        private List<string> GetListCampiDaEscludere()
        {
            return new List<string>() { "IdDocumento", "TipoDocumento", "IdRiga", "NumeroRiga", "DaMatricola", "ChiudiRigaCollegata", "DataRegistrazione", "InTrasformazione", "State", "LinkMovimentoAnaliticoCdc" };
        }
        /// <summary>
        /// Collects every entry of the shared mDettaglioAgenti list whose IdDocumento and IdRiga
        /// equal idDoc and idRiga. It passes the Clone results to the destination in one
        /// AddDettaglioAgenti call. When nothing matches, an empty list is passed.
        /// </summary>
        private void AssegnaDettagliAgenti(DocumentoVenditaEntity entityDestinazione, int idDoc, int idRiga)
        {
            var listDettaglioAgenti = new List<RigaDettaglioAgenti>();

            // ToList materialises the filtered entries before the loop starts.
            foreach (var item in mDettaglioAgenti.Where(a => a.IdDocumento == idDoc && a.IdRiga == idRiga).ToList())
            {
                var riga = item.Clone() as RigaDettaglioAgenti;

                listDettaglioAgenti.Add(riga);
            }

            entityDestinazione.AddDettaglioAgenti(listDettaglioAgenti);
        }
        /// <summary>
        /// For each destination agent detail tied to this row's IdRiga, recomputes the discount and
        /// then the commission. It uses the document's exchange rate and the row's quantity, unit
        /// value, taxable amounts and CONAI amounts. The discount argument is the row's customer
        /// discount from CalcolaScontoRigaCliente under the document settings.
        /// </summary>
        private void AggiornaDettaglioAgenti(DocumentoVenditaEntity entityDestinazione, RigaDocumentoVendita riga)
        {
            foreach (var dettaglioAgenti in entityDestinazione.DettaglioAgentiEDI.Where(a => a.IdRiga == riga.IdRiga))
            {
                //Sconto
                dettaglioAgenti.CalcolaSconto(entityDestinazione.CambioDocumentoEDI, riga.Quantita, riga.ValoreUnitario, entityDestinazione.CalcolaScontoRigaCliente(riga, entityDestinazione.CambioDocumentoEDI, true, entityDestinazione.Impostazioni.NoScontoSuOmaggio, entityDestinazione.Impostazioni.TipoScontoListino, entityDestinazione.Impostazioni.ScontoAValoreUnitario));

                //Provvigioni
                dettaglioAgenti.CalcolaProvvigione(entityDestinazione.CambioDocumentoEDI, riga.Imponibile, riga.ImponibileVB, riga.ImportoConai, riga.ImportoConaiVB, true);
            }
        }
        /// <summary>
        /// Re-points agent details that still carry the ids of a row two links back so that they
        /// carry this destination row's ids. Nothing happens when the destination has no agent
        /// details.
        /// </summary>
        private void AggiornaIdRigaDettaglioAgenti(DocumentoVenditaEntity entityDestinazione, RigaDocumentoVendita riga)
        {
            if (entityDestinazione.DettaglioAgentiEDI.Count != 0)
            {
                // Takes the destination row's evasion links, made distinct by linked type,
                // document and row, to find the source rows it evades.
                foreach (var item in entityDestinazione.DettaglioEvasione.Cast<RigaDettaglioEvasioneCommon>().Where(a => a.IdDocumento == riga.IdDocumento && a.IdRiga == riga.IdRiga)
                            .GroupBy(a => new { TipoDocumento = a.TipoDocumentoCollegato, IdDoc = a.IdDocumentoCollegato, IdRiga = a.IdRigaDocumentoCollegato })
                            .Select(a => new DocumentiCollegati { IdDocumentoCollegato = a.Key.IdDoc, IdRigaDocumentoCollegato = a.Key.IdRiga, TipoDocumentoCollegato = a.Key.TipoDocumento }))
                {
                    // For each source row, mDettaglioEvasione gives the rows that it evaded in
                    // turn. Agent details are matched on document id through the join and then on
                    // row id. Example: destination row (D,1) evades (B,3), and (B,3) evades (O,7),
                    // so the agent detail (O,7) is moved.
                    foreach (var dettaglioAgenti in mDettaglioEvasione.Where(a => a.IdDocumento == item.IdDocumentoCollegato && a.IdRiga == item.IdRigaDocumentoCollegato)
                        .GroupBy(a => new { a.TipoDocumentoCollegato, a.IdDocumentoCollegato, a.IdRigaDocumentoCollegato })
                        .Select(a => new DocumentiCollegati { IdDocumentoCollegato = a.Key.IdDocumentoCollegato, IdRigaDocumentoCollegato = a.Key.IdRigaDocumentoCollegato, TipoDocumentoCollegato = a.Key.TipoDocumentoCollegato })
                        .ToList().Join(entityDestinazione.DettaglioAgentiEDI.Cast<RigaDettaglioAgenti>(), a => a.IdDocumentoCollegato, b => b.IdDocumento, (a, b) => new { A = a, B = b })
                        .Where(a => a.A.IdRigaDocumentoCollegato == a.B.IdRiga).Select(a => a.B))
                    {
                        // The matched detail takes the destination row's document id, row id and
                        // row number, so later filters on riga.IdRiga, such as the one in
                        // AggiornaDettaglioAgenti, find it.
                        dettaglioAgenti.IdDocumento = riga.IdDocumento;
                        dettaglioAgenti.IdRiga = riga.IdRiga;
                        dettaglioAgenti.NumeroRiga = riga.NumeroRiga;
                    }
                }
            }
        }
    }
}
