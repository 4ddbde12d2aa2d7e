/*
 * Fills the header of a sales document built from a packing-list simulation row.
 * CompilaTestaDestinazione loads the source header from ATTDocTeste into testaSorgenteEntity by
 * the row's IdDoc, then copies or derives each destination field. Per-row values (document date,
 * property, numbering class) come from Entity.DatiModificabili, and wizard-wide values
 * (registration date, options) come from Entity. Setter calls follow a dependency order: codes
 * before the lookups that use them, dates before exchange rate, competence and numbering. Midway
 * it calls the detail builders that fill instance state, such as mDettaglioEvasione, for the same
 * relation.
 */
#region Using
using Pellarex.Agenti;
using Pellarex.Anagrafiche;
using Pellarex.Enum;
using Pellarex.Magazzino;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Acquisti;
using Pellarex.Common;
using Pellarex.Operativi;
#endregion

namespace Pellarex.Vendite
{
    public partial class GenerazioneDocumentiDaPackingListEngine : WizardEngineBase
    {
        /// <summary>
        /// Needs a simulation row with IdDoc, the source document to read, and IdDocRelationInfo,
        /// the 1-based group of source documents merged into this destination; testaSorgenteEntity
        /// is filled in place and then read as the copy source.
        /// </summary>
        protected virtual void CompilaTestaDestinazione(DocumentoVenditaEntity entityDestinazione, DocumentoVenditaEntity testaSorgenteEntity, DataRow rigaSimulazione, CriterioTrasformazioneInfo criterioTraformazione)
        {
            var sqlQuery = new StringBuilder();
            var data = DataDBFactory.DBCreate();
            var format = CurrentUserContext.Data(UserContext.Current);

            // Besides every stored header column, the select returns a constant GeneraAutofattura
            // column with value 0, so the source entity receives that field from this query.
            sqlQuery.Append("SELECT *, CONVERT(bit, 0) AS GeneraAutofattura  ");
            sqlQuery.Append("FROM ATTDocTeste ");
            sqlQuery.Append("WHERE IdDoc = @IdDoc");

            var param = new DataParameters();
            param.Add(new DataParameter("@IdDoc", DataType.Int, rigaSimulazione.GetField<int>("IdDoc")));

            // Reads the single header matching IdDoc straight into the caller's source entity;
            // every later testaSorgenteEntity read depends on this load.
            data.ExecuteRead((IUpdatableEntity)testaSorgenteEntity, sqlQuery.ToString(), param);

            // IdDocRelationInfo is 1-based while DatiModificabili is a zero-based list, so
            // relation 3 reads DatiModificabili[2]; the same rowIndex is reused for the numbering
            // class further down.
            var rowIndex = rigaSimulazione.GetField<int>("IdDocRelationInfo") - 1;

            // The document date comes from the user-editable row of this relation, while the
            // registration date is shared by all documents generated in the run.
            entityDestinazione.DataDocumento = Entity.DatiModificabili[rowIndex].DataDocumento;
            entityDestinazione.DataRegistrazione = Entity.DataRegistrazione;

            entityDestinazione.CodiceProprieta = Entity.DatiModificabili[rowIndex].Proprieta;
            // The property object is resolved from the code assigned just above, so the code must
            // be set before this call.
            entityDestinazione.SetProprieta(this.AlbeTor.GetProprietaDocumentoVendita(entityDestinazione.CodiceProprieta), true);
            entityDestinazione.Accompagnatoria = true;

            entityDestinazione.IdAnagrafica = testaSorgenteEntity.IdAnagrafica;
            // IdAnagrafica is assigned first because the destination entity itself is passed to
            // GetControparteResult; the wizard's IncludiClienteFidoBloccato choice also goes into
            // the lookup.
            entityDestinazione.SetControparte(AlbeTorOperativo.GetControparteResult(this.AlbeTor, Entity.IncludiClienteFidoBloccato, entityDestinazione, testaSorgenteEntity.TipologiaAnagrafica, true, true), true);
            entityDestinazione.CondizionePagamento = testaSorgenteEntity.CondizionePagamento;

            // Resolves the copied payment code to its full condition so SetDefaultPagamento can
            // apply its defaults to the destination.
            var condizionePag = AlbeTorCommon.GetCondizionePagamento(this.AlbeTor, testaSorgenteEntity.CondizionePagamento);
            entityDestinazione.Impostazioni.SetDefaultPagamento(entityDestinazione, condizionePag);

            entityDestinazione.Divisa = testaSorgenteEntity.Divisa;
            // The rate date is DataDocumento only when settings ask for it and the document date
            // is not a null date; otherwise DataRegistrazione is used, so Divisa and both dates
            // must already be set.
            var cmb = this.AlbeTor.GetCambio(entityDestinazione.Divisa, entityDestinazione.Impostazioni.DataCambioDaDataDocumento && !DBHelper.IsNullDate(entityDestinazione.DataDocumento) ? entityDestinazione.DataDocumento : entityDestinazione.DataRegistrazione);
            entityDestinazione.SetCambio(cmb, false);

            entityDestinazione.Area = testaSorgenteEntity.Area;
            entityDestinazione.BancaDitta = testaSorgenteEntity.BancaDitta;
            entityDestinazione.BancaCliFor = testaSorgenteEntity.BancaCliFor;
            entityDestinazione.ScadenzeManuali = testaSorgenteEntity.ScadenzeManuali;
            entityDestinazione.ScadenzeModificate = testaSorgenteEntity.ScadenzeModificate;
            entityDestinazione.DataManualeCalcoloScadenze = testaSorgenteEntity.DataManualeCalcoloScadenze;
            entityDestinazione.IvaEsigibilitaDifferita = testaSorgenteEntity.IvaEsigibilitaDifferita;
            // Runs after the deferred-VAT flag is copied so the entity applies it; the same flag
            // later decides whether DataIva is assigned.
            entityDestinazione.ImpostaIvaEsigibilitaDifferita();

            // The totals are only recomputed when a link table of source documents exists;
            // otherwise the destination keeps its current values.
            if(Entity.TabelleLinkEvasioneDocumenti != null)
            {
                // La testa di destinazione capirà se forzare o meno l'importo.
                var dtTmp = new DataTable();
                sqlQuery.Clear();
                // Two levels: the inner query groups link rows by source IdDoc and takes MAX of
                // each header amount, because a document linked through several lines repeats its
                // header values; the outer query sums those per document.
                sqlQuery.Append("SELECT TotaleAcconto = SUM(TMP.Acconto), TotaleAbbuono = SUM(TMP.Abbuono), TotaleContrassegno = SUM(TMP.Contrassegno) ");
                sqlQuery.Append("FROM (");
                // Example: document A linked by three rows with Acconto 100 gives 100, not 300;
                // with document B at 50 the total is 150.
                sqlQuery.Append("SELECT Acconto = MAX(C.Acconto), Abbuono = MAX(C.Abbuono), Contrassegno = MAX(C.Contrassegno) ");
                // The link table name comes from Entity and is inserted into the text, while the
                // relation id is passed as a parameter.
                sqlQuery.AppendFormat("FROM {0} L ", Entity.TabelleLinkEvasioneDocumenti.TableName);
                sqlQuery.Append("INNER JOIN ATTDocTeste C ON L.IdDoc = C.IdDoc ");
                sqlQuery.Append("WHERE L.IdDocRelationInfo = @IdDocRelationInfo ");
                sqlQuery.Append("GROUP BY L.IdDoc) TMP");

                var prms = new DataParameters();
                prms.Add(new DataParameter("@IdDocRelationInfo", DataType.Int, rigaSimulazione.GetField<int>("IdDocRelationInfo")));

                data.ExecuteRead(dtTmp, sqlQuery.ToString(), prms);
                // The outer aggregate has no GROUP BY, so it yields one row whenever the query
                // runs.
                if (dtTmp.Rows.Count > 0)
                {
                    entityDestinazione.Acconto = dtTmp.Rows[0].GetField<decimal>("TotaleAcconto");
                    entityDestinazione.Abbuono = dtTmp.Rows[0].GetField<decimal>("TotaleAbbuono");
                    entityDestinazione.Contrassegno = dtTmp.Rows[0].GetField<decimal>("TotaleContrassegno");
                }
            }

            entityDestinazione.Intrastat = testaSorgenteEntity.Intrastat;
            entityDestinazione.CausaleIntrastat = testaSorgenteEntity.CausaleIntrastat;
            entityDestinazione.FiscalitaAgevolata = testaSorgenteEntity.FiscalitaAgevolata;
            entityDestinazione.NoIntraBis = testaSorgenteEntity.NoIntraBis;
            entityDestinazione.NoIntraQuater = testaSorgenteEntity.NoIntraQuater;
            entityDestinazione.EsenzioneSpeseCoda = testaSorgenteEntity.EsenzioneSpeseCoda;
            entityDestinazione.Partita = testaSorgenteEntity.Partita;
            entityDestinazione.AccontoInCassa = testaSorgenteEntity.AccontoInCassa;
            entityDestinazione.CodiceCIG = testaSorgenteEntity.CodiceCIG;
            entityDestinazione.CodiceCUP = testaSorgenteEntity.CodiceCUP;
            entityDestinazione.ContoClienteFornitore = testaSorgenteEntity.ContoClienteFornitore;
            entityDestinazione.EscludiDaElenco = testaSorgenteEntity.EscludiDaElenco;
            
            // Inizializzo come nuovo documento
            entityDestinazione.IdScadenza = -1;
            
            // Configurazioni a livello di singolo documento
            ImpostaOpzioniDocumento(entityDestinazione, criterioTraformazione);

            // The first intent declaration is copied only when the source has one (id above 0)
            // that differs from the destination's, is valid for the document date, and is neither
            // cancelled nor expired on or before that date; a null date counts as open-ended.
            if (testaSorgenteEntity.IdDichiarazione > 0 && entityDestinazione.IdDichiarazione != testaSorgenteEntity.IdDichiarazione)
            {
                var checkInt = AlbeTorCommon.GetDichiarazioneIntento(this.AlbeTor, testaSorgenteEntity.IdDichiarazione, entityDestinazione.DataDocumento);
                if (checkInt.IsValid)
                {
                    // The comparisons are strict, so a cancellation or end-of-validity date equal
                    // to DataDocumento rejects the declaration.
                    if (DBHelper.IsNullDate(checkInt.DataAnnullamento) || checkInt.DataAnnullamento > entityDestinazione.DataDocumento)
                    {
                        if (DBHelper.IsNullDate(checkInt.DataFineValidita) || checkInt.DataFineValidita > entityDestinazione.DataDocumento)
                        {
                            entityDestinazione.IdDichiarazione = testaSorgenteEntity.IdDichiarazione;
                        }
                    }
                }
            }
            // Same checks as above, applied to the second intent declaration slot.
            if (testaSorgenteEntity.IdDichiarazione2 > 0 && entityDestinazione.IdDichiarazione2 != testaSorgenteEntity.IdDichiarazione2)
            {
                var checkInt2 = AlbeTorCommon.GetDichiarazioneIntento(this.AlbeTor, testaSorgenteEntity.IdDichiarazione2, entityDestinazione.DataDocumento);
                if (checkInt2.IsValid)
                {
                    if (DBHelper.IsNullDate(checkInt2.DataAnnullamento) || checkInt2.DataAnnullamento > entityDestinazione.DataDocumento)
                    {
                        if (DBHelper.IsNullDate(checkInt2.DataFineValidita) || checkInt2.DataFineValidita > entityDestinazione.DataDocumento)
                        {
                            entityDestinazione.IdDichiarazione2 = testaSorgenteEntity.IdDichiarazione2;
                        }
                    }
                }
            }

            entityDestinazione.GeneraAutofattura = testaSorgenteEntity.GeneraAutofattura;
            // Extension fields are copied by name only when both entities have extensions and the
            // destination defines that name; source-only fields are skipped.
            if (entityDestinazione.Extensions != null && testaSorgenteEntity.Extensions != null)
            {
                foreach (var item in testaSorgenteEntity.Extensions.Definitions)
                {
                    if (entityDestinazione.Extensions.Contains(item.Name))
                    {
                        entityDestinazione.Extensions[item.Name] = testaSorgenteEntity.Extensions[item.Name];
                    }
                }
            }

            entityDestinazione.SoggettoSuperBonus = testaSorgenteEntity.SoggettoSuperBonus;

            // Marks the destination as generated from other documents before the detail builders
            // run.
            entityDestinazione.FromMorphing = true;

            // The three builders take only the simulation row and work on instance state for this
            // relation; CompilaDettaglioEvasione stores its result in mDettaglioEvasione.
            CompilaEvasioneDocumenti(rigaSimulazione);

            CompilaDettaglioMovimentazione(rigaSimulazione);

            CompilaDettaglioEvasione(rigaSimulazione);

            // Movimentazioni di codice gia impostato nelle testate di origine
            if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica) &&
                entityDestinazione.TipoDocumento != TipologiaDocumento.DDTRicevuto) // Per questi doc non è visibile il CDC nella mov
            {
                entityDestinazione.CentroDiCosto = testaSorgenteEntity.CentroDiCosto;
                entityDestinazione.SottocentroDiCosto = testaSorgenteEntity.SottocentroDiCosto;
                entityDestinazione.DettagliCdc = testaSorgenteEntity.DettagliCdc;
                entityDestinazione.CodCausaleCommessa = testaSorgenteEntity.CodCausaleCommessa;
                // The analytic causal is resolved from the code assigned just above, so that
                // assignment must come first.
                var cau = Pellarex.Analitica.AlbeTorAnalitica.GetCausaleMovimentoAnalitico(this.AlbeTor, entityDestinazione.CodCausaleCommessa);
                entityDestinazione.SetCausaleAnalitica(cau, true);
                entityDestinazione.Commessa = testaSorgenteEntity.Commessa;
                entityDestinazione.Sottocommessa = testaSorgenteEntity.Sottocommessa;
            }

            // Copia questi dati anche se non ho licenza analytics. Cause varie che servono comunque
            entityDestinazione.CausaleMagazzino = testaSorgenteEntity.CausaleMagazzino;
            entityDestinazione.Deposito = testaSorgenteEntity.Deposito;
            // The warehouse causal object is applied only when a code was copied; SegueFattura is
            // carried over only when the wizard's target type is an issued DDT and a causal is
            // present.
            if (!String.IsNullOrWhiteSpace(entityDestinazione.CausaleMagazzino))
            {
                var causale = AlbeTorCommon.GetCausaliMagazzino(this.AlbeTor, entityDestinazione.CausaleMagazzino);
                entityDestinazione.SetCausaleMagazzinoTesta(causale, false);

                if (Entity.TipoDocumentoDestinazione == TipologiaDocumento.DDTEmesso)
                {
                    entityDestinazione.SegueFattura = testaSorgenteEntity.SegueFattura;
                }
            }

            // l'agente arriva dall'ultimo documento disponibile ma non di sicuro dall'ultima spesa
            entityDestinazione.Agente = testaSorgenteEntity.Agente;
            entityDestinazione.Impostazioni.IncludiClientiFidoBloccante = this.Entity.IncludiClienteFidoBloccato; // Copia l'impostazione dell'utente di ignorare FIDO nella testa. Usata solo se il documento è non registrato

            // provvigioni
            CompilaDettaglioAgenti(entityDestinazione, rigaSimulazione);

            #region Commento
            // Commento automatico
            if (Entity.GeneraCommentoAutomatico)
            {
                // The comment uses the application date from the user context, formatted with the
                // format read at the start, not the document date.
                entityDestinazione.Commento = "Documento da Packing List del: " + TypeExtensions.ToString(UserContext.Current.DataApplicazione, format);
            }
            #endregion

            #region DataCompetenza
            // Settings choose whether the competence date follows the document date or the
            // registration date.
            if (entityDestinazione.Impostazioni.CompetenzaDaDataDocumento)
            {
                entityDestinazione.DataCompetenza = entityDestinazione.DataDocumento;
            }
            else
            {
                entityDestinazione.DataCompetenza = entityDestinazione.DataRegistrazione;
            }
            #endregion

            #region DataCompetenzaIva
            // DataIva is assigned here only without deferred VAT; with deferred VAT it is left as
            // it stands after ImpostaIvaEsigibilitaDifferita.
            if (!entityDestinazione.IvaEsigibilitaDifferita)
            {
                if (entityDestinazione.Impostazioni.CompetenzaIvaDaDataDocumento)
                {
                    entityDestinazione.DataIva = entityDestinazione.DataDocumento;
                }
                else
                {
                    entityDestinazione.DataIva = entityDestinazione.DataRegistrazione;
                }
            }
            #endregion

            #region TipologiaFatturazioneElettronica
            //Aggiungo questo controllo perchè ora il valore potrebbe arrivare solo dagli ordini/documenti, prima c'era
            //un default settato dalla testata clienti, ora viene valorizzato a posteriori, quindi non quando la testata viene
            //istanziata e valorizzata con i valori di default.
            if (!String.IsNullOrWhiteSpace(testaSorgenteEntity.TipologiaFatturazione))
            {
                // A blank source value does not overwrite the destination, so any value it already
                // holds is kept.
                entityDestinazione.TipologiaFatturazione = testaSorgenteEntity.TipologiaFatturazione;
            }
            #endregion

            #region CodaPA
            // Public-administration queue data is handled by CompilaCodaPA, which also receives
            // the simulation row.
            this.CompilaCodaPA(entityDestinazione, testaSorgenteEntity.CodaPA, rigaSimulazione);
            entityDestinazione.TipoDocumentoPrepagati = testaSorgenteEntity.TipoDocumentoPrepagati;
            #endregion

            #region NumeroBollettario(DDT)/NumeroFatturaIva(Fattura)
            // The row's numbering class becomes the DDT book for issued DDTs; any other type is
            // cast to FatturaEmessaEntity, and the cast throws if the runtime object is not of
            // that type.
            if (entityDestinazione.TipoDocumento == TipologiaDocumento.DDTEmesso)
            {
                ((DDTEmessoEntity)entityDestinazione).Bollettario = Entity.DatiModificabili[rowIndex].ClasseNumerazione;
            }
            else
            {
                ((FatturaEmessaEntity)entityDestinazione).SezionaleIva = Entity.DatiModificabili[rowIndex].ClasseNumerazione;
            }

            // For invoices with a VAT section, the section is resolved for the sales register and
            // the registration year, cast to short, so 2024 looks up 2024's sections.
            if (entityDestinazione.TipoDocumento != TipologiaDocumento.DDTEmesso && !string.IsNullOrWhiteSpace(((FatturaEmessaEntity)entityDestinazione).SezionaleIva))
            {
                var sezIva = AlbeTorCommon.GetSezionaleIva(this.AlbeTor, TipoRegistro.Vendite, (short)entityDestinazione.DataRegistrazione.Year, ((FatturaEmessaEntity)entityDestinazione).SezionaleIva);
                ((DocumentoVenditaEntity)entityDestinazione).Impostazioni.SetSezionaleIva(sezIva);
            }
            #endregion

            // Impegni su ordini
            if (entityDestinazione.TipoDocumento == TipologiaDocumento.OrdineDaCliente && testaSorgenteEntity.SituazionePagamentoOrdine == TipoSituazionePagamentoOrdini.AttesaPagamentoAnticipato)
            {
                // Order payment status and date are copied only for customer orders whose source
                // is awaiting advance payment; otherwise the destination keeps its own.
                entityDestinazione.SituazionePagamentoOrdine = testaSorgenteEntity.SituazionePagamentoOrdine;
                entityDestinazione.DataPagamentoOrdine = testaSorgenteEntity.DataPagamentoOrdine;
            }

            #region Numerazione
            // Numbering runs last because it reads type, registration date, family, register and
            // numbering code set earlier.
            var num = AlbeTorCommon.GetNumerazioneDocumento(this.AlbeTor, entityDestinazione.TipoDocumento, entityDestinazione.DataRegistrazione, entityDestinazione.TipoFamiglia, entityDestinazione.TipoRegistro, entityDestinazione.CodiceNumerazione);
            entityDestinazione.SetNumerazioneDocumento(num, true, false);
            #endregion
        }

        /// <summary>
        /// Copies the wizard's three document-level switches (numbering, accounting registration,
        /// warehouse registration) onto the destination; being virtual, a derived engine can apply
        /// criterion-specific options.
        /// </summary>
        protected virtual void ImpostaOpzioniDocumento(DocumentoOperativoEntity entityDestinazione, CriterioTrasformazioneInfo criterioTraformazione)
        {
            entityDestinazione.OpzioniDocumento.NumeraDocumento = Entity.NumeraDocumento;
            entityDestinazione.OpzioniDocumento.RegistraDocumento = Entity.RegistraDocumento;
            entityDestinazione.OpzioniDocumento.RegistraMagazzino = Entity.RegistraMagazzino;
        }

        /// <summary>
        /// Loads packing-list evasion details for the simulation row's relation and replaces
        /// mDettaglioEvasione with them; it reads Entity.TabelleLinkEvasioneDocumenti.TableName
        /// directly, so that table must be set before calling.
        /// </summary>
        protected void CompilaDettaglioEvasione(DataRow rigaSimulazione)
        {
            var sqlCmd = new StringBuilder();
            var data = DataDBFactory.DBCreate();

            sqlCmd.Append("SELECT D.* ");
            sqlCmd.Append("FROM ATTPackingDettaglioEvasione D ");
            // Joining on both packing document and packing line keeps only detail rows for lines
            // that appear in the simulation link table.
            sqlCmd.AppendFormat("INNER JOIN {0} AS Simulazione ON D.IdDoc = Simulazione.IdDocPacking AND D.IdRiga = Simulazione.IdRigaPacking ", Entity.TabelleLinkEvasioneDocumenti.TableName);
            sqlCmd.Append("WHERE IdDocRelationInfo = @IdDocRelationInfo");

            // The generic ExecuteRead maps each result row to a RigaDettaglioEvasioneCommon and
            // returns the list, which overwrites the field's earlier contents.
            mDettaglioEvasione = data.ExecuteRead<List<RigaDettaglioEvasioneCommon>>(sqlCmd.ToString(),
                new DataParameter("@IdDocRelationInfo", DataType.Int, rigaSimulazione.GetField<int>("IdDocRelationInfo")));
        }
    }
}
