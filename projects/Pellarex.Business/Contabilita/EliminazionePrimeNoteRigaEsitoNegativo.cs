/*
 * Describes, per IdPrimaNota, a message and its MessageType, as a serializable data-contract item
 * whose properties are each mapped to a column through the Column attribute on a subclass of
 * AbstractTempTableItem. Each setter raises the changing notification, stores the value and raises
 * the changed one, and does nothing when the new value equals the stored one.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Contabilita
{
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class EliminazionePrimeNoteRigaEsitoNegativo : AbstractTempTableItem
	{
        private int mIdPrimaNota;
        [DataMember()]
        [Column(Name = "IdPrimaNota")]
        public int IdPrimaNota
        {
            get
            {
                return mIdPrimaNota;
            }
            set
            {
                if (mIdPrimaNota != value)
                {
                    RaiseNotifyPropertyChanging("IdPrimaNota");
                    mIdPrimaNota = value;
                    RaiseNotifyPropertyChanged("IdPrimaNota");
                }
            }
        }

		private string mMessaggio;
		[DataMember()]
		[Column(Name="Messaggio")]
		public string Messaggio
		{
			get
			{
				return mMessaggio;
			}
			set
			{
				// String != compares content, so assigning an equal string from another instance
				// raises no notification.
				if (mMessaggio != value)
				{
					this.RaiseNotifyPropertyChanging("Messaggio");
					mMessaggio = value;
					this.RaiseNotifyPropertyChanged("Messaggio");
				}
			}
		}
		private MessageType mTipoErrore;
		[DataMember()]
		[Column(Name="TipoErrore")]
		public MessageType TipoErrore
		{
			get
			{
				return mTipoErrore;
			}
			set
			{
				if (mTipoErrore != value)
				{
					this.RaiseNotifyPropertyChanging("TipoErrore");
					mTipoErrore = value;
					this.RaiseNotifyPropertyChanged("TipoErrore");
				}
			}
		}
	}
	
}
