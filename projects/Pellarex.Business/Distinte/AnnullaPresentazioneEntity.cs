/*
 * Holds the dates, comment, reference and id of a prima nota, together with a distinta id, as a
 * serializable data contract. Each setter compares the new value with the stored one. Only when
 * they differ does it raise a changing notification, store the value and raise a changed
 * notification, using the matching name from Constants.Fields.
 */
namespace Pellarex.Distinte
{
    using System;
    using System.Runtime.Serialization;
    using Pellarex.EstroAF;

    /// <summary>
    /// The contract namespace comes from EntityHelper.NAMESPACE. Only the properties carry
    /// DataMember, so deserialization assigns values through the setters below, and any new
    /// property needs DataMember to be transferred.
    /// </summary>
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class AnnullaPresentazioneEntity : AbstractModalEntity
    {
        #region Parameter

        /// <summary>
        /// The backing fields keep their defaults until a setter runs: DateTime.MinValue for the
        /// dates, null for the strings and 0 for the ids.
        /// </summary>
        private DateTime mDataRegistrazionePrimaNota;
        private DateTime mDataDocumentoPrimaNota;
        private DateTime mDataCompetenzaPrimaNota;
        private String mCommentoPrimaNota;
        private String mRiferimento;
        private Int32 mIdPrimaNota;
       
        private Int32 mIdDistinta;
        

        [DataMember]
        public DateTime DataRegistrazionePrimaNota
        {
            get => this.mDataRegistrazionePrimaNota;
            set
            {
                // DateTime equality compares only ticks and ignores Kind. So assigning a Utc value
                // with the same tick count as a stored Local value counts as no change, and the
                // stored Kind stays Local.
                if (this.mDataRegistrazionePrimaNota != value)
                {
                    // Changing fires before the field is written and Changed after it. Handlers of
                    // the first event still read the old value; handlers of the second read the
                    // new one.
                    this.RaiseNotifyPropertyChanging(Constants.Fields.DataRegistrazionePrimaNota);
                    this.mDataRegistrazionePrimaNota = value;
                    this.RaiseNotifyPropertyChanged(Constants.Fields.DataRegistrazionePrimaNota);
                }
            }
        }

        [DataMember]
        public DateTime DataDocumentoPrimaNota
        {
            get => this.mDataDocumentoPrimaNota;
            set
            {
                if (this.mDataDocumentoPrimaNota != value)
                {
                    this.RaiseNotifyPropertyChanging(Constants.Fields.DataDocumentoPrimaNota);
                    this.mDataDocumentoPrimaNota = value;
                    this.RaiseNotifyPropertyChanged(Constants.Fields.DataDocumentoPrimaNota);
                }
            }
        }

        [DataMember]
        public DateTime DataCompetenzaPrimaNota
        {
            get => this.mDataCompetenzaPrimaNota;
            set
            {
                if (this.mDataCompetenzaPrimaNota != value)
                {
                    this.RaiseNotifyPropertyChanging(Constants.Fields.DataCompetenzaPrimaNota);
                    this.mDataCompetenzaPrimaNota = value;
                    this.RaiseNotifyPropertyChanged(Constants.Fields.DataCompetenzaPrimaNota);
                }
            }
        }

        [DataMember]
        public String CommentoPrimaNota
        {
            get => this.mCommentoPrimaNota;
            set
            {
                // String != compares by ordinal value, so an equal string raises nothing. Null and
                // the empty string are different values, though, so switching between them raises
                // both notifications.
                if (this.mCommentoPrimaNota != value)
                {
                    this.RaiseNotifyPropertyChanging(Constants.Fields.CommentoPrimaNota);
                    this.mCommentoPrimaNota = value;
                    this.RaiseNotifyPropertyChanged(Constants.Fields.CommentoPrimaNota);
                }
            }
        }

        [DataMember]
        public String Riferimento
        {
            get => this.mRiferimento;
            set
            {
                if (this.mRiferimento != value)
                {
                    this.RaiseNotifyPropertyChanging(Constants.Fields.Riferimento);
                    this.mRiferimento = value;
                    this.RaiseNotifyPropertyChanged(Constants.Fields.Riferimento);
                }
            }
        }

        [DataMember]
        public Int32 IdPrimaNota
        {
            get => this.mIdPrimaNota;
            set
            {
                if (this.mIdPrimaNota != value)
                {
                    this.RaiseNotifyPropertyChanging(Constants.Fields.IdPrimaNota);
                    this.mIdPrimaNota = value;
                    this.RaiseNotifyPropertyChanged(Constants.Fields.IdPrimaNota);
                }
            }
        }


        [DataMember]
        public Int32 IdDistinta
        {
            get => this.mIdDistinta;
            set
            {
                // No range check is made on ids. Zero is both the default and a storable value, so
                // an id set to 0 cannot be told apart from one never set.
                if (this.mIdDistinta != value)
                {
                    this.RaiseNotifyPropertyChanging(Constants.Fields.IdDistinta);
                    this.mIdDistinta = value;
                    this.RaiseNotifyPropertyChanged(Constants.Fields.IdDistinta);
                }
            }
        }

        #endregion
    }
}
