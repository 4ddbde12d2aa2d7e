namespace Pellarex.Enum
{
    /// <summary>
    /// Kind of subject of a CRM or mailing selection: none, customer, supplier, lead (3, as ATTDocTeste
    /// stores leads), both, or every subject. The mass update of registries names customers and
    /// suppliers PotenzialiClienti and PotenzialiFornitori (its views are the customers' and
    /// suppliers').
    /// </summary>
    public enum TipoAnagraficaClienteFornitoreLeads
    {
        Nessuno = 0,

        Cliente = 1,

        Fornitore = 2,

        Lead = 3,

        ClientiFornitori = 4,

        Tutti = 5,

        Banca = 6,

        Agente = 7,

        Generica = 8,

        Attivita = 9,

        Conto = 10,

        ContoPuro = 11,

        Terzista = 12,

        LeadCliente = 13,

        TuttiClienti = 14,

        TuttiFornitori = 15,

        TuttiClientiFornitori = 16,

        TuttiLeads = 17,

        Prospect = 18,
    }
}
