/*
 * Holds the selection values for the LottiMatricoleArticoli report as a serializable data contract
 * built on CategorieArticoliRptEntity. Each property writes its private field only when the new
 * value differs, raising a changing notification before the write and a changed one after it, so
 * assigning the same value is silent. Attributes on the properties decide how each value is
 * serialized, how long it may be, and whether it reaches the report as a location parameter or a
 * formula. No cross-field rule is applied, because the validation hook adds nothing.
 */
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Magazzino
{
    /// <summary>
    /// Only the properties marked DataMember are serialized, and they are serialized under this
    /// contract namespace.
    /// </summary>
    [DataContract(Namespace = "http://www.gestionale.example/entity")]
    public class LottiMatricoleArticoliEntity : CategorieArticoliRptEntity
    {
        #region Private Data Members

        /// <summary>
        /// Backing field for TipoDettaglio. It holds the enum's zero value until it is set.
        /// </summary>
        private TipoDettaglio mTipoDettaglio;
        private string mArticoloDa;
        private string mArticoloA;
        private int mIdDettaglioDa;
        private int mIdDettaglioA;
        private string mDescrizione;
        private int mIdAnagrafica;
        #endregion

        #region Gestione messaggi

        /// <summary>
        /// Adds no validation messages and does not call the base implementation, so the base
        /// class's checks do not run through this override.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {

        }

        #endregion

        #region Data Members

        /// <summary>
        /// Exposed twice: as a location parameter under its own name, and as a formula also named
        /// TipoDettaglio. The report receives the value in both places.
        /// </summary>
        [DataMember]
        [DataParameter(Group = DataParameter.LocationParametersGroup)]
        [DataParameter(Group = DataParameter.FormulasGroup, Name = "TipoDettaglio")]
        public TipoDettaglio TipoDettaglio
        {
            get { return mTipoDettaglio; }
            set
            {
                // Skipping equal values keeps listeners from seeing a change that did not happen.
                // Changing is raised while the old value is still stored.
                if (mTipoDettaglio != value)
                {
                    RaiseNotifyPropertyChanging("TipoDettaglio");
                    mTipoDettaglio = value;
                    RaiseNotifyPropertyChanged("TipoDettaglio");
                }
            }
        }
        /// <summary>
        /// StringLen limits this value to 50 characters. String != compares contents, so
        /// reassigning an equal string raises no notifications.
        /// </summary>
        [DataMember]
        [StringLen(50)]
        public string ArticoloDa
        {
            get { return mArticoloDa; }
            set
            {
                if (mArticoloDa != value)
                {
                    RaiseNotifyPropertyChanging("ArticoloDa");
                    mArticoloDa = value;
                    RaiseNotifyPropertyChanged("ArticoloDa");
                }
            }
        }
        [DataMember]
        [StringLen(50)]
        public string ArticoloA
        {
            get { return mArticoloA; }
            set
            {
                if (mArticoloA != value)
                {
                    RaiseNotifyPropertyChanging("ArticoloA");
                    mArticoloA = value;
                    RaiseNotifyPropertyChanged("ArticoloA");
                }
            }
        }
        /// <summary>
        /// A plain int with no report parameter attribute. It stays 0 until it is set.
        /// </summary>
        [DataMember]
        public int IdDettaglioDa
        {
            get { return mIdDettaglioDa; }
            set
            {
                if (mIdDettaglioDa != value)
                {
                    RaiseNotifyPropertyChanging("IdDettaglioDa");
                    mIdDettaglioDa = value;
                    RaiseNotifyPropertyChanged("IdDettaglioDa");
                }
            }
        }
        [DataMember]
        public int IdDettaglioA
        {
            get { return mIdDettaglioA; }
            set
            {
                if (mIdDettaglioA != value)
                {
                    RaiseNotifyPropertyChanging("IdDettaglioA");
                    mIdDettaglioA = value;
                    RaiseNotifyPropertyChanged("IdDettaglioA");
                }
            }
        }
        /// <summary>
        /// Passed as a location parameter. StringLenAttribute is the long form of the same
        /// 50-character limit used on the article codes.
        /// </summary>
        [DataMember]
        [DataParameter(Group = DataParameter.LocationParametersGroup)]
        [StringLenAttribute(50)]
        public string Descrizione
        {
            get { return mDescrizione; }
            set
            {
                if (mDescrizione != value)
                {
                    RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }
        /// <summary>
        /// Overrides the base property with its own backing field. The value reaches the report
        /// under the parameter name IdFornitore rather than IdAnagrafica.
        /// </summary>
        [DataMember]
        [DataParameter(Group = DataParameter.LocationParametersGroup, Name = "IdFornitore")]
        public override int IdAnagrafica
        {
            get { return mIdAnagrafica; }
            set
            {
                if (mIdAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging("IdAnagrafica");
                    mIdAnagrafica = value;
                    RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }
        #endregion
    }
}
