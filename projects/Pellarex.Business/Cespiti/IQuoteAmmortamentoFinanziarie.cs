/*
 * Declares, on top of IUpdatableEntity, read-write properties that share Cespite, Esercizio,
 * TipologiaAmmortamento and DatiRicalcolati with the other two quote interfaces. It adds an int
 * Quantita, an Int32 DurataConcessione and mostly decimal amounts. Only the contract is defined
 * here, and no value is computed.
 */
namespace Pellarex.Cespiti
{
    using Pellarex.Enum;
    using Pellarex.EstroAF;
    using System;


    public interface IQuoteAmmortamentoFinanziarie : IUpdatableEntity
    {
        String Cespite { get; set; }

        Int16 Esercizio { get; set; }

        int Quantita { get; set; }

        decimal QuotaAmmortamentoFinanziario { get; set; }

        decimal ContributoConcedente { get; set; }

        /// <summary>
        /// This duration is an Int32, unlike DurataAmmtoBil in IQuoteAmmortamentoCivilistiche,
        /// which is an Int16.
        /// </summary>
        Int32 DurataConcessione { get; set; }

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

        Decimal ValoreResiduoFinanziario { get; set; }

        decimal CostoStorico { get; set; }

        bool AmmortamentoSospeso { get; set; }

        Decimal CostoStoricoVisualizzato { get; set; }

        Boolean DatiRicalcolati { get; set; }
    }

}
