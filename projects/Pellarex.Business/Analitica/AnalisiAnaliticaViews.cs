namespace Pellarex.Analitica
{
    /// <summary>
    /// Names of the lookup views the analytic analyses and reports open on their code fields.
    /// </summary>
    public static class AnalisiAnaliticaViews
    {
        public const string PianoContiAnaliticoSottCDC = "PianoContiAnaliticoSottCDC";
        public const string PianoContiAnaliticoSottCom = "PianoContiAnaliticoSottCom";
        public const string PianoDeiContiSoloSottoconti = "PianoDeiContiSoloSottoconti";
        public const string SottoCentriDiCosto = "SottoCentriDiCosto";
        public const string SottoCommesse = "SottoCommesse";
    }
}
