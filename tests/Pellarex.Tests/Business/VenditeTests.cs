/*
 * Drives sales and statistics engines and UI managers through their non-public members: engine
 * steps through Call, manager fields and handlers through reflection, and data-layer query
 * building through LivelliFatturato. Fields such as mEntity are set directly to give an engine or
 * manager the state it would otherwise receive from its window. Tests that depend on default dates
 * fill DataApp in a ServerUserContext before the entity or handler runs.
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
using Pellarex.Magazzino;
using Pellarex.Statistiche;
using Pellarex.Tests.Core;
using Pellarex.Vendite;
using Xunit;

namespace Pellarex.Tests.Business
{
    /// <summary>The check of the wizard that turns orders and quotes into invoices (059) at its settings step, a packing list's numbering (059), the packaging levy of invoiced orders (201) and the parcel limit of a packing-list move (201).</summary>
    public class VenditeTests
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so this runs before every test.
        /// </summary>
        public VenditeTests() => BusinessEngines.TakeUIContext();

        /// <summary>A private or protected step of an engine, called as the engine itself calls it.</summary>
        private static object Call(object engine, string method, params object[] args)
        {
            try
            {
                // The method is looked up by name only, so it must not be overloaded; GetMethod
                // throws AmbiguousMatchException if it is.
                return engine.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(engine, args);
            }
            catch (TargetInvocationException e)
            {
                // The engine's own exception is rethrown in place of the reflection wrapper.
                throw e.InnerException;
            }
        }

        /// <summary>
        /// When subject, a net weight of 200 with a 25% exemption gives 200 × (1 − 0.25) = 150.
        /// When not subject, the quantity stays 0.
        /// </summary>
        [Theory]
        [InlineData(true, 25, 150)]
        [InlineData(false, 0, 0)]
        public void An_invoiced_order_row_gets_the_levy_quantity_only_when_party_and_article_are_subject(bool soggetto, decimal esenzione, decimal quantitaConai)
        {
            var engine = TypeHelper.CreateNonPublic("Pellarex.Vendite.FatturazioneOrdiniEngine, Pellarex.Business", "FatturazioneOrdini");
            var riga = new RigaDocumentoFatturaEmessa { PesoNetto = 200, PercentualeEsenzioneConai = esenzione };
            var rigaOrdine = new RigaDocumentoFatturazioneOrdini { FlagSoggettoConaiAnagrafico = soggetto, SoggettoConai = soggetto };

            // The step writes QuantitaConai on the invoice row from the order row's flags.
            Call(engine, "ImpostaCONAI", riga, rigaOrdine);

            Assert.Equal(quantitaConai, riga.QuantitaConai);
        }

        [Fact]
        public void Moving_articles_into_a_parcel_is_refused_past_the_maximum_count_of_the_destination_parcel()
        {
            var engine = TypeHelper.CreateNonPublic("Pellarex.Vendite.SpostamentoArticoloPackingListEngine, Pellarex.Business", "SpostamentoArticoloPackingList");
            var spostamento = new SpostamentoArticoloPackingListEntity
            {
                ControlloRiempimentoColloSuNumeroConfezioni = true,
                NumeroCollo = "C1",
                DettagliMovimentazionePacking = new List<RigaDettaglioMovimentazionePackingListAssegnazione>
                {
                    new RigaDettaglioMovimentazionePackingListAssegnazione { ColloPadre = "C2", TipologiaConfezione = "BOX", QtaDettaglio = 3 }
                }
            };
            // The entity is placed straight into the engine's private field, where the step reads
            // it.
            typeof(ModalEngineBase).GetField("mEntity", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(engine, spostamento);
            // The BOX type allows at most 4 boxes in a parcel.
            var confezioni = new List<RigaConfezioneArticolo> { new RigaConfezioneArticolo { CodTipologiaConfezione = "BOX", NrMassumoConfezioni = 4 } };

            // The parcel the rows go into (the moved row's ColloFiglio) already holds 3 boxes of at most 4.
            object[] args = { 0m, 0m, "C2", 2m, 2m, "BOX", confezioni, null };
            // The args array is passed as is, so the message the step writes into its last
            // parameter comes back in args[7]. Moving 2 more boxes into a parcel that already
            // holds 3 goes past the limit of 4.
            Assert.False((bool)Call(engine, "ControlloVolumeCollo", args));
            Assert.Contains("supera il numero massimo", (string)args[7]);
        }

        [Fact]
        public void The_invoicing_wizard_needs_the_document_generation_chosen_at_its_settings_step()
        {
            var generazione = new GenerazioneOrdiniFatturazionePreventiviEntity { CurrentState = "Impostazioni" };
            // At the settings step, choosing nothing gives exactly one message.
            Assert.Contains("nessuna operazione", BusinessEngines.Check(generazione).Single().Text);

            generazione.GeneraDocumento = true;
            // Choosing document generation clears that message.
            Assert.True(BusinessEngines.Check(generazione).IsEmpty);
        }

        [Fact]
        public void A_packing_list_read_again_keeps_its_number_and_only_a_new_one_takes_the_next()
        {
            var packingList = new PackingListEntity { NumeroDocumento = "PL/5" };
            var prossimo = new NumerazioneDocumento(true) { NumeroCompleto = "PL/8" };

            // PackingListEngine passes false when it reads a saved packing list, true when it numbers a new one.
            packingList.SetNumerazioneDocumento(prossimo, false);
            // A packing list read again keeps its own number, although it still stores the
            // numbering it was given.
            Assert.Equal("PL/5", packingList.NumeroDocumento);
            Assert.Same(prossimo, packingList.NumerazioneDocumentoEDI);

            packingList.SetNumerazioneDocumento(prossimo, true);
            // Only a new packing list takes the full number of the numbering.
            Assert.Equal("PL/8", packingList.NumeroDocumento);
        }

        /// <summary>The document-side level columns of the turnover-against-budget query, built as AnalisiDinamicheBudgetEngine's data layer builds them.</summary>
        private static string LivelliFatturato(TipoValoreCriterioBudget primo, TipoValoreCriterioBudget secondo)
        {
            // The data layer is created for the budget-analysis item.
            var dataLayer = (StatisticheDataLayer)TypeHelper.CreateNonPublic("Pellarex.Statistiche.StatisticheDataLayer, Pellarex.Business", "AnalisiDinamicheBudget");
            // The private builder returns the SQL text of the level columns.
            return (string)typeof(StatisticheDataLayer).GetMethod("CostruisciQuerySelectFatturato", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(dataLayer, new object[] { primo, secondo });
        }

        [Fact]
        public void Sales_by_agent_group_the_documents_by_their_agent_and_not_by_their_customer()
        {
            // The agent is tried as the first level and as the second level.
            string agentePrimo = LivelliFatturato(TipoValoreCriterioBudget.IdAgente, TipoValoreCriterioBudget.CodArt);
            string agenteSecondo = LivelliFatturato(TipoValoreCriterioBudget.CodArea, TipoValoreCriterioBudget.IdAgente);

            // In each position, the agent text must differ from the customer text and must read
            // T.IdAgente.
            Assert.NotEqual(LivelliFatturato(TipoValoreCriterioBudget.IdCliente, TipoValoreCriterioBudget.CodArt), agentePrimo);
            Assert.NotEqual(LivelliFatturato(TipoValoreCriterioBudget.CodArea, TipoValoreCriterioBudget.IdCliente), agenteSecondo);
            Assert.Contains("T.IdAgente", agentePrimo);
            Assert.Contains("T.IdAgente", agenteSecondo);
        }

        [Fact]
        public void The_deferred_invoicing_wizard_offers_only_non_accompanying_invoice_properties_for_the_invoices_it_makes_from_delivery_notes()
        {
            using (var login = new ServerUserContext("mario"))
            using (var manager = new FatturazioneDifferitaManager())
            {
                // The application date is set before the handler runs.
                login.Context.SetData("DataApp", new DateTime(2026, 3, 2));
                // The entity and the document properties are placed in the managers' private
                // fields, because the filter handler reads them.
                typeof(UIManagerBase).GetField("mEntity", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(manager, new FatturazioneDifferitaEntity());
                typeof(DocumentMorphingManager).GetField("mProprietaDocumento", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(manager, new ProprietaDocumentoOperativo());
                var arg = new BrowserFilterArg("ProprietaDestinazione", 0) { Filters = new DataParameters() };

                typeof(DocumentMorphingManager).GetMethod("ProprietaDestinazione_BrowserFilter", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(manager, new object[] { arg });

                // The ?. gives null if no Accompagnatoria filter comes back, and null fails the
                // comparison with false.
                Assert.Equal(false, arg.Filters["Accompagnatoria"]?.Value);
            }
        }

        // A new picking-list run takes its delivery range from the DynamicDate defaults.
        [Fact]
        public void A_new_picking_list_run_takes_the_whole_year_as_its_expected_delivery_range()
        {
            using (var login = new ServerUserContext("mario"))
            {
                login.Context.SetData("DataApp", new DateTime(2026, 3, 2));

                // The entity is created after DataApp is set, so its defaults use 2 March 2026.
                var picking = new PickingListEntity();

                // The range covers the whole application year, from 1 January to 31 December 2026.
                Assert.Equal(new DateTime(2026, 1, 1), picking.DataPresuntaConsegnaDa);
                Assert.Equal(new DateTime(2026, 12, 31), picking.DataPresuntaConsegnaA);
            }
        }

        // The material grouping lookup of a CONAI contribution card lists the entries that are not obsolete, as the
        // periodic CONAI declaration's lookup does.
        [Fact]
        public void The_material_grouping_lookup_of_a_conai_contribution_card_lists_the_entries_not_obsolete()
        {
            using (new ServerUserContext("mario"))
            using (var manager = new ContributoConaiManager())
            {
                // The card's material, CA, is what the lookup should filter on.
                typeof(UIManagerBase).GetField("mEntity", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(manager, new ContributoConaiEntity { Materiale = "CA" });
                var arg = new BrowserFilterArg("MaterialeRaggruppamento", 0) { Filters = new DataParameters() };

                typeof(ContributoConaiManager).GetMethod("MaterialeRaggruppamento_BrowserFilter", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(manager, new object[] { arg });

                DataParameter obsoleto = arg.Filters["Obsoleto"];
                // The obsolete filter must use Equal with false, so only entries that are not
                // obsolete are listed.
                Assert.Equal(Operator.Equal, obsoleto.Operator);
                Assert.Equal(false, obsoleto.Value);
                // The material code is copied from the card into the lookup filter.
                Assert.Equal("CA", arg.Filters["CodMateriale"].Value);
            }
        }
    }
}
