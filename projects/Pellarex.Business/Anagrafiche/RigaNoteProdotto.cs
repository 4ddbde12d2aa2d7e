/*
 * Holds one note row tied to an article: an article code, an integer note id, a short row number,
 * the note text, and ten boolean flags named after document kinds. Each setter compares with the
 * stored value and does nothing on equality. On a difference it raises
 * RaiseNotifyPropertyChanging, stores, then raises RaiseNotifyPropertyChanged. Many flags map to
 * abbreviated or differently spelled column names, so the Column attribute, not the property name,
 * gives the stored name.
 */
#region Using Directives

using System.Runtime.Serialization;
using Pellarex.EstroAF;


#endregion

namespace Pellarex.Anagrafiche
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public sealed class RigaNoteProdotto : AbstractUpdatableEntity
    {
        /// <summary>
        /// On a new instance the bool fields start false and IdNota and NumeroRiga start at 0.
        /// Assigning false or 0 before anything else therefore raises no notification.
        /// </summary>
        string mArticolo;
        bool mDdt;
        bool mFatture;
        int mIdNota;
        string mNota;
        bool mNoteAccredito;
        /// <summary>
        /// NumeroRiga is a short, so values must lie between -32768 and 32767. An unchecked cast of
        /// the int 40000 reaches the setter as -25536.
        /// </summary>
        short mNumeroRiga;
        bool mOfferte;
        bool mOrdiniFornitore;
        bool mRichiesteOfferteFornitore;
        bool mOrdiniCliente;
        bool mOrdiniProduzione;
        bool mOrdiniTerzista;
        bool mRicevuteFiscali;

        [DataMember()]
        [Column(Name = "CodArt")]
        public string Articolo
        {
            get
            {
                return mArticolo;
            }

            set
            {
                if ((mArticolo != value))
                {
                    this.RaiseNotifyPropertyChanging("Articolo");
                    mArticolo = value;
                    this.RaiseNotifyPropertyChanged("Articolo");
                }
            }
        }

        [DataMember()]
        [Column(Name = "Ddt")]
        public bool Ddt
        {
            get
            {
                return mDdt;
            }

            set
            {
                // For the bool flags the guard means that setting true on a flag already true
                // raises no notification pair.
                if ((mDdt != value))
                {
                    this.RaiseNotifyPropertyChanging("Ddt");
                    mDdt = value;
                    this.RaiseNotifyPropertyChanged("Ddt");
                }
            }
        }

        /// <summary>
        /// Property Fatture maps to column "Fattura", in the singular, but its notifications still
        /// name "Fatture".
        /// </summary>
        [DataMember()]
        [Column(Name = "Fattura")]
        public bool Fatture
        {
            get
            {
                return mFatture;
            }

            set
            {
                if ((mFatture != value))
                {
                    this.RaiseNotifyPropertyChanging("Fatture");
                    mFatture = value;
                    this.RaiseNotifyPropertyChanged("Fatture");
                }
            }
        }

        [DataMember()]
        [Column(Name = "IdNota")]
        public int IdNota
        {
            get
            {
                return mIdNota;
            }

            set
            {
                if ((mIdNota != value))
                {
                    this.RaiseNotifyPropertyChanging("IdNota");
                    mIdNota = value;
                    this.RaiseNotifyPropertyChanged("IdNota");
                }
            }
        }

        /// <summary>
        /// The note text is a free string with no length limit enforced here. Null and "" are
        /// distinct values, so switching between them notifies.
        /// </summary>
        [DataMember()]
        [Column(Name = "Nota")]
        public string Nota
        {
            get
            {
                return mNota;
            }

            set
            {
                if ((mNota != value))
                {
                    this.RaiseNotifyPropertyChanging("Nota");
                    mNota = value;
                    this.RaiseNotifyPropertyChanged("Nota");
                }
            }
        }

        /// <summary>
        /// NoteAccredito is stored under the abbreviated column "NotaAcc".
        /// </summary>
        [DataMember()]
        [Column(Name = "NotaAcc")]
        public bool NoteAccredito
        {
            get
            {
                return mNoteAccredito;
            }

            set
            {
                if ((mNoteAccredito != value))
                {
                    this.RaiseNotifyPropertyChanging("NoteAccredito");
                    mNoteAccredito = value;
                    this.RaiseNotifyPropertyChanged("NoteAccredito");
                }
            }
        }

        /// <summary>
        /// NumeroRiga is stored under column "NrRiga" and is a separate value from IdNota.
        /// </summary>
        [DataMember()]
        [Column(Name = "NrRiga")]
        public short NumeroRiga
        {
            get
            {
                return mNumeroRiga;
            }

            set
            {
                if ((mNumeroRiga != value))
                {
                    this.RaiseNotifyPropertyChanging("NumeroRiga");
                    mNumeroRiga = value;
                    this.RaiseNotifyPropertyChanged("NumeroRiga");
                }
            }
        }

        [DataMember()]
        [Column(Name = "Offerte")]
        public bool Offerte
        {
            get
            {
                return mOfferte;
            }

            set
            {
                if ((mOfferte != value))
                {
                    this.RaiseNotifyPropertyChanging("Offerte");
                    mOfferte = value;
                    this.RaiseNotifyPropertyChanged("Offerte");
                }
            }
        }

        /// <summary>
        /// OrdiniFornitore maps to the abbreviated column "OrdFor".
        /// </summary>
        [DataMember()]
        [Column(Name = "OrdFor")]
        public bool OrdiniFornitore
        {
            get
            {
                return mOrdiniFornitore;
            }

            set
            {
                if ((mOrdiniFornitore != value))
                {
                    this.RaiseNotifyPropertyChanging("OrdiniFornitore");
                    mOrdiniFornitore = value;
                    this.RaiseNotifyPropertyChanged("OrdiniFornitore");
                }
            }
        }

        /// <summary>
        /// RichiesteOfferteFornitore maps to the abbreviated column "RichOffForn".
        /// </summary>
        [DataMember()]
        [Column(Name = "RichOffForn")]
        public bool RichiesteOfferteFornitore
        {
            get
            {
                return mRichiesteOfferteFornitore;
            }

            set
            {
                if ((mRichiesteOfferteFornitore != value))
                {
                    this.RaiseNotifyPropertyChanging("RichiesteOfferteFornitore");
                    mRichiesteOfferteFornitore = value;
                    this.RaiseNotifyPropertyChanged("RichiesteOfferteFornitore");
                }
            }
        }

        /// <summary>
        /// OrdiniCliente keeps its full name as the column name, unlike the neighbouring order
        /// flags.
        /// </summary>
        [DataMember()]
        [Column(Name = "OrdiniCliente")]
        public bool OrdiniCliente
        {
            get
            {
                return mOrdiniCliente;
            }

            set
            {
                if ((mOrdiniCliente != value))
                {
                    this.RaiseNotifyPropertyChanging("OrdiniCliente");
                    mOrdiniCliente = value;
                    this.RaiseNotifyPropertyChanged("OrdiniCliente");
                }
            }
        }

        /// <summary>
        /// OrdiniProduzione maps to the abbreviated column "OrdProd".
        /// </summary>
        [DataMember()]
        [Column(Name = "OrdProd")]
        public bool OrdiniProduzione
        {
            get
            {
                return mOrdiniProduzione;
            }

            set
            {
                if ((mOrdiniProduzione != value))
                {
                    this.RaiseNotifyPropertyChanging("OrdiniProduzione");
                    mOrdiniProduzione = value;
                    this.RaiseNotifyPropertyChanged("OrdiniProduzione");
                }
            }
        }

        /// <summary>
        /// OrdiniTerzista maps to the abbreviated column "OrdTer".
        /// </summary>
        [DataMember()]
        [Column(Name = "OrdTer")]
        public bool OrdiniTerzista
        {
            get
            {
                return mOrdiniTerzista;
            }

            set
            {
                if ((mOrdiniTerzista != value))
                {
                    this.RaiseNotifyPropertyChanging("OrdiniTerzista");
                    mOrdiniTerzista = value;
                    this.RaiseNotifyPropertyChanged("OrdiniTerzista");
                }
            }
        }

        /// <summary>
        /// RicevuteFiscali maps to the abbreviated column "RicFisc".
        /// </summary>
        [DataMember()]
        [Column(Name = "RicFisc")]
        public bool RicevuteFiscali
        {
            get
            {
                return mRicevuteFiscali;
            }

            set
            {
                // No flag depends on another. Any combination of the ten, including all false, is
                // stored as given.
                if ((mRicevuteFiscali != value))
                {
                    this.RaiseNotifyPropertyChanging("RicevuteFiscali");
                    mRicevuteFiscali = value;
                    this.RaiseNotifyPropertyChanged("RicevuteFiscali");
                }
            }
        }
    }
}
