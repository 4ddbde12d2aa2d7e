namespace Pellarex.DistintaBase
{
    /// <summary>
    /// Names the bill-of-materials managers compare in their data-slave handlers: the slave grids
    /// of the entity (DATAGRIDSLAVE_*) and the formula fields of their rows (FLD_*), each the name
    /// of its collection or property.
    /// </summary>
    public static class GestioneDistintaBaseDescriptor
    {
        public const string DATAGRIDSLAVE_RIGHELEGAMI = "RigheLegami";
        public const string DATAGRIDSLAVE_RIGHEFASI = "RigheFasi";

        public const string FLD_SOLOSECALCOLO_RIGALEGAMI = "SoloSeCalcolo";
        public const string FLD_QUANTITACALCOLO_RIGALEGAMI = "QuantitaCalcolo";
        public const string FLD_COEFFICIENTECALCOLO_RIGALEGAMI = "CoefficienteCalcolo";
        public const string FLD_PERCENTUALESCARTOCALCOLO_RIGALEGAMI = "PercentualeScartoCalcolo";
        public const string FLD_PERCENTUALESFRIDOCALCOLO_RIGALEGAMI = "PercentualeSfridoCalcolo";
        public const string FLD_QUANTITAPERCENTUALE_RIGALEGAMI = "QuantitaPercentualeCalcolo";
        public const string FLD_COSTOUNITARIO_RIGALEGAMI = "CostoUnitarioCalcolo";

        public const string FLD_QUANTITACALCOLO_RIGAFASE = "QuantitaCalcolo";
        public const string FLD_SOLOSECALCOLO_RIGAFASE = "SoloSeCalcolo";
    }
}
