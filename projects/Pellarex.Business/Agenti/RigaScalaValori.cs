/*
 * Describes one row of a value scale: a commission category code, a row id and number, a default
 * agent percentage, and the pair ValoreUnitarioDa and ValoreUnitarioA, each serialized and tagged
 * with its column name. Every setter stores a new value only when it differs from the backing
 * field, raising a changing notification before the store and a changed notification after it. The
 * class is sealed, so this set of columns cannot be extended by subclassing.
 */
using System.Runtime.Serialization;

namespace Pellarex.Agenti
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public sealed class RigaScalaValori : EstroAF.AbstractUpdatableEntity
    {

        #region Proprietà

        #region CategoriaProvvigione
        /// <summary>
        /// Starts null; string inequality compares contents, so assigning an equal string from
        /// another instance raises nothing, while going from null to an empty string does count as
        /// a change.
        /// </summary>
        private string mCategoriaProvvigione = default;
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "CodCatProvv")]
        public string CategoriaProvvigione
        {
            get
            {
                return mCategoriaProvvigione;
            }
            set
            {
                if (mCategoriaProvvigione != value)
                {
                    RaiseNotifyPropertyChanging("CategoriaProvvigione");
                    mCategoriaProvvigione = value;
                    RaiseNotifyPropertyChanged("CategoriaProvvigione");
                }
            }
        }
        #endregion CategoriaProvvigione

        #region IdRiga
        /// <summary>
        /// The column name is spelled idRiga with a lowercase initial.
        /// </summary>
        private int mIdRiga = default;
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "idRiga")]
        public int IdRiga
        {
            get
            {
                return mIdRiga;
            }
            set
            {
                if (mIdRiga != value)
                {
                    RaiseNotifyPropertyChanging("IdRiga");
                    mIdRiga = value;
                    RaiseNotifyPropertyChanged("IdRiga");
                }
            }
        }
        #endregion IdRiga

        #region NumeroRiga
        /// <summary>
        /// Held as short, so row numbers range from -32768 to 32767.
        /// </summary>
        private short mNumeroRiga = default;
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "NrRiga")]
        public short NumeroRiga
        {
            get
            {
                return mNumeroRiga;
            }
            set
            {
                if (mNumeroRiga != value)
                {
                    RaiseNotifyPropertyChanging("NumeroRiga");
                    mNumeroRiga = value;
                    RaiseNotifyPropertyChanged("NumeroRiga");
                }
            }
        }
        #endregion NumeroRiga

        #region PercentualeAgentePredefinito
        /// <summary>
        /// Stored under column PercAgente1, a name unrelated to the property name used in
        /// notifications.
        /// </summary>
        private decimal mPercentualeAgentePredefinito = default;
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "PercAgente1")]
        public decimal PercentualeAgentePredefinito
        {
            get
            {
                return mPercentualeAgentePredefinito;
            }
            set
            {
                if (mPercentualeAgentePredefinito != value)
                {
                    RaiseNotifyPropertyChanging("PercentualeAgentePredefinito");
                    mPercentualeAgentePredefinito = value;
                    RaiseNotifyPropertyChanged("PercentualeAgentePredefinito");
                }
            }
        }
        #endregion PercentualeAgentePredefinito

        #region ValoreUnitarioA
        private decimal mValoreUnitarioA = default;
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "ValUnitarioA")]
        public decimal ValoreUnitarioA
        {
            get
            {
                return mValoreUnitarioA;
            }
            set
            {
                // Decimal equality ignores scale: 5.0 and 5.00 compare equal, so assigning 5.00
                // over 5.0 keeps 5.0 and raises no notification.
                if (mValoreUnitarioA != value)
                {
                    RaiseNotifyPropertyChanging("ValoreUnitarioA");
                    mValoreUnitarioA = value;
                    RaiseNotifyPropertyChanged("ValoreUnitarioA");
                }
            }
        }
        #endregion ValoreUnitarioA

        #region ValoreUnitarioDa
        /// <summary>
        /// No ordering between ValoreUnitarioDa and ValoreUnitarioA is enforced here; each setter
        /// checks only its own field. DataContractSerializer orders unnumbered members
        /// alphabetically, so declaration order here does not set the wire order.
        /// </summary>
        private decimal mValoreUnitarioDa = default;
        [DataMember]
        [Pellarex.EstroAF.Column(Name = "ValUnitarioDa")]
        public decimal ValoreUnitarioDa
        {
            get
            {
                return mValoreUnitarioDa;
            }
            set
            {
                if (mValoreUnitarioDa != value)
                {
                    RaiseNotifyPropertyChanging("ValoreUnitarioDa");
                    mValoreUnitarioDa = value;
                    RaiseNotifyPropertyChanged("ValoreUnitarioDa");
                }
            }
        }
        #endregion ValoreUnitarioDa
        #endregion

    }
}
