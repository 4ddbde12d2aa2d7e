/*
 * Holds the Intrastat data for one article as a serializable entity built on
 * AbstractUpdatableEntity. It has five string codes and one flag. Every property follows the same
 * pattern: a private backing field, a getter that returns it, and a setter. The setter does
 * nothing when the incoming value equals the stored one. Otherwise it raises the changing
 * notification, stores the value and raises the changed notification, in that order.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Anagrafiche
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class DatiIntrastatArticoli : AbstractUpdatableEntity
    {

        /// <summary>
        /// The Column attribute gives a name that differs from the property name (CodArt here).
        /// Renaming the property does not change that mapped name; only the attribute's Name holds
        /// it.
        /// </summary>
        private string mArticolo;
        [DataMember]
        [Column(Name = "CodArt")]
        public string Articolo
        {
            get { return mArticolo; }
            set
            {
                // String != compares by value and is case-sensitive. Replacing "IT" with "it"
                // counts as a change and raises both notifications, while assigning an equal
                // string raises nothing.
                if (mArticolo != value)
                {
                    // The literal must spell the property name exactly, because it is the only
                    // link between the notification and this property. It runs before the
                    // assignment, so the field still holds the old value while it executes.
                    RaiseNotifyPropertyChanging("Articolo");
                    mArticolo = value;
                    RaiseNotifyPropertyChanged("Articolo");
                }
            }
        }

        private string mNomenclatura;
        [DataMember]
        [Column(Name = "CodNomenclatura")]
        public string Nomenclatura
        {
            get { return mNomenclatura; }
            set
            {
                if (mNomenclatura != value)
                {
                    RaiseNotifyPropertyChanging("Nomenclatura");
                    mNomenclatura = value;
                    RaiseNotifyPropertyChanged("Nomenclatura");
                }
            }
        }

        private string mPaeseOrigine;
        [DataMember]
        [Column(Name = "CodPaeseOrigine")]
        public string PaeseOrigine
        {
            get { return mPaeseOrigine; }
            set
            {
                if (mPaeseOrigine != value)
                {
                    RaiseNotifyPropertyChanging("PaeseOrigine");
                    mPaeseOrigine = value;
                    RaiseNotifyPropertyChanged("PaeseOrigine");
                }
            }
        }

        private string mUnitaMisuraSupplementareDogana;
        [DataMember]
        [Column(Name = "CodUnMisSupp")]
        public string UnitaMisuraSupplementareDogana
        {
            get { return mUnitaMisuraSupplementareDogana; }
            set
            {
                if (mUnitaMisuraSupplementareDogana != value)
                {
                    RaiseNotifyPropertyChanging("UnitaMisuraSupplementareDogana");
                    mUnitaMisuraSupplementareDogana = value;
                    RaiseNotifyPropertyChanged("UnitaMisuraSupplementareDogana");
                }
            }
        }

        private string mProvinciaOrigine;
        [DataMember]
        [Column(Name = "ProvOrigine")]
        public string ProvinciaOrigine
        {
            get { return mProvinciaOrigine; }
            set
            {
                if (mProvinciaOrigine != value)
                {
                    RaiseNotifyPropertyChanging("ProvinciaOrigine");
                    mProvinciaOrigine = value;
                    RaiseNotifyPropertyChanged("ProvinciaOrigine");
                }
            }
        }

        /// <summary>
        /// A bool field starts as false. On a new instance, assigning false raises no notification;
        /// only assigning true does.
        /// </summary>
        private bool mNonGenerareDatiIntrastat;
        [DataMember]
        [Column(Name = "NonGenerareDatiIntrastat")]
        public bool NonGenerareDatiIntrastat
        {
            get { return mNonGenerareDatiIntrastat; }
            set
            {
                if (mNonGenerareDatiIntrastat != value)
                {
                    RaiseNotifyPropertyChanging("NonGenerareDatiIntrastat");
                    mNonGenerareDatiIntrastat = value;
                    RaiseNotifyPropertyChanged("NonGenerareDatiIntrastat");
                }
            }
        }
    }
}
