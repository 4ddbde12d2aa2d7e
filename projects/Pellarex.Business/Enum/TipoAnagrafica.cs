namespace Pellarex.Enum
{
    /// <summary>
    /// Kind of registry (party) of a document or row, as stored in the TipoAnagrafica and TipoCliFor
    /// columns: the SQL reads 1 as customer and 3 as lead, and 4 is the agent (comment in
    /// Anagrafica.cs). Nessuno = 0, Cliente = 1, Fornitore = 2, Lead = 3, Agente = 4; the other
    /// members follow the order first met.
    /// </summary>
    public enum TipoAnagrafica
    {
        Nessuno = 0,

        Cliente = 1,

        Fornitore = 2,

        Lead = 3,

        Agente = 4,

        Vettore = 5,

        Deposito = 6,

        ClientiEFornitori = 7,

        Contatto = 8,

        Utente = 9,

        Tutti = 10,

        Fittizio = 11,

        Conto = 12,

        Generica = 13,

        CRM = 14,

        Azienda = 15,

        Voce = 16,

        OperatoreGestionale = 17,

        Subcliente = 18,

        Vendite = 19,

        IntercompanyAvanzata = 20,

        Contabile = 21,

        Cam = 22,

        Risorsa = 23,

        NessunoSenzaSaldi = 24,

        TuttiGliIntestatari = 25,

        UfficioIVA = 26,

        AltroIndirizzo = 27,

        TerziLiquidatori = 28,

        Banca = 29,

        Agevolazione = 30,

        Altro = 31,

        UNITA_RILEVATRICE = 32,

        REFERENTE = 33,

        RIFERITORE = 34,

        Anonima = 35,

        Anagrafica = 36,

        TrasportatoreCorriere = 37,

        Varie = 38,

        Persona = 39,

        AnagraficaCompleta = 40,

        ClienteVettore = 41,
    }
}
