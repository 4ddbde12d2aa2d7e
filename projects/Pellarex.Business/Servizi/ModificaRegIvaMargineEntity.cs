/*
 * Holds one editable record as a serializable entity in which every field maps to a column with
 * the same name as its property. Each setter compares the incoming value with its backing field.
 * Only when they differ does it raise the changing notification, write the field, then raise the
 * changed notification. DataDocumento, DataRegistrazione, NumeroDocumento, CodArt, Commento and
 * TipoOperazione carry Required. OnIsValid adds no rules of its own, and no setter derives one
 * value from another.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Servizi
{
    /// <summary>
    /// Wire names come from the property names and column names come from nameof, so renaming a
    /// property changes both the data contract and the mapped column.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ModificaRegIvaMargineEntity : AbstractCardEntity
    {
        #region Attributi

        /// <summary>
        /// Value-type fields start at their defaults: 0 for the id, 0m for the amounts, false for
        /// the flags, DateTime.MinValue for the dates and the zero value for the enum. The string
        /// fields start as null.
        /// </summary>
        private int mIdRegistro;
        private DateTime mDataDocumento;
        private DateTime mDataRegistrazione;
        private string mNumeroDocumento;
        private string mCodArt;
        private string mCodIvaScorporo;
        private string mCommento;
        private decimal mImportoVB;
        private decimal mImpostaVB;
        private decimal mImponibileVB;
        private TipoOperazioneMargine mTipoOperazione;
        private decimal mMargineVB;
        private bool mRegIvaMargStampato;
        private bool mAbilitaGestioneDateValidita;

        #endregion

        #region Proprietà

        /// <summary>
        /// IdRegistro is not marked Required. As an int it can never be null, and it holds 0 on a
        /// new instance.
        /// </summary>
        [DataMember]
        [Column(Name = nameof(IdRegistro))]
        public int IdRegistro
        {
            get { return mIdRegistro; }
            set
            {
                // Changing is raised before the field is written and Changed after it, so handlers
                // see the old value first. Assigning an equal value raises neither event. Every
                // setter below follows this pattern.
                if (mIdRegistro != value)
                {
                    RaiseNotifyPropertyChanging(nameof(IdRegistro));
                    mIdRegistro = value;
                    RaiseNotifyPropertyChanged(nameof(IdRegistro));
                }
            }
        }

        /// <summary>
        /// This date is Required but not nullable, so the property always has a value, which is
        /// DateTime.MinValue until it is assigned.
        /// </summary>
        [DataMember]
        [Required]
        [Column(Name = nameof(DataDocumento))]
        public DateTime DataDocumento
        {
            get { return mDataDocumento; }
            set
            {
                // DateTime equality compares ticks only, so a value that differs only in Kind
                // raises no events and the stored Kind is kept.
                if (mDataDocumento != value)
                {
                    RaiseNotifyPropertyChanging(nameof(DataDocumento));
                    mDataDocumento = value;
                    RaiseNotifyPropertyChanged(nameof(DataDocumento));
                }
            }
        }

        /// <summary>
        /// No setter relates this date to DataDocumento, so either one may be the earlier.
        /// </summary>
        [DataMember]
        [Required]
        [Column(Name = nameof(DataRegistrazione))]
        public DateTime DataRegistrazione
        {
            get { return mDataRegistrazione; }
            set
            {
                if (mDataRegistrazione != value)
                {
                    RaiseNotifyPropertyChanging(nameof(DataRegistrazione));
                    mDataRegistrazione = value;
                    RaiseNotifyPropertyChanged(nameof(DataRegistrazione));
                }
            }
        }

        /// <summary>
        /// The document number is kept as text, so a value such as "0012" keeps its leading zeros.
        /// </summary>
        [DataMember]
        [Required]
        [Column(Name = nameof(NumeroDocumento))]
        public string NumeroDocumento
        {
            get { return mNumeroDocumento; }
            set
            {
                // String != compares content, not instances, so re-assigning equal text is silent.
                // Null and "" count as different values.
                if (mNumeroDocumento != value)
                {
                    RaiseNotifyPropertyChanging(nameof(NumeroDocumento));
                    mNumeroDocumento = value;
                    RaiseNotifyPropertyChanged(nameof(NumeroDocumento));
                }
            }
        }

        [DataMember]
        [Required]
        [Column(Name = nameof(CodArt))]
        public string CodArt
        {
            get { return mCodArt; }
            set
            {
                if (mCodArt != value)
                {
                    RaiseNotifyPropertyChanging(nameof(CodArt));
                    mCodArt = value;
                    RaiseNotifyPropertyChanged(nameof(CodArt));
                }
            }
        }

        /// <summary>
        /// Not marked [Required], unlike CodArt, so it may stay null.
        /// </summary>
        [DataMember]
        [Column (Name = nameof(CodIvaScorporo))]
        public string CodIvaScorporo
        {
            get { return mCodIvaScorporo; }
            set
            {
                if (mCodIvaScorporo != value)
                {
                    RaiseNotifyPropertyChanging(nameof(CodIvaScorporo));
                    mCodIvaScorporo = value;
                    RaiseNotifyPropertyChanged(nameof(CodIvaScorporo));
                }
            }
        }

        /// <summary>
        /// Commento is Required, yet the setter stores any text it receives, including an empty
        /// string.
        /// </summary>
        [DataMember]
        [Required]
        [Column (Name = nameof(Commento))]
        public string Commento
        {
            get { return mCommento; }
            set
            {
                if (mCommento != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Commento));
                    mCommento = value;
                    RaiseNotifyPropertyChanged(nameof(Commento));
                }
            }
        }

        [DataMember]
        [Column(Name = nameof(ImportoVB))]
        public decimal ImportoVB
        {
            get { return mImportoVB; }
            set
            {
                // Decimal equality ignores scale. For example, 10.0m == 10.00m, so setting 10.00m
                // over 10.0m raises nothing and the field keeps 10.0m.
                if (mImportoVB != value)
                {
                    RaiseNotifyPropertyChanging(nameof(ImportoVB));
                    mImportoVB = value;
                    RaiseNotifyPropertyChanged(nameof(ImportoVB));
                }
            }
        }

        /// <summary>
        /// The amounts are stored independently of one another. For example, with ImponibileVB at
        /// 100 and ImpostaVB at 22, ImportoVB keeps whatever was last assigned to it, because no
        /// setter recomputes it.
        /// </summary>
        [DataMember]
        [Column(Name = nameof(ImpostaVB))]
        public decimal ImpostaVB
        {
            get { return mImpostaVB; }
            set
            {
                if (mImpostaVB != value)
                {
                    RaiseNotifyPropertyChanging(nameof(ImpostaVB));
                    mImpostaVB = value;
                    RaiseNotifyPropertyChanged(nameof(ImpostaVB));
                }
            }
        }

        [DataMember]
        [Column(Name = nameof(ImponibileVB))]
        public decimal ImponibileVB
        {
            get { return mImponibileVB; }
            set
            {
                if (mImponibileVB != value)
                {
                    RaiseNotifyPropertyChanging(nameof(ImponibileVB));
                    mImponibileVB = value;
                    RaiseNotifyPropertyChanged(nameof(ImponibileVB));
                }
            }
        }

        /// <summary>
        /// Because this Required enum already holds the enum's zero value on a new instance, it has
        /// a value even before any assignment.
        /// </summary>
        [DataMember]
        [Required]
        [Column(Name = nameof(TipoOperazione))]
        public TipoOperazioneMargine TipoOperazione
        {
            get { return mTipoOperazione; }
            set
            {
                // Enum values compare by their underlying number, so an undefined numeric value is
                // stored like any other.
                if (mTipoOperazione != value)
                {
                    RaiseNotifyPropertyChanging(nameof(TipoOperazione));
                    mTipoOperazione = value;
                    RaiseNotifyPropertyChanged(nameof(TipoOperazione));
                }
            }
        }

        /// <summary>
        /// Like the other amounts, this is set only directly. Nothing here derives it from
        /// ImportoVB or ImponibileVB.
        /// </summary>
        [DataMember]
        [Column(Name = nameof(MargineVB))]
        public decimal MargineVB
        {
            get { return mMargineVB; }
            set
            {
                if (mMargineVB != value)
                {
                    RaiseNotifyPropertyChanging(nameof(MargineVB));
                    mMargineVB = value;
                    RaiseNotifyPropertyChanged(nameof(MargineVB));
                }
            }
        }

        /// <summary>
        /// Setting this flag raises the same change events as any other property. No setter here
        /// refuses changes to the other fields while it is true.
        /// </summary>
        [DataMember]
        [Column(Name = nameof(RegIvaMargStampato))]
        public bool RegIvaMargStampato
        {
            get { return mRegIvaMargStampato; }
            set
            {
                if (mRegIvaMargStampato != value)
                {
                    RaiseNotifyPropertyChanging(nameof(RegIvaMargStampato));
                    mRegIvaMargStampato = value;
                    RaiseNotifyPropertyChanged(nameof(RegIvaMargStampato));
                }
            }
        }

        /// <summary>
        /// This is an independent flag. No setter in this class reads it, and it has no effect on
        /// how the two dates are stored.
        /// </summary>
        [DataMember]
        [Column(Name = nameof(AbilitaGestioneDateValidita))]
        public bool AbilitaGestioneDateValidita
        {
            get { return mAbilitaGestioneDateValidita; }
            set
            {
                if (mAbilitaGestioneDateValidita != value)
                {
                    RaiseNotifyPropertyChanging(nameof(AbilitaGestioneDateValidita));
                    mAbilitaGestioneDateValidita = value;
                    RaiseNotifyPropertyChanged(nameof(AbilitaGestioneDateValidita));
                }
            }
        }

        #endregion

        /// <summary>
        /// Adds no messages, so this override never makes the entity invalid.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {

        }

    }
}
