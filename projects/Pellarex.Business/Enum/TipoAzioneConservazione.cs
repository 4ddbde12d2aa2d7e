namespace Pellarex.Enum
{
    /// <summary>
    /// Action of the digital-preservation card.
    /// </summary>
    public enum TipoAzioneConservazione
    {
        ConservazioneSostitutiva = 0,

        ConservazioneSostitutivaConControlli = 1,

        InviaAConservare = 2,

        Aggiorna = 3,

        Elimina = 4,
    }
}
