/*
 * Card engine for asset categories. A new record defaults to the normal type with 100%
 * deductibility, and every read path copies the company validity-date setting onto the entity.
 * Reading an existing record also keeps a snapshot of the useful-life flag and asks the data layer
 * whether the category already has movements. CheckUpdate compares that snapshot with the current
 * flag to raise a warning. GenerateLinkedEntity can hand back the chart-of-accounts engine so that
 * the fixed-asset account is updated together with the category.
 */
using System.Collections.Generic;

using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

using Pellarex.Tabelle;
using Pellarex.Enum;
using Pellarex.Common;

namespace Pellarex.Cespiti
{
	public class CategorieCespitiEngine : CardEngineBase
	{
		/// <summary>
		/// This engine is created only in GenerateLinkedEntity, and only when
		/// ImpostaCategoriaDefault is set.
		/// </summary>
		PianoDeiContiContabileEngine mPianoDeiContiEngine;

		protected CategorieCespitiEngine(string item)
			: base(item)
		{   
		}

		#region Risorse Locali
		protected CategorieCespitiEntity Entity
		{
			get
			{
				return (CategorieCespitiEntity)mBusinessEntity;
			}
		}
		#endregion

		bool mGestioneVitaUtile;

		#region Creazione Entity
		#region Read
		protected override AbstractCardEntity Read()
		{
			base.Read();
			Entity.TipoCespite = TipologiaCespite.Normale;
			Entity.PercentualeDeducibilita = 100;

			ImpostaDatiParametri();
			return Entity;
		}
		protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
		{
			base.Read(pkValue, onlyBrowsing);
			// The snapshot is taken right after the base read and before any edit, so it holds the
			// stored value.
			Entity.GestioneVitaUtileEntryValue = Entity.GestioneVitaUtile; //per eventuale refresh in CheckUpdate
			CespitiDataLayer fDal = CreateDataLayer<CespitiDataLayer>("CespitiDataLayer");
			// The data layer reports from the category code whether the category has been used in
			// movements.
			Entity.CategoriaMovimentata = fDal.CategoriaMovimentata(Entity.CodiceCategoria);

			ImpostaDatiParametri();
			return Entity;
		}

		protected override AbstractCardEntity ReadFromEntity(AbstractCardEntity entity)
		{
			base.ReadFromEntity(entity);
			ImpostaDatiParametri();

			return Entity;
		}

		protected override AbstractCardEntity ReadFromTemplate(string templateName)
		{
			base.ReadFromTemplate(templateName);
			ImpostaDatiParametri();
			return Entity;
		}

		#endregion

		#region CheckUpdate
		protected override void CheckUpdate(MessageList messageList)
		{
			base.CheckUpdate(messageList);
			// The check runs only for modified records, because only the keyed Read sets the
			// snapshot. The message is added with the Info type.
			if(Entity.EntityState == CardEntityState.Modified && Entity.GestioneVitaUtile != Entity.GestioneVitaUtileEntryValue)
				messageList.Add(new MessageItem("Attenzione! Si sta modificando la modalità di calcolo degli ammortamenti civilistici. \nNel caso in cui siano state effettuate delle simulazioni di ammortamento potrebbero esserci dati incongruenti. \nSi consiglia, una volta inseriti i dati nei Cespiti in Ammortamento e nel Pregresso, \ndi effettuare un Ricalcolo Dati della Categoria per tutti gli esercizi gestiti (anche chiusi)", -1, MessageType.Info));
		}
		#endregion
		#region GenerateLinkedEntity
		protected override List<CardEngineBase> GenerateLinkedEntity()
		{
			List<CardEngineBase> fLinkedEngine = new List<CardEngineBase>();

			if (Entity.ImpostaCategoriaDefault)
			{
				mPianoDeiContiEngine = CreateEngine<PianoDeiContiContabileEngine>("PianoDeiConti");
				// The account named by ContoImmobilizzazioni is read through the chart-of-accounts
				// engine and stamped with this category's code. The engine is then returned to the
				// base class as a linked engine.
				mPianoDeiContiEngine.ExecuteReadRegenerate<PianoDeiContiContabileEntity>(Entity.ContoImmobilizzazioni).CategoriaCespite = Entity.CodiceCategoria;

				fLinkedEngine.Add(mPianoDeiContiEngine);
			}

			// When ImpostaCategoriaDefault is off, the list is empty and no account is touched.
			return fLinkedEngine;
		}
		#endregion

		void ImpostaDatiParametri()
		{
			// The setting here comes from the general company parameters, not from the warehouse
			// parameters used for assets.
			Entity.AbilitaGestioneDateValidita = AlbeTorCommon.GetParametriAzienda(this.AlbeTor).AbilitaGestioneDateValidita;
		}
		#endregion
	}
}
