/*
 * Holds a numbering record keyed by class and year, with the last number and date issued, a
 * prefix, a suffix and a user, and checks it before it is saved. Each mapped property keeps its
 * value in a private field and raises change notifications only when the new value differs from
 * the stored one. OnIsValid does not throw; it adds one error MessageItem to the caller's list for
 * each rule the record breaks, so a single call reports every problem at once.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Common;

namespace Pellarex.Servizi
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class NumerazioneOrdiniProduzioneEntity : AbstractCardEntity
    {
        #region Properties
        private int mIdClasse;
        [DataMember]
        [Column( Name = "IdClasse")]
        public int IdClasse
        {
            get { return mIdClasse; }
            // Same pattern as every mapped property in this class: the changing notification fires
            // while the old value is still stored, the field is updated, then the changed
            // notification fires. Assigning an equal value skips all three steps.
            set { if (mIdClasse != value) { RaiseNotifyPropertyChanging("IdClasse"); mIdClasse = value; RaiseNotifyPropertyChanged("IdClasse"); } }
        }

        private short mAnno;
        [DataMember]
        [Required]
        [Column( Name = "Anno")]
        public short Anno
        {
            get { return mAnno; }
            // Anno is a short and starts at 0, so a record whose year was never assigned keeps 0
            // until set, and OnIsValid rejects that value.
            set { if (mAnno != value) { RaiseNotifyPropertyChanging("Anno"); mAnno = value; RaiseNotifyPropertyChanged("Anno"); } }
        }

        private string mCodiceClasse;
        [DataMember]
        [Required]
        [Column( Name = "CodClasse")]
        public string CodiceClasse
        {
            get { return mCodiceClasse; }
            set { if (mCodiceClasse != value) { RaiseNotifyPropertyChanging("CodiceClasse"); mCodiceClasse = value; RaiseNotifyPropertyChanged("CodiceClasse"); } }
        }

        private string mDescrizione;
        [DataMember]
        [Required]
        [Column( Name = "Descrizione")]
        public string Descrizione
        {
            get { return mDescrizione; }
            set { if (mDescrizione != value) { RaiseNotifyPropertyChanging("Descrizione"); mDescrizione = value; RaiseNotifyPropertyChanged("Descrizione"); } }
        }

        private int mUltimoNumero;
        [DataMember]
        [Column( Name = "UltimoNumero")]
        public int UltimoNumero
        {
            get { return mUltimoNumero; }
            set { if (mUltimoNumero != value) { RaiseNotifyPropertyChanging("UltimoNumero"); mUltimoNumero = value; RaiseNotifyPropertyChanged("UltimoNumero"); } }
        }

        private DateTime mUltimaData;
        [DataMember]
        [Column( Name = "UltimaData")]
        public DateTime UltimaData
        {
            get { return mUltimaData; }
            set { if (mUltimaData != value) { RaiseNotifyPropertyChanging("UltimaData"); mUltimaData = value; RaiseNotifyPropertyChanged("UltimaData"); } }
        }

        private string mPrefisso;
        [DataMember]
        [Column( Name = "Prefisso")]
        public string Prefisso
        {
            get { return mPrefisso; }
            set { if (mPrefisso != value) { RaiseNotifyPropertyChanging("Prefisso"); mPrefisso = value; RaiseNotifyPropertyChanged("Prefisso"); } }
        }

        private string mSuffisso;
        [DataMember]
        [Column( Name = "Suffisso")]
        public string Suffisso
        {
            get { return mSuffisso; }
            set { if (mSuffisso != value) { RaiseNotifyPropertyChanging("Suffisso"); mSuffisso = value; RaiseNotifyPropertyChanged("Suffisso"); } }
        }

        private string mUtente;
        [DataMember]
        [Column( Name = "Utente")]
        public string Utente
        {
            get { return mUtente; }
            set { if (mUtente != value) { RaiseNotifyPropertyChanging("Utente"); mUtente = value; RaiseNotifyPropertyChanged("Utente"); } }
        }

        /// <summary>
        /// Unlike the other properties, this one has no Column attribute and raises no change
        /// notifications. It is only serialized as a data member.
        /// </summary>
        [DataMember]
        public bool ClasseOrdineUtilizzata { get; set; }
        #endregion

        #region Overrides
        /// <summary>
        /// The checks are independent and none returns early, so a blank class, a zero year and an
        /// empty description each add their own error. Messages appear in the list in the order the
        /// checks are written.
        /// </summary>
        protected override void OnIsValid( MessageList messageList )
        {
            if ( string.IsNullOrWhiteSpace( CodiceClasse ) )
                messageList.Add( new MessageItem( "Inserire la Classe", -1, "Classe", MessageType.Error ) );

            // Zero and negative years are both rejected. This catches the default 0, which the
            // Required attribute on the property does not rule out by itself.
            if ( Anno <= 0 )
                messageList.Add( new MessageItem( "Inserire l'Anno", -1, "Anno", MessageType.Error ) );

            if ( string.IsNullOrWhiteSpace( Descrizione ) )
                messageList.Add( new MessageItem( "Impostare una Descrizione", -1, "Descrizione", MessageType.Error ) );
            // The combined length of Prefisso and Suffisso, each passed through RemoveBraces and
            // trimmed, must not exceed 6. A value that is blank after RemoveBraces counts as 0.
            // For example, cleaned lengths of 4 and 3 give 7 and add the error, while 3 and 3 give
            // 6 and pass. The limit is passed as the {0} argument of the message.
            if ( ( string.IsNullOrWhiteSpace( UtilityGestionale.RemoveBraces( Prefisso ) ) ? 0 : UtilityGestionale.RemoveBraces( Prefisso.Trim() ).Length ) +
                ( string.IsNullOrWhiteSpace( UtilityGestionale.RemoveBraces( Suffisso ) ) ? 0 : UtilityGestionale.RemoveBraces( Suffisso.Trim() ).Length ) > 6 )
                messageList.Add( new MessageItem( "Impostare la lunghezza prefisso + suffisso non superiore a {0} caratteri", -1, MessageType.Error, 6.ToString() ) );
        }
        #endregion
    }
}
