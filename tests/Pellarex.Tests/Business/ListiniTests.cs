using System;
using System.Linq;
using Pellarex.Listini;
using Xunit;

namespace Pellarex.Tests.Business
{
    /// <summary>The validity dates a price list's copy (068) needs before it is duplicated.</summary>
    public class ListiniTests
    {
        [Fact]
        public void A_price_list_validity_is_copied_only_with_both_its_dates()
        {
            var duplica = new DuplicaValiditaListinoEntity { DataInizioValidita = new DateTime(2026, 1, 1), DataFineValidita = new DateTime(2026, 12, 31) };
            Assert.True(BusinessEngines.Check(duplica).IsEmpty);

            // Sorted because the order of the two date messages is not part of the rule; an entity
            // with neither date yields exactly these two.
            Assert.Equal(new[] { "Inserire data fine validità", "Inserire data inizio validità" },
                BusinessEngines.Check(new DuplicaValiditaListinoEntity()).Select(m => m.Text).OrderBy(t => t));
        }
    }
}
