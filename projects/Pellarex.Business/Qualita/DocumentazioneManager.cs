#region Using directives
using System;

using Pellarex.Enum;
using Pellarex.Qualita;
using Pellarex.EstroAF;

#endregion

namespace Pellarex.Qualita
{
	/// <summary>
	/// Summary description for DocumentazioneEntity.
	/// </summary>
	public class DocumentazioneManager : UIManagerBase
	{
		#region Property

		protected CardCommand mServerCommand;

		public ControlDescriptor Codice { get; protected set; }

		public CodeControlDescriptor Sede { get; protected set; }

		public CodeControlDescriptor Categoria { get; protected set; }

		public CodeControlDescriptor SottoCategoria { get; protected set; }

		public CodeControlDescriptor Tipologia { get; protected set; }

		/// <summary>
		/// Giving This you can manage ToolBar and handle Event Relativa
		/// </summary>
		public DocumentazioneEntity Entity { get { return mEntity as DocumentazioneEntity; } }		
		#endregion
		
		#region OnInit Event Handler
		/// <summary>
		/// This method will be called immediatly after This component has been constructed
		/// </summary>
		public override void OnInit()
		{
			base.OnInit();

			mServerCommand = CreateCommand<CardCommand>();

			//descriptor initialization
			Sede.ViewName = "Stabilimenti";
			Categoria.ViewName = "CategorieQualita";
			SottoCategoria.ViewName = "SottoCategorieQualita";
			Tipologia.ViewName = "TipologieQualita";
		}
		#endregion
		
		#region Manager Override

		/// <summary>
		/// Once the record has an id above zero the code is locked, so a saved document keeps the
		/// code it was stored under. A new document with id 0 keeps the code editable.
		/// </summary>
		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();
			
			//Disabilita il codice se il documento è stato salvato
			Codice.IsReadOnly = Entity.IdDocumentazione > 0;
		}

		#endregion Manager Override

		#region Customization Event Handler

		/// <summary>
		/// Runs before any action, but only a save of a stored document marked as latest revision
		/// opens the confirmation modal. Closing the modal without a result returns a message with
		/// code -1, which cancels the save. Other actions get an empty list.
		/// </summary>
		protected override MessageList OnBeforeAction(string action)
		{
			MessageList ml = new MessageList();

			//Mostra il popup per confermare il salvataggio in caso di revisione
			if (action == "Save" && Entity.IdDocumentazione != 0 && Entity.UltimaRevisione)
			{
				GenericParamEntity param = new GenericParamEntity();
				param.Parameters.Add(new DataParameter("IdDocumentazione", DataType.Int, Entity.IdDocumentazione));
				var genericParamEntity = ClientCommand.ShowModal<ConfermaDocumentazioneQualitaEntity>("ConfermaDocumentazioneQualita", null, null, param, false);
				if (genericParamEntity == null)
				{
					ml.Add(new MessageItem("Salvataggio Annullato", -1));
					return ml;
				}
				// Copies the modal's choice onto the entity so the save knows whether to create a
				// new revision.
				Entity.NuovaRevisione = genericParamEntity.NuovaRevisione;
			}
			return ml;
		}

		#endregion Customization Event Handler
	}
}
