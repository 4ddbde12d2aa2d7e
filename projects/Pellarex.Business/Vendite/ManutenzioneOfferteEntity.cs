/*
 * Holds the inputs for an action view entity: a DallaData to AllaData range, a counterpart id, an
 * IsLeads switch, the OpzioneManutenzione to run and an OfferteDaCancellare TempTable. Every
 * property except IsLeads raises changing and changed notifications only when its value differs
 * from the stored one. OnIsValid reports an error when no option has been chosen.
 */
using System;
using Pellarex.EstroAF;
using System.Runtime.Serialization;
using Pellarex.Enum;

namespace Pellarex.Vendite
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ManutenzioneOfferteEntity : AbstractActionViewEntity
    {
        DateTime mDallaData;
        DateTime mAllaData;
        Int32 mIdAnagrafica;
        OpzioniManutenzioneOfferte mOpzioneManutenzione;
        TempTable mOfferteDaCancellare;

        /// <summary>
        /// This override does not call base.OnIsValid, so only the OpzioneManutenzione rule is
        /// applied from here.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            // None is the only rejected option; any other value passes, whatever the dates or
            // IdAnagrafica hold.
            if(OpzioneManutenzione == OpzioniManutenzioneOfferte.None)
            {
                messageList.Add(new MessageItem("Impostare una Operazione da Effettuare", -1, MessageType.Error));
            }
        }

        /// <summary>
        /// IsLeads is an auto-property, so changing it raises no notifications.
        /// </summary>
        [DataMember()]
        public Boolean IsLeads { get; set; }

        /// <summary>
        /// DallaData and AllaData carry no DynamicDate or DataParameter attributes and start at
        /// DateTime.MinValue, and no check here puts them in order.
        /// </summary>
        [DataMember()]
        public DateTime DallaData
        {
            get
            {
                return this.mDallaData;
            }
            set
            {
                if (this.mDallaData != value)
                {
                    this.RaiseNotifyPropertyChanging("DallaData");
                    this.mDallaData = value;
                    this.RaiseNotifyPropertyChanged("DallaData");
                }
            }
        }

        [DataMember()]
        public DateTime AllaData
        {
            get
            {
                return this.mAllaData;
            }
            set
            {
                if (this.mAllaData != value)
                {
                    this.RaiseNotifyPropertyChanging("AllaData");
                    this.mAllaData = value;
                    this.RaiseNotifyPropertyChanged("AllaData");
                }
            }
        }

        [DataMember()]
        public Int32 IdAnagrafica
        {
            get
            {
                return this.mIdAnagrafica;
            }
            set
            {
                if (this.mIdAnagrafica != value)
                {
                    this.RaiseNotifyPropertyChanging("IdAnagrafica");
                    this.mIdAnagrafica = value;
                    this.RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }

        /// <summary>
        /// OpzioneManutenzione is the only value OnIsValid inspects.
        /// </summary>
        [DataMember()]
        public OpzioniManutenzioneOfferte OpzioneManutenzione
        {
            get
            {
                return this.mOpzioneManutenzione;
            }
            set
            {
                if (this.mOpzioneManutenzione != value)
                {
                    this.RaiseNotifyPropertyChanging("OpzioneManutenzione");
                    this.mOpzioneManutenzione = value;
                    this.RaiseNotifyPropertyChanged("OpzioneManutenzione");
                }
            }
        }

        /// <summary>
        /// OfferteDaCancellare is a TempTable with no DataParameter attribute, and no validation
        /// here requires it to be set.
        /// </summary>
        [DataMember()]
        public TempTable OfferteDaCancellare
        {
            get
            {
                return this.mOfferteDaCancellare;
            }
            set
            {
                if (this.mOfferteDaCancellare != value)
                {
                    this.RaiseNotifyPropertyChanging("OfferteDaCancellare");
                    this.mOfferteDaCancellare = value;
                    this.RaiseNotifyPropertyChanged("OfferteDaCancellare");
                }
            }
        }
    }
}
