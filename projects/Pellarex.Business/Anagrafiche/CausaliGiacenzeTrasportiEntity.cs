/*
 * Defines a card entity with a code and a description. Each maps to a same-named column and raises
 * the changing and changed notifications only when its value actually changes. OnIsValid adds no
 * messages, so this check requires neither field.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Tabelle;

namespace Pellarex.Anagrafiche
{
	[DataContract(Namespace = "http://www.gestionale.example/entity")]
    public class CausaliGiacenzeTrasportiEntity: AbstractCardEntity
    {
		#region Campi
		private string mCodCausaleGiacenza;
		private string mDescrizione;
		#endregion

		/// <summary>
		/// Empty body: a null or empty CodCausaleGiacenza or Descrizione passes.
		/// </summary>
		protected override void OnIsValid(MessageList messageList)
        {

        }

        #region Proprietà
        [DataMember]
		[Column(Name = "CodCausaleGiacenza")]
		public string CodCausaleGiacenza
		{
			get { return (mCodCausaleGiacenza); }
			set
			{
				if (mCodCausaleGiacenza != value)
				{
					RaiseNotifyPropertyChanging("CodCausaleGiacenza");
					mCodCausaleGiacenza = value;
					RaiseNotifyPropertyChanged("CodCausaleGiacenza");
				}
			}
		}

		[DataMember]
		[Column(Name = "Descrizione")]
		public string Descrizione
		{
			get { return (mDescrizione); }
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

        #endregion
    }
}
