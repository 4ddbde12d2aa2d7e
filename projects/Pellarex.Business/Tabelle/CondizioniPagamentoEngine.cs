/*
 * Card engine for payment terms. On every kind of read (new, by key, copied from an entity, from a
 * template) it looks up the exchange rate of the collection-expense currency at the user's
 * application date and stores it as CambioEDI. Before saving, it rejects a collection account that
 * has its own currency and warns when one instalment is combined with VAT-only first-instalment
 * handling.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Enum;

namespace Pellarex.Tabelle
{
	public class CondizioniPagamentoEngine : CardEngineBase
	{
		#region Constructors
		protected CondizioniPagamentoEngine(string item)
			: base(item)
		{
		}
		#endregion

		#region Read
		protected override AbstractCardEntity Read()
		{
			base.Read();

			// Computed after the base read, so it uses the DivisaSpeseIncasso value just loaded or
			// defaulted.
			Entity.CambioEDI = AlbeTorCommon.GetCambio(AlbeTor , Entity.DivisaSpeseIncasso, UserContext.Current.DataApplicazione);

			return Entity;
		}

		protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
		{
			base.Read(pkValue, onlyBrowsing);

			Entity.CambioEDI = AlbeTorCommon.GetCambio(AlbeTor, Entity.DivisaSpeseIncasso, UserContext.Current.DataApplicazione);
			return Entity;
		}

		protected override AbstractCardEntity ReadFromEntity(AbstractCardEntity entity)
		{
			base.ReadFromEntity(entity);

			Entity.CambioEDI = AlbeTorCommon.GetCambio(AlbeTor, Entity.DivisaSpeseIncasso, UserContext.Current.DataApplicazione);
			return Entity;
		}

		protected override AbstractCardEntity ReadFromTemplate(string templateName)
		{
			base.ReadFromTemplate(templateName);

			Entity.CambioEDI = AlbeTorCommon.GetCambio(AlbeTor, Entity.DivisaSpeseIncasso, UserContext.Current.DataApplicazione);

			return Entity;
		}
		#endregion

		#region CheckUpdate
		protected override void CheckUpdate(MessageList messageList)
		{
			base.CheckUpdate(messageList);

			PianoDeiContiSemplificato pianoDeiContiEntity = AlbeTorCommon.GetPianoDeiContiSemplificato(AlbeTor, Entity.ContoIncassi);
			// A blank or whitespace currency on the account counts as none; only a real code adds
			// the error, which is tied to the ContoIncassi field.
			if (!string.IsNullOrWhiteSpace(pianoDeiContiEntity.CodDivisa))
			{
				messageList.Add(new MessageItem("Impossibile salvare: il conto incasso presenta una divisa specifica.", -1, "ContoIncassi", MessageType.Error));
			}

			// Added as a Warning, not an Error, so it is advice about the instalment count.
			if (Entity.NumeroRate == 1 && Entity.TipoGestioneIva == TipoGestioneIva.SoloIva)
			{
				messageList.Add(new MessageItem("Con la Gestione IVA \"Prima Rata solo IVA\" si consiglia di impostare più di una rata", -1, MessageType.Warning));
			}

		}
		#endregion

		#region Update
		/// <summary>
		/// Both overrides only call the base implementation.
		/// </summary>
		protected override void PrepareUpdate()
		{
			base.PrepareUpdate();
		}

		protected override void Update(DataDB db)
		{
			base.Update(db);
		}
		#endregion

		#region Custom
		/// <summary>
		/// Uses as, so a different entity type yields null and the first member access then throws
		/// NullReferenceException.
		/// </summary>
		protected CondizioniPagamentoEntity Entity
		{
			get
			{
				return mBusinessEntity as CondizioniPagamentoEntity;
			}
		}
		#endregion
	}
}
