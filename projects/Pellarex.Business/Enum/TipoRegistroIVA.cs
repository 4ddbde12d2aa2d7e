namespace Pellarex.Enum
{
    /// <summary>
    /// VAT register document types the analytic cost-centre balance hides from its document-type choice
    /// (values in the order the code first names them: no stored number found).
    /// </summary>
    public enum TipoRegistroIVA
    {
        FatturaOMU = 0,
        FatturaOMU_AcquistiAssimilati = 1,
    }
}
