/*
 * Copies data from source documents into destination sales documents while a picking list is
 * converted, and works out the editable transport data for each destination. CompilaCodaPA and
 * CompilaSchedaTrasportoDocumento copy tail fields from a source read to a destination document.
 * CompilaDettaglioAgenti loads agent rows into mDettaglioAgenti, which AssegnaDettagliAgenti then
 * filters per document row. AggiornaIdRigaDettaglioAgenti and AggiornaDettaglioAgenti re-point and
 * recalculate the EDI agent details of a destination row. ImpostaDatiTrasporto resolves the
 * numbering class, dates and package totals per destination, using CalcolaImballaggiAutomatici
 * when packaging is automatic, and publishes the list both on the picking list entity and,
 * serialized, in a ResultEntity.
 */
using System;
using Pellarex.Common;
using Pellarex.EstroAF;
using System.Collections.Generic;
using Pellarex.Operativi;
using System.Data;
using Pellarex.Enum;
using System.Linq;
using Pellarex.EstroAF.Factories;
using Pellarex.Agenti;
using System.Text;

namespace Pellarex.Vendite
{
    public partial class PickingListEngine : DocumentMorphingEngine
    {
        /// <summary>
        /// Fills codaPAEntity from the ATTDocPA row of the simulation row's IdDoc, then copies its
        /// values onto the destination's CodaPA. The copied values are four groups of reference
        /// fields (type, date, number, commission/agreement), the recipient code and the PA
        /// document type. entityDestinazione is cast to DocumentoVenditaEntity on every assignment,
        /// so it must be a sales document.
        /// </summary>
        private void CompilaCodaPA(Operativi.DocumentoOperativoEntity entityDestinazione, CodaPA codaPAEntity, DataRow rigaSimulazione)
        {
            StringBuilder sbWhere = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();
            sbWhere.Append("SELECT * FROM ATTDocPA ");
            sbWhere.Append("WHERE IdDoc = @IdDoc");
            DataParameters dataParameters = new DataParameters();
            // The document id is taken from the simulation row's IdDoc column and passed as a
            // typed parameter rather than concatenated into the SQL.
            dataParameters.Add(new DataParameter("@IdDoc", DataType.Int, DataTableHelper.GetField<int>(rigaSimulazione, "IdDoc")));
            db.ExecuteRead(codaPAEntity, sbWhere.ToString(), dataParameters);
                ((DocumentoVenditaEntity)entityDestinazione).CodaPA.RiferimentoTipoDocumento = codaPAEntity.RiferimentoTipoDocumento;
                ((DocumentoVenditaEntity)entityDestinazione).CodaPA.RiferimentoDataDocumento = codaPAEntity.RiferimentoDataDocumento;
                ((DocumentoVenditaEntity)entityDestinazione).CodaPA.RiferimentoNumeroDocumento = codaPAEntity.RiferimentoNumeroDocumento;
                ((DocumentoVenditaEntity)entityDestinazione).CodaPA.RiferimentoCommessaConvenzione = codaPAEntity.RiferimentoCommessaConvenzione;
                ((DocumentoVenditaEntity)entityDestinazione).CodaPA.RiferimentoTipoDocumento2 = codaPAEntity.RiferimentoTipoDocumento2;
                ((DocumentoVenditaEntity)entityDestinazione).CodaPA.RiferimentoDataDocumento2 = codaPAEntity.RiferimentoDataDocumento2;
                ((DocumentoVenditaEntity)entityDestinazione).CodaPA.RiferimentoNumeroDocumento2 = codaPAEntity.RiferimentoNumeroDocumento2;
                ((DocumentoVenditaEntity)entityDestinazione).CodaPA.RiferimentoCommessaConvenzione2 = codaPAEntity.RiferimentoCommessaConvenzione2;
                ((DocumentoVenditaEntity)entityDestinazione).CodaPA.RiferimentoTipoDocumento3 = codaPAEntity.RiferimentoTipoDocumento3;
                ((DocumentoVenditaEntity)entityDestinazione).CodaPA.RiferimentoDataDocumento3 = codaPAEntity.RiferimentoDataDocumento3;
                ((DocumentoVenditaEntity)entityDestinazione).CodaPA.RiferimentoNumeroDocumento3 = codaPAEntity.RiferimentoNumeroDocumento3;
                ((DocumentoVenditaEntity)entityDestinazione).CodaPA.RiferimentoCommessaConvenzione3 = codaPAEntity.RiferimentoCommessaConvenzione3;
                ((DocumentoVenditaEntity)entityDestinazione).CodaPA.RiferimentoTipoDocumento4 = codaPAEntity.RiferimentoTipoDocumento4;
                ((DocumentoVenditaEntity)entityDestinazione).CodaPA.RiferimentoDataDocumento4 = codaPAEntity.RiferimentoDataDocumento4;
                ((DocumentoVenditaEntity)entityDestinazione).CodaPA.RiferimentoNumeroDocumento4 = codaPAEntity.RiferimentoNumeroDocumento4;
                ((DocumentoVenditaEntity)entityDestinazione).CodaPA.RiferimentoCommessaConvenzione4 = codaPAEntity.RiferimentoCommessaConvenzione4;
                ((DocumentoVenditaEntity)entityDestinazione).CodaPA.CodiceDestinatario = codaPAEntity.CodiceDestinatario;
                ((DocumentoVenditaEntity)entityDestinazione).CodaPA.TipoDocumentoPA = codaPAEntity.TipoDocumentoPA;
        }

        /// <summary>
        /// Selects from mDettaglioAgenti, which CompilaDettaglioAgenti fills, the agent rows
        /// matching both the document id and the row id. It passes each match through Clone and
        /// adds the resulting list to the destination in a single call. When nothing matches, an
        /// empty list is added.
        /// </summary>
        private void AssegnaDettagliAgenti(DocumentoVenditaEntity entityDestinazione, int idDoc, int idRiga)
        {
            var dettaglioAgentiIncapsulamento = new List<RigaDettaglioAgenti>();
            // ToList materialises the filtered rows before the loop, so the loop does not
            // enumerate mDettaglioAgenti lazily.
            foreach ( RigaDettaglioAgenti agente in mDettaglioAgenti.Where(a => a.IdDocumento == idDoc && a.IdRiga == idRiga).ToList() )
            {
                // Because of the as cast, the result is null whenever Clone returns something that
                // is not a RigaDettaglioAgenti.
                RigaDettaglioAgenti copiaAgente = agente.Clone() as RigaDettaglioAgenti;
                dettaglioAgentiIncapsulamento.Add(copiaAgente);
            }
            entityDestinazione.AddDettaglioAgenti(dettaglioAgentiIncapsulamento);
        }

        /// <summary>
        /// Recalculates every EDI agent detail attached to this row. Rows are matched on IdRiga
        /// alone. For each one, the discount is computed first from the row's quantity and unit
        /// value and the customer row discount, using the document's EDI exchange rate. The
        /// commission is computed after that.
        /// </summary>
        private void AggiornaDettaglioAgenti(Operativi.DocumentoOperativoEntity entityDestinazione, RigaDocumentoVendita riga)
        {
            foreach (RigaDettaglioAgenti agente in ((DocumentoOperativoEntity)entityDestinazione).DettaglioAgentiEDI.Where(a => a.IdRiga == riga.IdRiga))
            {
                // The customer discount for the row is derived by CalcolaScontoRigaCliente. It
                // uses the destination's settings for gift rows, the price-list discount type and
                // whether discounts apply to the unit value.
                agente.CalcolaSconto(entityDestinazione.CambioDocumentoEDI, riga.Quantita, riga.ValoreUnitario, ((DocumentoVenditaEntity)entityDestinazione).CalcolaScontoRigaCliente(riga, entityDestinazione.CambioDocumentoEDI, true,
                    entityDestinazione.Impostazioni.NoScontoSuOmaggio, entityDestinazione.Impostazioni.TipoScontoListino, entityDestinazione.Impostazioni.ScontoAValoreUnitario));
                

                // The commission is based on the row's taxable amount and CONAI amount, each
                // passed in both its plain and its VB variant, with the same exchange rate.
                agente.CalcolaProvvigione(entityDestinazione.CambioDocumentoEDI, riga.Imponibile, riga.ImponibileVB, riga.ImportoConai, riga.ImportoConaiVB, true);
            }
        }

        /// <summary>
        /// Re-points EDI agent details from the source rows they came from to the destination row
        /// that now evades them. The evasion details of this destination row are grouped by linked
        /// document type, document id and row id, so that repeated links collapse into one. These
        /// are joined to the agent details on linked document id = agent IdDocumento, then kept
        /// only where agent IdRiga equals the linked row id. Example: two evasion rows both linking
        /// to source document 100 row 3 give one key, and the agent row (100, 3) receives the
        /// destination row's ids. After this step, AggiornaDettaglioAgenti's IdRiga filter finds
        /// these rows.
        /// </summary>
        private void AggiornaIdRigaDettaglioAgenti(Operativi.DocumentoOperativoEntity entityDestinazione, RigaDocumentoVendita riga)
        {
            // With no EDI agent details there is nothing to re-point, so the evasion grouping and
            // join are skipped.
            if (entityDestinazione.DettaglioAgentiEDI.Count != 0)
            {
                foreach (RigaDettaglioAgenti dettaglioAgenti in entityDestinazione.DettaglioEvasione.Cast<RigaDettaglioEvasioneCommon>().Where(a => a.IdDocumento == riga.IdDocumento && a.IdRiga == riga.IdRiga).ToList()
     .GroupBy(a => new { a.TipoDocumentoCollegato, a.IdDocumentoCollegato, a.IdRigaDocumentoCollegato }).ToList()
     .Select(documentiCollegati => new DocumentiCollegati { TipoDocumentoCollegato = documentiCollegati.Key.TipoDocumentoCollegato, IdDocumentoCollegato = documentiCollegati.Key.IdDocumentoCollegato, IdRigaDocumentoCollegato = documentiCollegati.Key.IdRigaDocumentoCollegato }).ToList()
     .Join(entityDestinazione.DettaglioAgentiEDI.Cast<RigaDettaglioAgenti>(), documentiCollegati => documentiCollegati.IdDocumentoCollegato, dettaglio => dettaglio.IdDocumento, (documentiCollegati, dettaglio) => new { First = documentiCollegati, Second = dettaglio })
     .Where(o => o.Second.IdRiga == o.First.IdRigaDocumentoCollegato)
     .Select(o => o.Second))
                {
                    // NumeroRiga is overwritten together with the ids, so the agent row carries
                    // the destination row's number as well.
                    dettaglioAgenti.IdDocumento = riga.IdDocumento;
                    dettaglioAgenti.IdRiga = riga.IdRiga;
                    dettaglioAgenti.NumeroRiga = riga.NumeroRiga;
                }
            }
        }

        /// <summary>
        /// Replaces mDettaglioAgenti with every agent row linked to the source rows of one
        /// relation. The simulation slave table is joined to ATTDocRigheAgenti on IdDoc and on
        /// IdRigaLinkDoc = IdRiga. Each row also gets the agent's RagioneSociale and the link row
        /// id as NrRiga. Because the joins are inner, source rows without agents, and agents
        /// without a matching STDAnagrafiche entry, are left out.
        /// </summary>
        private void CompilaDettaglioAgenti(Operativi.DocumentoOperativoEntity entityDestinazione, DocumentMorphingEntity documentMorphingEntity, DataRow rigaSimulazione)
        {
            StringBuilder sbWhere = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();
            sbWhere.Remove(0, sbWhere.Length);
            // The slave table name comes from the morphing entity's simulation and is inserted
            // into the text with AppendFormat, because a table name cannot be a SQL parameter.
            sbWhere.AppendFormat("SELECT ATTDocRigheAgenti.*, STDAnagrafiche.RagioneSociale, {0}.IdRigaLinkDoc AS NrRiga FROM {0} ", documentMorphingEntity.Simulazione.Slave.TableName);
            sbWhere.AppendFormat("INNER JOIN ATTDocRigheAgenti ON {0}.IdDoc = ATTDocRigheAgenti.IdDoc AND {0}.IdRigaLinkDoc = ATTDocRigheAgenti.IdRiga ", documentMorphingEntity.Simulazione.Slave.TableName + " ");
            sbWhere.AppendFormat("INNER JOIN STDAnagrafiche ON ATTDocRigheAgenti.IdAnagrafica = STDAnagrafiche.IdAnagrafica ", new object[0]);
            sbWhere.Append("WHERE IdDocRelationInfo = @IdDocRelationInfo");
            // The filter value is the simulation row's IdDocRelationInfo, so only the rows of this
            // source-to-destination relation are loaded.
            this.mDettaglioAgenti = db.ExecuteRead<List<RigaDettaglioAgenti>>(sbWhere.ToString(), new DataParameter("@IdDocRelationInfo", DataType.Int, DataTableHelper.GetField<int>(rigaSimulazione, "IdDocRelationInfo")));
        }



        /// <summary>
        /// Copies transport-sheet data from the source tail to the destination tail, but only when
        /// both tails have the transport sheet enabled. Each field is copied only if the source
        /// holds a value: ids greater than 0, enum types other than Nessuno, strings that are not
        /// null or whitespace, and decimals other than 0. Otherwise the destination keeps its
        /// current value. Example: a source Caricatore of 12 overwrites the destination, while a
        /// source Caricatore of 0 leaves it unchanged.
        /// </summary>
        private void CompilaSchedaTrasportoDocumento<T>(Operativi.DocumentoOperativoEntity entityDestinazione, Operativi.CodaDocumentoOperativo codaSorgenteEntity) where T : DocumentoVenditaEntity, new()
        {
            if (((DocumentoVenditaEntity)entityDestinazione).CodaDocumento.AbilitaSchedaDiTrasporto && ((CodaDocumentoVendita)codaSorgenteEntity).AbilitaSchedaDiTrasporto)
            {
                if (((CodaDocumentoVendita)codaSorgenteEntity).VettoreSchedaTrasporto > 0)
                {
                    ((DocumentoVenditaEntity)entityDestinazione).CodaDocumento.VettoreSchedaTrasporto = ((CodaDocumentoVendita)codaSorgenteEntity).VettoreSchedaTrasporto;
                }
                if (!string.IsNullOrWhiteSpace(((CodaDocumentoVendita)codaSorgenteEntity).DatiVettore))
                {
                    ((DocumentoVenditaEntity)entityDestinazione).CodaDocumento.DatiVettore = ((CodaDocumentoVendita)codaSorgenteEntity).DatiVettore;
                }
                if (((CodaDocumentoVendita)codaSorgenteEntity).TipoCommittente != Pellarex.Enum.TipoAnagraficaSchedaTrasporto.Nessuno)
                {
                    ((DocumentoVenditaEntity)entityDestinazione).CodaDocumento.TipoCommittente = ((CodaDocumentoVendita)codaSorgenteEntity).TipoCommittente;
                }
                if (((CodaDocumentoVendita)codaSorgenteEntity).Committente > 0)
                {
                    ((DocumentoVenditaEntity)entityDestinazione).CodaDocumento.Committente = ((CodaDocumentoVendita)codaSorgenteEntity).Committente;
                }
                if (!string.IsNullOrWhiteSpace(((CodaDocumentoVendita)codaSorgenteEntity).DatiCommittente))
                {
                    ((DocumentoVenditaEntity)entityDestinazione).CodaDocumento.DatiCommittente = ((CodaDocumentoVendita)codaSorgenteEntity).DatiCommittente;
                }
                if (((CodaDocumentoVendita)codaSorgenteEntity).TipoCaricatore != Pellarex.Enum.TipoAnagraficaSchedaTrasporto.Nessuno)
                {
                    ((DocumentoVenditaEntity)entityDestinazione).CodaDocumento.TipoCaricatore = ((CodaDocumentoVendita)codaSorgenteEntity).TipoCaricatore;
                }
                if (((CodaDocumentoVendita)codaSorgenteEntity).Caricatore > 0)
                {
                    ((DocumentoVenditaEntity)entityDestinazione).CodaDocumento.Caricatore = ((CodaDocumentoVendita)codaSorgenteEntity).Caricatore;
                }
                if (!string.IsNullOrWhiteSpace(((CodaDocumentoVendita)codaSorgenteEntity).DatiCaricatore))
                {
                    ((DocumentoVenditaEntity)entityDestinazione).CodaDocumento.DatiCaricatore = ((CodaDocumentoVendita)codaSorgenteEntity).DatiCaricatore;
                }
                if (((CodaDocumentoVendita)codaSorgenteEntity).TipoProprietarioMerce != Pellarex.Enum.TipoAnagraficaSchedaTrasporto.Nessuno)
                {
                    ((DocumentoVenditaEntity)entityDestinazione).CodaDocumento.TipoProprietarioMerce = ((CodaDocumentoVendita)codaSorgenteEntity).TipoProprietarioMerce;
                }
                if (((CodaDocumentoVendita)codaSorgenteEntity).ProprietarioMerce > 0)
                {
                    ((DocumentoVenditaEntity)entityDestinazione).CodaDocumento.ProprietarioMerce = ((CodaDocumentoVendita)codaSorgenteEntity).ProprietarioMerce;
                }
                if (!string.IsNullOrWhiteSpace(((CodaDocumentoVendita)codaSorgenteEntity).DatiProprietarioMerce))
                {
                    ((DocumentoVenditaEntity)entityDestinazione).CodaDocumento.DatiProprietarioMerce = ((CodaDocumentoVendita)codaSorgenteEntity).DatiProprietarioMerce;
                }
                if (!string.IsNullOrWhiteSpace(((CodaDocumentoVendita)codaSorgenteEntity).Dichiarazioni))
                {
                    ((DocumentoVenditaEntity)entityDestinazione).CodaDocumento.Dichiarazioni = ((CodaDocumentoVendita)codaSorgenteEntity).Dichiarazioni;
                }
                if (!string.IsNullOrWhiteSpace(((CodaDocumentoVendita)codaSorgenteEntity).TipologiaMerce))
                {
                    ((DocumentoVenditaEntity)entityDestinazione).CodaDocumento.TipologiaMerce = ((CodaDocumentoVendita)codaSorgenteEntity).TipologiaMerce;
                }
                // Zero counts as "not set" here, so a source quantity or weight of exactly 0 can
                // never clear a non-zero destination value.
                if (((CodaDocumentoVendita)codaSorgenteEntity).QuantitaMerce != 0m)
                {
                    ((DocumentoVenditaEntity)entityDestinazione).CodaDocumento.QuantitaMerce = ((CodaDocumentoVendita)codaSorgenteEntity).QuantitaMerce;
                }
                if (((CodaDocumentoVendita)codaSorgenteEntity).PesoMerce != 0m)
                {
                    ((DocumentoVenditaEntity)entityDestinazione).CodaDocumento.PesoMerce = ((CodaDocumentoVendita)codaSorgenteEntity).PesoMerce;
                }
                if (!string.IsNullOrWhiteSpace(((CodaDocumentoVendita)codaSorgenteEntity).LuogoCarico))
                {
                    ((DocumentoVenditaEntity)entityDestinazione).CodaDocumento.LuogoCarico = ((CodaDocumentoVendita)codaSorgenteEntity).LuogoCarico;
                }
                if (!string.IsNullOrWhiteSpace(((CodaDocumentoVendita)codaSorgenteEntity).LuogoScarico))
                {
                    ((DocumentoVenditaEntity)entityDestinazione).CodaDocumento.LuogoScarico = ((CodaDocumentoVendita)codaSorgenteEntity).LuogoScarico;
                }
                if (!string.IsNullOrWhiteSpace(((CodaDocumentoVendita)codaSorgenteEntity).Osservazioni))
                {
                    ((DocumentoVenditaEntity)entityDestinazione).CodaDocumento.Osservazioni = ((CodaDocumentoVendita)codaSorgenteEntity).Osservazioni;
                }
                if (!string.IsNullOrWhiteSpace(((CodaDocumentoVendita)codaSorgenteEntity).Istruzioni))
                {
                    ((DocumentoVenditaEntity)entityDestinazione).CodaDocumento.Istruzioni = ((CodaDocumentoVendita)codaSorgenteEntity).Istruzioni;
                }
            }
        }



        /// <summary>
        /// Runs the main overload with a fresh ResultEntity, then deserializes the list that
        /// overload serialized under "DatiCreazioneDocumentoPicking". The result is assigned to
        /// DatiModificabili, replacing the list the overload had assigned directly with its
        /// deserialized copy. If deserialization yields another type, the as cast stores null.
        /// </summary>
        private void ImpostaDatiTrasporto(string tempTable, string tempTableSlave, PickingListEntity pickingListEntity)
        {
            ResultEntity resultEntity = new ResultEntity();
            ImpostaDatiTrasporto(tempTable, tempTableSlave, resultEntity, pickingListEntity);

            pickingListEntity.DatiModificabili = SerializeHelper.DataContractDeserialize(resultEntity.Data.Get<string>("DatiCreazioneDocumentoPicking")) as List<PickingListDatiModificabili>;
        }

        private void ImpostaDatiTrasporto(string tempTable, string tempTableSlave,ResultEntity resultEntity, PickingListEntity pickingListEntity)
        {
            // Reads the editable data rows (one per destination to create) from the temporary
            // table; every later step updates these objects in place.
            var listaDatiTrasporto = LeggiDatiModificabili<PickingListDatiModificabili>(tempTable, pickingListEntity);
            var aziendaVendite = AlbeTorCommon.GetParametriAziendaVendite(AlbeTor);
            string classeNumerazione = string.Empty;
            // The destination properties are the same for all rows, so they are read once before
            // the loop.
            var proprietaEntity = AlbeTorCommon.GetProprietaDocumentoOperativo(AlbeTor, TipoFamigliaDocumento.CicloAttivo, pickingListEntity.ProprietaDestinazione);

            foreach (var datiTrasporto in listaDatiTrasporto)
            {
                // The default class is recomputed for every row: the properties' VAT register for
                // invoices and credit notes, otherwise their Bollettario. This discards any
                // customer or row override that was applied to the previous row, since
                // classeNumerazione is declared outside the loop.
                if (pickingListEntity.TipoDocumentoDestinazione == TipologiaDocumento.FatturaEmessa ||
                    pickingListEntity.TipoDocumentoDestinazione == TipologiaDocumento.NotaDiCreditoEmessa)
                {
                    classeNumerazione = proprietaEntity.SezionaleIva;
                }
                else
                {
                    classeNumerazione = proprietaEntity.Bollettario;
                }

                datiTrasporto.Proprieta = pickingListEntity.ProprietaDestinazione;
                // A numbering class set explicitly on the picking list takes precedence over every
                // derived value.
                if (!string.IsNullOrWhiteSpace(pickingListEntity.ClasseNumerazioneDestinazione))
                {
                    datiTrasporto.ClasseNumerazione = pickingListEntity.ClasseNumerazioneDestinazione;
                }
                else
                {
                    // For invoices and credit notes the class is refined in order: default, then
                    // the customer's non-empty SezionaleIva, then the row's own non-empty
                    // SezionaleIva when the header InsertInto criterion contains "SezionaleIva".
                    // Example: default "A", customer "B", row "C" with the criterion present gives
                    // "C"; with an empty row value it gives "B".
                    if (pickingListEntity.TipoDocumentoDestinazione == TipologiaDocumento.FatturaEmessa ||
                        pickingListEntity.TipoDocumentoDestinazione == TipologiaDocumento.NotaDiCreditoEmessa)
                    {
                        var anagrafica = AlbeTorCommon.GetAnagraficaOperativa(AlbeTor, TipoAnagraficaOperativa.Cliente, datiTrasporto.IdAnagrafica);

                        // An invalid customer entry leaves the default in place.
                        if (anagrafica.IsValid)
                        {
                            classeNumerazione = !string.IsNullOrWhiteSpace(anagrafica.SezionaleIva) ? anagrafica.SezionaleIva : classeNumerazione;
                        }

                        if (UtilityCriteriTrasformazione.GetCriterioTrasformazione(pickingListEntity.CriterioTrasformazione,TipoCriterio.InsertInto,TipoTabellaCriterio.Testa).Contains("SezionaleIva"))
                        {
                            classeNumerazione = !string.IsNullOrWhiteSpace(datiTrasporto.SezionaleIva) ? datiTrasporto.SezionaleIva : classeNumerazione;
                        }
                    }
                    
                    datiTrasporto.ClasseNumerazione = classeNumerazione;
                }

                datiTrasporto.DataDocumento = pickingListEntity.DataDocumento;
                datiTrasporto.DataRegistrazione = pickingListEntity.DataRegistrazione;

                // When the company's sales setting asks for it, the transport date is the user's
                // application date, while the time is read from the system clock. The time is
                // formatted as zero-padded hours and minutes, e.g. 9:05 becomes "09:05".
                if (aziendaVendite.PrecompilaDataTrasporto)
                {
                    datiTrasporto.DataTrasporto = UserContext.Current.DataApplicazione;
                    datiTrasporto.OraTrasporto = $"{DateTime.Now.Hour:D2}:{DateTime.Now.Minute:D2}";
                }

                // Without automatic packaging, the totals come from the tails of the linked source
                // documents. With automatic packaging, they are summed from the simulation rows.
                if (!datiTrasporto.ImballaggioAutomatico)
                {
                    // Without a link table there is no source to read, and the totals stay as
                    // LeggiDatiModificabili returned them.
                    if (pickingListEntity.TabelleLinkEvasioneDocumenti != null)
                    {
                        StringBuilder sb = new StringBuilder();
                        var db = DataDBFactory.DBCreate();
                        DataTable dt = new DataTable();

                        sb.Clear();
                        // The inner query takes MAX per source document, so a document linked by
                        // several rows is counted once, and the outer query sums across documents.
                        // Example: document 10 linked three times with 4 packages and document 11
                        // linked once with 2 gives 6, not 14.
                        sb.Append($"SELECT TotaleNumColli = SUM(TMP.TotNumColli), TotalePesoNetto = SUM(TMP.TotPesoNetto), TotalePesoLordo =SUM(TMP.TotPesoLordo), TotaleCubaggio =SUM(TMP.TotCubaggio) ");
                        sb.Append($"FROM (");
                        sb.Append($"SELECT TotNumColli = MAX(C.TotNumColli), TotPesoNetto = MAX(C.TotPesoNetto), TotPesoLordo = MAX(C.TotPesoLordo),  TotCubaggio = MAX(C.TotCubaggio) ");
                        sb.Append($"FROM {pickingListEntity.TabelleLinkEvasioneDocumenti.TableName} L ");
                        // Tails are read from ATTDocCoda when the origin document belongs to the
                        // active cycle or to goods on account, and from PASDocCoda otherwise.
                        sb.Append($"INNER JOIN {((UtilityGestionale.TipoFamiglia(pickingListEntity.TipoDocumentoOrigine) == TipoFamigliaDocumento.CicloAttivo || UtilityGestionale.TipoFamiglia(pickingListEntity.TipoDocumentoOrigine) == TipoFamigliaDocumento.BeniInConto) ? "ATTDocCoda" : "PASDocCoda")} C ON L.IdDoc = C.IdDoc ");
                        sb.Append($"WHERE L.IdDocRelationInfo = @IdDocRelationInfo ");
                        sb.Append($"GROUP BY L.IdDoc) TMP");

                        var parametri = new DataParameters();
                        parametri.Add(new DataParameter("@IdDocRelationInfo", DataType.Int, datiTrasporto.IdDocRelationInfo));

                        db.ExecuteRead(dt, sb.ToString(), parametri);
                        
                        // An aggregate query without GROUP BY at the outer level returns one row,
                        // with NULL sums when no link rows match the relation.
                        if (dt.Rows.Count > 0)
                        {
                            datiTrasporto.TotaleNumeroColli = DataTableHelper.GetField<int>(dt.Rows[0], "TotaleNumColli");
                            datiTrasporto.TotalePesoNetto = DataTableHelper.GetField<decimal>(dt.Rows[0], "TotalePesoNetto");
                            datiTrasporto.TotalePesoLordo = DataTableHelper.GetField<decimal>(dt.Rows[0], "TotalePesoLordo");
                            datiTrasporto.TotaleCubaggio = DataTableHelper.GetField<decimal>(dt.Rows[0], "TotaleCubaggio");
                        }
                    }
                }
                else
                {
                    CalcolaImballaggiAutomatici(datiTrasporto, tempTableSlave);
                }
            }
            // The list is stored, serialized, under the key that the other overload reads back.
            resultEntity.Data.Add("DatiCreazioneDocumentoPicking",SerializeHelper.DataContractSerialize( listaDatiTrasporto, false));
            
            pickingListEntity.DatiModificabili = listaDatiTrasporto;
        }

        /// <summary>
        /// Recomputes the four totals of one destination from scratch by summing packages, net
        /// weight, gross weight and volume over the simulation rows of its relation. The totals are
        /// zeroed first, so no previous value survives, and with no rows they all end at 0.
        /// Example: rows with 2 packages/10.5 kg and 3 packages/4 kg give 5 packages and 14.5 kg.
        /// </summary>
        private void CalcolaImballaggiAutomatici(PickingListDatiModificabili datiTrasporto, string simulazioneOrdiniRighe)
        {
            var db = DataDBFactory.DBCreate();
            StringBuilder sbSql = new StringBuilder();
            // The table name is concatenated into the SQL; here it is the slave temporary table
            // passed in as tempTableSlave.
            sbSql.AppendFormat("SELECT * FROM {0} ", simulazioneOrdiniRighe);
            sbSql.Append("WHERE IdDocRelationInfo = @IdDocRelationInfo");

            var listaRighe = db.ExecuteRead<List<RigaSimulazioneDocumentoPicking>>(sbSql.ToString(), new DataParameter("@IdDocRelationInfo", DataType.Int, datiTrasporto.IdDocRelationInfo));
            datiTrasporto.TotaleNumeroColli = 0;
            datiTrasporto.TotalePesoNetto = 0;
            datiTrasporto.TotalePesoLordo = 0;
            datiTrasporto.TotaleCubaggio = 0;

            foreach (var riga in listaRighe)
            {
                datiTrasporto.TotaleNumeroColli += riga.NumeroColli;
                datiTrasporto.TotalePesoNetto += riga.PesoNetto;
                datiTrasporto.TotalePesoLordo += riga.PesoLordo;
                datiTrasporto.TotaleCubaggio += riga.Cubaggio;
            }
        }
    }
}
