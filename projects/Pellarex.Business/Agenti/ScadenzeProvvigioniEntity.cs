using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Agenti
{
	/// <summary>
	/// Parametri per la scadenze provvigioni
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class ScadenzeProvvigioniEntity : AbstractModalEntity
	{
		/// <summary>
		/// Both lists stay null until they are assigned, so readers must handle null as well as
		/// empty.
		/// </summary>
		private ObservableList<RigaScadenzaProvvigione> mRigheScadenzeProvvigioni = null;
		private ObservableList<RigaScadenzaAgenti> mRigheScadenzeAgenti = null;

		/// <summary>
		/// Controlla la validità dei dati presenti nella entity.
		/// </summary>
		/// <param name="messageList">Lista degli errori di validazione.</param>
		protected override void OnIsValid(MessageList messageList)
		{
			// No rules of its own. Validation is entirely the base class's.
			base.OnIsValid(messageList);
		}

		/// <summary>
		/// Id di prima nota
		/// </summary>
		[DataMember]
		public int IdPrimaNota { get; set; }

		/// <summary>
		/// Righe delle scadenze provvigioni
		/// </summary>
		[DataMember]
		[Column(Name = "RigheScadenzeProvvigioni")]
		public ObservableList<RigaScadenzaProvvigione> RigheScadenzeProvvigioni
		{
			get { return mRigheScadenzeProvvigioni; }
			set
			{
				// This is a reference comparison. Assigning the same list instance raises nothing,
				// and adding or removing rows inside the list is not reported by this property.
				if (mRigheScadenzeProvvigioni != value)
				{
					RaiseNotifyPropertyChanging("RigheScadenzeProvvigioni");
					mRigheScadenzeProvvigioni = value;
					RaiseNotifyPropertyChanged("RigheScadenzeProvvigioni");
				}
			}
		}

		/// <summary>
		/// Righe delle scadenze agenti
		/// </summary>
		[DataMember]
		[Column(Name = "RigheScadenzeAgenti")]
		public ObservableList<RigaScadenzaAgenti> RigheScadenzeAgenti
		{
			get { return mRigheScadenzeAgenti; }
			set
			{
				if (mRigheScadenzeAgenti != value)
				{
					RaiseNotifyPropertyChanging("RigheScadenzeAgenti");
					mRigheScadenzeAgenti = value;
					RaiseNotifyPropertyChanged("RigheScadenzeAgenti");
				}
			}
		}

		/// <summary>
		/// setta il buffer delle scadenze provvigioni
		/// </summary>
		/// <param name="scadenzaProvvigione">buffer delle scadenze provvigioni</param>
		public void SetScadenzeProvvigioni(ObservableList<RigaScadenzaProvvigione> scadenzaProvvigione)
		{
			// Goes through the property rather than the field, so listeners are notified of the
			// new list.
			RigheScadenzeProvvigioni = scadenzaProvvigione;
		}

		/// <summary>
		/// setta il buffer delle scadenze agenti
		/// </summary>
		/// <param name="scadenzaAgenti">buffer delle scadenze agenti</param>
		public void SetScadenzeAgenti(ObservableList<RigaScadenzaAgenti> scadenzaAgenti)
		{
			// Goes through the property, so change events fire. A null argument clears the list.
			RigheScadenzeAgenti = scadenzaAgenti;
		}
	}
}
