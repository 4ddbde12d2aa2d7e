using Pellarex.Common;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Agenti
{
	/// <summary>
	/// Dettagli del firr da visualizzare
	/// </summary>
	[DataContract]
	public class DettaglioFirrEntity : AbstractModalEntity
	{
		/// <summary>
		/// Null until assigned. The getter never creates a list.
		/// </summary>
		private ObservableList<RigaDettaglioDocumentiFirr> mRigheDettaglio = null;
		#region Proprietà

		/// <summary>
		/// Controlla la validità dei dati presenti nella entity.
		/// </summary>
		/// <param name="messageList">Lista degli errori di validazione.</param>
		protected override void OnIsValid(MessageList messageList)
		{
      base.OnIsValid(messageList);
    }

		/// <summary>
		/// Righe dei dettagli
		/// </summary>
		[DataMember]
    public ObservableList<RigaDettaglioDocumentiFirr> RigheDettaglio
    {
      get
      {
        return mRigheDettaglio;
    }
      set
      {
        // A reference check: only a different list instance raises events, not edits to its rows.
        if (mRigheDettaglio != value)
        {
          RaiseNotifyPropertyChanging("RigheDettaglio");
          mRigheDettaglio = value;
          RaiseNotifyPropertyChanged("RigheDettaglio");
        }
    }
    }
		#endregion
	}
}
