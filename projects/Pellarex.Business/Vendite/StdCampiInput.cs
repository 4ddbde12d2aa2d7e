/*
 * Gathers the names of wizard input and filter fields as constants, so the code that reacts to a
 * changed property can compare against one shared string instead of repeating literals. The
 * strings are property names themselves, so a rename on the wizard side must be mirrored here.
 */
namespace Pellarex.Vendite
{
    /// <summary>
    /// Names of the input fields of the sales wizards that the managers compare with the changed
    /// property: the transport inputs of the simulated document and the filters.
    /// </summary>
    public static class StdCampiInput
    {
        /// <summary>
        /// Unlike its neighbours it has no Input suffix, so it differs from
        /// CalcoloImballaggioAutomaticoInput in PrelievoMaterialiTerzistaEntity.Fields.
        /// </summary>
        public const string IMBALLAGGIO_AUTOMATICO = "ImballaggioAutomatico";
        public const string ASPETTO = "AspettoInput";
        public const string DATA_TRASPORTO = "DataTrasportoInput";
        public const string ORA_TRASPORTO = "OraTrasportoInput";
        public const string PORTO = "PortoInput";
        public const string CAUSALE_TRASPORTO = "CausaleTrasportoInput";
        /// <summary>
        /// CodiceTrasportoInput has no counterpart among PrelievoMaterialiTerzistaEntity.Fields,
        /// unlike the transport names around it.
        /// </summary>
        public const string CODICE_TRASPORTO = "CodiceTrasportoInput";
        public const string TRASPORTO = "TrasportoInput";
        public const string INDIRIZZO_SPEDIZIONE_MERCE = "IndirizzoSpedizioneMerceInput";
        public const string VETTORE_1 = "Vettore1Input";
        public const string VETTORE_2 = "Vettore2Input";
        public const string VETTORE_3 = "Vettore3Input";
        public const string CRITERIO_TRASFORMAZIONE = "CriterioTrasformazione";
        public const string CONSIDERA_ARTICOLI_DISPONIBILI = "ConsideraArticoliDisponibili";
        public const string DETTAGLI_DISPONIBILI = "DettagliDisponibili";
        public const string GENERA_DOCUMENTO = "GeneraDocumento";
        public const string REGISTRA_DOCUMENTO = "RegistraDocumento";
        /// <summary>
        /// The identifier reads MERCEALOGICA while the value is CategoriaMerceologica; only the
        /// value takes part in comparisons.
        /// </summary>
        public const string CATEGORIA_MERCEALOGICA = "CategoriaMerceologica";
        public const string CATEGORIA_STATISTICA = "CategoriaStatistica";
        public const string CATEGORIA_PROVVIGIONI = "CategoriaProvvigioni";
        public const string CATEGORIA_VALORIZZAZIONE = "CategoriaValorizzazione";
        public const string REPARTO = "Reparto";
        public const string FAMIGLIA = "Famiglia";
        public const string CLASSE = "Classe";
        public const string NATURA = "Natura";
        public const string MARCA = "Marca";
        public const string MODELLO = "Modello";
        public const string ORDINAMENTO = "Ordinamento";
        public const string CONSIDERA_NOTE_DOCUMENTO = "ConsideraNoteDocumento";
    }
}
