/*
 * Carries one document's quantity data (an old and a new quantity, a ratio between them and a
 * not-invoiced quantity) plus a selection flag, serialized as a data contract. Most properties are
 * mapped to named columns. Each hand-written setter raises change notifications only when the
 * assigned value differs from the stored one.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Produzione
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ProprietaRigaMasterModificata : AbstractParamEntity
    {
        private int mIdDocumento;
        private decimal mRapportoNewQtaOldQta;
        private decimal mQuantitaNew;
        private decimal mQuantitaOld;
        private decimal mQtaNonFatturata;

        /// <summary>
        /// The column is named "IdDoc", while the other mapped properties use a column name equal
        /// to the property name.
        /// </summary>
        [DataMember, Column(Name = "IdDoc")]
        public int IdDocumento
        {
            get => this.mIdDocumento;
            set
            {
                // Assigning an equal value returns without events. Otherwise the changing event
                // fires before the field is written and the changed event after, so listeners see
                // both the old and the new state.
                if (!(this.mIdDocumento == value))
                {
                    this.RaiseNotifyPropertyChanging("IdDocumento");
                    this.mIdDocumento = value;
                    this.RaiseNotifyPropertyChanged("IdDocumento");
                }
            }
        }
        [DataMember, Column(Name = "RapportoNewQtaOldQta")]
        public decimal RapportoNewQtaOldQta
        {
            get => this.mRapportoNewQtaOldQta;
            set
            {
                // The ratio is stored as given. Nothing here computes it from QuantitaNew and
                // QuantitaOld.
                if (!(this.mRapportoNewQtaOldQta == value))
                {
                    this.RaiseNotifyPropertyChanging("RapportoNewQtaOldQta");
                    this.mRapportoNewQtaOldQta = value;
                    this.RaiseNotifyPropertyChanged("RapportoNewQtaOldQta");
                }
            }
        }
        [DataMember, Column(Name = "QuantitaNew")]
        public decimal QuantitaNew
        {
            get => this.mQuantitaNew;
            set
            {
                if (!(this.mQuantitaNew == value))
                {
                    this.RaiseNotifyPropertyChanging("QuantitaNew");
                    this.mQuantitaNew = value;
                    this.RaiseNotifyPropertyChanged("QuantitaNew");
                }
            }
        }
        [DataMember, Column(Name = "QuantitaOld")]
        public decimal QuantitaOld
        {
            get => this.mQuantitaOld;
            set
            {
                if (!(this.mQuantitaOld == value))
                {
                    this.RaiseNotifyPropertyChanging("QuantitaOld");
                    this.mQuantitaOld = value;
                    this.RaiseNotifyPropertyChanged("QuantitaOld");
                }
            }
        }
        /// <summary>
        /// This property is serialized but has no Column mapping, unlike the four above.
        /// </summary>
        [DataMember]
        public decimal QtaNonFatturata
        {
            get => this.mQtaNonFatturata;
            set
            {
                if (!(this.mQtaNonFatturata == value))
                {
                    this.RaiseNotifyPropertyChanging("QtaNonFatturata");
                    this.mQtaNonFatturata = value;
                    this.RaiseNotifyPropertyChanged("QtaNonFatturata");
                }
            }
        }
        /// <summary>
        /// As an auto-property, IsSelected raises no change notifications when assigned.
        /// </summary>
        [DataMember]
        public TempTableColumnIsSelected IsSelected { get; set; }
    }
}
