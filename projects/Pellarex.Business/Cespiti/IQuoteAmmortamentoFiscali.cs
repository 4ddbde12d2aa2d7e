/*
 * Declares, on top of IUpdatableEntity, read-write properties that share most names with
 * IQuoteAmmortamentoFinanziarie, from Quantita through CostoStoricoVisualizzato. In place of
 * QuotaAmmortamentoFinanziario, ContributoConcedente, DurataConcessione and
 * ValoreResiduoFinanziario it has QuotaAmmortamentoOrdinario, PercentualeFiscale and
 * ValoreResiduoFiscale. It also adds QuotaPersa and CostoStoricoNonAmmortizzabile.
 */
namespace Pellarex.Cespiti
{
    using Pellarex.Enum;
    using Pellarex.EstroAF;
    using System;

    public interface IQuoteAmmortamentoFiscali : IUpdatableEntity
    {
        String Cespite { get; set; }

        Int16 Esercizio { get; set; }

        int Quantita { get; set; }

        decimal QuotaAmmortamentoOrdinario { get; set; }

        decimal PercentualeFiscale { get; set; }

        decimal Rivalutazioni { get; set; }

        decimal Svalutazioni { get; set; }

        decimal ManutenzioneStraordinaria { get; set; }

        decimal AmmodernamentoTrasformazione { get; set; }

        decimal FondoDismesso { get; set; }

        decimal ValoreDismesso { get; set; }

        decimal Plusvalenza { get; set; }

        decimal Minusvalenza { get; set; }

        decimal Insussistenza { get; set; }

        decimal RicavoVendita { get; set; }

        decimal VariazioneFondo { get; set; }

        TipoAmmortamento TipologiaAmmortamento { get; set; }

        Decimal ValoreResiduoFiscale { get; set; }

        decimal CostoStorico { get; set; }

        bool AmmortamentoSospeso { get; set; }

        /// <summary>
        /// QuotaPersa also appears in IQuoteAmmortamentoCivilistiche but not in
        /// IQuoteAmmortamentoFinanziarie.
        /// </summary>
        decimal QuotaPersa { get; set; }

        decimal CostoStoricoNonAmmortizzabile { get; set; }

        Decimal CostoStoricoVisualizzato { get; set; }

        Boolean DatiRicalcolati { get; set; }
    }

}
