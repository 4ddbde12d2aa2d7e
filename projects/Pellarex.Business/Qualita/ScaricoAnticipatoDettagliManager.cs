using System;
using System.Collections.Generic;
using System.Linq;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Factories;
using Pellarex.Enum;
using Pellarex.EstroAF.Data;

/*
* :maxLineLen=600:
*/

namespace Pellarex.Qualita
{
	/// <summary>
	/// Ui Manager relativo al layout ScaricoAnticipatoDettagliManager
	/// </summary>
	public partial class ScaricoAnticipatoDettagliManager : UIManagerBase
	{

		/// <summary>
		/// Command per le operazioni da effettuare lato server
		/// </summary>
		protected ModalCommand mServerCommand;

		/// <summary>
		/// Descrittore del componente di edit delle RigheDettagli
		/// </summary>
		public GridControlDescriptor RigheDettagli { get; protected set; }


		/// <summary>
		/// RowEntity/ItemTemplate dell'albero del detailview principale
		/// </summary>
		public ScaricoAnticipatoDettagliEntity Entity
		{
			get { return (ScaricoAnticipatoDettagliEntity)this.mEntity; }
		}


		#region Override Metodi
		/// <inheritdoc />
		/// <summary>
		/// Metodi richiamato dal framework in fase di nuova creazione manager.
		/// Permette la definizione a codice di comandi aggiuntivi (mServerCommand), la sincronizzazione dei managers legati ad eventuali tab contenimenti
		/// detailviews e gli spostamenti di posizione di elementi possibili nel manager.
		/// </summary>
		public override void OnInit()
		{
			base.OnInit();
			this.mServerCommand = CreateCommand<ModalCommand>();
			RigheDettagli.AllowAddNew = false;
			RigheDettagli.AllowDelete = false;
		}
		
		/// <inheritdoc />
		/// <summary>
		/// Metodo richiamato dal framework al termine di un caricamento dati della detailview e dunque corrispondente "master".
		/// Eventuali store procedures di caricamento suppletive possono essere aggiunte a manager prima dell invoke su base, mentre
		/// logiche per personalizzazione comunque precedenti alla visualizzazione posso essere aggiunte dopo.
		/// </summary>
		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();
			this.NascondiColonne();
		}
		
		/// <inheritdoc />
		/// <summary>
		/// Metodo richiamato dal framework una volta ottenuto OK esecuzione.
		/// </summary>
		/// <param name="action">Nome azione in arrivo</param>
		protected override void OnAction(string action)
		{
			base.OnAction(action);
			if (action == "Ok")
			{
				// The server performs the unloading. This manager only repackages its result as
				// the modal output.
				var result = this.mServerCommand.ExecuteAction(action, this.Entity);

				ScaricoAnticipatoModalOutput output = new ScaricoAnticipatoModalOutput();
				// Server messages are passed to the caller whatever the outcome.
				output.MessageList.AddRange(result.MessageList);

				if (result.Data.Contains("IdRigaDettagliScaricati"))
				{
					// The list of unloaded detail rows is copied only when the server put it into
					// the result. Otherwise the output keeps an empty list.
					output.IdRigaDettagliScaricati.AddRange(result.Data.Get<List<int>>("IdRigaDettagliScaricati"));
				}

				this.Entity.Result = output;
			}
		}
		#endregion



		#region Metodi Presenter
		private void NascondiColonne()
		{
			// Lot-managed items hide Matricola and serial-managed items hide Lotto. With both
			// flags both columns are hidden, and with neither both stay visible.
			RigheDettagli.HiddenColumns.Clear();
			if (Entity.GestitoLotti)
			{
				RigheDettagli.HiddenColumns.Add("Matricola");
			}

			if (Entity.GestitoMatricole)
			{
				RigheDettagli.HiddenColumns.Add("Lotto");
			}
		}
        #endregion
	}
}
