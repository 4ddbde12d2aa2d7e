/*
 * Represents one serial-number assignment as a change-notifying entity built on
 * AbstractUpdatableEntity. Each public property wraps a private backing field, and every setter
 * follows the same guard-then-notify pattern, passing its own property name as a literal string to
 * the base class helpers. The first ten properties carry a Column attribute naming their source
 * column; the last four carry only DataMember, so they travel in serialization but name no column.
 * Nothing here computes values or checks input: any value, null or negative included, is stored as
 * given.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Common
{
    /// <summary>
    /// One row of serial-number assignment, tying a serial number to a document row and its detail
    /// numbers. Every setter raises changing, assigns, then raises changed, and does so only when
    /// the value differs. Assigning the current value stays silent.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaAttribuzioneMatricole : AbstractUpdatableEntity
    {
        /// <summary>
        /// Enum resolves to the Pellarex.Enum namespace. The enclosing namespace is searched before
        /// System.Enum from the using directive.
        /// </summary>
        private Enum.TipologiaDocumento mTipoDocumento;
        /// <summary>
        /// These backing fields start at their type defaults: 0 for the ints, and null for the
        /// strings and the detail reference. Each is read and written only through the property of
        /// the same name.
        /// </summary>
        private int mIdDocumento;
        private int mIdRiga;
        private int mNrDettaglio;
        private int mNrDettaglioMovimentazioneInScaricoAVideo;
        private int mNrDettaglioMovimentazione;
        private int mNrRiga;
        private string mArticolo;
        private string mDescrizione;
        private int mIdMatricola;
        private string mMatricola;
        /// <summary>
        /// The last four fields back the properties that have no Column attribute.
        /// </summary>
        private int mIdRigaDettaglioMovimentazione;
        private string mIdArticoloDocumento;
        private string mProgressivoRigaDettaglioEvasione;
        private RigaDettaglioMovimentazioneBase mRigaDettaglioMovimentazione;

        /// <summary>
        /// DataContractSerializer fills DataMember properties through their setters, so
        /// deserializing an entity runs each setter, and the guard lets through only the values
        /// that differ from the field defaults.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoDocumento")]
        public Enum.TipologiaDocumento TipoDocumento
        {
            get { return mTipoDocumento; }
            set
            {
                // Enum values compare by their underlying number, so reassigning the current
                // TipologiaDocumento raises nothing.
                if (mTipoDocumento != value)
                {
                    // Changing goes out before the field is written, so a handler reading the
                    // getter still sees the old value; Changed follows the write, when the getter
                    // already returns the new one. Swapping these steps would show handlers the
                    // wrong value.
                    this.RaiseNotifyPropertyChanging("TipoDocumento");
                    mTipoDocumento = value;
                    this.RaiseNotifyPropertyChanged("TipoDocumento");
                }
            }
        }

        /// <summary>
        /// Filled from the IdDoc column.
        /// </summary>
        [DataMember]
        [Column(Name = "IdDoc")]
        public int IdDocumento
        {
            get { return mIdDocumento; }
            set
            {
                // On a new instance the field is 0, so setting IdDocumento to 0 raises no events;
                // setting 0 and then 5 raises a single Changing/Changed pair, for the 5.
                if (mIdDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("IdDocumento");
                    mIdDocumento = value;
                    this.RaiseNotifyPropertyChanged("IdDocumento");
                }
            }
        }

        [DataMember]
        [Column(Name = "IdRiga")]
        public int IdRiga
        {
            get { return mIdRiga; }
            set
            {
                if (mIdRiga != value)
                {
                    // The literal must stay equal to the property name; renaming the property
                    // alone would leave notifications naming a property that no longer exists.
                    this.RaiseNotifyPropertyChanging("IdRiga");
                    mIdRiga = value;
                    this.RaiseNotifyPropertyChanged("IdRiga");
                }
            }
        }

        [DataMember]
        [Column(Name = "NrDettaglio")]
        public int NrDettaglio
        {
            get { return mNrDettaglio; }
            set
            {
                if (mNrDettaglio != value)
                {
                    this.RaiseNotifyPropertyChanging("NrDettaglio");
                    mNrDettaglio = value;
                    this.RaiseNotifyPropertyChanged("NrDettaglio");
                }
            }
        }

        [DataMember]
        [Column(Name = "NrDettaglioMovimentazioneInScaricoAVideo")]
        public int NrDettaglioMovimentazioneInScaricoAVideo
        {
            get { return mNrDettaglioMovimentazioneInScaricoAVideo; }
            set
            {
                // Setting 4 twice in a row notifies once: the second call finds 4 already stored
                // and returns without events.
                if (mNrDettaglioMovimentazioneInScaricoAVideo != value)
                {
                    this.RaiseNotifyPropertyChanging("NrDettaglioMovimentazioneInScaricoAVideo");
                    mNrDettaglioMovimentazioneInScaricoAVideo = value;
                    this.RaiseNotifyPropertyChanged("NrDettaglioMovimentazioneInScaricoAVideo");
                }
            }
        }

        /// <summary>
        /// Filled from the NrDettaglioMov column. NrDettaglioMovimentazioneInScaricoAVideo above is
        /// a separate column.
        /// </summary>
        [DataMember]
        [Column(Name = "NrDettaglioMov")]
        public int NrDettaglioMovimentazione
        {
            get { return mNrDettaglioMovimentazione; }
            set
            {
                if (mNrDettaglioMovimentazione != value)
                {
                    this.RaiseNotifyPropertyChanging("NrDettaglioMovimentazione");
                    mNrDettaglioMovimentazione = value;
                    this.RaiseNotifyPropertyChanged("NrDettaglioMovimentazione");
                }
            }
        }

        [DataMember]
        [Column(Name = "NrRiga")]
        public int NrRiga
        {
            get { return mNrRiga; }
            set
            {
                if (mNrRiga != value)
                {
                    this.RaiseNotifyPropertyChanging("NrRiga");
                    mNrRiga = value;
                    this.RaiseNotifyPropertyChanged("NrRiga");
                }
            }
        }

        [DataMember]
        [Column(Name = "Articolo")]
        public string Articolo
        {
            get { return mArticolo; }
            set
            {
                // String inequality is ordinal on content and treats null and empty as different,
                // so changing Articolo from null to "" raises both events.
                if (mArticolo != value)
                {
                    this.RaiseNotifyPropertyChanging("Articolo");
                    mArticolo = value;
                    this.RaiseNotifyPropertyChanged("Articolo");
                }
            }
        }

        [DataMember]
        [Column(Name = "Descrizione")]
        public string Descrizione
        {
            get { return mDescrizione; }
            set
            {
                // Same rule as Articolo: a difference only in letter case or whitespace still
                // counts as a change and notifies.
                if (mDescrizione != value)
                {
                    this.RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    this.RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

        [DataMember]
        [Column(Name = "IdMatricola")]
        public int IdMatricola
        {
            get { return mIdMatricola; }
            set
            {
                // IdMatricola and Matricola are set independently; nothing in this class keeps the
                // number and the code consistent with each other.
                if (mIdMatricola != value)
                {
                    this.RaiseNotifyPropertyChanging("IdMatricola");
                    mIdMatricola = value;
                    this.RaiseNotifyPropertyChanged("IdMatricola");
                }
            }
        }

        /// <summary>
        /// AttribuzioneMatricoleEntity.OnIsValid compares this value across rows for duplicates,
        /// and skips it when blank or whitespace.
        /// </summary>
        [DataMember]
        [Column(Name = "Matricola")]
        public string Matricola
        {
            get { return mMatricola; }
            set
            {
                // String inequality compares content. An equal string from another instance
                // therefore raises no notification.
                if (mMatricola != value)
                {
                    this.RaiseNotifyPropertyChanging("Matricola");
                    mMatricola = value;
                    this.RaiseNotifyPropertyChanged("Matricola");
                }
            }
        }

        /// <summary>
        /// Document row (IdRiga) of the movement detail this serial slot belongs to; the
        /// operational documents join movement and fulfilment details on it.
        /// </summary>
        [DataMember]
        public int IdRigaDettaglioMovimentazione
        {
            get { return mIdRigaDettaglioMovimentazione; }
            set
            {
                if (mIdRigaDettaglioMovimentazione != value)
                {
                    this.RaiseNotifyPropertyChanging("IdRigaDettaglioMovimentazione");
                    mIdRigaDettaglioMovimentazione = value;
                    this.RaiseNotifyPropertyChanged("IdRigaDettaglioMovimentazione");
                }
            }
        }

        /// <summary>
        /// Article code of the document row.
        /// </summary>
        [DataMember]
        public string IdArticoloDocumento
        {
            get { return mIdArticoloDocumento; }
            set
            {
                if (mIdArticoloDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("IdArticoloDocumento");
                    mIdArticoloDocumento = value;
                    this.RaiseNotifyPropertyChanged("IdArticoloDocumento");
                }
            }
        }

        /// <summary>
        /// Progressive of the fulfilment detail joined to the movement detail; empty before the join.
        /// </summary>
        [DataMember]
        public string ProgressivoRigaDettaglioEvasione
        {
            get { return mProgressivoRigaDettaglioEvasione; }
            set
            {
                if (mProgressivoRigaDettaglioEvasione != value)
                {
                    this.RaiseNotifyPropertyChanging("ProgressivoRigaDettaglioEvasione");
                    mProgressivoRigaDettaglioEvasione = value;
                    this.RaiseNotifyPropertyChanged("ProgressivoRigaDettaglioEvasione");
                }
            }
        }

        /// <summary>
        /// The movement detail that receives the serial number.
        /// </summary>
        [DataMember]
        public RigaDettaglioMovimentazioneBase RigaDettaglioMovimentazione
        {
            get { return mRigaDettaglioMovimentazione; }
            set
            {
                // For this class type, != uses reference comparison unless
                // RigaDettaglioMovimentazioneBase overloads the operator, so assigning a different
                // object with equal contents still notifies, while changing the stored object
                // through its own members raises nothing here.
                if (mRigaDettaglioMovimentazione != value)
                {
                    this.RaiseNotifyPropertyChanging("RigaDettaglioMovimentazione");
                    // The entity keeps the caller's reference, not a copy, so later changes made
                    // to that detail object are visible through this property.
                    mRigaDettaglioMovimentazione = value;
                    this.RaiseNotifyPropertyChanged("RigaDettaglioMovimentazione");
                }
            }
        }
    }
}
