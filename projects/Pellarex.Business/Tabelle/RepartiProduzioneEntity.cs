/*
 * Holds a production department record: code, description, manager, plant code and
 * inspection-level code, each mapped to a column and serialized. Setters change a field only when
 * the new value differs, calling RaiseNotifyPropertyChanging before and RaiseNotifyPropertyChanged
 * after. Descrizione is the only property marked Required, and OnIsValid adds no messages of its
 * own.
 */
using Pellarex.Common;
using Pellarex.EstroAF;

using System.Runtime.Serialization;
namespace Pellarex.Tabelle
{
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class RepartiProduzioneEntity : AbstractCardEntity
    {

        #region Entity
        /// <summary>
        /// Campo : Reparto
        /// </summary>
        private string mReparto;
        /// <summary>
        /// Maps to the CodReparto column, the same column name the company department entity uses
        /// for its Reparto.
        /// </summary>
        [DataMember]
        [Column(Name = "CodReparto")]
        public string Reparto
        {
            get
            {
                return mReparto;
            }
            set
            {
                // The comparison uses string equality, so only a different value, including a
                // change between null and empty, triggers the two calls.
                if (mReparto != value)
                {
                    RaiseNotifyPropertyChanging("Reparto");
                    mReparto = value;
                    RaiseNotifyPropertyChanged("Reparto");
                }
            }
        }

        /// <summary>
        /// Campo : mDescrizione
        /// </summary>
        private string mDescrizione;
        /// <summary>
        /// Required with the title Descrizione. Nothing in OnIsValid repeats the check, unlike the
        /// entities that test descriptions with IsNullOrWhiteSpace.
        /// </summary>
        [DataMember]
        [Column(Name = "Descrizione")]
        [Required(Title = "Descrizione")]
        public string Descrizione
        {
            get
            {
                return mDescrizione;
            }
            set
            {
                if (mDescrizione != value)
                {
                    RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

        /// <summary>
        /// Campo : Responsabile
        /// </summary>
        private string mResponsabile;
        [DataMember]
        [Column(Name = "Responsabile")]
        public string Responsabile
        {
            get
            {
                return mResponsabile;
            }
            set
            {
                if (mResponsabile != value)
                {
                    RaiseNotifyPropertyChanging("Responsabile");
                    mResponsabile = value;
                    RaiseNotifyPropertyChanged("Responsabile");
                }
            }
        }

        /// <summary>
        /// Campo : Stabilimento
        /// </summary>
        private string mStabilimento;
        /// <summary>
        /// Campo : CodStabilimento
        /// </summary>
        [DataMember]
        [Column(Name = "CodStabilimento")]
        public string Stabilimento
        {
            // The property is Stabilimento but the column is CodStabilimento, and no rule here
            // checks its value.
            get
            {
                return mStabilimento;
            }
            set
            {
                if (mStabilimento != value)
                {
                    RaiseNotifyPropertyChanging("Stabilimento");
                    mStabilimento = value;
                    RaiseNotifyPropertyChanged("Stabilimento");
                }
            }
        }

        /// <summary>
        /// Campo : LivelloIspezione
        /// </summary>
        private string mLivelloIspezione;
        /// <summary>
        /// Stored in column CodLivelloIspezione. Its setter writes through this but otherwise
        /// behaves like the others, with no validation of the code.
        /// </summary>
        [DataMember]
        [Column(Name = "CodLivelloIspezione")]
        public string LivelloIspezione
        {
            get
            {
                return mLivelloIspezione;
            }
            set
            {
                if (mLivelloIspezione != value)
                {
                    RaiseNotifyPropertyChanging("LivelloIspezione");
                    this.mLivelloIspezione = value;
                    RaiseNotifyPropertyChanged("LivelloIspezione");
                }
            }
        }
        #endregion

        /// <summary>
        /// Gestisce la validazione specifica dell'entity
        /// </summary>
        /// <param name="messageList">Lista degli eventuali errori</param>
        protected override void OnIsValid(MessageList messageList)
        {
        }
    }

}
