/*
 * Checks production, quality, MRP, bill-slip and bill-of-materials rules by building entities in
 * memory and asserting on the MessageList a check returns: which property each message is bound
 * to, its text, its order and its type. Card entities go through an engine built by CardEngine or
 * ActiveCardEngine and are checked with ExecuteCheckEntity. Wizard entities set their CurrentState
 * to a step and go through CheckIsValid. Tests whose entities take default dates fill DataApp and
 * the fiscal-year bounds in the ServerUserContext before creating the entity. The last two tests
 * call private UI-manager handlers through reflection.
 */
using System;
using System.Linq;
using System.Reflection;
using Pellarex.DistintaBase;
using Pellarex.Distinte;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;
using Pellarex.Produzione;
using Pellarex.ProduzioneAvanzata;
using Pellarex.Qualita;
using Pellarex.Terzisti;
using Pellarex.Tests.Core;
using Pellarex.EstroAF.Interfaces;
using Xunit;

namespace Pellarex.Tests.Business
{
    /// <summary>Production rules, run as the server and the client run them, without a database.</summary>
    public class ProduzioneTests
    {
        /// <summary>
        /// xUnit creates a new instance of the class for each test, so
        /// BusinessEngines.TakeUIContext runs before every test.
        /// </summary>
        public ProduzioneTests() => BusinessEngines.TakeUIContext();

        /// <summary>A new card as the server receives it for saving: the engine named by the menu item's "Type, Assembly" string, created through TypeHelper as EngineFactory does, holding the entity the client sent.</summary>
        private static CardEngineBase CardEngine(string engineQualifiedName, string itemName, string primaryKeyName, AbstractCardEntity entity)
        {
            // The cast throws InvalidCastException if the named type does not derive from
            // CardEngineBase.
            var engine = (CardEngineBase)TypeHelper.CreateNonPublic(engineQualifiedName, itemName);
            // The key name given here is the same one passed to entity.Init below, so the engine
            // and the entity agree on the primary key. The table name is simply the item name.
            engine.SetCardEngineConfig(new CardEngineConfig { ItemName = itemName, TableName = itemName, PrimaryKeyName = primaryKeyName });
            // The menu item names the entity by its runtime assembly-qualified type, so it always
            // matches the object handed over below.
            engine.MenuItemInfo = new MenuItemConfig { Name = itemName, EntityQualifiedName = entity.GetType().AssemblyQualifiedName };
            entity.Init(itemName, primaryKeyName);
            // This runs after Init, so the entity is marked as a record being added.
            entity.EntityState = CardEntityState.Added;
            // The entity is attached last, after the configuration and the menu information are in
            // place.
            engine.SetBusinessEntity(entity);
            return engine;
        }

        /// <summary>An active card as EngineFactory.CreateActiveCard builds it for saving: the engine created through TypeHelper from its "Type, Assembly" string, given its configuration and the entity the client sent.</summary>
        private static ActiveCardEngineBase ActiveCardEngine(string engineQualifiedName, string itemName, string primaryKeyName, AbstractActiveCardEntity entity)
        {
            // This follows the same steps as CardEngine, but ActiveCardConfig names the key
            // through PrimaryKey, and the menu item also carries the engine's type string.
            var engine = (ActiveCardEngineBase)TypeHelper.CreateNonPublic(engineQualifiedName, itemName);
            engine.SetEngineConfig(new ActiveCardConfig { ItemName = itemName, TableName = itemName, PrimaryKey = primaryKeyName });
            engine.MenuItemInfo = new MenuItemConfig { Name = itemName, EngineQualifiedName = engineQualifiedName, EntityQualifiedName = entity.GetType().AssemblyQualifiedName };
            entity.Init(itemName, primaryKeyName);
            entity.EntityState = CardEntityState.Added;
            engine.SetBusinessEntity(entity);
            return engine;
        }

        /// <summary>The check the client window runs on a wizard entity before it sends the step to the server.</summary>
        private static MessageList CheckIsValid(object entity)
        {
            // A new list is made on each call, so messages from one check never carry into the
            // next.
            var messages = new MessageList();
            ((IValidationEntity)entity).CheckIsValid(messages);
            // The list holds warnings as well as errors, so IsEmpty in a test means no message of
            // any type.
            return messages;
        }

        [Fact]
        public void A_factory_calendar_needs_a_type_and_a_morning_that_ends_before_the_afternoon()
        {
            using (new ServerUserContext("mario"))
            {
                var calendario = new CalendarioFabbricaEntity();
                CardEngineBase engine = CardEngine("Pellarex.EstroAF.Engines.CardEngineBase, CoreEngines", "CalendarioFabbrica", "CodCalendario", calendario);
                calendario.CodiceCalendario = "STD";
                // Both row lists are given empty, because this test covers only the hours.
                calendario.RigheEccezioni = new ObservableSlave1N<RigaEccezioni>();
                calendario.RigheInclusioni = new ObservableSlave1N<RigaInclusioni>();
                calendario.Descrizione = "Turno unico";
                calendario.TipoCalendario = TipoCalendarioProduzione.Settimanale;
                calendario.OraInizioAM = 8;
                calendario.OraFineAM = 12;
                calendario.OraInizioPM = 14;
                calendario.OraFinePM = 18;
                // HasErrors is false here, so the weekly calendar with 8–12 and 14–18 passes. A
                // warning would not fail this assert.
                Assert.False(engine.ExecuteCheckEntity().HasErrors);

                // Here the afternoon starts at 12, the same hour the morning ends, and that is
                // refused, so the start must be strictly later. Single also proves that no other
                // message appears.
                calendario.OraInizioPM = 12;
                Assert.Equal("OraInizioPM", engine.ExecuteCheckEntity().Single().Property);
            }
        }

        [Fact]
        public void A_factory_calendar_is_refused_without_type_with_reversed_hours_and_with_incomplete_exceptions()
        {
            using (new ServerUserContext("mario"))
            {
                var calendario = new CalendarioFabbricaEntity();
                CardEngineBase engine = CardEngine("Pellarex.EstroAF.Engines.CardEngineBase, CoreEngines", "CalendarioFabbrica", "CodCalendario", calendario);
                calendario.CodiceCalendario = "STD";
                calendario.RigheEccezioni = new ObservableSlave1N<RigaEccezioni>();
                calendario.RigheInclusioni = new ObservableSlave1N<RigaInclusioni>();
                // The card engine names a rows list after its property (CardEngineBase.InitSlaveOneToMany); a row's message is bound to "list.index".
                ((IObservableListInitialization)calendario.RigheEccezioni).Set(null, null, "RigheEccezioni");
                calendario.Descrizione = "Turno unico";
                // The only problem reported is the missing type. Single would fail if the hours
                // left unset or the description raised a message of their own.
                Assert.Equal("TipoCalendario", engine.ExecuteCheckEntity().Single().Property);

                calendario.TipoCalendario = TipoCalendarioProduzione.Sabato;
                // Both ranges are reversed, 12→8 and 18→14. Each message is bound to the start
                // field of its range, not to the end field.
                calendario.OraInizioAM = 12;
                calendario.OraFineAM = 8;
                calendario.OraInizioPM = 18;
                calendario.OraFinePM = 14;
                // The holiday starts on 20 August and ends on 10 August. Because of the Set call
                // above, its message is bound to "RigheEccezioni.0", the list name plus row index
                // 0.
                calendario.RigheEccezioni.Add(new RigaEccezioni { Descrizione = "Ferie", DataInizio = new DateTime(2024, 8, 20), DataFine = new DateTime(2024, 8, 10) });
                MessageList messages = engine.ExecuteCheckEntity();

                // The order is part of the assert: the morning, then the afternoon, then the rows.
                Assert.Equal(new[] { "OraInizioAM", "OraInizioPM", "RigheEccezioni.0" }, messages.Select(m => m.Property));
                // The row message is the last one, and Contains lets its text hold more than the
                // quoted sentence.
                Assert.Contains("Non è possibile impostare la Data Inizio maggiore della Data Fine", messages.Last().Text);
            }
        }

        [Fact]
        public void The_mrp_settings_step_needs_an_input_a_calendar_and_the_properties_of_the_orders_it_generates()
        {
            // The entity is created under the user context the login fills (application date, fiscal year): its dynamic dates take their defaults from it.
            using (var context = new ServerUserContext("mario"))
            {
                // These values are set before the entity exists, because its dynamic dates read
                // their defaults from them when it is created.
                context.Context.SetData("DataApp", new DateTime(2024, 5, 10));
                context.Context.SetData("DataInizioEsercizio", new DateTime(2024, 1, 1));
                context.Context.SetData("DataFineEsercizio", new DateTime(2024, 12, 31));
                // The entity is built from its type string through TypeHelper, not with new.
                var mrp = (MRPEntity)TypeHelper.Create("Pellarex.ProduzioneAvanzata.MRPEntity, ProduzioneAvanzataEntity");
                // The state chooses which wizard step the check validates.
                mrp.CurrentState = "Impostazioni";
                mrp.ImpegniCliente = true;
                mrp.CalendarioFabbrica = "STD";
                mrp.DataCalcolo = new DateTime(2024, 5, 10);
                mrp.DataPresuntoDisponileAl = new DateTime(2024, 5, 10);
                // A client-commitment input, a calendar, and a presumed date equal to the
                // calculation date give no message at all.
                Assert.True(CheckIsValid(mrp).IsEmpty);

                // Four rules are broken at once. The only input chosen is switched off, and a
                // blank calendar counts as missing.
                mrp.ImpegniCliente = false;
                mrp.CalendarioFabbrica = " ";
                // Asking for supplier orders also requires their order property, which is never
                // set here.
                mrp.GeneraOrdiniFornitore = true;
                // The presumed date of 9 May falls before the calculation date of 10 May.
                mrp.DataPresuntoDisponileAl = new DateTime(2024, 5, 9);
                MessageList messages = CheckIsValid(mrp);

                // Messages come out in the check's own order, with the date first, not in the
                // order the fields were changed.
                Assert.Equal(new[]
                {
                    "La data di presunta consegna non può essere minore della data calcolo",
                    "Selezionare un tipo di input",
                    "Impostare la Proprietà Ordine Fornitore",
                    "Impostare un calendario di fabbrica",
                }, messages.Select(m => m.Text));
                // Only the date message is asserted to be a warning. The types of the other three
                // are not checked.
                Assert.Equal(MessageType.Warning, messages.First().Type);
            }
        }

        [Fact]
        public void A_test_class_is_refused_with_one_module_for_supply_and_sample_and_without_acceptance_depot()
        {
            using (new ServerUserContext("mario"))
            {
                var classe = new ClasseCollaudiEntity();
                CardEngineBase engine = CardEngine("Pellarex.Qualita.ClasseCollaudiEngine, QualitaEngine", "ClasseCollaudi", "CodClasse", classe);
                classe.CodClasse = "ING";
                classe.Descrizione = "Collaudo ingresso";
                classe.RigheCicliCollaudo = new ObservableSlave1N<RigaCicliCollaudo>();
                // Row 1 has different supply and sample modules (1 and 2) and an incoming check,
                // and it passes with no phase category.
                classe.RigheCicliCollaudo.Add(new RigaCicliCollaudo { NrRiga = 1, IdModuloFornitura = 1, IdModuloCampione = 2, ControlloIngresso = true });
                classe.DepositoAccettazione = "ACC";
                Assert.False(engine.ExecuteCheckEntity().HasErrors);

                classe.DepositoAccettazione = null;
                // Row 2 repeats module 3 for both supply and sample and has a production check, so
                // it draws two messages. Each row message names the row by its NrRiga, which is 2
                // here.
                classe.RigheCicliCollaudo.Add(new RigaCicliCollaudo { NrRiga = 2, IdModuloFornitura = 3, IdModuloCampione = 3, ControlloProduzione = true });
                // The depot message sits between the two row-2 messages, so the order does not
                // follow the rows.
                Assert.Equal(new[]
                {
                    "Il modulo fornitura e il modulo campionatura non possono coincidere sulla riga 2",
                    "Deposito di Accettazione obbligatorio",
                    "Categoria Fasi Collaudo obbligatoria sulla riga 2",
                }, engine.ExecuteCheckEntity().Select(m => m.Text));
            }
        }

        [Fact]
        public void A_bill_of_materials_quantity_is_a_non_zero_number_or_a_formula()
        {
            // The message is passed by ref to all six calls, and the last assert shows that none
            // of them wrote to it.
            string messaggio = "";
            // The result exposes IsTrue and IsFalse instead of being a plain bool.
            Assert.True(FormulaParser.CRLCheckParse(FormulaParser.TipoCheck.Tutti, "12", ref messaggio).IsTrue);
            // Under Tutti, a zero and a blank value both pass.
            Assert.True(FormulaParser.CRLCheckParse(FormulaParser.TipoCheck.Tutti, "0", ref messaggio).IsTrue);
            Assert.True(FormulaParser.CRLCheckParse(FormulaParser.TipoCheck.Tutti, " ", ref messaggio).IsTrue);
            // SoloFormula refuses a plain number.
            Assert.True(FormulaParser.CRLCheckParse(FormulaParser.TipoCheck.SoloFormula, "12", ref messaggio).IsFalse);
            // SoloDecimal refuses a zero written with a decimal comma.
            Assert.True(FormulaParser.CRLCheckParse(FormulaParser.TipoCheck.SoloDecimal, "0,00", ref messaggio).IsFalse);
            Assert.True(FormulaParser.CRLCheckParse(FormulaParser.TipoCheck.Tutti, "dodici", ref messaggio).IsFalse);
            Assert.Equal("", messaggio);
        }

        [Fact]
        public void A_bill_of_materials_formula_with_an_unmanaged_tag_is_refused_naming_the_tag()
        {
            string messaggio = "";
            // The leading "=" marks a formula. {Qta} is accepted, but the bracketed [T] is
            // reported by its exact text, followed by a line break.
            Assert.True(FormulaParser.CRLCheckParse(FormulaParser.TipoCheck.Tutti, "=[T]*{Qta}", ref messaggio).IsFalse);
            Assert.Equal("Il tag [T] non è gestito" + Environment.NewLine, messaggio);

            // The message is cleared first, so the next assert sees only the second call's text.
            messaggio = "";
            // A trailing character outside any tag is reported as a tag of its own.
            Assert.True(FormulaParser.CRLCheckParse(FormulaParser.TipoCheck.Tutti, "={Qta}!", ref messaggio).IsFalse);
            Assert.Equal("Il tag ! non è gestito" + Environment.NewLine, messaggio);
        }

        [Fact]
        public void A_subcontracting_order_report_fills_a_missing_date_bound_from_the_application_month_and_refuses_a_reversed_range()
        {
            using (var context = new ServerUserContext("mario"))
            {
                context.Context.SetData("DataApp", new DateTime(2024, 6, 3));
                // Only the upper article bound and the lower date bound are set, and the
                // application date is 3 June 2024.
                var situazione = new SituazioneOrdiniLavorazioneEntity { ArticoloA = "ART9", DataDocumentoDa = new DateTime(2024, 6, 2) };
                // The check also fills values in, so after it the entity differs from what was
                // set.
                Assert.True(CheckIsValid(situazione).IsEmpty);
                // The lone upper article bound moves to the lower side, and the upper side is left
                // null.
                Assert.Equal("ART9", situazione.ArticoloDa);
                Assert.Null(situazione.ArticoloA);
                // The missing upper date becomes 30 June, the last day of the application month.
                Assert.Equal(new DateTime(2024, 6, 30), situazione.DataDocumentoA);

                // The lower date is cleared, and the upper date is set to 10 May.
                situazione.DataDocumentoDa = DBHelper.NullDateValue;
                situazione.DataDocumentoA = new DateTime(2024, 5, 10);
                // The lower bound is filled with 1 June, the first of the application month. That
                // is after 10 May, so the range is refused with a single message.
                Assert.Equal("La Data Documento Da deve essere precedente alla Data Documento A", CheckIsValid(situazione).Single().Text);
                Assert.Equal(new DateTime(2024, 6, 1), situazione.DataDocumentoDa);
            }
        }

        [Fact]
        public void Posting_bill_slips_needs_the_dates_a_causal_a_journal_and_warns_without_the_presentation_date()
        {
            // Created under the user context the login fills: the wizard's dates take their defaults from the application date.
            using (var context = new ServerUserContext("mario"))
            {
                context.Context.SetData("DataApp", new DateTime(2024, 6, 3));
                // Like the MRP wizard, this entity is created after DataApp is set, so its dates
                // default from 3 June.
                var contabilizzazione = (ContabilizzazioneDistinteEffettiEntity)TypeHelper.Create("Pellarex.Distinte.ContabilizzazioneDistinteEffettiEntity, Pellarex.Business");
                contabilizzazione.CurrentState = "Filtri";
                contabilizzazione.SezionaleContabile = "EF";
                // With only the journal set, the check passes. This shows the date and causal
                // fields cleared below had already been filled by the entity's defaults.
                Assert.True(CheckIsValid(contabilizzazione).IsEmpty);

                // NullDateValue stands for an empty date, and a causal holding only a space counts
                // as missing.
                contabilizzazione.DataRegistrazione = DBHelper.NullDateValue;
                contabilizzazione.CausaleContabile = " ";
                contabilizzazione.DataPresentazione = DBHelper.NullDateValue;
                MessageList messages = CheckIsValid(contabilizzazione);

                Assert.Equal(new[] { "Compilare la Data Registrazione", "Compilare la Causale Contabile", "Compilare la Data Presentazione" }, messages.Select(m => m.Text));
                // Only the presentation date gives a warning. Types are compared by their ToString
                // names.
                Assert.Equal(new[] { "Error", "Error", "Warning" }, messages.Select(m => m.Type.ToString()));
            }
        }

        [Fact]
        public void A_bill_slip_is_refused_without_a_presentation_type_and_without_the_bank_it_goes_to()
        {
            using (new ServerUserContext("mario"))
            {
                // Date, currency and property are set, but the presentation type and the bank are
                // not.
                var distinta = new DistinteEffettiEntity { DataDistinta = new DateTime(2024, 6, 3), Divisa = "EUR", Proprieta = "DFPN" };
                ActiveCardEngineBase engine = ActiveCardEngine("Pellarex.Distinte.DistinteEffettiEngine, Pellarex.Business", "DistintaEffetti", "IdDistinta", distinta);

                // The presentation type is reported before the bank.
                Assert.Equal(new[] { "Impostare il tipo di presentazione", "Impostare la banca" }, engine.ExecuteCheckEntity().Select(m => m.Text));
                // A check with errors leaves the entity not validated.
                Assert.False(distinta.IsValidated);
            }
        }

        [Fact]
        public void The_article_dashboard_of_the_supplier_delivery_from_packing_list_wizard_opens_nothing_without_a_current_row()
        {
            // The manager is built directly and disposed by using.
            using (var manager = new GenerazioneDdtEmessiAFornitoreDaPackingListManager())
            {
                // The selection grid starts with no current row.
                Assert.Null(manager.RigheSelezione.CurrentItem);
                // The private action handler is invoked by name. The test passes only if it
                // completes, because any exception inside it reaches the test wrapped in
                // TargetInvocationException.
                typeof(GenerazioneDdtEmessiAFornitoreDaPackingListManager).GetMethod("OnAction", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(manager, new object[] { "CMCruscottoArticoli" });
            }
        }

        [Fact]
        public void A_work_order_grid_left_without_a_current_row_shows_every_valuation_type_again()
        {
            using (new ServerUserContext("mario"))
            using (var manager = new OrdineDiLavorazioneManager())
            {
                // The handler is looked up once and invoked twice, first with a current row and
                // then without one.
                MethodInfo posizione = typeof(OrdineDiLavorazioneManager).GetMethod("RigheDocumento_CurrentPositionChanged", BindingFlags.NonPublic | BindingFlags.Instance);
                var materiale = new RigaDocumentoOrdineDiLavorazione { TipoRiga = TipoRigaDocumento.MateriaPrima, TipoArticoloProduzione = TipoArticoloProduzione.PF_Standard };
                // With a raw-material row of a standard finished-product article current, some
                // valuation types become hidden.
                posizione.Invoke(manager, new object[] { new CurrentPositionArg { DataSlave = "RigheDocumento", CurrentItem = materiale } });
                Assert.NotEmpty(manager.RigheDocumento_TipoValorizzazioneCosto.HiddenValues);

                // An argument with no CurrentItem stands for the grid losing its current row, and
                // the hidden list is cleared.
                posizione.Invoke(manager, new object[] { new CurrentPositionArg { DataSlave = "RigheDocumento" } });
                Assert.Empty(manager.RigheDocumento_TipoValorizzazioneCosto.HiddenValues);
            }
        }
    }
}
