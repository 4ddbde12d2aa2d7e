/*
 * Describes a record with a code, a description, a decimal Volume and a TipologiaUtilizzata flag
 * as a card entity serialized through DataMember properties. The first three use backing fields
 * whose setters raise changing, write, then raise changed, only when the value differs.
 * TipologiaUtilizzata is an auto-property with no notifications. The validation override reports a
 * blank description.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Tabelle
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class TipologieConfezioniEntity : AbstractCardEntity
    {
        #region Costruttore

        /// <summary>
        /// Empty constructor: strings start null, Volume at 0 and TipologiaUtilizzata at false.
        /// </summary>
        public TipologieConfezioniEntity()
        {

        }
        #endregion


        #region TipologiaConfezione

        private string mTipologiaConfezione;

        /// <summary>
        /// The column name is CodTipologia, while the property and notification names use
        /// TipologiaConfezione. There is no Required mark and no check in OnIsValid.
        /// </summary>
        [DataMember, Column(Name = "CodTipologia")]
        public string TipologiaConfezione
        {
            get { return mTipologiaConfezione; }
            set
            {
                if (mTipologiaConfezione != value)
                {
                    this.RaiseNotifyPropertyChanging("TipologiaConfezione");
                    mTipologiaConfezione = value;
                    this.RaiseNotifyPropertyChanged("TipologiaConfezione");
                }
            }
        }
        #endregion
        #region Descrizione

        private string mDescrizione;

        [DataMember, Column(Name = "Descrizione"), Required(Title = "Descrizione")]
        public string Descrizione
        {
            get { return mDescrizione; }
            set
            {
                if (mDescrizione != value)
                {
                    this.RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    this.RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }
        #endregion
        #region Volume

        private decimal mVolume;

        [DataMember, Column(Name = "Volume")]
        public decimal Volume
        {
            get { return mVolume; }
            set
            {
                // Decimal != compares numeric value, so setting 2.50m over 2.5m counts as equal.
                // No notification is raised and the field keeps 2.5.
                if (mVolume != value)
                {
                    this.RaiseNotifyPropertyChanging("Volume");
                    mVolume = value;
                    this.RaiseNotifyPropertyChanged("Volume");
                }
            }
        }
        #endregion

        /// <summary>
        /// Auto-property with no Column mark and no notifications, so assigning it does not raise
        /// changing or changed, unlike the properties above.
        /// </summary>
        [DataMember]
        public bool TipologiaUtilizzata
        {
            get;
            set;
        }

        #region Convalidazione dati

        protected override void OnIsValid(Pellarex.EstroAF.MessageList messageList)
        {
            // IsNullOrWhiteSpace rejects null, "" and whitespace. Each adds one MessageItem with
            // the text, -1 and the property name Descrizione. Volume is not checked, so 0 or a
            // negative value passes.
            if (string.IsNullOrWhiteSpace(Descrizione))
                messageList.Add(new MessageItem("Impostare la descrizione", -1, "Descrizione"));
        }
        #endregion
    }
}
