namespace Pellarex.Contabilita
{
    /// <summary>
    /// Nomi con cui la stampa delle distinte anticipi pubblica i suoi parametri al report.
    /// Ogni nome è quello del parametro stesso.
    /// </summary>
    public static class ParameterNames
    {
        public const string DataDistintaDal = "DataDistintaDal";

        public const string DataDistintaAl = "DataDistintaAl";

        public const string DataPresentazioneDal = "DataPresentazioneDal";

        public const string DataPresentazioneAl = "DataPresentazioneAl";

        public const string StatoDistinta = "StatoDistinta";

        public const string BancaDitta = "BancaDitta";

        public const string CodDivisa = "CodDivisa";

        public const string IdTipologiaPagamento = "IdTipologiaPagamento";
    }
}
