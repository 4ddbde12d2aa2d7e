namespace Pellarex.Vendite
{
    /// <summary>
    /// Names of the input fields of the picking list wizard (PickingListEntity) the manager
    /// compares with the changed property.
    /// </summary>
    public static class STDPickingListCampiInput
    {
        public const string CALCOLO_IMBALLAGGIO_AUTOMATICO = "CalcoloImballaggioAutomaticoInput";
        public const string USA_QUANTITA_RICHIESTA = "UsaQuantitaRichiesta";
        public const string REGISTRA_MAGAZZINO = "RegistraMagazzino";
        public const string DETTAGLI_EVADIBILI = "DettagliEvadibili";
        public const string DATA_PRESUNTA_CONSEGNA_DA = "DataPresuntaConsegnaDa";
        public const string DATA_PRESUNTA_CONSEGNA_A = "DataPresuntaConsegnaA";
        public const string CLASSE_ORDINE = "ClasseOrdine";
        public const string STATO_ORDINE = "StatoOrdine";
        public const string PRIORITA = "Priorita";
        public const string ARTICOLO_DA = "ArticoloDa";
        public const string ARTICOLO_A = "ArticoloA";
    }
}
