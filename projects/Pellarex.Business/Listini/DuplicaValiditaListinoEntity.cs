/*
 * Holds the dates and list identifiers used to duplicate a validity period, and checks that both
 * dates are filled in. OnIsValid adds one error per missing date, each with -1 as its second
 * argument, so a form with neither date gives two messages. The two dates raise changing and
 * changed notifications around each real change. The identifiers, tables and MaxIdRigaProdotti are
 * plain auto-properties with no notifications.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Listini
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class DuplicaValiditaListinoEntity : AbstractModalEntity
    {
		private DateTime mDataInizioValidita;
		private DateTime mDataFineValidita;


        /// <summary>
        /// Only presence is checked: no message is added when the end date falls before the start
        /// date.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
			if (DBHelper.IsNullDate(DataInizioValidita))
			{
				messageList.Add(new MessageItem("Inserire data inizio validità", -1, MessageType.Error));
			}

			if (DBHelper.IsNullDate(DataFineValidita))
			{
				messageList.Add(new MessageItem("Inserire data fine validità", -1, MessageType.Error));
			}
		}

		[DataMember]
		[Column(Name = "DataInizioValidita")]
        public DateTime DataInizioValidita
        {
			get { return mDataInizioValidita; }
			set
			{
				// DateTime equality compares ticks only, so a value that differs just in Kind
				// counts as unchanged and raises no events.
				if (mDataInizioValidita != value)
				{
					RaiseNotifyPropertyChanging("DataInizioValidita");
					mDataInizioValidita = value;
					RaiseNotifyPropertyChanged("DataInizioValidita");
				}
			}
		}

        [DataMember]
        [Column(Name = "DataFineValidita")]
        public DateTime DataFineValidita
        {
			get { return mDataFineValidita; }
			set
			{
				if (mDataFineValidita != value)
				{
					RaiseNotifyPropertyChanging("DataFineValidita");
					mDataFineValidita = value;
					RaiseNotifyPropertyChanged("DataFineValidita");
				}
			}
		}

        [DataMember]
		public int IdListino { get; set; }

		[DataMember]
		public int IdValidita { get; set; }

		[DataMember]
		public AbstractPagedData TabellaQuantita { get; set; }

		[DataMember]
		public AbstractPagedData1N TabellaListino { get; set; }

		[DataMember]
		public int MaxIdRigaProdotti { get; set; }


    }
}
