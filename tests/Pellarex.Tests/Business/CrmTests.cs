/*
 * Exercises business rules of several modules without a database: card engines built from a type
 * string and checked as a server save checks them, the client-side check through
 * IValidationEntity, and entity methods that compute codes, amounts, quotas and dates called
 * directly. Tests that need a user or an application date run inside a ServerUserContext, whose
 * Context carries values such as DataApp; pure calculations run without one. Expected messages are
 * compared in order, so the order in which each engine reports its rules is part of what is
 * tested.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Pellarex.Analitica;
using Pellarex.Common;
using Pellarex.Consolidati;
using Pellarex.CRM;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;
using Pellarex.Qualita;
using Pellarex.Statistiche;
using Pellarex.Tests.Core;
using Pellarex.TimeSheet;
using Pellarex.EstroAF.Interfaces;
using Pellarex.Widgets;
using Xunit;

namespace Pellarex.Tests.Business
{
    /// <summary>CRM, analytics, statistics, consolidation, timesheet, widget and document-preparation (121) rules, run as the server and the client run them, without a database.</summary>
    public class CrmTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so this call runs before every one.
        /// </summary>
        public CrmTests() => BusinessEngines.TakeUIContext();

        /// <summary>A new card as the server receives it for saving: the engine named by the menu item's "Type, Assembly" string, created through TypeHelper as EngineFactory does, holding the entity the client sent.</summary>
        private static CardEngineBase CardEngine(string engineQualifiedName, string itemName, string primaryKeyName, AbstractCardEntity entity)
        {
            // The engine gets the item name at creation, then config and menu item; the entity,
            // initialised with the same names and marked Added, is attached last.
            var engine = (CardEngineBase)TypeHelper.CreateNonPublic(engineQualifiedName, itemName);
            engine.SetCardEngineConfig(new CardEngineConfig { ItemName = itemName, TableName = itemName, PrimaryKeyName = primaryKeyName });
            engine.MenuItemInfo = new MenuItemConfig { Name = itemName, EntityQualifiedName = entity.GetType().AssemblyQualifiedName };
            entity.Init(itemName, primaryKeyName);
            entity.EntityState = CardEntityState.Added;
            engine.SetBusinessEntity(entity);
            return engine;
        }

        /// <summary>The check the client window runs on a modal entity before it sends it to the server.</summary>
        private static MessageList CheckIsValid(object entity)
        {
            // The entity must implement IValidationEntity or the cast throws; CheckIsValid fills
            // the list passed in, and an empty list means valid.
            var messages = new MessageList();
            ((IValidationEntity)entity).CheckIsValid(messages);
            return messages;
        }

        [Fact]
        public void A_ticket_activity_ends_on_the_application_date_when_left_open_and_lists_every_missing_field()
        {
            using (var context = new ServerUserContext("mario"))
            {
                // DataApp is the application date read from the context; the expected DataFine
                // below is its date part, and OraFine is expected nonzero, in line with the time
                // of day set here.
                context.Context.SetData("DataApp", new DateTime(2024, 6, 3, 9, 30, 0));
                var attivita = new AttivitaTicketEntity
                {
                    IdStatoTicket = 1,
                    TipologiaTicket = "GUASTO",
                    CodiceAttivitaTicket = "INT",
                    GruppoCRMAssegnazione = "ASSIST",
                    OperatoreAssegnazione = "luca",
                    DataInizio = new DateTime(2024, 6, 3),
                };
                // A fully filled activity that is still open passes the client check.
                Assert.True(CheckIsValid(attivita).IsEmpty);

                attivita.ImpostaDataFineAttivita();
                Assert.Equal(new DateTime(2024, 6, 3), attivita.DataFine);
                Assert.NotEqual(0, attivita.OraFine);

                // A blank activity must report one message per required field, identified by
                // Property, in exactly this order.
                Assert.Equal(new[] { "IdStatoTicket", "TipologiaTicket", "CodiceAttivitaTicket", "GruppoCRMAssegnazione", "OperatoreAssegnazione", "DataInizio" },
                    CheckIsValid(new AttivitaTicketEntity()).Select(m => m.Property));
            }
        }

        [Fact]
        public void A_job_code_is_numbered_from_prefix_year_and_next_progressive()
        {
            var commessa = new CommesseEntity();
            // Worked example: prefix "CM", separator "/", year 2024 cut to "24", and progressive
            // 41 plus one padded to five digits as "00042", giving "CM/24/00042".
            commessa.SetCodCommessa(new NumerazioneCommesse { IsValid = true, Prefisso = "CM", CarattereSeparatore = "/", Anno = 2024, UltimoProgressivo = 41 });
            Assert.Equal("CM/24/00042", commessa.CodCommessa);

            // A blank prefix is dropped together with its separator, year 5 is padded to "05", and
            // 123455 plus one has six digits, which are kept whole rather than cut to five.
            commessa.SetCodCommessa(new NumerazioneCommesse { IsValid = true, Prefisso = " ", CarattereSeparatore = "-", Anno = 5, UltimoProgressivo = 123455 });
            Assert.Equal("05-123456", commessa.CodCommessa);

            // A numbering with IsValid false leaves the previous code untouched.
            commessa.SetCodCommessa(new NumerazioneCommesse { IsValid = false, Prefisso = "XX", CarattereSeparatore = "/", Anno = 2025, UltimoProgressivo = 1 });
            Assert.Equal("05-123456", commessa.CodCommessa);
        }

        [Fact]
        public void A_job_is_refused_with_a_code_over_20_characters_and_with_blank_duplicate_or_two_default_sub_jobs()
        {
            using (new ServerUserContext("mario"))
            {
                // This code is accepted; the one set below, one character longer, is over the
                // limit.
                var commessa = new CommesseEntity { CodCommessa = "CM240000000000000001", Descrizione = "Impianto" };
                commessa.RigheSottocommesse = new ObservableSlave1N<RigaSottocommessa>();
                commessa.RigheSottocommesse.Add(new RigaSottocommessa { CodSottocommessa = "A", Default = true });
                CardEngineBase engine = CardEngine("Pellarex.Analitica.CommesseEngine, AnaliticaEngine", "Commesse", "CodCommessa", commessa);
                Assert.False(engine.ExecuteCheckEntity().HasErrors);

                commessa.CodCommessa = "CM2400000000000000001";
                // Row 2 repeats code A with Default set, which gives both the duplicate and the
                // second-default messages; row 3 has a blank code.
                commessa.RigheSottocommesse.Add(new RigaSottocommessa { CodSottocommessa = "A", Default = true });
                commessa.RigheSottocommesse.Add(new RigaSottocommessa { CodSottocommessa = " " });
                MessageList messages = engine.ExecuteCheckEntity();

                // The row message for the blank code comes before the duplicate and default
                // messages, which carry no row number.
                Assert.Equal(new[]
                {
                    "La dimensione del codice commessa non può eccedere 20 caratteri",
                    "Riga 3: Inserire una sottocommessa",
                    "Sottocommessa duplicata",
                    "Non è possibile inserire due sottocommesse di default",
                }, messages.Select(m => m.Text));
            }
        }

        [Fact]
        public void A_budget_criterion_marks_its_level_pair_congruent_and_refuses_pairs_of_other_families()
        {
            using (new ServerUserContext("mario"))
            {
                var criterio = new CriteriBudgetEntity { DescrizioneCriterio = "Cliente per articolo", IdCampoPrimoLivello = 4, IdCampoSecondoLivello = 6, TipoFamiglia = 1 };
                // The type string names the base CardEngineBase itself, so no module-specific
                // engine is involved.
                CardEngineBase engine = CardEngine("Pellarex.EstroAF.Engines.CardEngineBase, CoreEngines", "CriteriBudget", "IdCriterio", criterio);
                Assert.False(engine.ExecuteCheckEntity().HasErrors);
                // The check itself sets Congruente, so the flag reflects the last
                // ExecuteCheckEntity call.
                Assert.True(criterio.Congruente);

                criterio.IdCampoSecondoLivello = 5;
                criterio.TipoFamiglia = 2;
                // Messages are compared by Property here, and the same check resets Congruente to
                // false.
                Assert.Equal(new[] { "PrimoLivello", "TipoFamiglia" }, engine.ExecuteCheckEntity().Select(m => m.Property));
                Assert.False(criterio.Congruente);

                criterio.IdCampoPrimoLivello = 0;
                criterio.IdCampoSecondoLivello = 0;
                // With both levels at 0 only PrimoLivello is reported; the family mismatch no
                // longer shows.
                Assert.Equal("PrimoLivello", engine.ExecuteCheckEntity().Single().Property);
            }
        }

        [Fact]
        public void A_business_trip_with_its_outbound_leg_only_is_saved_with_a_note_on_the_missing_return()
        {
            using (new ServerUserContext("mario"))
            {
                var trasferta = NuovaTrasferta();
                trasferta.DataInizioAndata = new DateTime(2024, 4, 8);
                trasferta.DataFineAndata = new DateTime(2024, 4, 8);
                // Hours are stored as seconds, hours times 3600, so departure comes before arrival
                // here.
                trasferta.OraPartenzaAndata = 8 * 3600;
                trasferta.OraArrivoAndata = 11 * 3600;
                CardEngineBase engine = CardEngine("Pellarex.TimeSheet.TrasferteEngine, TimeSheetEngine", "Trasferte", "IdTrasferta", trasferta);

                // Single requires the missing return leg to give exactly one message; it is Info,
                // and the entity is still marked validated.
                MessageItem nota = engine.ExecuteCheckEntity().Single();
                Assert.Equal(MessageType.Info, nota.Type);
                Assert.Equal("Non sono state compilate le date relative al viaggio di Ritorno.", nota.Text);
                Assert.True(trasferta.IsValidated);
            }
        }

        [Fact]
        public void A_business_trip_is_refused_without_staff_with_arrival_before_departure_and_with_the_return_before_the_outbound_leg()
        {
            using (new ServerUserContext("mario"))
            {
                var trasferta = NuovaTrasferta();
                // Clearing the rows gives the missing-staff message; the outbound hours are
                // reversed and the return leg is dated before the outbound one.
                trasferta.RigheTrasferta.Clear();
                trasferta.DataInizioAndata = new DateTime(2024, 4, 8);
                trasferta.DataFineAndata = new DateTime(2024, 4, 8);
                trasferta.OraPartenzaAndata = 11 * 3600;
                trasferta.OraArrivoAndata = 8 * 3600;
                trasferta.DataInizioRitorno = new DateTime(2024, 4, 7);
                trasferta.DataFineRitorno = new DateTime(2024, 4, 7);
                CardEngineBase engine = CardEngine("Pellarex.TimeSheet.TrasferteEngine, TimeSheetEngine", "Trasferte", "IdTrasferta", trasferta);

                // Equal outbound dates with reversed hours are expected to give both the
                // end-before-start message and the hour message, with the return-leg message
                // between them.
                Assert.Equal(new[]
                {
                    "Inserire almeno una riga all'interno del personale",
                    "La data di fine andata non può essere minore della data di inizio",
                    "Il viaggio di ritorno non può essere antecedente a quello di andata",
                    "L'ora di arrivo dell'andata non può essere precedente all'ora di partenza.",
                }, engine.ExecuteCheckEntity().Select(m => m.Text));

                trasferta.RigheTrasferta.Add(new RigaTrasferta { Operaio = "OP1" });
                // DBHelper.NullDateValue marks a date as empty; blanking every date and both hours
                // leaves only the rule that at least one leg needs dates.
                trasferta.DataInizioAndata = trasferta.DataFineAndata = DBHelper.NullDateValue;
                trasferta.DataInizioRitorno = trasferta.DataFineRitorno = DBHelper.NullDateValue;
                trasferta.OraPartenzaAndata = trasferta.OraArrivoAndata = 0;
                Assert.Equal("Per procedere con il salvataggio è necessario inserire le date di almeno un viaggio tra andata e ritorno.", engine.ExecuteCheckEntity().Single().Text);
            }
        }

        /// <summary>A currency as the company tables give it (code and two decimals).</summary>
        private sealed class ValutaAzienda : Valuta
        {
            /// <summary>
            /// A test currency with the given code and a fixed two decimals.
            /// </summary>
            public ValutaAzienda(string divisa)
            {
                Divisa = divisa;
                NumeroDecimali = 2;
            }
        }

        [Fact]
        public void A_shareholding_row_converts_its_debit_between_base_and_row_currency_at_the_row_fixing()
        {
            using (var context = new ServerUserContext("mario"))
            {
                context.Context.SetData("DataApp", new DateTime(2024, 12, 31));
                var partecipazione = new PartecipazioniEntity();
                partecipazione.SetValutaBase(new ValutaAzienda("EUR"));
                var dollaro = new ValutaAzienda("USD");

                // Worked example: with Fixing 2, passing true turns the base amount 500 into 500 /
                // 2 = 250 in the row currency.
                var riga = new RigaPartecipazioni { ImportoDareVB = 500, Fixing = 2 };
                partecipazione.ControValutaImportoDare(riga, true, dollaro);
                Assert.Equal(250m, riga.ImportoDare);

                riga.ImportoDare = 300;
                // Passing false goes the other way: 300 times 2 = 600 in the base currency.
                partecipazione.ControValutaImportoDare(riga, false, dollaro);
                Assert.Equal(600m, riga.ImportoDareVB);

                riga.Fixing = 0;
                // With Fixing 0 the row amount becomes the base amount 600 unchanged instead of a
                // division by zero.
                partecipazione.ControValutaImportoDare(riga, true, dollaro);
                Assert.Equal(600m, riga.ImportoDare);
            }
        }

        [Fact]
        public void A_depreciation_period_across_two_years_gets_the_share_of_its_twelve_months()
        {
            var ammortamenti = new AmmortamentiEntity();
            // The quotas need valid consolidation parameters with a base currency set on the
            // entity first.
            ammortamenti.SetParametriConsolidati(new ParametriAziendaConsolidati { IsValid = true, ValutaBase = new ValutaAzienda("EUR") });
            // Worked example: 20 percent of cost 1000 is an annual quota of 200, and a
            // twelve-month period across two calendar years gets twelve twelfths of it, so the
            // period quota is also 200.
            var riga = new Pellarex.Entity.RigaAmmortamenti { InizioPeriodo = new DateTime(2023, 7, 1), FinePeriodo = new DateTime(2024, 6, 30), CostoStorico = 1000, AliquotaAmmortamento = 20 };

            ammortamenti.CalcolaQuote(riga, 1000);

            Assert.Equal(200m, riga.QuotaAnnuale);
            Assert.Equal(200m, riga.QuotaPeriodo);
        }

        [Fact]
        public void A_shareholding_in_a_foreign_currency_is_refused_without_fixing_and_with_rows_missing_company_causal_or_account()
        {
            using (new ServerUserContext("mario"))
            {
                var partecipazione = new PartecipazioniEntity
                {
                    DataAcquisizione = new DateTime(2020, 3, 1),
                    DataConsolidamento = new DateTime(2024, 12, 31),
                    NomeSocieta = "Pellarex USA",
                    Azienda = "USA",
                    AziendaControllante = "ITA",
                    RighePartecipazioni = new ObservableSlave1N<RigaPartecipazioni>(),
                };
                // Base and controlling currencies differ, so the shareholding needs a positive
                // Fixing; 1.1 passes.
                partecipazione.SetValutaBase(new ValutaAzienda("EUR"));
                partecipazione.SetValutaControllante(new ValutaAzienda("USD"));
                partecipazione.Fixing = 1.1m;
                partecipazione.RighePartecipazioni.Add(new RigaPartecipazioni { Azienda = "USA", Causale = "PAR", Conto = "0101" });
                CardEngineBase engine = CardEngine("Pellarex.Consolidati.PartecipazioniEngine, ConsolidatiEngine", "Partecipazioni", "IdPartecipazione", partecipazione);
                Assert.False(engine.ExecuteCheckEntity().HasErrors);

                partecipazione.Fixing = 0;
                // Fixing 0 plus a row holding only a causal gives the fixing message, then row 2's
                // missing company and missing account, in that order.
                partecipazione.RighePartecipazioni.Add(new RigaPartecipazioni { Causale = "PAR" });
                Assert.Equal(new[] { "Il Fixing deve essere maggiore di 0", "Riga: 2 - Manca il codice azienda", "Riga: 2 - Manca il conto" },
                    engine.ExecuteCheckEntity().Select(m => m.Text));
            }
        }

        [Fact]
        public void A_ledger_card_totals_widget_shows_not_available_opening_and_closing_balances_when_verified_entries_are_left_out()
        {
            using (new ServerUserContext("mario"))
            {
                // The figures agree with each other: each balance is debit minus credit (100 - 40
                // = 60, 30 - 50 = -20, 130 - 90 = 40), and the card totals add previous and period
                // (100 + 30, 40 + 50).
                var totali = new TotaliSchedaContabileEntity { DarePrecedente = 100, AverePrecedente = 40, SaldoPrecedente = 60, DarePeriodo = 30, AverePeriodo = 50, SaldoPeriodo = -20, DareScheda = 130, AvereScheda = 90, SaldoScheda = 40 };
                // As WidgetService does: the engine of the widget's "Type, Assembly" string, checked, then asked for its rows.
                var engine = (WidgetEngineBase)TypeHelper.CreateNonPublic("Pellarex.Widgets.TotaliSchedaContabileEngine, WidgetsEngine", "TotaliSchedaContabile");
                engine.MenuItemInfo = new MenuItemConfig { Name = "TotaliSchedaContabile" };
                engine.SetEntity(totali);
                var messages = new MessageList();
                // The widget engine fills the list passed in; empty means the entity passed its
                // check.
                engine.ExecuteCheckEntity(messages);
                Assert.True(messages.IsEmpty);

                var righe = engine.ExecuteAction("ReadData").Data.Get<List<WidgetRow>>("Rows");
                // Rows form three sections, previous, period and card, each a blank value followed
                // by debit, credit and balance, with a further blank between sections, for 14
                // values in all.
                Assert.Equal(new object[] { " ", 100m, 40m, 60m, " ", " ", 30m, 50m, -20m, " ", " ", 130m, 90m, 40m }, righe.Select(r => r.Value));
                // The first amount row is formatted with the base currency format.
                Assert.Equal("ValutaBase", righe[1].FormatInfoName);

                totali.EscludiVerificate = true;
                // Excluding verified entries turns the previous and card sections into "N.d."
                // while the period amounts stay as they are.
                Assert.Equal(new object[] { " ", "N.d.", "N.d.", "N.d.", " ", " ", 30m, 50m, -20m, " ", " ", "N.d.", "N.d.", "N.d." },
                    engine.ExecuteAction("ReadData").Data.Get<List<WidgetRow>>("Rows").Select(r => r.Value));
            }
        }

        [Fact]
        public void A_test_report_generated_from_a_movement_takes_its_type_origin_and_reference_from_the_counterpart_and_has_a_row_per_detail()
        {
            using (new ServerUserContext("mario"))
            {
                // As DataLayerFactory does for GenerazioneRapportiCollaudoEngine: the data layer of the "Type, Assembly" string, with the item name.
                var prepare = (RapportoCollaudoPrepare)TypeHelper.CreateNonPublic("Pellarex.Qualita.RapportoCollaudoPrepare, Pellarex.Business", "GenerazioneRapportiCollaudo");
                var dataFattura = new DateTime(2024, 5, 10);
                // The selection row links a supplier movement, id 40 and row 2, to a received
                // invoice numbered 15.
                var generazione = new RapportoCollaudoGenerazione
                {
                    DataRegistrazione = new DateTime(2024, 5, 13),
                    CodClasse = "RC",
                    Riga = new RigaSelezioneGenerazioneRapportiCollaudo { IdAnagrafica = 12, TipoAnagrafica = TipoAnagrafica.Fornitore, TipoDocumentoCollegato = TipologiaDocumento.FatturaPropriaRicevuta, TipoOrigine = TipologiaDocumento.MovimentoDiMagazzino, NumeroDocumento = "15", DataDocumento = dataFattura, IdMovMag = 40, IdRiga = 2 },
                };
                // Two details with lots L1 and L2 should become two report rows.
                generazione.DettagliMovimentazione.Add(new RigaDettaglioMovimentazioneBase { NrDettaglio = 1, Lotto = "L1", QtaDettaglio = 6 });
                generazione.DettagliMovimentazione.Add(new RigaDettaglioMovimentazioneBase { NrDettaglio = 2, Lotto = "L2", QtaDettaglio = 4 });
                var rapporto = new RapportoCollaudoEntity { RigheRapporto = new ObservableSlave1N<RigaRapportoCollaudo>() };

                prepare.FillRapportoCollaudoEntity(rapporto, generazione);
                Assert.Equal(TipoRapportoCollaudo.Ingresso, rapporto.TipoCollaudo);
                Assert.Equal(TipoProvenienzaRapportoCollaudo.FornitoreTerzista, rapporto.Provenienza);
                // The reference holds the document wording, its number and ToShortDateString of
                // the document date, which follows the current culture, so the expected text uses
                // the same call.
                Assert.Equal("Generato da Fattura Ricevuta Nr. 15 del " + dataFattura.ToShortDateString(), rapporto.Riferimento);
                Assert.Equal(new[] { "L1", "L2" }, rapporto.RigheRapporto.Select(r => r.Lotto));
                // Each report row links to the movement id 40, not to the row id 2.
                Assert.All(rapporto.RigheRapporto, r => Assert.Equal(40, r.IdDocLink));

                // An internal phase progress (no counterpart) gives a production report whose reference carries no number.
                generazione.Riga = new RigaSelezioneGenerazioneRapportiCollaudo { TipoDocumentoCollegato = TipologiaDocumento.ArrivoAProduzione, TipoOrigine = TipologiaDocumento.AvanzamentoFeedBack, NumeroDocumento = "7", DataDocumento = dataFattura };
                rapporto = new RapportoCollaudoEntity { RigheRapporto = new ObservableSlave1N<RigaRapportoCollaudo>() };
                // Only the header is prepared here; with no counterpart the type is Produzione and
                // the reference leaves out the number 7.
                prepare.PrepareTestaRapportoCollaudo(rapporto, generazione);
                Assert.Equal(TipoRapportoCollaudo.Produzione, rapporto.TipoCollaudo);
                Assert.Equal("Generato da Avanzamento fase del " + dataFattura.ToShortDateString(), rapporto.Riferimento);
            }
        }

        private static TrasferteEntity NuovaTrasferta()
        {
            // A trip with its header fields and one staff row; each test sets the leg dates and
            // hours itself.
            var trasferta = new TrasferteEntity
            {
                IdCommittente = 3,
                IdAnagrafica = 7,
                DataDocumento = new DateTime(2024, 4, 8),
                Descrizione = "Installazione impianto",
                NumeroDocumento = "T/24/0001",
                Classe = "TRA",
                RigheTrasferta = new ObservableSlave1N<RigaTrasferta>(),
            };
            trasferta.RigheTrasferta.Add(new RigaTrasferta { Operaio = "OP1" });
            return trasferta;
        }

        [Fact]
        public void A_monthly_timesheet_closing_on_the_28th_starts_the_day_after_the_28th_of_february()
        {
            // The company settings as deserialization fills them (every setter is protected).
            var parametri = new ParametriAziendaTimesheet();
            // GetSetMethod(true) returns the non-public setter, so the closing day can be set to
            // 28 without a public setter.
            typeof(ParametriAziendaTimesheet).GetProperty("GiornoChiusuraMese").GetSetMethod(true).Invoke(parametri, new object[] { 28 });

            var timesheet = new TimeSheetEntity { Anno = 2023, Mese = RicorrenzaAnnualeMese.Marzo };
            timesheet.SetParametriAziendaTimeSheet(parametri);

            // SetDate needs the parameters set first, because the period depends on the closing
            // day.
            timesheet.SetDate();
            // With closing day 28, March runs from the day after the previous month's 28th to its
            // own 28th; February of a non-leap year has 28 days, so the period starts on March
            // 1st.
            Assert.Equal(new DateTime(2023, 3, 1), timesheet.DataInizio);
            Assert.Equal(new DateTime(2023, 3, 28), timesheet.DataFine);

            timesheet.Anno = 2024;
            timesheet.SetDate();
            // In a leap year the day after February's 28th is its 29th, so the same rule starts
            // March's period in February.
            Assert.Equal(new DateTime(2024, 2, 29), timesheet.DataInizio);
            Assert.Equal(new DateTime(2024, 3, 28), timesheet.DataFine);
        }
    }
}
