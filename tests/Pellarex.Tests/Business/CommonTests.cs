/*
 * Tests of common static helpers and small value types that the module engines call: how a list of
 * outcomes combines into one, how an analytic amount gets its sign, currency conversion and
 * rounding, document numbering with a prefix and suffix, and the product search key. Each test
 * calls a helper or builds one object, then asserts on the results, with no shared state and no
 * user context.
 */
using System;
using System.Collections.Generic;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Xunit;

namespace Pellarex.Tests.Business
{
    /// <summary>Rules of the common business parts (012) that the modules' engines and entities call.</summary>
    public class CommonTests
    {
        [Fact]
        public void The_outcome_of_a_report_fails_on_one_failed_check_and_passes_only_when_all_passed()
        {
            // One Negativo makes the total Negativo, even next to Positivo and Nessuno.
            Assert.Equal(Esito.Negativo, UtilityGestionale.GetEsitoTotale(new List<Esito> { Esito.Positivo, Esito.Negativo, Esito.Nessuno }));
            Assert.Equal(Esito.Positivo, UtilityGestionale.GetEsitoTotale(new List<Esito> { Esito.Positivo, Esito.Positivo }));
            // One Nessuno among Positivo outcomes gives Nessuno, so Positivo needs every outcome
            // to be Positivo, and an empty list gives Nessuno.
            Assert.Equal(Esito.Nessuno, UtilityGestionale.GetEsitoTotale(new List<Esito> { Esito.Positivo, Esito.Nessuno }));
            Assert.Equal(Esito.Nessuno, UtilityGestionale.GetEsitoTotale(new List<Esito>()));
        }

        [Fact]
        public void An_analytic_amount_keeps_its_sign_on_the_dare_side_of_a_cost_and_the_avere_side_of_a_revenue()
        {
            // An Attivo amount of +100 on a purchase register stays +100 for a cost and turns to
            // -100 for a revenue; the Passivo pair, with -100 and no register or sign, gives -100
            // for a cost and +100 for a revenue.
            Assert.Equal(100m, UtilityGestionale.AggiustaSegnoImporto(SezioneBilancio.Attivo, 100m, 100m, TipoRegistro.Acquisti, Segno.Positivo, TipoRipartoAnalitico.Costo));
            Assert.Equal(-100m, UtilityGestionale.AggiustaSegnoImporto(SezioneBilancio.Attivo, 100m, 100m, TipoRegistro.Acquisti, Segno.Positivo, TipoRipartoAnalitico.Ricavo));
            Assert.Equal(-100m, UtilityGestionale.AggiustaSegnoImporto(SezioneBilancio.Passivo, 100m, -100m, TipoRegistro.Nessuno, Segno.Nessuno, TipoRipartoAnalitico.Costo));
            Assert.Equal(100m, UtilityGestionale.AggiustaSegnoImporto(SezioneBilancio.Passivo, 100m, -100m, TipoRegistro.Nessuno, Segno.Nessuno, TipoRipartoAnalitico.Ricavo));
        }

        [Fact]
        public void A_document_amount_is_converted_to_the_base_currency_and_its_vat_rounded_half_up()
        {
            var euro = new Valuta { NumeroDecimali = 2, ArrotondamentoTipo = TipoArrotondamento.AverageCurrency, ArrotondamentoFiscaleTipo = TipoArrotondamento.AverageCurrency };
            var dollaro = new Valuta { NumeroDecimali = 2, ArrotondamentoTipo = TipoArrotondamento.AverageCurrency };
            var cambio = new Cambio(euro, dollaro, 1.25m, new DateTime(2026, 3, 2), false);

            // At an exchange rate of 1.25, ControvaloreVB turns 100 into 125 and Controvalore
            // turns 125 back into 100.
            Assert.Equal(125m, cambio.ControvaloreVB(100m));
            Assert.Equal(100m, cambio.Controvalore(125m));
            // Taking the tax out of 122 at 22 percent leaves 22, and AverageCurrency at two
            // decimals rounds -2.345 away from zero to -2.35.
            Assert.Equal(22m, euro.ScorporaImposta(122m, 22m));
            Assert.Equal(-2.35m, euro.Arrotonda(-2.345m));
        }

        [Fact]
        public void A_document_number_shorter_than_its_prefix_and_suffix_gets_the_suffix_error_and_reads_as_number_0()
        {
            var messages = new MessageList();
            var numerazione = new NumerazioneDocumento(true) { Prefisso = string.Empty, Suffisso = "/A" };

            // "1" is one character, shorter than the empty prefix plus the two-character suffix,
            // so the check adds an error.
            numerazione.CheckNumeroDocumento(messages, "1");
            Assert.True(messages.HasErrors);

            numerazione = new NumerazioneDocumento(true) { Prefisso = "FT", Suffisso = "/A", NumeroCompleto = "F/A" };
            // "F/A" cannot hold "FT" plus "/A", so it reads as 0; "FT0000042/A" leaves "0000042"
            // between them, which reads as 42.
            Assert.Equal(0, numerazione.GetUltimoNumero());

            numerazione.NumeroCompleto = "FT0000042/A";
            Assert.Equal(42, numerazione.GetUltimoNumero());
        }

        [Fact]
        public void The_product_search_key_is_adjusted_for_the_counterparty()
        {
            short chiave = 2;
            // The key is passed by ref: a supplier turns 2 into 3, and a customer turns 5 into 1.
            UIUtility.BrowserStartProdottiClientiFornitori("VITE", TipoControparte.Fornitore, ref chiave);
            Assert.Equal(3, chiave);

            chiave = 5;
            UIUtility.BrowserStartProdottiClientiFornitori("VITE", TipoControparte.Cliente, ref chiave);
            Assert.Equal(1, chiave);
        }
    }
}
