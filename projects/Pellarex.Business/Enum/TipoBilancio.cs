namespace Pellarex.Enum
{
    /// <summary>
    /// Kind of balance produced by the accounting balance engines. Verifica (the trial balance, which
    /// the trial-balance entity asks for) is 0; the others follow the order first met.
    /// </summary>
    public enum TipoBilancio
    {
        Verifica = 0,

        BilancioVerificaContrapposto = 1,

        ContiGenerici = 2,

        DettaglioPatrimoniale = 3,

        DettaglioEconomico = 4,

        CIV = 5,

        SoloSaldo = 6,

        Clienti = 7,

        Personalizzato = 8,

        ConsuntivoDinamico = 9,

        Ufficiale = 10,
    }
}
