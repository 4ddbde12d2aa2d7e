using System.Linq;
using Pellarex.Acquisti;
using Pellarex.EstroAF;
using Xunit;

namespace Pellarex.Tests.Business
{
    /// <summary>The document class a purchase request (077) needs when it is added or changed.</summary>
    public class AcquistiTests
    {
        [Fact(Skip = "Written before the library built; fails under Mono on its setup (see README), not yet settled")]
        public void A_purchase_request_added_or_changed_needs_its_class()
        {
            var richiesta = new RichiestaDiAcquistoEntity();
            richiesta.Init("RichiestaDiAcquisto", "IdDocumento");
            richiesta.EntityState = CardEntityState.Added;
            Assert.Equal("ClasseRDA", BusinessEngines.Check(richiesta).Single().Property);

            richiesta.ClasseRDA = "RDA";
            Assert.True(BusinessEngines.Check(richiesta).IsEmpty);
        }
    }
}
