/*
 * Tests of agent figures on sales documents. They cover the discount and commission a
 * RigaDettaglioAgenti works out from a row's amounts, and how ScadenzaProvvigioneDataLayer splits
 * an agent's commission over the opening and closing deadlines. They also cover the checks of the
 * commission matrix card and the layout rule of the commission category card. The calculation
 * tests need no user context. The card tests open a ServerUserContext and reach non-public members
 * by reflection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Pellarex.Agenti;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Scadenziario;
using Pellarex.Tests.Core;
using Xunit;

namespace Pellarex.Tests.Business
{
    /// <summary>An agent's discount and commission on a sales row (154), its split over the deadlines (054), and the commission matrix card checked by its engine (145).</summary>
    public class AgentiTests
    {
        /// <summary>
        /// The expected values are 5% of the taxable amount. With a gross amount that is 1000 less
        /// 20 and less the 12 discount: 968 × 5% = 48.40. With a net amount it is 1000 less 20
        /// only: 980 × 5% = 49.00.
        /// </summary>
        [Theory]
        [InlineData(true, 48.40)]
        [InlineData(false, 49.00)] // a net taxable amount takes no discount adjustment, in either currency
        public void The_agents_commission_is_taken_on_the_taxable_amount_net_of_conai_and_of_the_agents_discount(bool imponibileLordo, double provvigione)
        {
            var euro = new Valuta { NumeroDecimali = 2, ArrotondamentoTipo = TipoArrotondamento.AverageCurrency };
            // Euro to euro at rate 1, so ImportoProvvigione and ImportoProvvigioneVB must come out
            // equal.
            var cambio = new Cambio(euro, euro, 1m, new DateTime(2026, 3, 2), false);
            var agente = new RigaDettaglioAgenti { Sconto = 10m, Provvigione = 5m };

            // The flag is passed only to CalcolaProvvigione, so both cases expect the same
            // discount of 12.
            agente.CalcolaSconto(cambio, 10m, 12.50m, 5m);
            agente.CalcolaProvvigione(cambio, 1000m, 1000m, 20m, 20m, imponibileLordo);

            Assert.Equal(12m, agente.ImportoSconto);
            Assert.Equal((decimal)provvigione, agente.ImportoProvvigione);
            Assert.Equal((decimal)provvigione, agente.ImportoProvvigioneVB);
        }

        [Fact]
        public void The_commission_on_the_closing_deadlines_adds_up_to_the_agents_commission_as_on_the_opening_ones()
        {
            var euro = new Valuta { NumeroDecimali = 2, ArrotondamentoTipo = TipoArrotondamento.AverageCurrency };
            var cambio = new Cambio(euro, euro, 1m, new DateTime(2026, 3, 2), false);
            var agenti = new List<RigaDettaglioAgenti> { new RigaDettaglioAgenti { IdAnagrafica = 7, ImportoProvvigione = 100m, ImportoProvvigioneVB = 100m } };
            // Three opening instalments totalling 1000, with ids 1 to 3. The closing ones below
            // carry the same amounts on the credit side with ids 11 to 13, so the asserts can tell
            // the two sets apart by IdScadenza.
            var apertura = new[] { 333.33m, 333.33m, 333.34m }.Select((importo, i) => new RigaScadenza { IdScadenza = i + 1, NumeroRata = (short)(i + 1), ImportoDare = importo }).ToList();
            var chiusura = new[] { 333.33m, 333.33m, 333.34m }.Select((importo, i) => new RigaScadenza { IdScadenza = i + 11, NumeroRata = (short)(i + 1), ImportoAvere = importo }).ToList();
            // As DocumentoVenditaEngine's CreateDataLayer makes it.
            var dataLayer = (ScadenzaProvvigioneDataLayer)TypeHelper.CreateNonPublic("Pellarex.Agenti.ScadenzaProvvigioneDataLayer, Pellarex.Business", "ScadenzaProvvigioneDataLayer");

            // Each instalment takes its share of the 100 commission. 333.34 × 100 / 1000 = 33.334
            // would round to 33.33, yet the last one expects 33.34, so each side adds up to
            // exactly 100.
            var righe = dataLayer.EstraiProvvigioneAgenti(agenti, apertura, chiusura, cambio, 1000m, 0m);

            Assert.Equal(new[] { 33.33m, 33.33m, 33.34m }, righe.Where(r => r.IdScadenza < 10).Select(r => r.ImportoProvvigione));
            Assert.Equal(new[] { 33.33m, 33.33m, 33.34m }, righe.Where(r => r.IdScadenza > 10).Select(r => r.ImportoProvvigione));
        }

        [Fact]
        public void A_commission_matrix_row_needs_two_categories_and_its_commission_category()
        {
            using (new ServerUserContext("mario"))
            {
                var matrice = new MatriceProvvigioniAgentiEntity { CategoriaAgente = "A1" };
                var engine = BusinessEngines.Card("Pellarex.Agenti.MatriceProvvigioniAgentiEngine", "MatriceProvvigioniAgenti", "IdProvvigioneCategoria", matrice);

                // With only the agent category set, a single check run reports both missing-data
                // messages and leaves the entity unvalidated.
                MessageList messages = engine.ExecuteCheckEntity();

                Assert.Contains(messages, m => m.Text == "Inserire almeno due categorie");
                Assert.Contains(messages, m => m.Text == "L'informazione sulla categoria di provvigione è obbligatoria");
                Assert.False(matrice.IsValidated);

                matrice.CategoriaCliente = "C1";
                matrice.CategoriaProvvigione = "P1";
                Assert.True(BusinessEngines.Check(matrice).IsEmpty);
            }
        }

        [Theory]
        [InlineData(TipoScalaProvvigione.ValoreUnitario, "ScalaSconti")]
        [InlineData(TipoScalaProvvigione.PercentualeSconto, "ScalaValori")]
        public void A_commission_category_shows_the_scale_of_its_own_type_and_hides_the_other_scale_and_the_fixed_percentage(TipoScalaProvvigione tipo, string altraScala)
        {
            using (new ServerUserContext("mario"))
            using (var manager = new CategorieProvvigioniManager())
            {
                // Setting the private mEntity field gives the manager an entity without loading a
                // card. The private OnDataChanged handler then runs as if the scale type had just
                // changed.
                typeof(UIManagerBase).GetField("mEntity", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(manager, new CategorieProvvigioniEntity { TipoScalaProvvigione = tipo });

                typeof(CategorieProvvigioniManager).GetMethod("OnDataChanged", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(manager, new object[] { new DataChangedEventArgs { Property = "TipoScalaProvvigione" } });

                // OrderBy keeps the comparison independent of the order in which the containers
                // were hidden; PercentualeFissa sorts before either scale name.
                Assert.Equal(new[] { "PercentualeFissa", altraScala }, manager.DynamicContainers.HiddenContainers.OrderBy(n => n));
            }
        }
    }
}
