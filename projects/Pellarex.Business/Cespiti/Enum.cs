/*
 * Declares three enums whose members are numbered from zero in declaration order, so
 * ConfrontoPerCespite, Tutte and Cespite are the default values.
 */
namespace Pellarex.Cespiti
{
    public enum TipoStampaCespiti
    {
        ConfrontoPerCespite,
        ConfrontoPerEsercizio,
        DeducibilitaQuoteAmmortamento
    }

    public enum TipoMatricole
    {
        Tutte,
        Dismesse,
        NonDismesse
    }

    public enum Ordinamento
    {
        Cespite,
        Matricola
    }
}
