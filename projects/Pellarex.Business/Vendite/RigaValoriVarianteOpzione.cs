/*
 * Holds one row listing a variant or option value of an article. It carries a selection flag, the
 * kind, the category code, the value id and code, a description, fixed and percentage sale price
 * increases, a base-option flag, a row id and an end-of-validity date. Each property is a data
 * member mapped to a named column and backed by a private field. Setters return early on an equal
 * value; otherwise they raise the changing notification, assign, and raise the changed
 * notification, each with the property's own name.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.Enum;
using Pellarex.EstroAF;
 

namespace Pellarex.Vendite
{
    /// <summary>
    /// Entity che rappresenta i valori delle varianti/opzioni di un articolo.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    [Serializable]
    public class RigaValoriVarianteOpzione : AbstractUpdatableEntity
    {
        /// <summary>
        /// Until assigned, fields hold type defaults; mDataFineValidita in particular starts at
        /// DateTime.MinValue rather than null, because DateTime is a value type and the field is
        /// not nullable.
        /// </summary>
        private bool mIsSelected;
        private TipoVarianteOpzione mTipoVarianteOpzione;
        private string mCategoriaVariante;
        private int mIdVariante;
        private string mVariante;
        private string mDescrizione;
        private decimal mMaggiorazionePrezzoVendita;
        private decimal mMaggiorazionePrezzoVenditaPercentuale;
        private bool mOpzioneBase;
        private int mIdRiga;
        private DateTime mDataFineValidita;

        /// <summary>
        /// Costruttore classe.
        /// </summary>
        public RigaValoriVarianteOpzione()
        {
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
                // Assigning false to a new row is ignored since the field already holds false; the
                // first true raises both notifications.
                if (value == this.mIsSelected)
                    return;
                this.RaiseNotifyPropertyChanging("IsSelected");
                this.mIsSelected = value;
                this.RaiseNotifyPropertyChanged("IsSelected");
            }
        }

        /// <summary>
        /// Ottiene o imposta la tipologia.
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
                // Enum values compare by underlying number, so assigning the current kind again
                // raises nothing.
                if (value == this.mTipoVarianteOpzione)
                    return;
                this.RaiseNotifyPropertyChanging("TipoVarianteOpzione");
                this.mTipoVarianteOpzione = value;
                this.RaiseNotifyPropertyChanged("TipoVarianteOpzione");
            }
        }

        /// <summary>
        /// Ottiene o imposta la categoria variante.
        /// </summary>
        [DataMember]
        [Column(Name = "CodCategoriaVariante")]
        public string CategoriaVariante
        {
            get
            {
                return this.mCategoriaVariante;
            }
            set
            {
                if (value == this.mCategoriaVariante)
                    return;
                // Strings compare by value: an equal string, or null over null, is ignored, while
                // a change of case alone counts as a change.
                this.RaiseNotifyPropertyChanging("CategoriaVariante");
                this.mCategoriaVariante = value;
                this.RaiseNotifyPropertyChanged("CategoriaVariante");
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
            // The code column is named CodVariante while the id sits in its own IdVariante column;
            // the two are set independently.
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
        [Column(Name = "Descrizione")]
        public string Descrizione
        {
            // Descrizione maps to a column called Descrizione, whereas
            // RigaRiepilogoValoriVarianteOpzione names its value description column
            // DescrizioneVariante.
            get
            {
                return this.mDescrizione;
            }
            set
            {
                if (value == this.mDescrizione)
                    return;
                this.RaiseNotifyPropertyChanging("Descrizione");
                this.mDescrizione = value;
                this.RaiseNotifyPropertyChanged("Descrizione");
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
                // Decimal == ignores trailing zeros: with 2.5 stored, assigning 2.50 is equal, so
                // the stored scale stays 2.5 and nothing is raised.
                if (value == this.mMaggiorazionePrezzoVendita)
                    return;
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
                // The same scale rule applies as for the fixed increase; the percentage is stored
                // as given, with no range check, so negative values or values above 100 pass.
                if (value == this.mMaggiorazionePrezzoVenditaPercentuale)
                    return;
                // Notifications run only when the percentage actually changes, in
                // changing-then-changed order around the assignment.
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
                if (value == this.mOpzioneBase)
                    return;
                // The literal passed must match the property name exactly; renaming OpzioneBase
                // without updating both strings would make the notifications carry a stale name.
                this.RaiseNotifyPropertyChanging("OpzioneBase");
                this.mOpzioneBase = value;
                this.RaiseNotifyPropertyChanged("OpzioneBase");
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
                // IdRiga starts at 0, so assigning 0 to a new row is a no-op.
                this.RaiseNotifyPropertyChanging("IdRiga");
                this.mIdRiga = value;
                this.RaiseNotifyPropertyChanged("IdRiga");
            }
        }

        /// <summary>
        /// Ottiene o imposta la data di fine validità.
        /// </summary>
        [DataMember]
        [Column(Name = "FineValidita")]
        public DateTime DataFineValidita
        {
            // Returns DateTime.MinValue when no date has been assigned.
            get
            {
                return this.mDataFineValidita;
            }
            set
            {
                // DateTime == compares ticks only and ignores Kind, so assigning the same instant
                // with a different Kind is treated as unchanged and the old Kind is kept.
                if (value == this.mDataFineValidita)
                    return;
                // The changing notification goes out while the old date is still stored; the
                // changed one follows only after the assignment.
                this.RaiseNotifyPropertyChanging("DataFineValidita");
                this.mDataFineValidita = value;
                this.RaiseNotifyPropertyChanged("DataFineValidita");
            }
        }

    }
}
