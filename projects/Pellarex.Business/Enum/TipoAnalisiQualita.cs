namespace Pellarex.Enum
{
    /// <summary>
    /// Kind of supplier qualification analysis. Nessuna is 0; the others follow the order first met.
    /// </summary>
    public enum TipoAnalisiQualita
    {
        Nessuna = 0,

        AnagraficaFornitore = 1,

        ArticoloFornitore = 2,

        QuestionariFornitori = 3,

        QualificaArticoli = 4,

        AnalisiDatiStorici = 5,
    }
}
