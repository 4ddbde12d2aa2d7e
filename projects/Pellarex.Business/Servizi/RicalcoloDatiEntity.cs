/*
 * Holds the options for a recalculation run. Five flags, RicalcoloSaldi, RicalcoloSaldiDivisa,
 * RicalcoloPlafond, RicalcoloQuoteCespiti and RicalcoloDatiLibroInventari, each sit beside the
 * year or exercise they use, along with some status values. Every property raises changing and
 * changed notifications only on a real change. OnIsValid ties flags to years: a flag that is on
 * while its year is still 0 adds a message keyed to that year property.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Servizi
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RicalcoloDatiEntity : AbstractActionViewEntity
    {
        /// <summary>
        /// Defaults to false, like every flag here; with all flags off, OnIsValid adds nothing.
        /// </summary>
        private bool mRicalcoloSaldi;
        [DataMember()]
        public bool RicalcoloSaldi
        {
            get
            {
                return this.mRicalcoloSaldi;
            }
            set
            {
                // Setter pattern used throughout: compare, raise changing, store, raise changed.
                // Without the compare, every assignment would notify even when nothing changed.
                if (this.mRicalcoloSaldi != value)
                {
                    this.RaiseNotifyPropertyChanging("RicalcoloSaldi");
                    this.mRicalcoloSaldi = value;
                    this.RaiseNotifyPropertyChanged("RicalcoloSaldi");
                }
            }
        }

        /// <summary>
        /// Shares EsercizioRicalcoloSaldi with RicalcoloSaldi, so either flag alone makes a zero
        /// exercise invalid.
        /// </summary>
        private bool mRicalcoloSaldiDivisa;
        [DataMember()]
        public bool RicalcoloSaldiDivisa
        {
            get
            {
                return this.mRicalcoloSaldiDivisa;
            }
            set
            {
                if (this.mRicalcoloSaldiDivisa != value)
                {
                    this.RaiseNotifyPropertyChanging("RicalcoloSaldiDivisa");
                    this.mRicalcoloSaldiDivisa = value;
                    this.RaiseNotifyPropertyChanged("RicalcoloSaldiDivisa");
                }
            }
        }

        private bool mRicalcoloPlafond;
        [DataMember()]
        public bool RicalcoloPlafond
        {
            get
            {
                return this.mRicalcoloPlafond;
            }
            set
            {
                if (this.mRicalcoloPlafond != value)
                {
                    this.RaiseNotifyPropertyChanging("RicalcoloPlafond");
                    this.mRicalcoloPlafond = value;
                    this.RaiseNotifyPropertyChanged("RicalcoloPlafond");
                }
            }
        }

        /// <summary>
        /// Stored as a short. The only rule applied is non-zero when a saldi flag is on, so
        /// negative values pass validation.
        /// </summary>
        private short mEsercizioRicalcoloSaldi;
        [DataMember()]
        public short EsercizioRicalcoloSaldi
        {
            get
            {
                return this.mEsercizioRicalcoloSaldi;
            }
            set
            {
                if (this.mEsercizioRicalcoloSaldi != value)
                {
                    this.RaiseNotifyPropertyChanging("EsercizioRicalcoloSaldi");
                    this.mEsercizioRicalcoloSaldi = value;
                    this.RaiseNotifyPropertyChanged("EsercizioRicalcoloSaldi");
                }
            }
        }

        /// <summary>
        /// Checked in OnIsValid only against RicalcoloPlafond.
        /// </summary>
        private short mAnnoRicalcoloPlafond;
        [DataMember()]
        public short AnnoRicalcoloPlafond
        {
            get
            {
                return this.mAnnoRicalcoloPlafond;
            }
            set
            {
                if (this.mAnnoRicalcoloPlafond != value)
                {
                    this.RaiseNotifyPropertyChanging("AnnoRicalcoloPlafond");
                    this.mAnnoRicalcoloPlafond = value;
                    this.RaiseNotifyPropertyChanged("AnnoRicalcoloPlafond");
                }
            }
        }

        private bool mRicalcoloQuoteCespiti;
        [DataMember()]
        public bool RicalcoloQuoteCespiti
        {
            get
            {
                return this.mRicalcoloQuoteCespiti;
            }
            set
            {
                if (this.mRicalcoloQuoteCespiti != value)
                {
                    this.RaiseNotifyPropertyChanging("RicalcoloQuoteCespiti");
                    this.mRicalcoloQuoteCespiti = value;
                    this.RaiseNotifyPropertyChanged("RicalcoloQuoteCespiti");
                }
            }
        }

        /// <summary>
        /// OnIsValid applies no rule to this exercise or to CategoriaCespiti, so
        /// RicalcoloQuoteCespiti can be true while both stay at their defaults.
        /// </summary>
        private short mEsercizioRicalcoloQuoteCespiti;
        [DataMember()]
        public short EsercizioRicalcoloQuoteCespiti
        {
            get
            {
                return this.mEsercizioRicalcoloQuoteCespiti;
            }
            set
            {
                if (this.mEsercizioRicalcoloQuoteCespiti != value)
                {
                    this.RaiseNotifyPropertyChanging("EsercizioRicalcoloQuoteCespiti");
                    this.mEsercizioRicalcoloQuoteCespiti = value;
                    this.RaiseNotifyPropertyChanged("EsercizioRicalcoloQuoteCespiti");
                }
            }
        }

        /// <summary>
        /// Null by default; the setter compares strings by content.
        /// </summary>
        private string mCategoriaCespiti;
        [DataMember()]
        public string CategoriaCespiti
        {
            get
            {
                return this.mCategoriaCespiti;
            }
            set
            {
                if (this.mCategoriaCespiti != value)
                {
                    this.RaiseNotifyPropertyChanging("CategoriaCespiti");
                    this.mCategoriaCespiti = value;
                    this.RaiseNotifyPropertyChanged("CategoriaCespiti");
                }
            }
        }

        /// <summary>
        /// EsercizioDataApplicazione, EsercizioPrecedente, EsercizioChiuso and
        /// GestioneAttivitaSeparate take part in no rule in this class; they are carried as data
        /// only.
        /// </summary>
        private short mEsercizioDataApplicazione;
        [DataMember()]
        public short EsercizioDataApplicazione
        {
            get
            {
                return this.mEsercizioDataApplicazione;
            }
            set
            {
                if (this.mEsercizioDataApplicazione != value)
                {
                    this.RaiseNotifyPropertyChanging("EsercizioDataApplicazione");
                    this.mEsercizioDataApplicazione = value;
                    this.RaiseNotifyPropertyChanged("EsercizioDataApplicazione");
                }
            }
        }

        private short mEsercizioPrecedente;
        [DataMember()]
        public short EsercizioPrecedente
        {
            get
            {
                return this.mEsercizioPrecedente;
            }
            set
            {
                if (this.mEsercizioPrecedente != value)
                {
                    this.RaiseNotifyPropertyChanging("EsercizioPrecedente");
                    this.mEsercizioPrecedente = value;
                    this.RaiseNotifyPropertyChanged("EsercizioPrecedente");
                }
            }
        }

        private bool mEsercizioChiuso;
        [DataMember()]
        public bool EsercizioChiuso
        {
            get
            {
                return this.mEsercizioChiuso;
            }
            set
            {
                if (this.mEsercizioChiuso != value)
                {
                    this.RaiseNotifyPropertyChanging("EsercizioChiuso");
                    this.mEsercizioChiuso = value;
                    this.RaiseNotifyPropertyChanged("EsercizioChiuso");
                }
            }
        }

        private bool mGestioneAttivitaSeparate;
        [DataMember()]
        public bool GestioneAttivitaSeparate
        {
            get
            {
                return this.mGestioneAttivitaSeparate;
            }
            set
            {
                if (this.mGestioneAttivitaSeparate != value)
                {
                    this.RaiseNotifyPropertyChanging("GestioneAttivitaSeparate");
                    this.mGestioneAttivitaSeparate = value;
                    this.RaiseNotifyPropertyChanged("GestioneAttivitaSeparate");
                }
            }
        }

        /// <summary>
        /// Turning this on makes a zero EsercizioRicalcoloLibroInventari fail the third check in
        /// OnIsValid.
        /// </summary>
        private bool mRicalcoloDatiLibroInventari;
        [DataMember()]
        public bool RicalcoloDatiLibroInventari
        {
            get
            {
                return this.mRicalcoloDatiLibroInventari;
            }
            set
            {
                if (this.mRicalcoloDatiLibroInventari != value)
                {
                    this.RaiseNotifyPropertyChanging("RicalcoloDatiLibroInventari");
                    this.mRicalcoloDatiLibroInventari = value;
                    this.RaiseNotifyPropertyChanged("RicalcoloDatiLibroInventari");
                }
            }
        }

        private short mEsercizioRicalcoloLibroInventari;
        [DataMember()]
        public short EsercizioRicalcoloLibroInventari
        {
            get
            {
                return this.mEsercizioRicalcoloLibroInventari;
            }
            set
            {
                if (this.mEsercizioRicalcoloLibroInventari != value)
                {
                    this.RaiseNotifyPropertyChanging("EsercizioRicalcoloLibroInventari");
                    this.mEsercizioRicalcoloLibroInventari = value;
                    this.RaiseNotifyPropertyChanged("EsercizioRicalcoloLibroInventari");
                }
            }
        }

        /// <summary>
        /// Every flag starts false and every year 0, so a freshly built instance gets no messages
        /// from OnIsValid.
        /// </summary>
        public RicalcoloDatiEntity()
        {
        }

        /// <summary>
        /// Adds at most three messages, one per rule, each with code -1 and the year property's
        /// name as its field key. Messages are appended to the caller's list, which is not cleared
        /// here.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            // The year is tested first, read from the backing field, and the flags second; the
            // result is the same either way. Example: RicalcoloSaldi false, RicalcoloSaldiDivisa
            // true and exercise 0 give one message keyed EsercizioRicalcoloSaldi.
            if (this.mEsercizioRicalcoloSaldi == 0)
            {
                if (this.RicalcoloSaldi || this.RicalcoloSaldiDivisa)
                    messageList.Add(new MessageItem("Impostare l'esercizio di ricalcolo dei saldi contabili", -1, "EsercizioRicalcoloSaldi"));
            }

            // Example: RicalcoloPlafond true with any non-zero AnnoRicalcoloPlafond adds nothing;
            // with 0 it adds one message keyed AnnoRicalcoloPlafond.
            if (this.mAnnoRicalcoloPlafond == 0)
            {
                if (this.RicalcoloPlafond)
                    messageList.Add(new MessageItem("Impostare l'anno  di ricalcolo del plafond", -1, "AnnoRicalcoloPlafond"));
            }

            // This third rule is independent of the other two. With all three checked flags on and
            // all years 0, the list gains three messages.
            if (this.mEsercizioRicalcoloLibroInventari == 0)
            {
                if(this.RicalcoloDatiLibroInventari)
                    messageList.Add(new MessageItem("Impostare l'esercizio di ricalcolo dei dati del Libro Inventari", -1, "EsercizioRicalcoloLibroInventari"));
            }
        }
    }
}
