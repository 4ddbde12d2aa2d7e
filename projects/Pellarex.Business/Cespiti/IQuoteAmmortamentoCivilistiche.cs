/*
 * Declares, on top of IUpdatableEntity, a set of read-write properties: a string Cespite, an Int16
 * Esercizio, decimal amounts and rates, Int16 DurataAmmtoBil and NrGGEsercizio, a
 * DataFineVitaUtileCorrente date, a TipoAmmortamento and two Boolean flags. The interface holds no
 * logic, and implementers decide how the values are stored.
 */
namespace Pellarex.Cespiti
{
    using Pellarex.Enum;
    using Pellarex.EstroAF;
    using System;

    public interface IQuoteAmmortamentoCivilistiche : IUpdatableEntity
    {
        String Cespite { get; set; }

        Int16 Esercizio { get; set; }

        decimal QuotaAmmortamentoCivilistica { get; set; }
        decimal PercentualeCivilistica { get; set; }
        Int16 DurataAmmtoBil { get; set; }
        decimal FondoDismessoCivilistico { get; set; }
        decimal PlusvalenzaBil { get; set; }
        decimal MinusvalenzaBil { get; set; }
        decimal InsussistenzaBil { get; set; }
        /// <summary>
        /// As an Int16, this count cannot exceed 32767.
        /// </summary>
        Int16 NrGGEsercizio { get; set; }
        DateTime DataFineVitaUtileCorrente { get; set; }
        decimal VariazioneFondoBil { get; set; }
        TipoAmmortamento TipologiaAmmortamento { get; set; }
        Decimal ValoreResiduoCivilistico { get; set; }
        decimal QuotaPersa { get; set; }
        decimal CostoStoricoCivilistico { get; set; }
        Boolean DatiRicalcolati { get; set; }
        Boolean AmmortamentoCivilisticoSospeso { get; set; }
    }
}
