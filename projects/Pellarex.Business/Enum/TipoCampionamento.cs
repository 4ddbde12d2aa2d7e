namespace Pellarex.Enum
{
    /// <summary>
    /// How the samples of an inspection level are taken: a percentage of the lot (the fixed rule, with
    /// PercCampionamento) or a number of samples. No number is implied by the code, so the members
    /// follow the order first met.
    /// </summary>
    public enum TipoCampionamento
    {
        PercentualeSulLotto = 0,

        NumeroCampioni = 1,

        Legge105 = 2,

        PercentualeDifettiRilevati = 3,
    }
}
