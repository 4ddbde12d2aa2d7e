/*
 * Holds one summary row for a variant or option value of an article. It records which kind and
 * number the value is, whether it is mandatory and whether it is selected, its category and value
 * codes with their descriptions and id, a fixed and a percentage sale price increase, and a
 * base-option flag. Every property stores its value in a private field, is marked as a data member
 * and names a column. Each setter compares the incoming value with the stored one and returns
 * without side effects when they are equal; otherwise it raises the changing notification with the
 * property name, assigns, then raises the changed notification.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.Enum;
using Pellarex.EstroAF;
 

namespace Pellarex.Vendite
{
    /// <summary>
    /// Entity che rappresenta il riepilogo dei valori delle varianti/opzioni di un articolo.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    [Serializable]
    public class RigaRiepilogoValoriVarianteOpzione : AbstractUpdatableEntity
    {
        /// <summary>
        /// Fields take type defaults until set: the enum field holds the member whose underlying
        /// number is 0, ints are 0, flags false, strings null and both decimals 0.
        /// </summary>
        private TipoVarianteOpzione mTipoVarianteOpzione;
        private int mNrVarianteOpzione;
        private bool mObbligatoria;
        private bool mIsSelected;
        private int mIdRiga;
        private string mCategoriaVariante;
        private string mDescrizioneCategoriaVariante;
        private int mIdVariante;
        private string mVariante;
        private string mDescrizioneVariante;
        /// <summary>
        /// The two increase fields are independent: setting one never touches the other, and this
        /// class makes no computation between them.
        /// </summary>
        private decimal mMaggiorazionePrezzoVendita;
        private decimal mMaggiorazionePrezzoVenditaPercentuale;
        private bool mOpzioneBase;

        /// <summary>
        /// Costruttore classe.
        /// </summary>
        public RigaRiepilogoValoriVarianteOpzione()
        {
        }

        /// <summary>
        /// Ottiene o imposta il tipo di variante o opzione.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoVarianteOpzione")]
        public TipoVarianteOpzione TipoVarianteOpzione
        {
            get
            {
                return this.mTipoVarianteOpzione;
            }
            set
            {
                // Enum equality compares underlying numbers, so a value cast from the same number
                // counts as unchanged and raises no notifications.
                if (value == this.mTipoVarianteOpzione)
                    return;
                this.RaiseNotifyPropertyChanging("TipoVarianteOpzione");
                this.mTipoVarianteOpzione = value;
                this.RaiseNotifyPropertyChanged("TipoVarianteOpzione");
            }
        }

        /// <summary>
        /// Ottiene o imposta il nr. di variante o opzione.
        /// </summary>
        [DataMember]
        [Column(Name = "NrVarianteOpzione")]
        public int NrVarianteOpzione
        {
            get
            {
                return this.mNrVarianteOpzione;
            }
            set
            {
                if (value == this.mNrVarianteOpzione)
                    return;
                // The property name is passed as a string literal and must equal the property name
                // exactly; renaming the property needs this literal and the one below changed with
                // it, or the notifications will carry a name that no longer exists.
                this.RaiseNotifyPropertyChanging("NrVarianteOpzione");
                this.mNrVarianteOpzione = value;
                this.RaiseNotifyPropertyChanged("NrVarianteOpzione");
            }
        }

        /// <summary>
        /// Ottiene o imposta il flag Obbligatoria.
        /// </summary>
        [DataMember]
        [Column(Name = "Obbligatoria")]
        public bool Obbligatoria
        {
            get
            {
                return this.mObbligatoria;
            }
            set
            {
                // Obbligatoria is stored as given; this class does not require a mandatory entry
                // to have IsSelected set.
                if (value == this.mObbligatoria)
                    return;
                this.RaiseNotifyPropertyChanging("Obbligatoria");
                this.mObbligatoria = value;
                this.RaiseNotifyPropertyChanged("Obbligatoria");
            }
        }

        /// <summary>
        /// Ottiene o imposta il flag di selezione.
        /// </summary>
        [DataMember]
        [Column(Name = "IsSelected")]
        public bool IsSelected
        {
            get
            {
                return this.mIsSelected;
            }
            set
            {
                // IsSelected goes through the same notifying setter as the data fields, so
                // toggling the selection raises the same changing and changed notifications as
                // editing a value.
                if (value == this.mIsSelected)
                    return;
                this.RaiseNotifyPropertyChanging("IsSelected");
                this.mIsSelected = value;
                this.RaiseNotifyPropertyChanged("IsSelected");
            }
        }
        /// <summary>
        /// Ottiene o imposta il riferimento alla riga.
        /// </summary>
        [DataMember]
        [Column(Name = "IdRiga")]
        public int IdRiga
        {
            get
            {
                return this.mIdRiga;
            }
            set
            {
                if (value == this.mIdRiga)
                    return;
                this.RaiseNotifyPropertyChanging("IdRiga");
                this.mIdRiga = value;
                this.RaiseNotifyPropertyChanged("IdRiga");
            }
        }

        /// <summary>
        /// Ottiene o imposta la categoria variante.
        /// </summary>
        [DataMember]
        [Column(Name = "CodCategoriaVariante")]
        public string CategoriaVariante
        {
            // The column name CodCategoriaVariante differs from the property name; mapping goes by
            // the Column attribute, so the property can be renamed without touching the column.
            get
            {
                return this.mCategoriaVariante;
            }
            set
            {
                // Strings compare by value with ordinal rules: "A" over "A" is ignored, "a" over
                // "A" notifies, and null over null is ignored.
                if (value == this.mCategoriaVariante)
                    return;
                this.RaiseNotifyPropertyChanging("CategoriaVariante");
                this.mCategoriaVariante = value;
                this.RaiseNotifyPropertyChanged("CategoriaVariante");
            }
        }

        /// <summary>
        /// Ottiene o imposta la descrizione della categoria variante.
        /// </summary>
        [DataMember]
        [Column(Name = "DescrizioneCategoriaVariante")]
        public string DescrizioneCategoriaVariante
        {
            get
            {
                return this.mDescrizioneCategoriaVariante;
            }
            set
            {
                if (value == this.mDescrizioneCategoriaVariante)
                    return;
                this.RaiseNotifyPropertyChanging("DescrizioneCategoriaVariante");
                this.mDescrizioneCategoriaVariante = value;
                this.RaiseNotifyPropertyChanged("DescrizioneCategoriaVariante");
            }
        }

        /// <summary>
        /// Ottiene o imposta l'id della variante.
        /// </summary>
        [DataMember]
        [Column(Name = "IdVariante")]
        public int IdVariante
        {
            get
            {
                return this.mIdVariante;
            }
            set
            {
                // IdVariante and Variante are kept separately; setting one does not update the
                // other.
                if (value == this.mIdVariante)
                    return;
                this.RaiseNotifyPropertyChanging("IdVariante");
                this.mIdVariante = value;
                this.RaiseNotifyPropertyChanged("IdVariante");
            }
        }

        /// <summary>
        /// Ottiene o imposta la variante/opzione.
        /// </summary>
        [DataMember]
        [Column(Name = "CodVariante")]
        public string Variante
        {
            get
            {
                return this.mVariante;
            }
            set
            {
                if (value == this.mVariante)
                    return;
                this.RaiseNotifyPropertyChanging("Variante");
                this.mVariante = value;
                this.RaiseNotifyPropertyChanged("Variante");
            }
        }

        /// <summary>
        /// Ottiene o imposta la descrizione della variante/opzione.
        /// </summary>
        [DataMember]
        [Column(Name = "DescrizioneVariante")]
        public string DescrizioneVariante
        {
            get
            {
                return this.mDescrizioneVariante;
            }
            set
            {
                if (value == this.mDescrizioneVariante)
                    return;
                this.RaiseNotifyPropertyChanging("DescrizioneVariante");
                this.mDescrizioneVariante = value;
                this.RaiseNotifyPropertyChanged("DescrizioneVariante");
            }
        }

        /// <summary>
        /// Ottiene o imposta la maggiorazione del prezzo di vendita.
        /// </summary>
        [DataMember]
        [Column(Name = "MaggPrezzoVend")]
        public decimal MaggiorazionePrezzoVendita
        {
            get
            {
                return this.mMaggiorazionePrezzoVendita;
            }
            set
            {
                // Decimal equality ignores scale: with 5.0 stored, assigning 5.00 counts as equal,
                // so the field keeps 5.0 and no notification is raised.
                if (value == this.mMaggiorazionePrezzoVendita)
                    return;
                // Changing is raised before the assignment, so anything it notifies still reads
                // the old amount through the getter; changed follows once the new amount is in the
                // field.
                this.RaiseNotifyPropertyChanging("MaggiorazionePrezzoVendita");
                this.mMaggiorazionePrezzoVendita = value;
                this.RaiseNotifyPropertyChanged("MaggiorazionePrezzoVendita");
            }
        }

        /// <summary>
        /// Ottiene o imposta la maggiorazione percentuale del prezzo di vendita.
        /// </summary>
        [DataMember]
        [Column(Name = "PercMaggPrezzoVend")]
        public decimal MaggiorazionePrezzoVenditaPercentuale
        {
            get
            {
                return this.mMaggiorazionePrezzoVenditaPercentuale;
            }
            set
            {
                // The percentage follows the same scale rule: 10 and 10.00 are equal, so replacing
                // one with the other leaves the stored value as it was and raises nothing.
                if (value == this.mMaggiorazionePrezzoVenditaPercentuale)
                    return;
                this.RaiseNotifyPropertyChanging("MaggiorazionePrezzoVenditaPercentuale");
                this.mMaggiorazionePrezzoVenditaPercentuale = value;
                this.RaiseNotifyPropertyChanged("MaggiorazionePrezzoVenditaPercentuale");
            }
        }

        /// <summary>
        /// Ottiene o imposta il flag opzione base.
        /// </summary>
        [DataMember]
        [Column(Name = "OpzioneBase")]
        public bool OpzioneBase
        {
            get
            {
                return this.mOpzioneBase;
            }
            set
            {
                // On a new row the flag is already false, so assigning false raises no
                // notifications; only the first true does.
                if (value == this.mOpzioneBase)
                    return;
                this.RaiseNotifyPropertyChanging("OpzioneBase");
                this.mOpzioneBase = value;
                this.RaiseNotifyPropertyChanged("OpzioneBase");
            }
        }
    }
}
