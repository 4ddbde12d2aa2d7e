/*
 * Describes one row of a temporary table of counterparties with their bank coordinates. It holds
 * ABI, CAB, account number, CIN, the IBAN country and check digits, and the full Iban. All of
 * these are independent columns, and this class derives none of them from another. Only
 * TipoIncasso has a backing field and raises change notifications.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Distinte
{
    /// <summary>
    /// A data-contract row type. Its column names all match the property names, so the Column
    /// attribute strings and the property identifiers must be kept in step.
    /// </summary>
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class RigaTemporaneoEffetti : AbstractTempTableItem
    {

        [DataMember]
        [Pellarex.EstroAF.Column(Name = "IdAnagrafica")]
        public int IdAnagrafica { get; set; }

        [DataMember]
        [Pellarex.EstroAF.Column(Name = "RagioneSociale")]
        public string RagioneSociale { get; set; }

        [DataMember]
        [Pellarex.EstroAF.Column(Name = "IdBanca")]
        public int IdBanca { get; set; }

        [DataMember]
        [Pellarex.EstroAF.Column(Name = "Abi")]
        public string Abi { get; set; }

        [DataMember]
        [Pellarex.EstroAF.Column(Name = "Cab")]
        public string Cab { get; set; }

        [DataMember]
        [Pellarex.EstroAF.Column(Name = "CodicePaeseIBAN")]
        public string CodicePaeseIBAN { get; set; }

        [DataMember]
        [Pellarex.EstroAF.Column(Name = "NumeroCC")]
        public string NumeroCC { get; set; }

        [DataMember]
        [Pellarex.EstroAF.Column(Name = "CheckDigitIBAN")]
        public string CheckDigitIBAN { get; set; }

        [DataMember]
        [Pellarex.EstroAF.Column(Name = "CodiceCIN")]
        public string CodiceCIN { get; set; }

        /// <summary>
        /// Stored separately from the IBAN parts above, and nothing here rebuilds it from them.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "Iban")]
        public string Iban { get; set; }

        [DataMember]
        [Pellarex.EstroAF.Column(Name = "PartitaIva")]
        public string PartitaIva { get; set; }

        [DataMember]
        [Pellarex.EstroAF.Column(Name = "CodiceFiscale")]
        public string CodiceFiscale { get; set; }

        /// <summary>
        /// A plain flag read from the column of the same name.
        /// </summary>
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "AutorizzaRID")]
        public bool AutorizzaRID { get; set; }

        private TipoIncassoRID mTipoIncasso;

        [DataMember]
        [Pellarex.EstroAF.Column(Name = "TipoIncasso")]
        public TipoIncassoRID TipoIncasso
        {
            get { return mTipoIncasso; }
            set
            {
                // Raises notifications only when the value changes, using the hard-coded name
                // "TipoIncasso".
                if (mTipoIncasso != value)
                {
                    RaiseNotifyPropertyChanging("TipoIncasso");
                    mTipoIncasso = value;
                    RaiseNotifyPropertyChanged("TipoIncasso");
                };
            }
        }
    }
}
