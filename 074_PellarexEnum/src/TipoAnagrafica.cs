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

        LeadsAnagrafiche = 7,

        ClientiEFornitori = 8,

        Contatto = 9,

        Utente = 10,

        Tutti = 11,

        Fittizio = 12,

        Conto = 13,

        Generica = 14,

        Ordinaria = 15,

        CRM = 16,

        Ditta = 17,

        Azienda = 18,

        Voce = 19,

        AnagraficaCRM = 20,

        OperatoreGestionale = 21,

        Subcliente = 22,

        Vendite = 23,

        IntercompanyAvanzata = 24,

        Contabile = 25,

        Cam = 26,

        Risorsa = 27,

        NessunoSenzaSaldi = 28,

        TuttiGliIntestatari = 29,

        UfficioIVA = 30,

        AltroIndirizzo = 31,

        TerziLiquidatori = 32,

        Banca = 33,

        Agevolazione = 34,

        Altro = 35,

        UNITA_RILEVATRICE = 36,

        REFERENTE = 37,

        RIFERITORE = 38,

        PersonaFisica = 39,

        Anonima = 40,

        Anagrafica = 41,

        TrasportatoreCorriere = 42,

        AnagraficaGenerica = 43,

        Varie = 44,

        Persona = 45,

        AnagraficaCompleta = 46,

        ClienteVettore = 47,
    }
}
