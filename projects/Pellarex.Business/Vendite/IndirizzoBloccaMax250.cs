namespace Pellarex.Vendite
{
    /// <summary>
    /// Values of the shipping-address filter of the delivered report
    /// (ConsegnatoRicevutoEntity.IndirizzoSpedizioneMerce, the id of a registry address).
    /// Maschera_Anagrafica, no address id, means the address is the one typed in the mask's
    /// address, city, country and province fields.
    /// </summary>
    public static class IndirizzoBloccaMax250
    {
        public const int Maschera_Anagrafica = 0;
    }
}
