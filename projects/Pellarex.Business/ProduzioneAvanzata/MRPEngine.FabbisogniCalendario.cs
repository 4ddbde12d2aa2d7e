/*
 * Plans dates for requirement rows over a factory calendar and records the outcome of each
 * generated document. RiempiListaFabbisogni loads the calendar header, its exception ranges and
 * its inclusion ranges into fields. It then walks the finished-product rows in one of two ways. In
 * Avanti mode it works back from the delivery date through the descendants. Otherwise it hands off
 * to CalcoloTempiInAvanti. All date moves go through ControllaCalendario, which calls
 * EscludiWeekEnd and SottraiGiorniCalendario, so those fields must be loaded first. When enabled,
 * GeneraProposteOrdiniLavorazioneDaLavorazioniEsterne renumbers proposals and splits external
 * phases into their own proposals. The two RiempiTabell* methods write success rows and error
 * master/detail rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
namespace Pellarex.ProduzioneAvanzata
{
    public partial class MRPEngine : Pellarex.Produzione.AnalisiFabbisogniBaseEngine
    {
        #region Private Methods
        /// <summary>
        /// Writes one success row per generated document, binding document type, id, number, date
        /// and the originating proposal id as parameters. Production orders also store the delivery
        /// date, finished product code, its description and the quantity. Other documents store the
        /// supplier name instead. The method is virtual, so derived engines can change the stored
        /// columns.
        /// </summary>
        protected virtual void RiempiTabellaEsitoPositivo(DocumentoCommonEntity documentoEntity, RigaPropostaAnalisiFabbisogni rigaProdottoFinito)
        {
            StringBuilder sbField = new StringBuilder();
            DataParameters parms = new DataParameters();
            EstroAF.DataDB db = DataDBFactory.DBCreate();

            sbField.Clear();
            
            sbField.AppendFormat("INSERT INTO {0} ", Entity.EsitoPositivo.TableName);
            parms.Add(new DataParameter("TipoDocumento", DataType.Int, documentoEntity.TipoDocumento));
            parms.Add(new DataParameter("IdDoc", DataType.Int, documentoEntity.IdDocumento));
            parms.Add(new DataParameter("NumeroDocumento", DataType.String, documentoEntity.NumeroDocumento));
            parms.Add(new DataParameter("DataDocumento", DataType.Date, documentoEntity.DataDocumento));
            parms.Add(new DataParameter("IdProposta", DataType.Int, rigaProdottoFinito.IdProposta));

            // The article description is looked up through AlbeTor from the finished product code,
            // and the entity is cast to OrdineProduzioneEntity for each production-specific value.
            if (documentoEntity.TipoDocumento == Pellarex.Enum.TipologiaDocumento.OrdineProduzione)
            {
                ProdottiArticoli articolo = Common.AlbeTorCommon.GetProdottiArticoli(this.AlbeTor, ((Produzione.OrdineProduzioneEntity)documentoEntity).ProdottoFinito);
                parms.Add(new DataParameter("DataPresuntaConsegna", DataType.Date, ((Produzione.OrdineProduzioneEntity)documentoEntity).DataPresuntaConsegna));
                parms.Add(new DataParameter("CodArt", DataType.String, ((Produzione.OrdineProduzioneEntity)documentoEntity).ProdottoFinito));
                parms.Add(new DataParameter("Descrizione", DataType.String, articolo.Descrizione));
                parms.Add(new DataParameter("QtaDaProdurre", DataType.Decimal, ((Produzione.OrdineProduzioneEntity)documentoEntity).QuantitaDaProdurre));
                
                sbField.Append("(TipoDocumento, IdDoc, NumeroDocumento, DataDocumento, DataPresuntaConsegna, CodArt, Descrizione, QtaDaProdurre, IdProposta) ");
                // SQL Server CONVERT style 103 reads the delivery date as dd/mm/yyyy.
                sbField.Append("VALUES (@TipoDocumento, @IdDoc, @NumeroDocumento, @DataDocumento, CONVERT(DATETIME , @DataPresuntaConsegna, 103), @CodArt, @Descrizione, @QtaDaProdurre, @IdProposta)");

            }
            else
            {
                // For ListinoAmbito documents the supplier name is stored as an empty string. For
                // every other non-production document it comes from the proposal row.
                parms.Add(new DataParameter("RagioneSociale", DataType.String, documentoEntity.TipoDocumento != Pellarex.Enum.TipologiaDocumento.ListinoAmbito ? rigaProdottoFinito.RagioneSocialeFornitore : string.Empty));

                sbField.Append("(TipoDocumento, IdDoc, NumeroDocumento, DataDocumento, RagioneSociale, IdProposta) ");
                sbField.Append("VALUES (@TipoDocumento, @IdDoc, @NumeroDocumento, @DataDocumento, @RagioneSociale, @IdProposta)");
            }
            
            db.ExecuteCommand(sbField.ToString(), parms);
        }
        /// <summary>
        /// Records a failed generation as one master row plus one detail row per message, all
        /// linked by the same RelationInfoErrori key. The master always carries the fixed
        /// description text. An empty message list leaves only the master row.
        /// </summary>
        protected virtual void RiempiTabelleEsitoNegativo(DocumentoCommonEntity documentoEntity, RigaPropostaAnalisiFabbisogni rigaProdottoFinito, MessageList messageList)
        {
            StringBuilder sbFieldMaster = new StringBuilder();
            StringBuilder sbValueMaster = new StringBuilder();
            StringBuilder sbQuery = new StringBuilder();
            StringBuilder sbQuerySlave = new StringBuilder();

            EstroAF.DataDB db = DataDBFactory.DBCreate();

            // The link key is the document type and document id joined by a hyphen, so every error
            // row for a document shares it.
            string relationInfoErrori = documentoEntity.TipoDocumento.ToString() + "-" + documentoEntity.IdDocumento.ToString();

            //Master
            sbFieldMaster.Append("RelationInfoErrori, TipoProvenienza, CodArt, QtaDaProdurre, Descrizione, RagioneSociale ");
            sbValueMaster.Append("@RelationInfoErrori, @TipoProvenienza, @CodArt, @QtaDaProdurre, @Descrizione, @RagioneSociale ");

            sbQuery.AppendFormat("INSERT INTO {0} ({1}) VALUES ({2})", Entity.EsitoNegativo.Master.TableName, sbFieldMaster, sbValueMaster);

            DataParameters pars = new DataParameters();
            pars.Add(new DataParameter("@RelationInfoErrori", DataType.String, relationInfoErrori));
            pars.Add(new DataParameter("@Descrizione", DataType.String, "Errore nella generazione."));
            pars.Add(new DataParameter("@TipoProvenienza", DataType.Int, rigaProdottoFinito.TipoProvenienza));

            // Production orders fill the article code and proposed quantity and leave the supplier
            // empty. Other documents do the reverse: an empty code, quantity 0 and the supplier
            // name.
            if (documentoEntity.TipoDocumento == Pellarex.Enum.TipologiaDocumento.OrdineProduzione)
            {
                pars.Add(new DataParameter("@CodArt", DataType.String, rigaProdottoFinito.CodiceFiglio));
                pars.Add(new DataParameter("QtaDaProdurre", DataType.Decimal, rigaProdottoFinito.QuantitaProposta));
                pars.Add(new DataParameter("@RagioneSociale", DataType.String, ""));
            }
            else
            {
                pars.Add(new DataParameter("@CodArt", DataType.String, ""));
                pars.Add(new DataParameter("QtaDaProdurre", DataType.Decimal, 0));
                pars.Add(new DataParameter("@RagioneSociale", DataType.String, rigaProdottoFinito.RagioneSocialeFornitore));
            }
            
            db.ExecuteCommand(sbQuery.ToString(), pars);

            //Slave
            sbQuerySlave.AppendFormat("INSERT INTO {0} (RelationInfoErrori, IdErrore, Errore, TipoErrore) VALUES (@RelationInfoErrori, @IdErrore, @Errore, @TipoErrore)", Entity.EsitoNegativo.Slave.TableName);
            // Detail rows are numbered 1, 2, 3… in message-list order, and the message type is
            // stored as a 16-bit integer.
            int idErrore = 0;
            foreach (MessageItem item in messageList)
            {
                pars = new DataParameters();
                pars.Add(new DataParameter("@RelationInfoErrori", DataType.String, relationInfoErrori));
                pars.Add(new DataParameter("@IdErrore", DataType.Int, ++idErrore));
                pars.Add(new DataParameter("@Errore", DataType.String, item.Text));
                pars.Add(new DataParameter("@TipoErrore", DataType.Int, Convert.ToInt16(item.Type)));
                db.ExecuteCommand(sbQuerySlave.ToString(), pars);
            }
        }
        /// <summary>
        /// Sets the default property codes for the three proposal kinds on the entity and copies
        /// them into the result data, so callers see the same values the engine uses.
        /// </summary>
        private void ImpostaProprietaDefault()
        {
            Entity.CodiceProprieta_OLT = "POLV";
            Entity.CodiceProprieta_OF = "PORD";
            Entity.CodiceProprieta_RDA = "PRAC";

            mResultEntity.Data.Add("CodiceProprietaOLT", Entity.CodiceProprieta_OLT);
            mResultEntity.Data.Add("CodiceProprietaOF", Entity.CodiceProprieta_OF);
            mResultEntity.Data.Add("CodiceProprietaRDA", Entity.CodiceProprieta_RDA);
        }
        #endregion

        #region Internal Methods
        /// <summary>
        /// The table of details used in netting is created before the base simulation runs, so it
        /// exists when the simulation needs it.
        /// </summary>
        protected override ResultEntity Simulazione(string currentState, AbstractWizardEntity entity)
        {
            CreaTabellaDettagliUtilizzatiInNettifica();
            return base.Simulazione(currentState, entity);
        }

        /// <summary>
        /// After the base refresh, reloads proposals, proposal details and the details used in
        /// netting, and adds each to the result data in that order.
        /// </summary>
        protected override void RefreshTemporaneiFabbisongo()
        {
            base.RefreshTemporaneiFabbisongo();

            Refresh(Entity.RigheProposte);
            mResultEntity.Data.Add(Entity.RigheProposte);

            Refresh(Entity.RigheProposteDettagli);
            mResultEntity.Data.Add(Entity.RigheProposteDettagli);

            Refresh(Entity.RigheDettagliUtilizzatiInNettifica);
            mResultEntity.Data.Add(Entity.RigheDettagliUtilizzatiInNettifica);
        }

        /// <summary>
        /// Builds the requirement and proposal lists, then dates them. The calendar header,
        /// exceptions and inclusions are loaded before base.RiempiListaFabbisogni and before any
        /// date calculation. ControllaCalendario reads these fields, so this order must be kept.
        /// </summary>
        protected override void RiempiListaFabbisogni()
        {
            CreaTabellaProposte();

            RiempiProposte();
            mCalendarioFabbrica = GetCalendarioFabbrica();
            mRigheEccezioniCalendario = LeggiEccezioniCalendario();
            mRigheInclusioniCalendario = LeggiInclusioniCalendario();

            base.RiempiListaFabbisogni();

            RiempiListaProposte();

            // Only top-level rows with TipoFiglio NessunFiglio and a positive requirement are
            // dated here; their descendants are dated from them.
            foreach (var rigaFabbisognoProdottoFinito in Entity.RigheFabbisogniList.Where(a => a.Livello == 0 && a.TipoFiglio == Pellarex.Enum.TipoRigaLegameDistintaBase.NessunFiglio && a.QuantitaFabbisogno > 0))
            {
                // Avanti dates go backwards from delivery. Example: a LunameMerdi calendar, no
                // exceptions, delivery on a Monday and a lead time of 2. The Monday stays. One
                // step lands on Sunday, which moves to Saturday and then to Friday. The next step
                // gives Thursday, which becomes DataInizioApprovvigionamento.
                if (Entity.TipoDeterminazioneTempi == Pellarex.Enum.TipologiaDeterminazioneTempi.Avanti)
                {
                    rigaFabbisognoProdottoFinito.DataPresuntaConsegna = rigaFabbisognoProdottoFinito.DataPresuntaConsegna;
                    if (rigaFabbisognoProdottoFinito.TipoDocumento != Pellarex.Enum.TipologiaDocumento.OrdineProduzione)
                    {
                        DateTime dataPresuntaConsegna = rigaFabbisognoProdottoFinito.DataPresuntaConsegna;
                        ControllaCalendario(ref dataPresuntaConsegna, Pellarex.Enum.TipologiaDeterminazioneTempi.Avanti);
                        ApplicaLeadTime(ref dataPresuntaConsegna, CalcolaLeadTimeElemento(rigaFabbisognoProdottoFinito), Pellarex.Enum.TipologiaDeterminazioneTempi.Avanti);
                        rigaFabbisognoProdottoFinito.DataInizioApprovvigionamento = dataPresuntaConsegna;
                    }
                    else
                    {
                        // Production orders take their start date from the document header,
                        // falling back to the row's delivery date when the stored value is a null
                        // date.
                        rigaFabbisognoProdottoFinito.DataInizioApprovvigionamento = GetDataPresuntoInizioOrdineProduzione(rigaFabbisognoProdottoFinito.IdDocumento);
                        if (DBHelper.IsNullDate(rigaFabbisognoProdottoFinito.DataInizioApprovvigionamento))
                        {
                            rigaFabbisognoProdottoFinito.DataInizioApprovvigionamento = rigaFabbisognoProdottoFinito.DataPresuntaConsegna;
                        }
                    }

                    // A row is late when its start date is before the planning date or before the
                    // application date.
                    if (rigaFabbisognoProdottoFinito.DataInizioApprovvigionamento < Entity.DataPianificazioneAl || rigaFabbisognoProdottoFinito.DataInizioApprovvigionamento < UserContext.Current.DataApplicazione)
                    {
                        rigaFabbisognoProdottoFinito.InRitardo = true;
                    }

                    AggiornaProposta(rigaFabbisognoProdottoFinito);

                    // Children must be ready the day before the parent starts, so their delivery
                    // date is the start date minus one day, moved back to a working day.
                    DateTime dataInizio = rigaFabbisognoProdottoFinito.DataInizioApprovvigionamento.AddDays(-1);
                    ControllaCalendario(ref dataInizio, Pellarex.Enum.TipologiaDeterminazioneTempi.Avanti);

                    CalcoloTempiARitroso(rigaFabbisognoProdottoFinito, dataInizio);
                }
                else
                {
                    // The filter always matches the current row itself, so Max never runs on an
                    // empty sequence.
                    int livelloMassimo = Entity.RigheFabbisogniList
                        .Where(a => a.NumeroDistinta == rigaFabbisognoProdottoFinito.NumeroDistinta && (a.TipoFiglio == Pellarex.Enum.TipoRigaLegameDistintaBase.NessunFiglio || a.TipoFiglio == Pellarex.Enum.TipoRigaLegameDistintaBase.ConFigli))
                        .ToList().Max(a => a.Livello);

                    // A missing original delivery date becomes DateTime.MaxValue, which leaves the
                    // forward calculation with no upper limit.
                    var dataConsegna = DBHelper.IsNullDate(rigaFabbisognoProdottoFinito.DataPresuntaConsegnaOrigine) ? DateTime.MaxValue : rigaFabbisognoProdottoFinito.DataPresuntaConsegnaOrigine;
                    ControllaCalendario(ref dataConsegna, Pellarex.Enum.TipologiaDeterminazioneTempi.ARitroso);

                    var dataPianificazione = Entity.DataPianificazioneAl;
                    ControllaCalendario(ref dataPianificazione, Pellarex.Enum.TipologiaDeterminazioneTempi.ARitroso);

                    CalcoloTempiInAvanti(rigaFabbisognoProdottoFinito.NumeroDistinta, livelloMassimo, dataPianificazione, dataConsegna);
                }
            }

            // The dates computed in memory are written back to the temporary tables before
            // external phases are handled, because that step rereads those tables.
            AggiornaTempTableFabbisogni();
            AggiornaTempTableProposte();

            // The list is reset on every run, so it is empty when external-phase generation is
            // switched off.
            Entity.RigheProposteLavorazioniList = new List<RigaPropostaAnalisiFabbisogniLavorazione>();
            if (Entity.GeneraOrdiniLavorazionePerFasiEsterne)
            {
                GeneraProposteOrdiniLavorazioneDaLavorazioniEsterne();
            }

            mResultEntity.Data.Add("RigheFabbisogniList", Entity.RigheFabbisogniList);
            mResultEntity.Data.Add("RigheProposteList", Entity.RigheProposteList);
            mResultEntity.Data.Add("RigheProposteLavorazioniList", Entity.RigheProposteLavorazioniList);
        }

        /// <summary>
        /// Reads the planned production start from the document header, using the planned delivery
        /// date when the start is NULL.
        /// </summary>
        private DateTime GetDataPresuntoInizioOrdineProduzione(int idDocumento)
        {
            EstroAF.DataDB db = DataDBFactory.DBCreate();
            string sql = @"SELECT DataPresInizioProd = CASE WHEN NOT DataPresInizioProd IS NULL THEN DataPresInizioProd ELSE DataPresConsegna END FROM PRDDocTeste Where IdDoc = @IdDoc";
            return db.ExecuteScalar<DateTime>(sql, new DataParameter("@IdDoc", DataType.Int, idDocumento));
        }

        /// <summary>
        /// Renumbers every proposal to leave room for external-phase proposals. It then walks the
        /// phases of each internally produced item and creates one proposal per external phase, or
        /// per run of consecutive phases with the same subcontractor when grouping is on. Finally
        /// it rebuilds the lists from the tables.
        /// </summary>
        private void GeneraProposteOrdiniLavorazioneDaLavorazioniEsterne()
        {
            Entity.RigheProposteLavorazioniList = new List<RigaPropostaAnalisiFabbisogniLavorazione>();
            int idProgressivoOL = 0;
            // The proposal table is emptied because every proposal is written back with its new id
            // by AggiornaTempTableProposte.
            CancellaTabella(Entity.RigheProposte.TableName);
            // The loop runs over a copy, so changes to RigheProposteList during the loop do not
            // break the enumeration.
            foreach (var rigaPropostaProdottoFinito in Entity.RigheProposteList.ToList())
            {
                // Each id is moved up by the number of external proposals created so far. Example:
                // if proposal 1 creates two external proposals, proposal 2 becomes 4 and proposal
                // 3 becomes 5. The linked requirement and detail rows are moved to the new id too.
                int nuovoId = rigaPropostaProdottoFinito.IdProposta + idProgressivoOL;
                int oldId = rigaPropostaProdottoFinito.IdProposta;
                rigaPropostaProdottoFinito.IdProposta = nuovoId;
                rigaPropostaProdottoFinito.IdPropostaLink = nuovoId;
                rigaPropostaProdottoFinito.State = EntityState.Modified;

                AggiornaIdProvvigioneFabbisogni(oldId, nuovoId);
                AggiornaIdProvvigioneProposteDettagli(oldId, nuovoId);
                // se il prodotto finito è di tipo Produzione(OF)
                if (rigaPropostaProdottoFinito.TipoProvenienza == Enum.TipoProvenienza.ProduzioneInterna)
                {
                    // leggo le prop. proposte di tipo orfine lav. proveniente dalla proposta di tipo OF con il dettaglio delle lavorazioni
                    var righeProposteDettagliLavorazioni = RiempiListaProposteLavorazioni(nuovoId);
                    // State carried across phases: the previous phase type and subcontractor,
                    // which decide grouping; internal processing seconds accumulated since the
                    // last external phase; and the local index of the current external proposal.
                    Enum.TipoFaseProduzione tipoFasePrecedente = Enum.TipoFaseProduzione.Nessuno;
                    int idTerzistaPrecedente = 0;
                    int tempoLavorazioniPrecedenti = 0;
                    int idProposta = 0;
                    // The first phase starts on the finished product's start date.
                    DateTime dataDataConsegnaFase = rigaPropostaProdottoFinito.DataInizioApprovvigionamento;
                    // ciclo le proposte lavorazioni
                    foreach (var rigaPropostaDettaglioLavorazione in righeProposteDettagliLavorazioni)
                    {
                        // se è una fase esterna
                        if (rigaPropostaDettaglioLavorazione.TipoFase == Enum.TipoFaseProduzione.Esterna)
                        {
                            // Internal processing time accumulated before this external phase is
                            // turned into calendar days and pushes the phase start later.
                            ApplicaLeadTime(ref dataDataConsegnaFase, (decimal)SecondiInGiorniCalendario(tempoLavorazioniPrecedenti), Enum.TipologiaDeterminazioneTempi.ARitroso);
                            DateTime dataDataConsegna;
                            // Lead time is applied only when at least one of the three lead-time
                            // criteria is not NonTenerne. Otherwise delivery equals the phase
                            // start.
                            if (Entity.TipoCriterioLeadTime1 != Enum.TipoCriterioLeadTime.NonTenerne || Entity.TipoCriterioLeadTime2 != Enum.TipoCriterioLeadTime.NonTenerne || Entity.TipoCriterioLeadTime3 != Enum.TipoCriterioLeadTime.NonTenerne)
                            {
                                if (rigaPropostaProdottoFinito.MoltiplicaLeadTimeQta)
                                {
                                    // The external lead time is added as plain calendar days,
                                    // rounded up. With MoltiplicaLeadTimeQta set it is multiplied
                                    // by the quantity first, e.g. 0.5 × 3 = 1.5 gives 2 days. Only
                                    // the resulting date is aligned to the calendar, unlike
                                    // ApplicaLeadTime, which checks each day.
                                    dataDataConsegna = dataDataConsegnaFase.AddDays((int)Math.Ceiling(rigaPropostaDettaglioLavorazione.LeadTimeEsterne * rigaPropostaDettaglioLavorazione.Quantita));
                                }
                                else
                                {
                                    dataDataConsegna = dataDataConsegnaFase.AddDays((int)Math.Ceiling((decimal)rigaPropostaDettaglioLavorazione.LeadTimeEsterne));
                                }
                            }
                            else
                            {
                                dataDataConsegna = dataDataConsegnaFase;
                            }

                            ControllaCalendario(ref dataDataConsegna, Enum.TipologiaDeterminazioneTempi.ARitroso);

                            // A new external proposal starts unless grouping is on and the
                            // previous phase was external with the same subcontractor. In that
                            // case this phase's detail joins the previous proposal, because
                            // idProposta is unchanged.
                            if (!Entity.RaggruppaFasiEsterneConsequenzialiPerTerzista || tipoFasePrecedente != Enum.TipoFaseProduzione.Esterna || idTerzistaPrecedente != rigaPropostaDettaglioLavorazione.IdAnagraficaFornitore)
                            {
                                idProgressivoOL += 1;
                                idProposta += 1;

                                // riempio la proposta del semilavorato esterna
                                RiempiPropostaPerLavorazioniEsterne(rigaPropostaProdottoFinito, rigaPropostaDettaglioLavorazione, idProposta, dataDataConsegnaFase, dataDataConsegna);
                            }

                            //riempio il suo dettaglio riferito ai componenti
                            RiempiPropostaLavorazione(rigaPropostaProdottoFinito, rigaPropostaDettaglioLavorazione, idProposta);

                            // The next phase starts the day after this delivery, aligned forward,
                            // and the internal time counter restarts.
                            dataDataConsegnaFase = dataDataConsegna.AddDays(1);
                            ControllaCalendario(ref dataDataConsegnaFase, Enum.TipologiaDeterminazioneTempi.ARitroso);
                            tempoLavorazioniPrecedenti = 0;

                        }
                        else
                        {
                            // Each internal phase adds the larger of machine time and labour time,
                            // in seconds. The total is used with MoltiplicaLeadTimeQta, otherwise
                            // the per-unit value, with a quantity of 0 treated as 1.
                            if (Entity.TipoCriterioLeadTime1 != Enum.TipoCriterioLeadTime.NonTenerne || Entity.TipoCriterioLeadTime2 != Enum.TipoCriterioLeadTime.NonTenerne || Entity.TipoCriterioLeadTime3 != Enum.TipoCriterioLeadTime.NonTenerne)
                            {
                                if (rigaPropostaProdottoFinito.MoltiplicaLeadTimeQta)
                                {
                                    tempoLavorazioniPrecedenti += rigaPropostaDettaglioLavorazione.TempoLavorazione > rigaPropostaDettaglioLavorazione.TempoManodopera ? rigaPropostaDettaglioLavorazione.TempoLavorazione : rigaPropostaDettaglioLavorazione.TempoManodopera;
                                }
                                else
                                {
                                    // The integer cast drops fractions at each step. Example: 100
                                    // seconds over a quantity of 3 adds 33.
                                    tempoLavorazioniPrecedenti = (int)(tempoLavorazioniPrecedenti + (decimal)(rigaPropostaDettaglioLavorazione.TempoLavorazione > rigaPropostaDettaglioLavorazione.TempoManodopera ? rigaPropostaDettaglioLavorazione.TempoLavorazione : rigaPropostaDettaglioLavorazione.TempoManodopera) / (rigaPropostaDettaglioLavorazione.Quantita != 0 ? rigaPropostaDettaglioLavorazione.Quantita : 1));
                                }
                            }
                        }

                        // The type and subcontractor of every phase, internal ones included, are
                        // remembered. An internal phase between two external phases of the same
                        // subcontractor therefore splits them into separate proposals.
                        tipoFasePrecedente = rigaPropostaDettaglioLavorazione.TipoFase;
                        idTerzistaPrecedente = rigaPropostaDettaglioLavorazione.IdAnagraficaFornitore;
                    }
                }
            }

            // Requirements and details are reloaded and proposals rewritten, then the base fill
            // and the proposal fill run again so the lists follow the renumbered tables.
            Refresh(Entity.RigheFabbisogni);
            Refresh(Entity.RigheProposteDettagli);

            AggiornaTempTableProposte();

            base.RiempiListaFabbisogni();
            RiempiListaProposte();
        }

        /// <summary>
        /// Converts seconds to working days of the factory calendar, rounding up. Example: 36000
        /// seconds is 10 hours; with a daily capacity of 8 that gives 1.25, so 2 days. A capacity
        /// of 0 is treated as 24 hours. Results outside the Int16 range make Convert.ToInt16 throw.
        /// </summary>
        private int SecondiInGiorniCalendario(int tempoLavorazioniNonEsternePrecedenti)
        {
            var capacitaGiorn = mCalendarioFabbrica.CapacitaGiornaliera != 0 ? mCalendarioFabbrica.CapacitaGiornaliera : 24;
            return Convert.ToInt16(Math.Ceiling(Convert.ToDecimal(tempoLavorazioniNonEsternePrecedenti) / 60 / 60 / capacitaGiorn));
        }

        private Pellarex.Produzione.CalendarioFabbrica GetCalendarioFabbrica()
        {
            EstroAF.DataDB db = DataDBFactory.DBCreate();
            // Daily capacity is the morning span plus the afternoon span, divided by 3600, so the
            // time differences are turned from seconds into hours.
            string sql = @"SELECT CodCalendario, TipoCalendario, CapacitaGiornaliera = ((OraFineAM - OraInizioAM) + (OraFinePM - OraInizioPM)) /60 /60 FROM PRDCalendarioFabbricaTesta WHERE CodCalendario = @CodCalendario";
            return db.ExecuteRead<Produzione.CalendarioFabbrica>(sql, new DataParameter("@CodCalendario", DataType.String, Entity.CalendarioFabbrica));
        }

        /// <summary>
        /// Dates each child row returned by GetAllDescendant for this node. Each child's delivery
        /// date is the parent's aligned start, and its start is that date minus its own lead time
        /// in working days. It then marks late rows, updates the proposal and recurses into
        /// ConFigli children from the day before the child's start.
        /// </summary>
        private void CalcoloTempiARitroso(Pellarex.Produzione.RigaFabbisognoAnalisiFabbisogni rigaFabbisognoSemilavorato, DateTime dataInizioApprovvigionamentoPadre)
        {
            foreach (Produzione.RigaFabbisognoAnalisiFabbisogni figlioRigaFabbisognoSemilavorato in Produzione.AnalisiFabbisogniBaseEntity.GetAllDescendant<Produzione.RigaFabbisognoAnalisiFabbisogni>(rigaFabbisognoSemilavorato.OrdNode, rigaFabbisognoSemilavorato.OrdNode + "0/", Entity.RigheStruttureDistinteBaseList, Entity.RigheFabbisogniList.ToList(), new List<Produzione.RigaFabbisognoAnalisiFabbisogni>()))
            {
                // Aligning an already aligned date leaves it unchanged, so every child sees the
                // same delivery date.
                ControllaCalendario(ref dataInizioApprovvigionamentoPadre, Pellarex.Enum.TipologiaDeterminazioneTempi.Avanti);
                DateTime dataInizioApprovvigionamento = dataInizioApprovvigionamentoPadre;
                ApplicaLeadTime(ref dataInizioApprovvigionamento, CalcolaLeadTimeElemento(figlioRigaFabbisognoSemilavorato), Pellarex.Enum.TipologiaDeterminazioneTempi.Avanti);
                figlioRigaFabbisognoSemilavorato.DataPresuntaConsegna = dataInizioApprovvigionamentoPadre;
                figlioRigaFabbisognoSemilavorato.DataInizioApprovvigionamento = dataInizioApprovvigionamento;

                if (figlioRigaFabbisognoSemilavorato.DataInizioApprovvigionamento < Entity.DataPianificazioneAl || figlioRigaFabbisognoSemilavorato.DataInizioApprovvigionamento < UserContext.Current.DataApplicazione)
                {
                    figlioRigaFabbisognoSemilavorato.InRitardo = true;
                }

                AggiornaProposta(figlioRigaFabbisognoSemilavorato);

                if (figlioRigaFabbisognoSemilavorato.TipoFiglio == Pellarex.Enum.TipoRigaLegameDistintaBase.ConFigli)
                {
                    DateTime dataInizio = figlioRigaFabbisognoSemilavorato.DataInizioApprovvigionamento.AddDays(-1);
                    ControllaCalendario(ref dataInizio, Pellarex.Enum.TipologiaDeterminazioneTempi.Avanti);

                    CalcoloTempiARitroso(figlioRigaFabbisognoSemilavorato, dataInizio);
                }
            }
        }

        /// <summary>
        /// Avanti steps back one day and ARitroso steps forward one day. All date arithmetic in
        /// this engine relies on this mapping.
        /// </summary>
        private int DirezioneToInt(Pellarex.Enum.TipologiaDeterminazioneTempi direzione)
        {
            return direzione == Pellarex.Enum.TipologiaDeterminazioneTempi.Avanti ? -1 : 1;
        }

        /// <summary>
        /// Moves the date one day at a time and aligns each step to the calendar, so only working
        /// days count. The loop runs while the counter is at most leadTime. A lead time of 2.5
        /// therefore gives 2 steps, and 0 or a negative value leaves the date unchanged.
        /// </summary>
        private void ApplicaLeadTime(ref DateTime dataInizioApprovvigionamento, decimal leadTime, Pellarex.Enum.TipologiaDeterminazioneTempi direzione)
        {
            DateTime dataDiprova = dataInizioApprovvigionamento;
            for (int dataFlag = 1; dataFlag <= leadTime; dataFlag++)
            {
                dataDiprova = dataDiprova.AddDays(DirezioneToInt(direzione));
                ControllaCalendario(ref dataDiprova, direzione);
            }

            dataInizioApprovvigionamento = dataDiprova;
        }

        /// <summary>
        /// First skips weekends, then moves the date out of any exception range it falls in. Avanti
        /// goes to the day before the range starts; ARitroso goes to the day after it ends.
        /// </summary>
        private void ControllaCalendario(ref DateTime dataControllo, Pellarex.Enum.TipologiaDeterminazioneTempi direzione)
        {
            var dataCalcolo = EscludiWeekEnd(dataControllo, direzione);
            if (mRigheEccezioniCalendario.Where(a => a.DataInizio <= dataCalcolo && a.DataFine >= dataCalcolo).Count() > 0)
            {
                if (direzione == Pellarex.Enum.TipologiaDeterminazioneTempi.Avanti)
                {
                    // If several exception ranges contain the date, only the first one found is
                    // used. The recursion below handles any overlapping range.
                    dataCalcolo = mRigheEccezioniCalendario.Where(a => a.DataInizio <= dataCalcolo && a.DataFine >= dataCalcolo).First().DataInizio.AddDays(DirezioneToInt(direzione));
                }
                else
                {
                    dataCalcolo = mRigheEccezioniCalendario.Where(a => a.DataInizio <= dataCalcolo && a.DataFine >= dataCalcolo).First().DataFine.AddDays(DirezioneToInt(direzione));
                }

                // The recursive call repeats the weekend and exception checks on the new date,
                // stopping only when the date is in no exception range.
                ControllaCalendario(ref dataCalcolo, direzione);
            }

            dataControllo = dataCalcolo;
        }

        /// <summary>
        /// Applies the calendar type's non-working weekdays. Calendar types other than the two
        /// handled here leave the date unchanged.
        /// </summary>
        private DateTime EscludiWeekEnd(DateTime dataControllo, Pellarex.Enum.TipologiaDeterminazioneTempi direzione)
        {
            switch (mCalendarioFabbrica.TipoCalendario)
            {
                case Pellarex.Enum.TipoCalendarioProduzione.LunameMerdi:
                    // For LunameMerdi, Avanti moves Sunday to Saturday and then to Friday, and
                    // ARitroso moves Saturday to Sunday and then to Monday. An inclusion range
                    // covering a weekend day stops the move on that day.
                    if ((direzione == Enum.TipologiaDeterminazioneTempi.Avanti && dataControllo.DayOfWeek == DayOfWeek.Sunday) || (direzione == Enum.TipologiaDeterminazioneTempi.ARitroso && dataControllo.DayOfWeek == DayOfWeek.Saturday))
                    {
                        dataControllo = SottraiGiorniCalendario(dataControllo, direzione);
                    }

                    if ((direzione == Enum.TipologiaDeterminazioneTempi.Avanti && dataControllo.DayOfWeek == DayOfWeek.Saturday) || (direzione == Enum.TipologiaDeterminazioneTempi.ARitroso && dataControllo.DayOfWeek == DayOfWeek.Sunday))
                    {
                        dataControllo = SottraiGiorniCalendario(dataControllo, direzione);
                    }
                    break;
                // The Sabato type treats only Sunday as non-working: Avanti moves it to Saturday
                // and ARitroso to Monday.
                case Pellarex.Enum.TipoCalendarioProduzione.Sabato:
                    if (dataControllo.DayOfWeek == DayOfWeek.Sunday)
                    {
                        dataControllo = SottraiGiorniCalendario(dataControllo, direzione);
                    }
                    break;
            };

            return dataControllo;
        }

        /// <summary>
        /// Moves the date one day in the given direction, unless an inclusion range makes that day
        /// a working day, in which case the date is kept.
        /// </summary>
        private DateTime SottraiGiorniCalendario(DateTime dataControllo, Pellarex.Enum.TipologiaDeterminazioneTempi direzione)
        {
            if (mRigheInclusioniCalendario.Where(a => a.DataInizio <= dataControllo && a.DataFine >= dataControllo).Count() == 0)
            {
                dataControllo = dataControllo.AddDays(DirezioneToInt(direzione));
            }

            return dataControllo;
        }

        #endregion
    }
}
