/*
 * Tests price-list rules without a database. A validity copy entity is checked through
 * BusinessEngines.Check. A ListinoManager is given a list directly through its private mEntity
 * field, and its non-public OnDataChanged is invoked the way the window triggers it. A promotion
 * row is deserialized from JSON with a plain Newtonsoft serializer.
 */
using System;
using System.Linq;
using System.Reflection;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.Listini;
using Pellarex.Tests.Core;
using Xunit;

namespace Pellarex.Tests.Business
{
    /// <summary>The validity dates a price list's copy (068) needs before it is duplicated, and the markup its card leaves editable.</summary>
    public class ListiniTests
    {
        [Fact]
        public void A_price_list_validity_is_copied_only_with_both_its_dates()
        {
            // Both validity dates are set, so the check must return no message at all.
            var duplica = new DuplicaValiditaListinoEntity { DataInizioValidita = new DateTime(2026, 1, 1), DataFineValidita = new DateTime(2026, 12, 31) };
            Assert.True(BusinessEngines.Check(duplica).IsEmpty);

            // An empty entity lacks both dates, so there are two messages. They are sorted by text
            // so that the assertion does not depend on the order in which Check reports them.
            Assert.Equal(new[] { "Inserire data fine validità", "Inserire data inizio validità" },
                BusinessEngines.Check(new DuplicaValiditaListinoEntity()).Select(m => m.Text).OrderBy(t => t));
        }

        [Fact]
        public void Changing_the_list_type_locks_the_markup_of_supplier_lists_as_loading_does_and_unlocks_it_for_client_lists()
        {
            using (new ServerUserContext("mario"))
            using (var manager = new ListinoManager())
            {
                var listino = new ListinoEntity { TipoListino = TipoListino.AziendaleFornitore };
                // The list is written straight into the manager's private mEntity field. This way
                // OnDataChanged works on it with no server load.
                typeof(UIManagerBase).GetField("mEntity", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(manager, listino);
                MethodInfo onDataChanged = typeof(ListinoManager).GetMethod("OnDataChanged", BindingFlags.NonPublic | BindingFlags.Instance);

                // A change of TipoListino is simulated for a supplier list, which must leave the
                // markup field read-only.
                onDataChanged.Invoke(manager, new object[] { new DataChangedEventArgs { Property = "TipoListino" } });
                Assert.True(manager.Ricarico.IsReadOnly);

                // The same instance is switched to a client list and the same change event is
                // raised again. The markup must become editable, so the lock is recomputed on each
                // change and not only set once.
                listino.TipoListino = TipoListino.AnagraficoCliente;
                onDataChanged.Invoke(manager, new object[] { new DataChangedEventArgs { Property = "TipoListino" } });
                Assert.False(manager.Ricarico.IsReadOnly);
            }
        }

        // The application server reads a request body with Newtonsoft's default settings (JsonNetFormatter), which name a data
        // contract's members by their DataMember names.
        [Fact]
        public void A_promotion_row_read_by_the_application_server_keeps_its_article_apart_from_its_other_codes()
        {
            // The JSON key is RP42, not Articolo, so the assertion holds only if the serializer
            // maps members by their data-contract names.
            var riga = new Newtonsoft.Json.JsonSerializer().Deserialize<RigaPromozione>(new Newtonsoft.Json.JsonTextReader(new System.IO.StringReader("{\"RP42\":\"ART1\"}")));

            Assert.Equal("ART1", riga.Articolo);
        }
    }
}
