namespace Pellarex.Enum
{
    /// <summary>
    /// Kind of subject an account, causale or posting row refers to. Nessuna, Cliente, Fornitore and
    /// CassaCorrispettivi are 0 to 3 as in TipoControparte; the causali SQL reads 1 as customer and 3
    /// as the till of the corrispettivi, needing no subject.
    /// </summary>
    public enum TipoAnagraficaOperativa
    {
        Nessuna = 0,

        Cliente = 1,

        Fornitore = 2,

        CassaCorrispettivi = 3,

        ClienteFornitore = 4,

        Leads = 5,

        Banca = 6,

        Vettore = 7,

        Agente = 8,

        Altro = 9,

        Amministrativa = 10,

        AnagraficaOccasionale = 11,

        Azienda = 12,

        Commessa = 13,

        Controparte = 14,

        DestinatarioDiversoDST = 15,

        Eccezionale = 16,

        Filler = 17,

        Fisica = 18,

        IVA = 19,

        InTerzi = 20,

        IntercompanyAvanzata = 21,

        Magazzino = 22,

        Operativa = 23,

        Ritenuta = 24,

        SoggettoValuta = 25,

        Anonimo = 26,

        Generica = 27,
    }
}
