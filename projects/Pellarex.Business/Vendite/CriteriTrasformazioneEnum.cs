namespace Pellarex.Vendite
{
    /// <summary>
    /// Values of the transformation criterion of the sales wizards (CriterioTrasformazione, the
    /// id of a criterion, an int). Nessuno, no criterion chosen, loads no criterion: the
    /// documents are not split by one.
    /// </summary>
    public static class CriteriTrasformazioneEnum
    {
        public const int Nessuno = 0;
    }
}
