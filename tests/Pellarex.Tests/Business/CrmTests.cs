using System;
using System.Linq;
using Pellarex.Analitica;
using Pellarex.Common;
using Pellarex.Consolidati;
using Pellarex.CRM;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;
using Pellarex.Statistiche;
using Pellarex.Tests.Core;
using Pellarex.TimeSheet;
using Pellarex.EstroAF.Interfaces;
using Xunit;

namespace Pellarex.Tests.Business
{
    /// <summary>CRM, analytics, statistics and timesheet rules (issue 16), run as the server and the client run them, without a database.</summary>
    public class CrmTests
    {
        public CrmTests() => BusinessEngines.TakeUIContext();

        /// <summary>A new card as the server receives it for saving: the engine named by the menu item's "Type, Assembly" string, created through TypeHelper as EngineFactory does, holding the entity the client sent.</summary>
        private static CardEngineBase CardEngine(string engineQualifiedName, string itemName, string primaryKeyName, AbstractCardEntity entity)
        {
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
            var messages = new MessageList();
            ((IValidationEntity)entity).CheckIsValid(messages);
            return messages;
        }

        [Fact]
        public void A_ticket_activity_ends_on_the_application_date_when_left_open_and_lists_every_missing_field()
        {
            using (var context = new ServerUserContext("mario"))
            {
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
                Assert.True(CheckIsValid(attivita).IsEmpty);

                attivita.ImpostaDataFineAttivita();
                Assert.Equal(new DateTime(2024, 6, 3), attivita.DataFine);
                Assert.NotEqual(0, attivita.OraFine);

                Assert.Equal(new[] { "IdStatoTicket", "TipologiaTicket", "CodiceAttivitaTicket", "GruppoCRMAssegnazione", "OperatoreAssegnazione", "DataInizio" },
                    CheckIsValid(new AttivitaTicketEntity()).Select(m => m.Property));
            }
        }

        [Fact]
        public void A_job_code_is_numbered_from_prefix_year_and_next_progressive()
        {
            var commessa = new CommesseEntity();
            commessa.SetCodCommessa(new NumerazioneCommesse { IsValid = true, Prefisso = "CM", CarattereSeparatore = "/", Anno = 2024, UltimoProgressivo = 41 });
            Assert.Equal("CM/24/00042", commessa.CodCommessa);

            commessa.SetCodCommessa(new NumerazioneCommesse { IsValid = true, Prefisso = " ", CarattereSeparatore = "-", Anno = 5, UltimoProgressivo = 123455 });
            Assert.Equal("05-123456", commessa.CodCommessa);

            commessa.SetCodCommessa(new NumerazioneCommesse { IsValid = false, Prefisso = "XX", CarattereSeparatore = "/", Anno = 2025, UltimoProgressivo = 1 });
            Assert.Equal("05-123456", commessa.CodCommessa);
        }

        [Fact]
        public void A_job_is_refused_with_a_code_over_20_characters_and_with_blank_duplicate_or_two_default_sub_jobs()
        {
            using (new ServerUserContext("mario"))
            {
                var commessa = new CommesseEntity { CodCommessa = "CM240000000000000001", Descrizione = "Impianto" };
                commessa.RigheSottocommesse = new ObservableSlave1N<RigaSottocommessa>();
                commessa.RigheSottocommesse.Add(new RigaSottocommessa { CodSottocommessa = "A", Default = true });
                CardEngineBase engine = CardEngine("Pellarex.Analitica.CommesseEngine, AnaliticaEngine", "Commesse", "CodCommessa", commessa);
                Assert.False(engine.ExecuteCheckEntity().HasErrors);

                commessa.CodCommessa = "CM2400000000000000001";
                commessa.RigheSottocommesse.Add(new RigaSottocommessa { CodSottocommessa = "A", Default = true });
                commessa.RigheSottocommesse.Add(new RigaSottocommessa { CodSottocommessa = " " });
                MessageList messages = engine.ExecuteCheckEntity();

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
                CardEngineBase engine = CardEngine("Pellarex.EstroAF.Engines.CardEngineBase, CoreEngines", "CriteriBudget", "IdCriterio", criterio);
                Assert.False(engine.ExecuteCheckEntity().HasErrors);
                Assert.True(criterio.Congruente);

                criterio.IdCampoSecondoLivello = 5;
                criterio.TipoFamiglia = 2;
                Assert.Equal(new[] { "PrimoLivello", "TipoFamiglia" }, engine.ExecuteCheckEntity().Select(m => m.Property));
                Assert.False(criterio.Congruente);

                criterio.IdCampoPrimoLivello = 0;
                criterio.IdCampoSecondoLivello = 0;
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
                trasferta.OraPartenzaAndata = 8 * 3600;
                trasferta.OraArrivoAndata = 11 * 3600;
                CardEngineBase engine = CardEngine("Pellarex.TimeSheet.TrasferteEngine, TimeSheetEngine", "Trasferte", "IdTrasferta", trasferta);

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
                trasferta.RigheTrasferta.Clear();
                trasferta.DataInizioAndata = new DateTime(2024, 4, 8);
                trasferta.DataFineAndata = new DateTime(2024, 4, 8);
                trasferta.OraPartenzaAndata = 11 * 3600;
                trasferta.OraArrivoAndata = 8 * 3600;
                trasferta.DataInizioRitorno = new DateTime(2024, 4, 7);
                trasferta.DataFineRitorno = new DateTime(2024, 4, 7);
                CardEngineBase engine = CardEngine("Pellarex.TimeSheet.TrasferteEngine, TimeSheetEngine", "Trasferte", "IdTrasferta", trasferta);

                Assert.Equal(new[]
                {
                    "Inserire almeno una riga all'interno del personale",
                    "La data di fine andata non può essere minore della data di inizio",
                    "Il viaggio di ritorno non può essere antecedente a quello di andata",
                    "L'ora di arrivo dell'andata non può essere precedente all'ora di partenza.",
                }, engine.ExecuteCheckEntity().Select(m => m.Text));

                trasferta.RigheTrasferta.Add(new RigaTrasferta { Operaio = "OP1" });
                trasferta.DataInizioAndata = trasferta.DataFineAndata = DBHelper.NullDateValue;
                trasferta.DataInizioRitorno = trasferta.DataFineRitorno = DBHelper.NullDateValue;
                trasferta.OraPartenzaAndata = trasferta.OraArrivoAndata = 0;
                Assert.Equal("Per procedere con il salvataggio è necessario inserire le date di almeno un viaggio tra andata e ritorno.", engine.ExecuteCheckEntity().Single().Text);
            }
        }

        /// <summary>A currency as the company tables give it (code and two decimals).</summary>
        private sealed class ValutaAzienda : Valuta
        {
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

                var riga = new RigaPartecipazioni { ImportoDareVB = 500, Fixing = 2 };
                partecipazione.ControValutaImportoDare(riga, true, dollaro);
                Assert.Equal(250m, riga.ImportoDare);

                riga.ImportoDare = 300;
                partecipazione.ControValutaImportoDare(riga, false, dollaro);
                Assert.Equal(600m, riga.ImportoDareVB);

                riga.Fixing = 0;
                partecipazione.ControValutaImportoDare(riga, true, dollaro);
                Assert.Equal(600m, riga.ImportoDare);
            }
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
                partecipazione.SetValutaBase(new ValutaAzienda("EUR"));
                partecipazione.SetValutaControllante(new ValutaAzienda("USD"));
                partecipazione.Fixing = 1.1m;
                partecipazione.RighePartecipazioni.Add(new RigaPartecipazioni { Azienda = "USA", Causale = "PAR", Conto = "0101" });
                CardEngineBase engine = CardEngine("Pellarex.Consolidati.PartecipazioniEngine, ConsolidatiEngine", "Partecipazioni", "IdPartecipazione", partecipazione);
                Assert.False(engine.ExecuteCheckEntity().HasErrors);

                partecipazione.Fixing = 0;
                partecipazione.RighePartecipazioni.Add(new RigaPartecipazioni { Causale = "PAR" });
                Assert.Equal(new[] { "Il Fixing deve essere maggiore di 0", "Riga: 2 - Manca il codice azienda", "Riga: 2 - Manca il conto" },
                    engine.ExecuteCheckEntity().Select(m => m.Text));
            }
        }

        private static TrasferteEntity NuovaTrasferta()
        {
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
    }
}
