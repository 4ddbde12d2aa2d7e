using Pellarex.Anticipay;
using Pellarex.EstroAF.Core;
using Xunit;

namespace Pellarex.Tests.Business
{
    /// <summary>The Anticipay data layer (159), created as DataLayerFactory creates it, turning a service error into the text shown to the user.</summary>
    public class AnticipayTests
    {
        [Fact]
        public void A_service_error_is_shown_without_its_json_braces_newlines_and_backslashes()
        {
            var dataLayer = (AnticipayDataLayer)TypeHelper.CreateNonPublic("Pellarex.Anticipay.AnticipayDataLayer, Pellarex.Business", "DatiAnticipay");

            Assert.Equal("Attenzione:   \"MSG\": \"Partita IVA non valida\"", dataLayer.DecodificaMessaggioErrore("{\n  \\\"MSG\\\": \"Partita IVA non valida\"\n}"));
        }
    }
}
