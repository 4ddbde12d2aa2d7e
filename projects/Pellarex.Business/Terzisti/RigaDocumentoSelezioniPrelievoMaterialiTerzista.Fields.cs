namespace Pellarex.Terzisti
{
    public partial class RigaDocumentoSelezioniPrelievoMaterialiTerzista
    {
        /// <summary>
        /// Names of the fields of the row: each is the name of its property, of its column where a
        /// Column attribute names it through this class, and of its data parameter. It hides the
        /// inherited Fields accessor inside this class.
        /// </summary>
        public new static class Fields
        {
            public const string Commessa = "Commessa";
            public const string DataInvioMateriePrime = "DataInvioMateriePrime";
            public const string DepositoTerzista = "DepositoTerzista";
            public const string QtaUtilizzataTerzistaDaVerificare = "QtaUtilizzataTerzistaDaVerificare";
            public const string QuantitaDisponibileTerzista = "QuantitaDisponibileTerzista";
            public const string QuantitaEvadibileTerzista = "QuantitaEvadibileTerzista";
            public const string RigaVerificata = "RigaVerificata";
            public const string Sottocommessa = "Sottocommessa";
        }
    }
}
