/*
 * Holds the values of a modal entity that points at a document row and carries its quantities.
 * Those are a document family, type and id, a row id, and detail and production quantities, each
 * paired with a Base counterpart. It also has two units of measure and a message. Every property
 * uses the same setter pattern: compare with the backing field, and only on a difference raise the
 * changing notification, store the value, then raise the changed notification. Serialization and
 * column names are declared on the properties, so the private fields travel only through them.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Produzione
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ChiudiProduzioneEntity : AbstractModalEntity
    {
        public ChiudiProduzioneEntity()
        {
        }

        #region membri dati
        /// <summary>
        /// Backing fields for the properties below. Writing them directly skips both notifications,
        /// so code inside the class should assign through the properties.
        /// </summary>
        private TipoFamigliaDocumento mTipoFamigliaDocumento;
        private TipologiaDocumento mTipoDocumento;
        private int mIdDocumento;
        private int mIdRiga;
        /// <summary>
        /// The code never converts between a quantity and its Base counterpart, nor between
        /// UnitaMisura and UnitaMisuraBase. Whoever fills them must keep each pair consistent.
        /// </summary>
        private decimal mQuantitaDettaglio;
        private decimal mQuantitaDettaglioBase;
        private decimal mQuantitaProduzione;
        private decimal mQuantitaProduzioneBase;
        private string mUnitaMisura;
        private string mUnitaMisuraBase;


        /// <summary>
        /// The setter's != check uses whatever equality TextItem defines for that operator.
        /// </summary>
        private TextItem mMessaggio;
        #endregion

        #region proprietà
        /// <summary>
        /// DataMember exposes the property to data-contract serialization, and Column attaches the
        /// column name given as a string, which must stay in step with the storage.
        /// </summary>
        [DataMember, Column(Name = "TipoFamigliaDocumento")]
        public TipoFamigliaDocumento TipoFamigliaDocumento
        {
            get { return mTipoFamigliaDocumento; }
            // Assigning the value the field already holds returns without raising anything, so
            // repeated identical writes are silent.
            set
            {
                if (mTipoFamigliaDocumento != value)
                {
                    // Changing fires while the field still holds the old value and Changed fires
                    // after the store. The string must match the property name exactly, or
                    // listeners keyed on that name miss the update.
                    RaiseNotifyPropertyChanging("TipoFamigliaDocumento");
                    mTipoFamigliaDocumento = value;
                    RaiseNotifyPropertyChanged("TipoFamigliaDocumento");
                }
            }
        }

        [DataMember, Column(Name = "TipoDocumento")]
        public TipologiaDocumento TipoDocumento
        {
            get { return mTipoDocumento; }
            set
            {
                if (mTipoDocumento != value)
                {
                    RaiseNotifyPropertyChanging("TipoDocumento");
                    mTipoDocumento = value;
                    RaiseNotifyPropertyChanged("TipoDocumento");
                }
            }
        }

        [DataMember, Column(Name = "IdDocumento")]
        public int IdDocumento
        {
            get { return mIdDocumento; }
            set
            {
                if (mIdDocumento != value)
                {
                    RaiseNotifyPropertyChanging("IdDocumento");
                    mIdDocumento = value;
                    RaiseNotifyPropertyChanged("IdDocumento");
                }
            }
        }

        [DataMember, Column(Name = "IdRiga")]
        public int IdRiga
        {
            get { return mIdRiga; }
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

        [DataMember, Column(Name = "QuantitaDettaglio")]
        public decimal QuantitaDettaglio
        {
            get { return mQuantitaDettaglio; }
            set
            {
                // Decimal != compares numeric value rather than scale, so replacing 1.0 with 1.00
                // counts as equal and raises no events.
                if (mQuantitaDettaglio != value)
                {
                    RaiseNotifyPropertyChanging("QuantitaDettaglio");
                    mQuantitaDettaglio = value;
                    RaiseNotifyPropertyChanged("QuantitaDettaglio");
                }
            }
        }
        [DataMember, Column(Name = "QuantitaDettaglioBase")]
        public decimal QuantitaDettaglioBase
        {
            get { return mQuantitaDettaglioBase; }
            set
            {
                if (mQuantitaDettaglioBase != value)
                {
                    RaiseNotifyPropertyChanging("QuantitaDettaglioBase");
                    mQuantitaDettaglioBase = value;
                    RaiseNotifyPropertyChanged("QuantitaDettaglioBase");
                }
            }
        }

        [DataMember, Column(Name = "QuantitaProduzione")]
        public decimal QuantitaProduzione
        {
            get { return mQuantitaProduzione; }
            set
            {
                if (mQuantitaProduzione != value)
                {
                    RaiseNotifyPropertyChanging("QuantitaProduzione");
                    mQuantitaProduzione = value;
                    RaiseNotifyPropertyChanged("QuantitaProduzione");
                }
            }
        }
        [DataMember, Column(Name = "QuantitaProduzioneBase")]
        public decimal QuantitaProduzioneBase
        {
            get { return mQuantitaProduzioneBase; }
            set
            {
                if (mQuantitaProduzioneBase != value)
                {
                    RaiseNotifyPropertyChanging("QuantitaProduzioneBase");
                    mQuantitaProduzioneBase = value;
                    RaiseNotifyPropertyChanged("QuantitaProduzioneBase");
                }
            }
        }

        [DataMember, Column(Name = "UnitaMisura")]
        public string UnitaMisura
        {
            get { return mUnitaMisura; }
            set
            {
                // String != compares contents, so an equal string built elsewhere raises nothing,
                // while going from null to "" counts as a change.
                if (mUnitaMisura != value)
                {
                    RaiseNotifyPropertyChanging("UnitaMisura");
                    mUnitaMisura = value;
                    RaiseNotifyPropertyChanged("UnitaMisura");
                }
            }
        }

        [DataMember, Column(Name = "UnitaMisuraBase")]
        public string UnitaMisuraBase
        {
            get { return mUnitaMisuraBase; }
            set
            {
                if (mUnitaMisuraBase != value)
                {
                    RaiseNotifyPropertyChanging("UnitaMisuraBase");
                    mUnitaMisuraBase = value;
                    RaiseNotifyPropertyChanged("UnitaMisuraBase");
                }
            }
        }



        [DataMember, Column(Name = "Messaggio")]
        public TextItem Messaggio
        {
            get { return mMessaggio; }
            set
            {
                // Same guarded notify-and-store sequence as the other setters.
                if (mMessaggio != value)
                {
                    RaiseNotifyPropertyChanging("Messaggio");
                    mMessaggio = value;
                    RaiseNotifyPropertyChanged("Messaggio");
                }
            }
        }
        #endregion
    }
}
