/*
 * Runs the receivables schedule entity's own validation on its date fields: two end dates are
 * required, and the start of open instalments may not fall after its end.
 */
using System;
using System.Linq;
using Pellarex.Scadenziari;
using Xunit;

namespace Pellarex.Tests.Business
{
    /// <summary>The date filters the receivables schedule (143) checks before it is printed.</summary>
    public class ScadenziarioTests
    {
        [Fact]
        public void The_schedule_needs_its_end_dates_and_a_start_not_after_the_end()
        {
            var scadenziario = new ScadenziarioAttivoEntity { RateAperteFinoAl = new DateTime(2026, 6, 30), RateChiuseAl = new DateTime(2026, 6, 30) };
            Assert.True(BusinessEngines.Check(scadenziario).IsEmpty);

            // A start one day after the end of open instalments is refused on the start field, not
            // on the end.
            scadenziario.RateAperteDal = new DateTime(2026, 7, 1);
            Assert.Equal("RateAperteDal", BusinessEngines.Check(scadenziario).Single().Property);

            var vuoto = new ScadenziarioAttivoEntity();
            // A blank entity fails once on each required end date; sorting makes the check
            // independent of message order, and neither start date is named.
            Assert.Equal(new[] { "RateAperteFinoAl", "RateChiuseAl" }, BusinessEngines.Check(vuoto).Select(m => m.Property).OrderBy(p => p));
        }
    }
}
