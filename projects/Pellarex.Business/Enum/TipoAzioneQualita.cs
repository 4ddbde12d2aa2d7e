namespace Pellarex.Enum
{
    /// <summary>
    /// Action taken on a row of a test report (accept, reject, suspend, load into a deposit ...).
    /// NonImpostata is 0; the others follow the order first met.
    /// </summary>
    public enum TipoAzioneQualita
    {
        NonImpostata = 0,

        Accetta = 1,

        Sospendi = 2,

        Rifiuta = 3,

        InAccettazione = 4,

        ScaricoAnticipato = 5,

        CaricoDepOperativo = 6,

        CaricoDepRicondizionamento = 7,

        CaricoDepDifettosita = 8,

        ArticoloConforme = 9,

        InputRicondizionamento = 10,

        ArticoloConDifettoDisponibilitaLimitata = 11,

        DaChiudere = 12,
    }
}
