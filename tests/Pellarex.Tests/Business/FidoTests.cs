/*
 * Checks the bounds on the acceptable-risk percentage through BusinessEngines.Check, which runs
 * the entity's own CheckIsValid into a fresh message list.
 */
using System.Linq;
using Pellarex.Fido;
using Xunit;

namespace Pellarex.Tests.Business
{
    /// <summary>The acceptable-risk percentage the customer credit print (108) checks before it runs.</summary>
    public class FidoTests
    {
        [Fact]
        public void The_acceptable_risk_is_a_percentage_from_0_to_100()
        {
            // Both ends, 100 and 0, pass with no message, so the range is inclusive.
            var stampa = new StampaFidoClienteEntity { PercentualeRischioAccettabile = 100m };
            Assert.True(BusinessEngines.Check(stampa).IsEmpty);
            stampa.PercentualeRischioAccettabile = 0m;
            Assert.True(BusinessEngines.Check(stampa).IsEmpty);

            // Just past each end, half a point above and a hundredth below, gives exactly one
            // message whose text names the range.
            stampa.PercentualeRischioAccettabile = 100.5m;
            Assert.Contains("compreso tra 0 e 100", BusinessEngines.Check(stampa).Single().Text);
            stampa.PercentualeRischioAccettabile = -0.01m;
            Assert.Contains("compreso tra 0 e 100", BusinessEngines.Check(stampa).Single().Text);
        }
    }
}
