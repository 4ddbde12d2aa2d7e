/*
 * Tests of accounting entities and client managers, run without a database. The entity rules run
 * through BusinessEngines.Check or are called directly: the VAT settlement checks, split-payment
 * netting, the annual settlement, navigation document types, the job analytic entry. The managers
 * are driven by reflection. Each test writes its entity into the private mEntity field and calls a
 * private handler. FinestraContabile and CassaSenzaCarta stand in for the window and the till, and
 * record what the manager sends them. The tests that need a server user open a ServerUserContext
 * in a using block, which ends with the test.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Pellarex.Common;
using Pellarex.Contabilita;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;
using Pellarex.Tests.Core;
using Xunit;

namespace Pellarex.Tests.Business
{
    /// <summary>The periodic VAT settlement's check before it is saved (005), as its card engine's ExecuteCheckEntity runs it, the annual
    /// settlement's amounts, the split-payment netting of an entry and the document type an entry's navigation gives its closing entries.</summary>
    public class ContabilitaTests
    {
        /// <summary>
        /// xunit makes a new instance for each test, so the UI context is taken before every test,
        /// before any entity with an ObservableList is built.
        /// </summary>
        public ContabilitaTests() => BusinessEngines.TakeUIContext();

        /// <summary>
        /// Builds a periodic settlement for period 3 with the given total, refund and offset
        /// amounts, and an empty variation row list.
        /// </summary>
        private static LiquidazioneIvaPeriodicaEntity Liquidazione(decimal totale, decimal rimborso, decimal compensato)
        {
            var liquidazione = new LiquidazioneIvaPeriodicaEntity
            {
                Anno = 2026,
                Periodo = 3,
                PeriodoTabellato = 3,
                Totale = totale,
                ImportoRimborso = rimborso,
                ImportoCompensato = compensato,
                VariazioniIvaRighe = new ObservableSlave1N<VariazioniIvaRiga>()
            };
            // Init gives the entity its item name and primary key, as BusinessEngines.Card does
            // for an engine's entity, before the check runs on it.
            liquidazione.Init("LiquidazioneIvaPeriodica", "Anno");
            // The card engine names each row list after its slave (CardEngineBase.InitSlaveOneToMany); row messages are keyed "name.index".
            ((IObservableListInitialization)liquidazione.VariazioniIvaRighe).Set(null, null, "VariazioniIvaRighe");
            return liquidazione;
        }

        [Fact]
        public void A_vat_credit_cannot_be_refunded_and_offset_beyond_its_balance()
        {
            // A total of -300 is a credit of 300. A refund of 200 plus an offset of 150 makes 350,
            // which is over the balance and gives one message. 200 plus 100 makes exactly 300 and
            // passes, so a use equal to the balance is allowed.
            Assert.Contains("superiore al saldo", BusinessEngines.Check(Liquidazione(-300m, 200m, 150m)).Single().Text);
            Assert.True(BusinessEngines.Check(Liquidazione(-300m, 200m, 100m)).IsEmpty);
        }

        [Fact]
        public void Each_vat_variation_row_needs_its_code()
        {
            using (new ServerUserContext("mario"))
            {
                var liquidazione = Liquidazione(500m, 0m, 0m);
                liquidazione.VariazioniIvaRighe.Add(new VariazioniIvaRiga { CodiceVariazione = "V01" });
                // A code of a single space counts as missing, just as an empty one would, so only
                // this second row is reported.
                liquidazione.VariazioniIvaRighe.Add(new VariazioniIvaRiga { CodiceVariazione = " " });

                MessageItem message = BusinessEngines.Check(liquidazione).Single();

                // The key is the list name set in Liquidazione plus the zero-based index, and 1 is
                // the second row added.
                Assert.Equal("VariazioniIvaRighe.1", message.Property);
                Assert.Contains("Codice di variazione", message.Text);
            }
        }

        // Row Avere 50 for the customer, then a Dare of 30: the row is netted once and keeps Avere 20.
        [Fact]
        public void A_split_payment_giroconto_on_the_opposite_side_nets_once()
        {
            using (new ServerUserContext("mario"))
            {
                // No card engine builds this entry here, so the row list is created and named by
                // hand, as in Liquidazione.
                var primaNota = new PrimaNotaContabileDefEntity { RigheContabili = new ObservableSlave1N<PrimaNotaRigaContabileDef>() };
                ((IObservableListInitialization)primaNota.RigheContabili).Set(null, null, "RigheContabili");

                // The first two arguments are the amount and its base-currency value. The second
                // call uses the same account and the same last argument as the first, which is how
                // it reaches the same row.
                primaNota.ImpostaGirocontoSplitPayment(50m, 50m, TipoSezioneContabile.Avere, "0401001", 7);
                primaNota.ImpostaGirocontoSplitPayment(30m, 30m, TipoSezioneContabile.Dare, "0401001", 7);

                // Single also proves that the second call added no new row.
                PrimaNotaRigaContabileBase riga = primaNota.GetRigheContabili().Single();
                Assert.Equal(0m, riga.ImportoDare);
                Assert.Equal(0m, riga.ImportoDareVB);
                Assert.Equal(20m, riga.ImportoAvere);
                Assert.Equal(20m, riga.ImportoAvereVB);
            }
        }

        // With separate activities a credit of -1000 and a refund of 300 settle at -700, as RicalcolaImportiSpecializzata gives.
        [Fact]
        public void The_annual_settlement_with_separate_activities_keeps_the_sign_and_the_refund()
        {
            // With separate activities and an empty activity list, the expected -700 is the
            // partial total of -1000 plus the refund of 300.
            var liquidazione = new LiquidazioneIvaAnnualeEntity
            {
                Anno = 2026,
                GestioneAttivitaSeparate = true,
                TotaleParzialeAnnuale = -1000m,
                ImportoRimborso = 300m,
                RigheLiquidazioneAttivita = new ObservableSlave1N<RigaLiquidazioneAttivita>()
            };
            ((IObservableListInitialization)liquidazione.RigheLiquidazioneAttivita).Set(null, null, "RigheLiquidazioneAttivita");

            // The amounts asserted below are read only after this call, which is the point where
            // the settlement's totals are worked out.
            liquidazione.SetLiquidazioneIvaAttivita(new List<LiquidazioneIvaAttivita>());

            // The same value, minus sign included, is expected on all four amounts, so none of
            // them is made positive or leaves out the refund.
            Assert.Equal(-700m, liquidazione.SaldoLiquidazioneAnnuale);
            Assert.Equal(-700m, liquidazione.Liquidazione);
            Assert.Equal(-700m, liquidazione.ImportoTributo);
            Assert.Equal(-700m, liquidazione.Totale);
        }

        // LeggiPNChiusura gives the closing entries the navigated entry's type as their parent; headers store 21 or 22 for it.
        [Fact]
        public void A_document_entry_navigates_as_the_type_stored_on_its_header()
        {
            // Each navigation entity has its TipoDocumento as soon as it is constructed, with no
            // data set on it.
            Assert.Equal(TipologiaDocumento.PrimaNotaProvvisoria, new PrimaNotaDocumentoProvvNavigazioneDocEntity().TipoDocumento);
            Assert.Equal(TipologiaDocumento.PrimaNotaDefinitiva, new PrimaNotaDocumentoDefNavigazioneDocEntity().TipoDocumento);
        }

        // With an activity code and only the end date, the VAT numbering year is the end date's (the entity's check accepts one open end).
        [Fact]
        public void The_vat_rate_list_with_only_an_end_date_takes_the_numbering_year_from_it()
        {
            // The start is DBHelper.NullDateValue, so the end date is the only one the engine can
            // take the year from.
            var lista = new ListaAliquoteEntity { DataDa = DBHelper.NullDateValue, DataA = new System.DateTime(2025, 12, 31), CodAttivita = "1" };
            using (new ServerUserContext("mario"))
            {
                // The engine is created from its "Type, Assembly" string and item name, and its
                // entity goes into ReportEngineBase's private mEntity field, where
                // GetRecordSelections reads it.
                var engine = TypeHelper.CreateNonPublic("Pellarex.Contabilita.ListaAliquoteEngine, Pellarex.Business", "ListaAliquote");
                typeof(ReportEngineBase).GetField("mEntity", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(engine, lista);

                var selections = (DataParameters)engine.GetType().GetMethod("GetRecordSelections", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(engine, null);

                // Anno is compared as a boxed short, so the literal is cast, because a boxed int
                // would not equal it.
                Assert.Equal((short)2025, selections["Anno"].Value);
            }
        }

        // Rebuilt with consideraSituazioneCorrente false, every row goes to a fresh head, which then totals them.
        [Fact]
        public void Regenerating_the_job_entry_of_an_intra_document_linked_to_an_invoice_keeps_the_amounts_of_its_rows()
        {
            var parametri = new ParametriMovimentiAnaliticiComEntity
            {
                IdDocumento = 7,
                TipoDocumento = TipologiaDocumento.Intra,
                TipoDocumentoCollegato = TipologiaDocumento.FatturaRicevuta,
                CodCausaleCommessa = "CC",
                Segno = Segno.Positivo,
                TipoRipartizione = TipoRipartoAnalitico.Costo,
                DefaultRighe = new List<ParametriDefaultRigaPerCom>
                {
                    new ParametriDefaultRigaPerCom { IdRiga = 1, NrRiga = 1, Importo = 100m, SegnoCausaleAnaliticaRiga = Segno.Positivo }
                },
                DefaultRigheSpese = new List<ParametriDefaultRigaPerCom>()
            };

            // Only one default row, of 100 with a positive sign, and no expense rows go into the
            // generation.
            MovimentoAnaliticoCom movimento = parametri.GeneraMovimentoAnalitico(false);

            // The row keeps 100, the head totals 100, and the deviation is 0. The head's total
            // therefore matches its rows exactly.
            Assert.Equal(100m, movimento.Righe.Single().CostoVB);
            Assert.Equal(100m, movimento.Testa.TotaleImportoVB);
            Assert.Equal(0m, movimento.Testa.ScostamentoVB);
        }

        /// <summary>The client window of a screen: it answers a Yes/No question with Yes, and keeps the server
        /// actions and the message lists it is sent.</summary>
        private sealed class FinestraContabile : Pellarex.EstroAF.CommandPattern.IUICommandReceiver
        {
            /// <summary>
            /// Holds the first parameter of each ExecuteAction command, the action name, in the
            /// order they arrive.
            /// </summary>
            public List<string> Azioni { get; } = new List<string>();
            /// <summary>
            /// Holds the message list sent as the second parameter of each ShowUserMessage6
            /// command.
            /// </summary>
            public List<MessageList> Messaggi { get; } = new List<MessageList>();

            public object Execute(Pellarex.EstroAF.CommandPattern.IUICommand command)
            {
                // Commands are told apart by Key. ShowUserMessage5 is answered Yes, so any
                // question the manager asks goes ahead, and every key not listed here returns
                // null.
                switch (command.Key)
                {
                    case "ShowUserMessage5":
                        return UserMessageResult.Yes;
                    case "ShowUserMessage6":
                        Messaggi.Add((MessageList)command.Params[1]);
                        return null;
                    case "ExecuteAction":
                        Azioni.Add((string)command.Params[0]);
                        return null;
                }
                return null;
            }
        }

        /// <summary>A till whose daily report fails with the given message; every other command succeeds.</summary>
        private sealed class CassaSenzaCarta : Pellarex.Magazzino.IGestioneCasse
        {
            /// <summary>
            /// The event accepts handlers and drops them, since this till never raises it.
            /// </summary>
            public event Pellarex.Magazzino.StatoConnessione Connessione { add { } remove { } }
            public bool Open(ModelloCassa modelloCassa, PortaCOMCassa portaCOMCassa, VelocitaCOMCassa velocitaCOMCassa, DataParameters parametriCustom, out string messaggioErrore) { messaggioErrore = string.Empty; return true; }
            public bool Close(out string messaggioErrore) { messaggioErrore = string.Empty; return true; }
            public bool StampaScontrino(List<Pellarex.Magazzino.RigaScontrinoPV> righeScontrino, Pellarex.Enum.TipoPagamento tipoPagamento, decimal contanteVersato, decimal abbuono, string numeroArticoli, bool scontrinoDiCortesia, Pellarex.Common.Cassa parametriCassa, string progressivoScontrino, string matricolaRegistratore, System.DateTime dataScontrino, DataParameters parametriCustom, out string messaggioErrore) { messaggioErrore = string.Empty; return true; }
            public bool AnnullaScontrino(out string messaggioErrore) { messaggioErrore = string.Empty; return true; }
            public bool ApriCassetto(out string messaggioErrore) { messaggioErrore = string.Empty; return true; }
            /// <summary>
            /// This is the only member that fails: it returns false and puts its text in the out
            /// parameter. Every other member sets an empty message and returns true.
            /// </summary>
            public bool RapportoGiornaliero(out string messaggioErrore) { messaggioErrore = "Carta esaurita"; return false; }
            public bool ChiusuraFiscaleGiornaliera(out string messaggioErrore) { messaggioErrore = string.Empty; return true; }
            public bool VerificaScontrinoReso(Pellarex.Common.Cassa parametriCassa, string progressivoScontrino, string matricolaRegistratore, System.DateTime dataScontrino, DataParameters parametriCustom, out string messaggioErrore) { messaggioErrore = string.Empty; return true; }
        }

        // A monthly split has its months typed by hand; an annual split takes only its yearly total.
        [Fact]
        public void A_monthly_accrual_split_lets_its_months_be_typed_and_an_annual_one_only_its_total()
        {
            using (new ServerUserContext("mario"))
            using (var manager = new GestioneStanziamentoManager())
            {
                var stanziamento = new GestioneStanziamentoEntity { TipoRipartizione = TipoRipartizioneGestioneStanziamento.Mensile };
                // The manager reads its entity from UIManagerBase's private mEntity field, so it
                // is written there with no server load.
                typeof(UIManagerBase).GetField("mEntity", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(manager, stanziamento);
                // The handler is called directly with a BeforeDataEditArg: a CancelMessage left
                // null allows the edit, and one that is set refuses it.
                MethodInfo modifica = typeof(GestioneStanziamentoManager).GetMethod("RigheStanziamento_BeforeDataEdit", BindingFlags.NonPublic | BindingFlags.Instance);

                var meseMensile = new BeforeDataEditArg { DataSlave = "RigheStanziamento", CurrentItem = new RigaGestioneStanziamento(), Property = "Gennaio" };
                modifica.Invoke(manager, new object[] { meseMensile });
                Assert.Null(meseMensile.CancelMessage);

                // A fresh argument is used for the annual split, so the CancelMessage from the
                // first call cannot carry over.
                stanziamento.TipoRipartizione = TipoRipartizioneGestioneStanziamento.Annuale;
                var meseAnnuale = new BeforeDataEditArg { DataSlave = "RigheStanziamento", CurrentItem = new RigaGestioneStanziamento(), Property = "Gennaio" };
                modifica.Invoke(manager, new object[] { meseAnnuale });
                Assert.NotNull(meseAnnuale.CancelMessage);
            }
        }

        // Customers chosen, then all counterparties: the counterparty lookup locks again, as it starts.
        [Fact]
        public void Going_back_to_all_counterparties_locks_the_due_date_counterparty_lookup()
        {
            using (new ServerUserContext("mario"))
            using (var manager = new ManutenzioneScadenzeManager())
            {
                var manutenzione = new ManutenzioneScadenzeEntity { TipoControparte = TipoControparteManutenzioneScadenze.Clienti };
                typeof(UIManagerBase).GetField("mEntity", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(manager, manutenzione);
                // The counterparty type is not watched here, so ImpostaTipoAnagrafica is called
                // again after each change to reset the lookup's read-only flag.
                MethodInfo imposta = typeof(ManutenzioneScadenzeManager).GetMethod("ImpostaTipoAnagrafica", BindingFlags.NonPublic | BindingFlags.Instance);

                imposta.Invoke(manager, null);
                Assert.False(manager.IdAnagrafica.IsReadOnly);

                manutenzione.TipoControparte = TipoControparteManutenzioneScadenze.Tutti;
                imposta.Invoke(manager, null);
                Assert.True(manager.IdAnagrafica.IsReadOnly);
            }
        }

        // With validity dates the account lookup
        // keeps the accounts whose validity ends on or after the application date.
        [Fact]
        public void The_due_date_account_lookup_offers_the_accounts_still_valid_on_the_application_date()
        {
            using (var utente = new ServerUserContext("mario"))
            using (var manager = new ManutenzioneScadenzeManager())
            {
                // The filter date comes from DataApp in the user context, not from the system
                // clock.
                utente.Context.SetData("DataApp", new System.DateTime(2026, 3, 2));
                typeof(UIManagerBase).GetField("mEntity", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(manager, new ManutenzioneScadenzeEntity { ConsideraDateValidita = true, TipoControparte = TipoControparteManutenzioneScadenze.Clienti });
                // Filters starts empty, so the DataFineValidita parameter checked below can only
                // have been added by the handler.
                var arg = new BrowserFilterArg("CodConto", 0) { Filters = new DataParameters() };

                typeof(ManutenzioneScadenzeManager).GetMethod("CodContropartita_BrowserFilter", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(manager, new object[] { arg });

                DataParameter fineValidita = arg.Filters["DataFineValidita"];
                // GreatEqual keeps an account whose validity ends on the application date itself.
                Assert.Equal(Operator.GreatEqual, fineValidita.Operator);
                Assert.Equal(new System.DateTime(2026, 3, 2), fineValidita.Value);
            }
        }

        // A daily report the till refuses shows the till's message to the user.
        [Fact]
        public void A_daily_till_report_that_fails_shows_the_till_message()
        {
            using (new ServerUserContext("mario"))
            using (var manager = new RapportiCassaManager())
            {
                var finestra = new FinestraContabile();
                manager.CommandReceiver = finestra;
                // The entity marks the till as connected, and the failing till goes into the
                // private mGestioneCassa field, which the report action uses.
                typeof(UIManagerBase).GetField("mEntity", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(manager, new RapportiCassaEntity { CassaConnessa = true });
                typeof(RapportiCassaManager).GetField("mGestioneCassa", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(manager, new CassaSenzaCarta());

                typeof(RapportiCassaManager).GetMethod("OnAction", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(manager, new object[] { "RapportoGiornaliero" });

                // The two Single calls require exactly one message list holding exactly one
                // message, and that message's text is the till's out message, unchanged.
                MessageItem messaggio = finestra.Messaggi.Single().Single();
                Assert.Equal(MessageType.Error, messaggio.Type);
                Assert.Equal("Carta esaurita", messaggio.Text);
            }
        }

        // Answering Yes to the delete question deletes the rows.
        [Fact]
        public void Answering_yes_to_the_delete_question_deletes_the_off_book_entries()
        {
            using (new ServerUserContext("mario"))
            using (var manager = new ScrittureExtraContabiliManager())
            {
                var finestra = new FinestraContabile();
                manager.CommandReceiver = finestra;
                typeof(UIManagerBase).GetField("mEntity", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(manager, new ScrittureExtraContabiliEntity());
                // An ActionViewCommand is made through the private generic CreateCommand and
                // stored in mServerCommand before OnAction runs, so the manager has a command to
                // send its action through.
                object comando = typeof(UIManagerBase).GetMethod("CreateCommand", BindingFlags.NonPublic | BindingFlags.Instance).MakeGenericMethod(typeof(ActionViewCommand)).Invoke(manager, null);
                typeof(ScrittureExtraContabiliManager).GetField("mServerCommand", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(manager, comando);

                typeof(ScrittureExtraContabiliManager).GetMethod("OnAction", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(manager, new object[] { "CancellaScritture" });

                // The window answered Yes to the question, then received the CancellaScritture
                // action once and no other action.
                Assert.Equal(new[] { "CancellaScritture" }, finestra.Azioni);
            }
        }
    }
}
