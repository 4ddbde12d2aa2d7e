/*
 * Schedules the requirement rows of an MRP run and copies the resulting dates onto their linked
 * proposals. It also holds database helpers for the proposal and nettification tables.
 * CalcoloTempiInAvanti walks one bill of materials from a given level up to level 0. At each level
 * it first schedules the ConPadrePF descendants of every finished or semi-finished parent, then
 * the parent itself, using CalcolaLeadTimeElemento, ApplicaLeadTime and ControllaCalendario.
 * AggiornaProposta writes each row's dates and late flag to its proposal in
 * Entity.RigheProposteList and back to every requirement row that shares it, so that list must be
 * loaded first, for example by RiempiListaProposte. The remaining methods re-link, read, extend
 * and save proposals and their processing rows through SQL on the tables named by the entity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Produzione;

namespace Pellarex.ProduzioneAvanzata
{
    public partial class MRPEngine : AnalisiFabbisogniBaseEngine
    {
        /// <summary>
        /// Returns the row's total lead time and also stores it in the row's LeadTimeTotale.
        /// Without merging and with MoltiplicaLeadTimeQta set, LeadTime 2, CorrezioneLeadTime 0.5,
        /// QuantitaFabbisogno 3 and LeadTimeAttrezzaggio 1 give (2.5 × 3) + 1 = 8.5, which
        /// truncates to 8. Without the flag the same values give 2 + 0.5 + 1 = 3.5, which truncates
        /// to 3.
        /// </summary>
        private decimal CalcolaLeadTimeElemento(RigaFabbisognoAnalisiFabbisogni rigaFabbisogno)
        {
            // Calcolo lead time totale
            decimal totLT = 0;

            // This is the merged case, the same test CheckNessunaNettificaMRP applies. It covers
            // ConPadrePF rows when AccorpaProposteMP is on, and finished or semi-finished parent
            // rows when AccorpaPropostePFSL is on.
            if ((rigaFabbisogno.TipoFiglio == TipoRigaLegameDistintaBase.ConPadrePF && Entity.AccorpaProposteMP) ||
                ((rigaFabbisogno.TipoFiglio == TipoRigaLegameDistintaBase.PadreProdottoFinito || rigaFabbisogno.TipoFiglio == TipoRigaLegameDistintaBase.PadreSemilavorato) && Entity.AccorpaPropostePFSL))
            {
                // Here the multiplier is the proposal's quantity, not the row's. If no proposal
                // matches the row's IdProposta, the result is 0.
                totLT = CalcolaLeadTimeAccorpato(rigaFabbisogno);
            }
            else
            {
                if (rigaFabbisogno.MoltiplicaLeadTimeQta)
                {
                    // Setup time is added once and is not multiplied by quantity. Math.Truncate
                    // drops the fraction toward zero, so partial units are lost.
                    totLT = Math.Truncate(((rigaFabbisogno.LeadTime + rigaFabbisogno.CorrezioneLeadTime) * rigaFabbisogno.QuantitaFabbisogno) + rigaFabbisogno.LeadTimeAttrezzaggio);
                }
                else
                {
                    totLT = Math.Truncate(rigaFabbisogno.LeadTime + rigaFabbisogno.CorrezioneLeadTime + rigaFabbisogno.LeadTimeAttrezzaggio);
                }
            }

            // The row receives the value on both paths, including the merged one.
            rigaFabbisogno.LeadTimeTotale=totLT;

            return totLT;
        }

        /// <summary>
        /// True exactly when the row falls in the merged case used by CalcolaLeadTimeElemento and
        /// AggiornaProposta. Keeping the three tests identical keeps the base engine's check in
        /// line with how lead times and dates are merged.
        /// </summary>
        protected override bool CheckNessunaNettificaMRP(RigaStruttureDistinteBaseAnalisiFabbisogni rigaStruttureDistinteBaseCorrente)
        {
            return (rigaStruttureDistinteBaseCorrente.TipoFiglio == TipoRigaLegameDistintaBase.ConPadrePF && Entity.AccorpaProposteMP) ||
                ((rigaStruttureDistinteBaseCorrente.TipoFiglio == TipoRigaLegameDistintaBase.PadreProdottoFinito || rigaStruttureDistinteBaseCorrente.TipoFiglio == TipoRigaLegameDistintaBase.PadreSemilavorato) && Entity.AccorpaPropostePFSL);
        }

        /// <summary>
        /// The first date is the delivery date every child component of this level must meet. The
        /// second is the finished product's deadline, used only to set InRitardo. Each call
        /// processes one level and then recurses toward level 0.
        /// </summary>
        protected void CalcoloTempiInAvanti(int numeroDistinta, int livello, DateTime dataInizioApprovvigionamentoLivelloPrecedente, DateTime dataPresuntaConsegnaProdottoFinito)
        {
            // The incoming date is aligned to the calendar before it is used as the children's
            // delivery date.
            ControllaCalendario(ref dataInizioApprovvigionamentoLivelloPrecedente, TipologiaDeterminazioneTempi.DataFine);

            // Working copy, so that ApplicaLeadTime, which takes its date by ref, never changes
            // the level date shared by all descendants.
            DateTime dataInizioApprovvigioanmento;
            // Start date of the parent currently being scheduled, and later the date handed on to
            // the next level.
            DateTime dataInizioLivello;

            // prendo tutti i fabbisogni del livello corrente
            foreach (var rigaFabbisogno in Entity.RigheFabbisogniList.Where((a) => a.NumeroDistinta == numeroDistinta
                                                && a.Livello == livello &&
                                                (a.TipoFiglio == TipoRigaLegameDistintaBase.PadreProdottoFinito ||
                                                   a.TipoFiglio == TipoRigaLegameDistintaBase.PadreSemilavorato)))
            {
                // prendo i discendenti del nodo corrente con padre prodotto finito
                // lo faccio ad ogni livello prendendo i nodi filgi dei nodi successivi al nodo selezionato con ordnode like nodo selezionato/0
                foreach (var rigaFabbisognoSL in AnalisiFabbisogniBaseEntity.GetAllDescendant(rigaFabbisogno.OrdNode, rigaFabbisogno.OrdNode + "0/", Entity.RigheStruttureDistinteBaseList, Entity.RigheFabbisogniList.ToList(), new List<RigaFabbisognoAnalisiFabbisogni>()).Where(a => a.TipoFiglio == TipoRigaLegameDistintaBase.ConPadrePF).ToList())
                {
                    // imposto data di inzio approvvigionamento del livello precedente
                    rigaFabbisognoSL.DataPresuntaConsegna = dataInizioApprovvigionamentoLivelloPrecedente;

                    // The lead time is computed after the delivery date is set. In the merged case
                    // it updates the proposal's LeadTimeTotale rather than the row's.
                    decimal totLT = CalcolaLeadTimeElemento(rigaFabbisognoSL);

                    // The copy is reset for each descendant, so every one counts back from the
                    // same level date.
                    dataInizioApprovvigioanmento = dataInizioApprovvigionamentoLivelloPrecedente;

                    // calcolo a ritroso la data di inizio approvvigionamento rispettando il calendario
                    ApplicaLeadTime(ref dataInizioApprovvigioanmento, totLT, TipologiaDeterminazioneTempi.DataInizio);

                    // assegno la data di inzio approvvigionamento restituita
                    rigaFabbisognoSL.DataInizioApprovvigionamento = dataInizioApprovvigioanmento;

                    // Today's application date, aligned to the calendar like every other date
                    // here, is the earliest allowed start.
                    DateTime dataAttuale = UserContext.Current.DataApplicazione;
                    ControllaCalendario(ref dataAttuale, TipologiaDeterminazioneTempi.DataFine);

                    // se data inzio approvigionamento è minore della data odierna devo andare in rosso e rilavorare il semilavorato
                    if (rigaFabbisognoSL.DataInizioApprovvigionamento < dataAttuale)
                    {
                        // A start in the past is moved to today and delivery is recomputed forward
                        // from today. For example, delivery due on the 10th with a lead time of 5
                        // would start on the 5th. If today is the 7th, the row starts on the 7th
                        // and delivery moves 5 calendar days on, and the row is flagged late
                        // whatever the deadline.
                        rigaFabbisognoSL.DataInizioApprovvigionamento = dataAttuale;
                        ApplicaLeadTime(ref dataAttuale, totLT, TipologiaDeterminazioneTempi.DataFine);
                        rigaFabbisognoSL.DataPresuntaConsegna = dataAttuale;
                        rigaFabbisognoSL.InRitardo = true;
                    }
                    else
                    {
                        // When the start is feasible, the row is late only if its delivery falls
                        // after the finished product's deadline.
                        rigaFabbisognoSL.InRitardo = dataPresuntaConsegnaProdottoFinito < rigaFabbisognoSL.DataPresuntaConsegna;
                    }

                    // aggiorno la proposta collegata con le date ed il flag di ritardo
                    AggiornaProposta(rigaFabbisognoSL);
                }

                // A level-0 row that refers to an existing production order is not rescheduled. It
                // takes its start from that order and keeps its current delivery date.
                if (livello == 0 && rigaFabbisogno.TipoDocumento == TipologiaDocumento.OrdineLavorazione)
                {
                    // The start is read through the order's document id.
                    rigaFabbisogno.DataInizioApprovvigionamento = GetDataPresuntoInizioOrdineProduzione(rigaFabbisogno.IdDocumento);
                    // The late check uses the delivery date the row already has.
                    rigaFabbisogno.InRitardo = dataPresuntaConsegnaProdottoFinito < rigaFabbisogno.DataPresuntaConsegna;
                }
                else
                {
                    // prendo la data di consegna più alta tra i discendenti del nodo corrente
                    var entities = AnalisiFabbisogniBaseEntity.GetAllDescendant(rigaFabbisogno.OrdNode, rigaFabbisogno.OrdNode + "0/", Entity.RigheStruttureDistinteBaseList, Entity.RigheFabbisogniList.ToList(), new List<RigaFabbisognoAnalisiFabbisogni>()).ToList();

                    // The descendants here are all types, not only ConPadrePF. Their delivery
                    // dates were just updated in the loop above.
                    if (entities.Count > 0)
                    {
                        // The parent starts the day after its latest descendant is delivered.
                        dataInizioLivello = entities.Max(a => a.DataPresuntaConsegna).AddDays(1);
                    }
                    else
                    {
                        // A parent with no descendants starts at the planning horizon end.
                        dataInizioLivello = Entity.DataPianificazioneAl;
                    }

                    // This alignment may move the day-after date further onto a working day.
                    ControllaCalendario(ref dataInizioLivello, TipologiaDeterminazioneTempi.DataFine);

                    rigaFabbisogno.DataInizioApprovvigionamento = dataInizioLivello;

                    // The parent is scheduled forward from its start, unlike the descendants,
                    // which are scheduled backward from their delivery.
                    decimal totLT = CalcolaLeadTimeElemento(rigaFabbisogno);

                    // Copy, because ApplicaLeadTime changes the date passed by ref.
                    DateTime dataConsegna = rigaFabbisogno.DataInizioApprovvigionamento;
                    ApplicaLeadTime(ref dataConsegna, totLT, TipologiaDeterminazioneTempi.DataFine);

                    // aggiorno data consegna
                    rigaFabbisogno.DataPresuntaConsegna = dataConsegna;
                    // The parent's late flag compares its new delivery with the finished product's
                    // deadline.
                    rigaFabbisogno.InRitardo = dataPresuntaConsegnaProdottoFinito < rigaFabbisogno.DataPresuntaConsegna;
                }

                // aggiorno la proposta collegata con le date ed il flag di ritardo
                AggiornaProposta(rigaFabbisogno);
            }
            
            // At level 0 nothing more is scheduled, which ends the recursion.
            if (livello > 0)
            {
                // prendo il massimo data consegna tra i fabbisogni di livello i
                var entities = Entity.RigheFabbisogniList.Where((a) => a.NumeroDistinta == numeroDistinta && a.Livello == livello).ToList();

                // Rows of every type at this level count here. The latest delivery among them
                // becomes the delivery date for the children scheduled in the next call, with no
                // extra day added.
                if (entities.Count > 0)
                {
                    dataInizioLivello = entities.Max(a => a.DataPresuntaConsegna);
                }
                else
                {
                    // If the level has no rows, the planning horizon end is used.
                    dataInizioLivello = Entity.DataPianificazioneAl;
                }

                ControllaCalendario(ref dataInizioLivello, TipologiaDeterminazioneTempi.DataFine);

                // richiamo funzione ricorsiva decrementando il livello di uno
                CalcoloTempiInAvanti(numeroDistinta, livello - 1, dataInizioLivello, dataPresuntaConsegnaProdottoFinito);
            }
        }

        /// <summary>
        /// Lead time for merged proposals. It uses the proposal's QuantitaFabbisogno, the merged
        /// total, and stores the result on the proposal, not on the row. For example, LeadTime 1.5,
        /// correction 0, proposal quantity 4 and setup 2 give 8 with MoltiplicaLeadTimeQta set.
        /// With no matching proposal it returns 0 and changes nothing.
        /// </summary>
        protected decimal CalcolaLeadTimeAccorpato(RigaFabbisognoAnalisiFabbisogni rigaFabbisogno)
        {
            decimal totLT = 0;

            // CALCOLO DEL LEADTIME
            var rigaProposta = Entity.RigheProposteList.Where(a => a.IdProposta == rigaFabbisogno.IdProposta).FirstOrDefault();

            if (rigaProposta != null)
            {
                if (rigaFabbisogno.MoltiplicaLeadTimeQta)
                {
                    totLT = Math.Truncate(((rigaFabbisogno.LeadTime + rigaFabbisogno.CorrezioneLeadTime) * rigaProposta.QuantitaFabbisogno) + rigaFabbisogno.LeadTimeAttrezzaggio);
                }
                else
                {
                    totLT = Math.Truncate(rigaFabbisogno.LeadTime + rigaFabbisogno.CorrezioneLeadTime + rigaFabbisogno.LeadTimeAttrezzaggio);
                }

                rigaProposta.LeadTimeTotale = totLT;
            }

            return totLT;
        }

        /// <summary>
        /// Pushes one requirement row's schedule to its proposal, then spreads the proposal's
        /// values to every row linked to it. With no matching proposal nothing happens.
        /// </summary>
        protected void AggiornaProposta(RigaFabbisognoAnalisiFabbisogni rigaFabbisogno)
        {
            var rigaProposta = Entity.RigheProposteList.Where(a => a.IdProposta == rigaFabbisogno.IdProposta).FirstOrDefault();

            if (rigaProposta != null)
            {
                // The delivery date is copied when merging is off for the proposal's type. When
                // merging is on, it is copied only if the proposal has no date yet or a later one,
                // so a merged proposal keeps the earliest delivery of its rows. Proposals of any
                // other TipoFiglio never get this date.
                if ((rigaProposta.TipoFiglio == TipoRigaLegameDistintaBase.ConPadrePF && ((!Entity.AccorpaProposteMP) || (Entity.AccorpaProposteMP && (DBHelper.IsNullDate(rigaProposta.DataPresuntaConsegna) || rigaProposta.DataPresuntaConsegna > rigaFabbisogno.DataPresuntaConsegna)))) ||
                    ((rigaProposta.TipoFiglio==TipoRigaLegameDistintaBase.PadreSemilavorato || rigaProposta.TipoFiglio == TipoRigaLegameDistintaBase.PadreProdottoFinito) && ((!Entity.AccorpaPropostePFSL) || (Entity.AccorpaPropostePFSL && (DBHelper.IsNullDate(rigaProposta.DataPresuntaConsegna) || rigaProposta.DataPresuntaConsegna > rigaFabbisogno.DataPresuntaConsegna)))))
                {
                    rigaProposta.DataPresuntaConsegna = rigaFabbisogno.DataPresuntaConsegna;
                }

                // The start date follows the same rule, so a merged proposal keeps the earliest
                // start of its rows.
                if ((rigaProposta.TipoFiglio == TipoRigaLegameDistintaBase.ConPadrePF && ((!Entity.AccorpaProposteMP) || (Entity.AccorpaProposteMP && (DBHelper.IsNullDate(rigaProposta.DataInizioApprovvigionamento) || rigaProposta.DataInizioApprovvigionamento > rigaFabbisogno.DataInizioApprovvigionamento)))) ||
                    ((rigaProposta.TipoFiglio==TipoRigaLegameDistintaBase.PadreSemilavorato || rigaProposta.TipoFiglio==TipoRigaLegameDistintaBase.PadreProdottoFinito) && ((!Entity.AccorpaPropostePFSL) || (Entity.AccorpaPropostePFSL && (DBHelper.IsNullDate(rigaProposta.DataInizioApprovvigionamento) || rigaProposta.DataInizioApprovvigionamento > rigaFabbisogno.DataInizioApprovvigionamento)))))
                {
                    rigaProposta.DataInizioApprovvigionamento = rigaFabbisogno.DataInizioApprovvigionamento;
                }

                // The late flag is overwritten unconditionally, so the row processed last decides
                // it even when its dates were not taken.
                rigaProposta.InRitardo = rigaFabbisogno.InRitardo;

                // Every row sharing the proposal, including this one, receives the proposal's
                // dates and flag. Merged rows therefore end up showing the proposal's earliest
                // dates rather than their own.
                Entity.RigheFabbisogniList.Where((a) => a.IdProposta == rigaProposta.IdProposta).ToList().ForEach((a) => { a.DataInizioApprovvigionamento = rigaProposta.DataInizioApprovvigionamento; a.DataPresuntaConsegna = rigaProposta.DataPresuntaConsegna; a.InRitardo = rigaProposta.InRitardo; });
            }
        }

        /// <summary>
        /// Aggiorna la lista delle proposte provenienti della tabella delle proposte.
        /// </summary>
        protected virtual void RiempiListaProposte()
        {
            // A new list is read from the whole proposal table and replaces the list held by the
            // entity.
            var dataDB = DataDBFactory.DBCreate();

            var sqlQuery = new StringBuilder();

            sqlQuery.AppendFormat("SELECT * FROM {0} ", Entity.RigheProposte.TableName);

            Entity.RigheProposteList = dataDB.ExecuteRead<ObservableList<RigaPropostaAnalisiFabbisogni>>(sqlQuery.ToString());
        }

        /// <summary>
        /// Moves requirement rows from one proposal id to another and marks them as processed. Rows
        /// already marked are excluded by the ISNULL test, so repeating the call does not move them
        /// again.
        /// </summary>
        private void AggiornaIdProvvigioneFabbisogni(int idProposta, int nuovoIdProposta)
        {
            var dataDB = DataDBFactory.DBCreate();

            var sqlQuery = new StringBuilder();
            sqlQuery.AppendFormat("UPDATE {0} ", Entity.RigheFabbisogni.TableName);
            sqlQuery.Append("SET IdProposta = @NuovoIdProposta, ElaboratoInGenerazioneOrdiniLavorazioneDaFaseEsterna = 1 ");
            sqlQuery.Append("WHERE IdProposta = @IdProposta AND ISNULL(ElaboratoInGenerazioneOrdiniLavorazioneDaFaseEsterna, 0) = 0 ");

            var dataParameters = new DataParameters();
            dataParameters.Add(new DataParameter("IdProposta", DataType.Int, idProposta));
            dataParameters.Add(new DataParameter("NuovoIdProposta", DataType.Int, nuovoIdProposta));

            dataDB.ExecuteCommand(sqlQuery.ToString(), dataParameters);
        }

        /// <summary>
        /// Same re-linking for the proposal detail table, keyed on IdFabbisognoProposta.
        /// </summary>
        private void AggiornaIdProvvigioneProposteDettagli(int idProposta, int nuovoIdProposta)
        {
            var dataDB = DataDBFactory.DBCreate();

            var sqlQuery = new StringBuilder();
            sqlQuery.AppendFormat("UPDATE {0} ", Entity.RigheProposteDettagli.TableName);
            sqlQuery.Append("SET IdFabbisognoProposta = @NuovoIdProposta, ElaboratoInGenerazioneOrdiniLavorazioneDaFaseEsterna = 1 ");
            sqlQuery.Append("WHERE IdFabbisognoProposta = @IdProposta AND ISNULL(ElaboratoInGenerazioneOrdiniLavorazioneDaFaseEsterna, 0) = 0 ");

            var dataParameters = new DataParameters();
            dataParameters.Add(new DataParameter("IdProposta", DataType.Int, idProposta));
            dataParameters.Add(new DataParameter("NuovoIdProposta", DataType.Int, nuovoIdProposta));

            dataDB.ExecuteCommand(sqlQuery.ToString(), dataParameters);
        }

        /// <summary>
        /// Returns the processing rows of the proposal's requirements, ordered by Sequenza. Only
        /// requirements already marked as processed, for example by
        /// AggiornaIdProvvigioneFabbisogni, are included.
        /// </summary>
        private List<RigaLavorazioniDistinteBaseAnalisiFabbisogni> RiempiListaProposteLavorazioni(int idProposta)
        {
            var dataDB = DataDBFactory.DBCreate();

            var sqlQuery = new StringBuilder();
            sqlQuery.Append("SELECT L.* ");
            sqlQuery.AppendFormat("FROM {0} F ", Entity.RigheFabbisogni.TableName);
            sqlQuery.AppendFormat("INNER JOIN {0} L ", Entity.RigheLavorazioni.TableName);
            sqlQuery.Append("ON F.IdFabbisogno = L.IdFabbisogno ");
            sqlQuery.Append("WHERE F.IdProposta = @IdProposta AND ElaboratoInGenerazioneOrdiniLavorazioneDaFaseEsterna = 1 ");
            sqlQuery.Append("ORDER BY L.Sequenza ");

            var dataParameter = new DataParameter("IdProposta", DataType.Int, idProposta);

            return dataDB.ExecuteRead<List<RigaLavorazioniDistinteBaseAnalisiFabbisogni>>(sqlQuery.ToString(), dataParameter);
        }

        /// <summary>
        /// Adds an in-memory subcontractor proposal derived from a finished-product proposal for
        /// one external processing row. The last argument is the offset that numbers and positions
        /// the new proposal after its source.
        /// </summary>
        private void RiempiPropostaPerLavorazioniEsterne(RigaPropostaAnalisiFabbisogni rigaPropostaProdottoFinito, RigaLavorazioniDistinteBaseAnalisiFabbisogni rigaPropostaLavorazione, int NumeroProposteAggiuntePerLavorazioniEsterne, DateTime DataInizioApprovvigionamento, DateTime DataPresuntaConsegna)
        {
            List<string> columns = new List<string>() 
            {
                "LeadTime",
                "LeadTimeAttrezzaggio",
                "LeadTimeTotale",
                "CorrezioneLeadTime"
            };

            //crezione proposta di tipo lavorazioni esterne
            var rigaNuovaProposta = (RigaPropostaAnalisiFabbisogni)Entity.RigheProposteList.CreateRow();

            // The four column names are passed to EntityMapper.Copy together with source and
            // target. LeadTime and LeadTimeTotale are set explicitly further down.
            EntityMapper.Copy(rigaPropostaProdottoFinito, rigaNuovaProposta, columns);

            // The same offset is added to the finished product's id in RiempiPropostaLavorazione,
            // which links each processing row to its proposal.
            rigaNuovaProposta.IdProposta = rigaNuovaProposta.IdProposta + NumeroProposteAggiuntePerLavorazioniEsterne;
            // IdPropostaLink points back to the proposal this one was derived from.
            rigaNuovaProposta.IdPropostaLink = rigaPropostaProdottoFinito.IdProposta;
            rigaNuovaProposta.TipoProvenienza = TipoProvenienza.ProdottoDaTerzista;
            rigaNuovaProposta.IdAnagraficaFornitore = rigaPropostaLavorazione.IdAnagraficaFornitore;
            rigaNuovaProposta.RagioneSocialeFornitore = rigaPropostaLavorazione.RagioneSocialeFornitore;
            rigaNuovaProposta.DataInizioApprovvigionamento = DataInizioApprovvigionamento;
            rigaNuovaProposta.DataPresuntaConsegna = DataPresuntaConsegna;
            // Total lead time is the external lead time times the processing quantity times the
            // proposed quantity. For example, 0.5 × (2 × 10) = 10. Unlike CalcolaLeadTimeElemento,
            // the result is not truncated.
            rigaNuovaProposta.LeadTimeTotale = rigaPropostaLavorazione.LeadTimeEsterne * (rigaPropostaLavorazione.Quantita * rigaPropostaProdottoFinito.QuantitaProposta);
            rigaNuovaProposta.LeadTime = rigaPropostaLavorazione.LeadTimeEsterne; 

            // Late only if delivery falls after the source proposal's delivery. Otherwise
            // InRitardo keeps whatever value the new row already has.
            if (rigaNuovaProposta.DataPresuntaConsegna > rigaPropostaProdottoFinito.DataPresuntaConsegna)
            {
                rigaNuovaProposta.InRitardo = true;
            }

            // Marks the row as new, so that a later save such as AggiornaTempTableProposte can
            // insert it.
            rigaNuovaProposta.State = EntityState.Added;

            // The new row is appended if the source is last. Otherwise it is inserted offset
            // places after the source. For example, a source at index 3 with offset 2 puts the new
            // proposal at index 5, so successive proposals follow their source in order.
            if (Entity.RigheProposteList.LastOrDefault() == rigaPropostaProdottoFinito)
            {
                Entity.RigheProposteList.Add(rigaNuovaProposta);
            }
            else
            {
                Entity.RigheProposteList.Insert(Entity.RigheProposteList.IndexOf(rigaPropostaProdottoFinito) + NumeroProposteAggiuntePerLavorazioniEsterne, rigaNuovaProposta);
            }
        }

        /// <summary>
        /// Records the external processing phase that belongs to the proposal numbered with the
        /// same offset. The list is created on first use.
        /// </summary>
        private void RiempiPropostaLavorazione(RigaPropostaAnalisiFabbisogni rigaPropostaProdottoFinito, RigaLavorazioniDistinteBaseAnalisiFabbisogni rigaLavorazioneDistinta, int NumeroProposteAggiuntePerLavorazioniEsterne)
        {
            if (Entity.RigheProposteLavorazioniList == null)
                Entity.RigheProposteLavorazioniList = new List<RigaPropostaAnalisiFabbisogniLavorazione>();

            var rigaLavorazione = new RigaPropostaAnalisiFabbisogniLavorazione();
            rigaLavorazione.IdProposta = rigaPropostaProdottoFinito.IdProposta + NumeroProposteAggiuntePerLavorazioniEsterne;
            rigaLavorazione.IdPropostaLink = rigaPropostaProdottoFinito.IdProposta;
            rigaLavorazione.NrDistinta = rigaPropostaProdottoFinito.NumeroDistinta;
            rigaLavorazione.Livello = rigaPropostaProdottoFinito.Livello;
            rigaLavorazione.Sequenza = rigaLavorazioneDistinta.Sequenza;
            rigaLavorazione.OrdId = rigaLavorazioneDistinta.OrdId;
            rigaLavorazione.TipoDocumento = rigaPropostaProdottoFinito.TipoDocumento;
            rigaLavorazione.TipoFase = TipoFaseProduzione.EsternaMateriale;
            rigaLavorazione.CodiceFase = rigaLavorazioneDistinta.CodiceFase;
            rigaLavorazione.UnitaMisura = rigaLavorazioneDistinta.UnitaMisura;
            rigaLavorazione.Quantita = rigaLavorazioneDistinta.Quantita;
            // The base quantity equals the quantity, which matches the conversion factor of 1.
            rigaLavorazione.QuantitaBase = rigaLavorazioneDistinta.Quantita;
            rigaLavorazione.FattoreConversione = 1m;
            rigaLavorazione.CostoUnitario = rigaLavorazioneDistinta.CostoUnitario;
            rigaLavorazione.CostoFaseUnitario = rigaLavorazioneDistinta.CostoFaseUnitario;
            rigaLavorazione.CostoManodopera = rigaLavorazioneDistinta.CostoManodopera;
            rigaLavorazione.CostoLavorazione = rigaLavorazioneDistinta.CostoLavorazione;
            rigaLavorazione.CostiOrari = rigaLavorazioneDistinta.CostiOrari;
            Entity.RigheProposteLavorazioniList.Add(rigaLavorazione);
        }

        /// <summary>
        /// Saves the in-memory proposal list to the proposal table. The SELECT gives ExecuteUpdate
        /// the table and columns to write.
        /// </summary>
        private void AggiornaTempTableProposte()
        {
            var dataDB = DataDBFactory.DBCreate();

            var sqlQuery = new StringBuilder();
            sqlQuery.AppendFormat("SELECT * FROM {0} ", Entity.RigheProposte.TableName);

            dataDB.ExecuteUpdate(Entity.RigheProposteList, sqlQuery.ToString());
        }

        /// <summary>
        /// On the first call this creates the table of details used in nettification. On later
        /// calls it only empties the table, so every run starts with no rows.
        /// </summary>
        private void CreaTabellaDettagliUtilizzatiInNettifica()
        {
            var sqlQuery = new StringBuilder();

            if (Entity.RigheDettagliUtilizzatiInNettifica == null || string.IsNullOrEmpty(Entity.RigheDettagliUtilizzatiInNettifica.TableName))
            {
                // The CAST constants set the types of the extra columns. The remaining columns
                // take their types from ATTDocDettaglioMovimentazione.
                sqlQuery.Append("SELECT CAST(0 AS INT) AS NrDistinta, CAST(0 AS INT) AS Livello, CAST(0 AS INT) AS Sequenza, CAST('' AS VarChar(255)) AS OrdNode, ");
                sqlQuery.Append("CAST('' AS VarChar(50)) AS CodicePadre, CAST('' AS VarChar(50)) AS CodArt, CAST('' AS VarChar(10)) AS CodDep, ");
                sqlQuery.Append("CAST(0 AS INT) AS TipoDocumento, CAST('' AS VarChar(50)) AS Lotto, CAST('' AS VarChar(50)) AS Matricola, ");
                sqlQuery.Append("IdDoc, IdRiga, NrDettaglio, NrDettaglioMov, ");
                sqlQuery.Append("IdMatricola, IdLotto, IdCoordinataX, IdCoordinataY, IdCoordinataZ, IdCoordinataW, ");
                sqlQuery.Append("IdVariante1, IdVariante2, IdVariante3, IdVariante4, IdVariante5, Attributo, CodCommessa, CodSottoCommessa, ");
                sqlQuery.Append("QtaDettaglio, QtaDettaglioBase, FattoreConversione, ");
                sqlQuery.Append("NrDettaglioMovLink, NrRigaDettaglioFiltrato, ");
                sqlQuery.Append("CAST(0 AS INT) AS TipoDocumentoCollegato, CAST(0 AS INT) AS IdRigaDocumentoCollegata, CAST(0 AS INT) AS IdDocumentoCollegato, ");
                sqlQuery.Append("CAST(0 AS BIT) AS DettaglioSostituzione, CAST(0 AS BIT) AS DettaglioFittizioDaImportazione, CAST(0 AS BIT) AS RigaSostituita, ");
                sqlQuery.Append("CAST(0 AS BIT) AS Importato, CAST(0 AS BIT) AS Precompilato, CAST(0 AS INT) AS IdFabbisognoProposta, CAST(0 AS BIT) As CollegatoFittizio ");
                sqlQuery.AppendFormat("INTO {0} ", TempTablePlaceHolder);
                // WHERE 1=0 selects no rows, so SELECT INTO copies only the column layout.
                sqlQuery.Append("FROM ATTDocDettaglioMovimentazione DM WHERE 1=0 ");

                Entity.RigheDettagliUtilizzatiInNettifica = CreateTempTable<RigaDettaglioUtilizzatiInNettifica>("RigheDettagliUtilizzatiInNettifica", sqlQuery.ToString());
            }
            else
            {
                var dataDB = DataDBFactory.DBCreate();
                // DELETE removes the rows but keeps the table and its name, so the TableName
                // already stored stays valid.
                sqlQuery.AppendFormat("DELETE {0} ", Entity.RigheDettagliUtilizzatiInNettifica.TableName);

                dataDB.ExecuteCommand(sqlQuery.ToString());
            }
        }
    }
}
