/*
 * Builds the reminder type engine with BusinessEngines.Card, keyed on TipoSollecito, and runs its
 * check on a card that has only its key.
 */
using System.Linq;
using Pellarex.EstroAF;
using Pellarex.Solleciti;
using Pellarex.Tests.Core;
using Xunit;

namespace Pellarex.Tests.Business
{
    /// <summary>The reminder type card (102) checked by its engine (015) before it is saved.</summary>
    public class SollecitiTests
    {
        [Fact]
        public void A_reminder_type_without_its_description_is_refused()
        {
            using (new ServerUserContext("mario"))
            {
                var tipologia = new TipologieSollecitiEntity { TipoSollecito = 1 };
                var engine = BusinessEngines.Card("Pellarex.Solleciti.TipologieSollecitiEngine", "TipologieSolleciti", "TipoSollecito", tipologia);

                // Single fails the test if the engine reports anything besides the missing
                // description.
                MessageItem message = engine.ExecuteCheckEntity().Single();

                Assert.Equal("Descrizione", message.Property);
                // The refused card stays not validated.
                Assert.False(tipologia.IsValidated);
            }
        }
    }
}
