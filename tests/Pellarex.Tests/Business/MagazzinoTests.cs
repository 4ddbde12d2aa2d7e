/*
 * Tests warehouse, transport, Intrastat, quality and document rules without a database.
 * Server-side cards are built by CardEngine, which creates the engine from its "Type, Assembly"
 * name, gives it the new entity marked Added, and then runs ExecuteCheckEntity. Modal and report
 * entities are checked through CheckIsValid, as the client window checks them. Managers are driven
 * by writing their private mEntity field and invoking non-public handlers by reflection.
 * FinestraDocumento stands in for the window, recording reads and messages. Tests that need a
 * login wrap their work in a ServerUserContext, whose Context also carries the application date.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;
using Pellarex.Intrastat;
using Pellarex.Magazzino;
using Pellarex.Operativi;
using Pellarex.Qualita;
using Pellarex.Tests.Core;
using Pellarex.Trasporti;
using Pellarex.Vendite;
using Pellarex.EstroAF.CommandPattern;
using Pellarex.EstroAF.Interfaces;
using Xunit;

namespace Pellarex.Tests.Business
{
    /// <summary>Warehouse, documents and transport rules, run as the server and the client run them, without a database.</summary>
    public class MagazzinoTests
    {
        /// <summary>
        /// xUnit creates a new instance for every test, so TakeUIContext runs before each one.
        /// </summary>
        public MagazzinoTests() => BusinessEngines.TakeUIContext();

        /// <summary>A new card as the server receives it for saving: the engine named by the menu item's "Type, Assembly" string, created through TypeHelper as EngineFactory does, holding the entity the client sent.</summary>
        private static CardEngineBase CardEngine(string engineQualifiedName, string itemName, string primaryKeyName, AbstractCardEntity entity)
        {
            // The engine is created by name through the non-public factory path, with itemName
            // passed alongside, instead of with new.
            var engine = (CardEngineBase)TypeHelper.CreateNonPublic(engineQualifiedName, itemName);
            // The configuration gives the engine its table and primary-key names, which here are
            // both taken from itemName and primaryKeyName.
            engine.SetCardEngineConfig(new CardEngineConfig { ItemName = itemName, TableName = itemName, PrimaryKeyName = primaryKeyName });
            // The menu item records the entity's assembly-qualified type name, as the configured
            // item would.
            engine.MenuItemInfo = new MenuItemConfig { Name = itemName, EntityQualifiedName = entity.GetType().AssemblyQualifiedName };
            // The entity is initialised and marked Added before it is handed over, so the engine
            // receives it as a new card.
            entity.Init(itemName, primaryKeyName);
            entity.EntityState = CardEntityState.Added;
            engine.SetBusinessEntity(entity);
            return engine;
        }

        /// <summary>The check the client window runs on a modal or report entity before it sends it to the server.</summary>
        private static MessageList CheckIsValid(object entity)
        {
            // Each call starts with its own list, so messages never carry over from an earlier
            // check of the same entity. The cast throws if the entity does not implement
            // IValidationEntity.
            var messages = new MessageList();
            ((IValidationEntity)entity).CheckIsValid(messages);
            return messages;
        }

        [Fact]
        public void A_new_fiscal_depot_is_accepted_with_its_warehouse_and_refused_without()
        {
            using (new ServerUserContext("mario"))
            {
                var deposito = new DepositiEntity();
                CardEngineBase engine = CardEngine("Pellarex.Magazzino.DepositiEngine, MagazzinoEngine", "Depositi", "CodDep", deposito);
                deposito.Deposito = "D01";
                deposito.Descrizione = "Deposito centrale";
                deposito.Fiscale = true;
                deposito.Magazzino = "M01";
                deposito.Tipologia = TipoDeposito.Interno;

                // A fiscal depot with warehouse M01 and type Interno passes, and the check marks
                // the entity validated.
                Assert.False(engine.ExecuteCheckEntity().HasErrors);
                Assert.True(deposito.IsValidated);

                // A warehouse made only of a blank counts as missing. The single error points at
                // the Magazzino property, and the validated flag is cleared again.
                deposito.Magazzino = " ";
                MessageList messages = engine.ExecuteCheckEntity();
                Assert.Equal("Magazzino", messages.Single().Property);
                Assert.False(deposito.IsValidated);
            }
        }

        [Fact]
        public void A_depot_is_refused_without_a_type_as_fiscal_third_party_stock_or_with_locations_and_no_coordinates()
        {
            using (new ServerUserContext("mario"))
            {
                var deposito = new DepositiEntity();
                CardEngineBase engine = CardEngine("Pellarex.Magazzino.DepositiEngine, MagazzinoEngine", "Depositi", "CodDep", deposito);
                deposito.Deposito = "D02";
                deposito.Descrizione = "Deposito terzi";
                deposito.Magazzino = "M01";
                deposito.Tipologia = TipoDeposito.Nessuno;
                // The type Nessuno is refused on its own, with one message on the TipoDeposito
                // property.
                Assert.Equal("TipoDeposito", engine.ExecuteCheckEntity().Single().Property);

                // Two errors are combined here. A third-party depot that is also fiscal is refused
                // on its type, and managing locations with no coordinate count gives a second
                // error on NumeroCoordinate, which is reported after the type error.
                deposito.Fiscale = true;
                deposito.Tipologia = TipoDeposito.ContoTerzi;
                deposito.GestisceUbicazioni = true;
                MessageList messages = engine.ExecuteCheckEntity();
                Assert.Equal(new[] { "TipoDeposito", "NumeroCoordinate" }, messages.Select(m => m.Property));
            }
        }

        [Fact]
        public void Price_history_completes_a_half_given_month_and_asks_for_product_unit_and_dates()
        {
            // The entity is created by name, as the client creates it.
            var storico = (StoricoPrezziEntity)TypeHelper.Create("Pellarex.Operativi.StoricoPrezziEntity, OperativiEntity");
            storico.Prodotto = "ART01";
            storico.UnitaMisura = "PZ";
            // Only the end date is given. The check fills the start with the first day of that
            // same month: the 10th of February gives the 1st of February.
            storico.DataDocumentoA = new DateTime(2024, 2, 10);

            Assert.True(CheckIsValid(storico).IsEmpty);
            Assert.Equal(new DateTime(2024, 2, 1), storico.DataDocumentoDa);

            storico.DataDocumentoDa = new DateTime(2024, 3, 5);
            // NullDateValue marks the end date as empty. The check then fills it with the last day
            // of the start date's month: the 5th of March gives the 31st of March.
            storico.DataDocumentoA = DBHelper.NullDateValue;
            Assert.True(CheckIsValid(storico).IsEmpty);
            Assert.Equal(new DateTime(2024, 3, 31), storico.DataDocumentoA);

            var vuoto = new StoricoPrezziEntity();
            // An empty entity gives three messages in this order. The two dates are reported
            // together, under one comma-joined property name.
            Assert.Equal(new[] { "Prodotto", "UnitaMisura", "DataDocumentoDa,DataDocumentoA" }, CheckIsValid(vuoto).Select(m => m.Property));
        }

        [Fact]
        public void Transport_cost_bands_are_refused_when_overlapping_reversed_or_empty_and_with_dates_out_of_order()
        {
            using (new ServerUserContext("mario"))
            {
                var categoria = new CategorieCostiTrasportiEntity();
                CardEngineBase engine = CardEngine("Pellarex.Trasporti.CategorieCostiTrasportiEngine, TrasportiEngine", "CategorieCostiTrasporti", "CodCatCosto", categoria);
                categoria.CodCatCosto = "C01";
                categoria.Descrizione = "Scaglioni a peso";
                categoria.TipoCalcolo = TipoCalcoloCostiTrasporto.CostoFisso;
                categoria.InizioValidita = new DateTime(2024, 1, 1);
                // An end date equal to the start date is accepted; only an end before the start is
                // refused.
                categoria.FineValidita = new DateTime(2024, 1, 1);
                categoria.CategorieCostiTrasportoRighe = new ObservableSlave1N<CategorieCostiTrasportoRighe>();
                // Bands 0–10 and 11–20 share no quantity, so they pass together.
                categoria.CategorieCostiTrasportoRighe.Add(new CategorieCostiTrasportoRighe { NrRiga = 1, QtaDa = 0, QtaA = 10 });
                categoria.CategorieCostiTrasportoRighe.Add(new CategorieCostiTrasportoRighe { NrRiga = 2, QtaDa = 11, QtaA = 20 });
                Assert.False(engine.ExecuteCheckEntity().HasErrors);

                // Four faults are added: no calculation type, an end date a day before the start,
                // and three band faults. Row 2 now starts at 10, which touches row 1's upper
                // bound. Row 3 runs from 30 down to 25. Row 4 is 0–0.
                categoria.TipoCalcolo = TipoCalcoloCostiTrasporto.NonDefinito;
                categoria.FineValidita = new DateTime(2023, 12, 31);
                categoria.CategorieCostiTrasportoRighe[1].QtaDa = 10;
                categoria.CategorieCostiTrasportoRighe.Add(new CategorieCostiTrasportoRighe { NrRiga = 3, QtaDa = 30, QtaA = 25 });
                categoria.CategorieCostiTrasportoRighe.Add(new CategorieCostiTrasportoRighe { NrRiga = 4, QtaDa = 0, QtaA = 0 });
                MessageList messages = engine.ExecuteCheckEntity();

                // The header errors come first, then the rows by number. An overlap is reported on
                // both rows of each pair: 1 with 2, and 1 with 4, since 0 lies inside 0–10. Row 3
                // is reversed but overlaps nothing. Row 4 lists its overlap before its empty-band
                // error.
                Assert.Equal(new[]
                {
                    "Selezionare una tipologia di calcolo",
                    "Fine Validità deve essere maggiore a Inizio Validità",
                    "Riga 1: Lo scaglione è sovrapposto con lo scaglione della riga 2",
                    "Riga 1: Lo scaglione è sovrapposto con lo scaglione della riga 4",
                    "Riga 2: Lo scaglione è sovrapposto con lo scaglione della riga 1",
                    "Riga 3: La Qta Da è maggiore della Qta A",
                    "Riga 4: Lo scaglione è sovrapposto con lo scaglione della riga 1",
                    "Riga 4: Definire le Qta dello scaglione",
                }, messages.Select(m => m.Text));
            }
        }

        [Fact]
        public void An_intrastat_list_print_takes_purchases_or_dispatches_from_2010_with_a_period()
        {
            using (var login = new ServerUserContext("mario"))
            {
                // The application date the login stores, from which a new print takes its year.
                login.Context.SetData("DataApp", new DateTime(2024, 5, 1));
                var lista = (ListaElenchiIntrastatEntity)TypeHelper.Create("Pellarex.Intrastat.ListaElenchiIntrastatEntity, IntrastatEntity");
                // A new print takes its year from the application date stored in the login
                // context.
                Assert.Equal(2024, lista.Anno);
                // The layouts of the IntraBis section, as the report engine reads them from the print's configuration.
                lista.ReportSources = new ReportSources { new ReportSource { Name = "AcquistiIntraBis" }, new ReportSource { Name = "CessioniIntraBis" } };
                lista.Anno = 2010;
                lista.Periodo = 3;
                lista.Elenco = TipoElencoIntrastat.Acquisti;
                Assert.True(CheckIsValid(lista).IsEmpty);
                lista.Elenco = TipoElencoIntrastat.Cessioni;
                Assert.True(CheckIsValid(lista).IsEmpty);
                // Choosing dispatches selects the matching IntraBis layout among the report
                // sources.
                Assert.Equal("CessioniIntraBis", lista.ReportSources.SelectedItem.Name);

                lista.Elenco = TipoElencoIntrastat.CallOffStock;
                lista.Anno = 2009;
                lista.Periodo = 0;
                // Three faults give three messages in this order: call-off stock is not an
                // accepted list type, a year before 2010 is refused, and period 0 is invalid.
                Assert.Equal(new[] { "Tipologia Elenco non valida", "Gestione valida a partire dal 2010", "Periodo non valido" }, CheckIsValid(lista).Select(m => m.Text));
            }
        }

        /// <summary>The client window of a document: it answers the warehouse causal read and keeps every server read and every message shown.</summary>
        private sealed class FinestraDocumento : IUICommandReceiver
        {
            public List<string> Letture { get; } = new List<string>();
            public List<Exception> Messaggi { get; } = new List<Exception>();

            public object Execute(IUICommand command)
            {
                // Every server read is logged by its first parameter. Only the warehouse causal
                // read gets an answer, an empty causal; every other read returns null.
                if (command.Key.StartsWith("GetEntityDataInfo"))
                {
                    Letture.Add((string)command.Params[0]);
                    if ((string)command.Params[0] == "CausaleMagazzinoResult")
                        return new CausaleMagazzinoResult { CausaleMagazzino = new CausaliMagazzino() };
                }
                // Messages shown to the user arrive as exceptions in the first parameter and are
                // kept so their text can be asserted.
                if (command.Key == "ShowUserMessage1")
                    Messaggi.Add((Exception)command.Params[0]);
                return null;
            }
        }

        /// <summary>
        /// A delivery note whose bill-of-materials row changes quantity: the manager's recalculation (DocumentoOperativoManager.CausaleCommessa.cs)
        /// asks CommandHelper for the explosion with the module DistintaBase; without that module in the licence the explosion is
        /// refused before it is read, the user is told, and the component rows stay as they were.
        /// </summary>
        [Fact]
        public void The_bill_of_materials_recalculation_of_a_document_is_refused_without_the_module_and_keeps_the_rows()
        {
            using (new ServerUserContext("mario"))
            {
                var padre = new RigaDocumentoDDTEmesso { IdRiga = 1, NumeroRiga = 1, Articolo = "KIT", Causale1 = "VEN", Quantita = 3 };
                // The component is tied to its kit through RigaCollegata, which equals the
                // parent's IdRiga 1.
                var componente = new RigaDocumentoDDTEmesso { IdRiga = 2, NumeroRiga = 2, Articolo = "VITE", RigaCollegata = 1, Quantita = 8 };
                var ddt = new DDTEmessoEntity { RigheDocumento = new ObservableSlave1N<RigaDocumentoDDTEmesso> { padre, componente } };
                var finestra = new FinestraDocumento();
                using (var manager = (UIManagerBase)TypeHelper.Create("Pellarex.Vendite.DDTEmessoManager, VenditeManager"))
                {
                    // The window is attached before Init, and the delivery note is then placed in
                    // mEntity by reflection.
                    manager.CommandReceiver = finestra;
                    ((IUIManager)manager).Init();
                    typeof(UIManagerBase).GetField("mEntity", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(manager, ddt);

                    // The non-public recalculation is invoked directly, with a decimal 2 and the
                    // kit row.
                    typeof(DocumentoOperativoManager).GetMethod("RicalcolaRigheDistintaBase", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(manager, new object[] { 2m, padre });

                    Assert.Equal("Modulo DistintaBase non abilitato.", finestra.Messaggi.Last().Message);
                    // The explosion is never read from the server, since the module check fails
                    // first.
                    Assert.DoesNotContain("EsplosioneDistintaBase", finestra.Letture);
                    // The rows are the same two instances in the same order, the component keeps
                    // its quantity of 8, and no error rows are recorded.
                    Assert.Equal(new[] { padre, componente }, ddt.RigheDocumento);
                    Assert.Equal(8, componente.Quantita);
                    Assert.Empty(ddt.RigheErrore);
                }
            }
        }

        // A row in boxes of 12 asks its lot details with the article's base unit beside the base quantity.
        [Fact]
        public void An_inspection_row_in_boxes_asks_its_lot_details_with_the_articles_base_unit()
        {
            // Two boxes at a conversion factor of 12 make the base quantity of 24 pieces.
            var riga = new RigaSelezioneGenerazioneRapportiCollaudo
            {
                Articolo = "ART1",
                UnitaMisura = "CF",
                UnitaMisuraBase = "PZ",
                Quantita = 2m,
                QuantitaBase = 24m,
                FattoreConversione = 12m,
                GestitoLotti = true
            };

            // The details are generated from an empty result, so the units can only come from the
            // row itself.
            ParametriDettagli parametri = new GenerazioneRapportiCollaudoEntity().GeneraParametriDettagli(riga, new DettagliRigaGenerazioneRapportiCollaudoResult());

            // Both units are passed on: the row's unit CF and the article's base unit PZ.
            Assert.Equal("CF", parametri.UnitaMisura);
            Assert.Equal("PZ", parametri.UnitaMisuraBase);
        }

        [Fact]
        public void An_intrastat_list_opened_with_per_document_detail_keeps_its_stored_counterparty()
        {
            using (var login = new ServerUserContext("mario"))
            {
                login.Context.SetData("DataApp", new DateTime(2024, 5, 1));
                // The sources include the per-document detail layout, and counterparty 42 is
                // already stored, as for a saved print being reopened.
                var lista = new ListaElenchiIntrastatEntity { ReportSources = new ReportSources { new ReportSource { Name = "AcquistiIntraBis" }, new ReportSource { Name = "AcquistiIntraBisDettaglio" } } };
                lista.Elenco = TipoElencoIntrastat.Acquisti;
                lista.DettaglioDocumento = true;
                lista.IdAnagrafica = 42;
                using (var manager = new ListaElenchiIntrastatManager())
                {
                    typeof(UIManagerBase).GetField("mEntity", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(manager, lista);

                    // OnDataLoaded is invoked as after a load. It must not clear the counterparty,
                    // it must point the lookup at suppliers for a purchases list, and it must
                    // leave the lookup editable.
                    typeof(ListaElenchiIntrastatManager).GetMethod("OnDataLoaded", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(manager, null);

                    Assert.Equal(42, lista.IdAnagrafica);
                    Assert.Equal("AnagraficaFornitori", manager.Controparte.ViewName);
                    Assert.False(manager.Controparte.IsReadOnly);
                }
            }
        }

        [Fact]
        public void Delivery_charges_spread_over_the_intrastat_rows_skip_a_row_left_out_and_are_taken_once()
        {
            // Converting from euro to euro at rate 1 with two decimals leaves every amount
            // unchanged.
            var euro = new Valuta { NumeroDecimali = 2, ArrotondamentoTipo = TipoArrotondamento.AverageCurrency };
            var cambio = new Cambio(euro, euro, 1m, new DateTime(2026, 3, 2), false);
            // The first invoice row is left out of the Intrastat data; the two after it take the charges.
            var righe = new List<ParametriGenerazioneIntrastatRiga>
            {
                new ParametriGenerazioneIntrastatRiga { IdRiga = 1, TipoRiga = TipoRigaDocumento.Riga, TipoDocumentoCollegato = TipologiaDocumento.Fattura, NonGenerareDatiIntrastat = true },
                new ParametriGenerazioneIntrastatRiga { IdRiga = 2, TipoRiga = TipoRigaDocumento.Riga, TipoDocumentoCollegato = TipologiaDocumento.Fattura },
                new ParametriGenerazioneIntrastatRiga { IdRiga = 3, TipoRiga = TipoRigaDocumento.Riga, TipoDocumentoCollegato = TipologiaDocumento.Fattura },
            };
            // Only rows 2 and 3 have goods rows, each worth 100. Row 1 is flagged
            // NonGenerareDatiIntrastat and has no goods row.
            var beni = new List<RigaIntrastatBeni>
            {
                new RigaIntrastatBeni { RigaDocumentoCollegata = 2, ImportoDocumento = 100m },
                new RigaIntrastatBeni { RigaDocumentoCollegata = 3, ImportoDocumento = 100m },
            };

            new TestaIntrastat().RipartisciSpeseConsegna(TipoRipartizioneSpeseIntrastat.RipartisciImporto, 10m, beni, righe, cambio, false, true, null);

            // The charges of 10, spread over two equal amounts of 100, give 5 to each goods row.
            Assert.Equal(new[] { 5m, 5m }, beni.Select(b => b.SpeseRipartite));
            // Each amount becomes 100 + 5 = 105, so the share is added exactly once.
            Assert.Equal(new[] { 105m, 105m }, beni.Select(b => b.Importo));
        }
    }
}
