/*
 * Builds the payee causale engine with BusinessEngines.Card, which creates it by type name, gives
 * it its card configuration and binds the entity, then runs the engine's own check and expects one
 * refusal.
 */
using System.Linq;
using Pellarex.EstroAF;
using Pellarex.Percipienti;
using Pellarex.Tests.Core;
using Xunit;

namespace Pellarex.Tests.Business
{
    /// <summary>The Enasarco rule of the payee causale (058) checked by its engine (085) before it is saved.</summary>
    public class PercipientiTests
    {
        [Fact]
        public void An_enasarco_percentage_needs_the_account_of_the_payees_contribution()
        {
            using (new ServerUserContext("mario"))
            {
                // An Enasarco percentage is given while ContributoEnasarcoAgente is left empty,
                // which is the case the single expected message names.
                var causale = new CausaliPercipientiEntity
                {
                    Causale = "PROF",
                    Descrizione = "Professionisti",
                    ContoErario = "2.10.05",
                    IvaParcella = "22",
                    IvaParcellaNonImponibile = "N2",
                    PercentualeEnasarco = 8.5m,
                    PercentualeImponibileEnasarco = 50m
                };
                var engine = BusinessEngines.Card("Pellarex.Percipienti.CausaliPercipientiEngine", "CausaliPercipienti", "Causale", causale);

                MessageItem message = engine.ExecuteCheckEntity().Single();

                Assert.Equal("ContributoEnasarcoAgente", message.Property);
                // A failed check leaves the entity not validated.
                Assert.False(causale.IsValidated);
            }
        }
    }
}
