/*
 * Loads and saves an allocation model together with the chart-of-accounts entries bound to it.
 * Reading an existing model fills ListRigheContiAbbinati through LeggiRighe, while copies and
 * templates start from an empty list. CheckUpdate checks each model row against the model's
 * TipoRipartizione and requires the row percentages to total exactly 100. Update lets the base
 * save the card first and then rewrites STDPianoDeiConti so that the accounts in
 * ListRigheContiAbbinati are the ones pointing at this model code.
 */
using System.Data;
using Pellarex.Analitica;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pellarex.Analitica
{
	public class ModelliDiRipartoEngine : CardEngineBase
	{
        #region Costruttori

        /// <summary>
        /// Engine base
        /// </summary>
        /// <param name="item"></param>
		protected ModelliDiRipartoEngine(string item)
			: base(item)
		{
		}

        #endregion

        #region Proprietà

        /// <summary>
        /// Entity modelli di riparto
        /// </summary>
        protected ModelliDiRipartoEntity Entity
        {
            // The "as" cast yields null when the held entity is not a ModelliDiRipartoEntity, so
            // every member below depends on the framework having created that entity type.
            get { return (this.mBusinessEntity as ModelliDiRipartoEntity); }
        }
        #endregion

        #region Metodi

        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            base.Read(pkValue, onlyBrowsing);
            
            Entity.AbilitaGestioneDateValidita = AlbeTorCommon.GetParametriAzienda(AlbeTor).AbilitaGestioneDateValidita;

            // Runs after base.Read because LeggiRighe looks up the bound accounts by the
            // CodRiparto that the base read has placed on the entity.
            this.LeggiRighe();
            return this.mBusinessEntity;
        }

        protected override AbstractCardEntity ReadFromEntity(AbstractCardEntity entity)
        {
            base.ReadFromEntity(entity);

            // A copy starts with no bound accounts; otherwise saving it would run the per-account
            // UPDATE for the source's accounts and move them from the source model to the copy.
            Entity.ListRigheContiAbbinati = new List<RigaContiModello>();
            Entity.AbilitaGestioneDateValidita = AlbeTorCommon.GetParametriAzienda(AlbeTor).AbilitaGestioneDateValidita;
            
            return this.mBusinessEntity;
        }


        protected override AbstractCardEntity ReadFromTemplate(string templateName)
        {
            base.ReadFromTemplate(templateName);

            Entity.ListRigheContiAbbinati = new List<RigaContiModello>();
            Entity.AbilitaGestioneDateValidita = AlbeTorCommon.GetParametriAzienda(AlbeTor).AbilitaGestioneDateValidita;
            return this.mBusinessEntity;
        }


        protected override void CheckUpdate(MessageList messageList)
        {
            base.CheckUpdate(messageList);

             // Controllo che il centro di costo sia congruente con la tipologia di ripartizione, per ogni riga
             foreach (RigaModello itemRiga in Entity.RigheModello)
             {
                // Rows whose centre allocates costs need a Costo model and rows allocating
                // revenues need a Ricavo model; any other TipoRipartoCdc passes. Example: a Ricavi
                // row on a Costo model adds one error naming that row's IdRiga.
                if ((itemRiga.TipoRipartoCdc == TipoRipartoCdcCom.Costi && Entity.TipoRipartizione != TipoRipartoAnalitico.Costo) ||
                    (itemRiga.TipoRipartoCdc == TipoRipartoCdcCom.Ricavi && Entity.TipoRipartizione != TipoRipartoAnalitico.Ricavo))
                 {
                     messageList.Add(new MessageItem("Il Centro di Costo indicato sulla riga {0} non è congruente con il Tipo di ripartizione selezionato ", -1, MessageType.Error, itemRiga.IdRiga.ToString()));
                 }
             }

            // A model with no rows skips the total check, so it can be saved empty.
            if (Entity.RigheModello.Count() != 0)
            {
                // Exact decimal comparison: rows of 33.33, 33.33 and 33.33 sum to 99.99 and fail,
                // and a total of 100.01 fails as well.
                if (Entity.RigheModello.Sum(a => a.PercentualeRiparto) != 100)
                {
                    messageList.Add(new MessageItem("La somma delle percentuali del modello non è 100%", -1, MessageType.Error));
                }
            }

        }

		protected override void Update(DataDB db)
		{
			base.Update(db);

			// Aggiorno le righe nelle tabella dei conti
			if (Entity.EntityState != CardEntityState.Deleted)
			{
				DataParameters dataParameters = new DataParameters();
				dataParameters.Add(new DataParameter("@codRiparto", DataType.String, Entity.CodRiparto));

				// Every account bound to this code is unbound first, then the listed ones are
				// bound again, so accounts removed from the list lose the link. This clear must
				// stay before the loop, and it runs for added as well as modified models.
				db.ExecuteCommand("UPDATE STDPianoDeiConti SET CodRipartoAna = '' WHERE CodRipartoAna = @codRiparto", dataParameters);

				foreach (RigaContiModello rigaContoModello in Entity.ListRigheContiAbbinati)
				{
					// @codRiparto stays in the collection for every statement, while @codConto is
					// added per account and removed after use so the next pass can add it again.
					dataParameters.Add(new DataParameter("@codConto", DataType.String, rigaContoModello.CodConto));

					db.ExecuteCommand("UPDATE STDPianoDeiConti SET CodRipartoAna = @codRiparto, GeneraMovCdc = 1 WHERE CodConto = @codConto", dataParameters);

					dataParameters.Remove(dataParameters["codConto"]);
				}
			}
		}
        #endregion


        private void LeggiRighe()
        {
            // Each returned account is copied field by field into a new RigaContiModello and
            // appended; an empty result leaves the list as the base read left it.
            IList<ContiModelloDiRiparto> listRigheContiModello = AlbeTorAnalitica.GetContiModelloRiparto(this.AlbeTor, Entity.CodRiparto);

  
            foreach (ContiModelloDiRiparto itemContoModello in listRigheContiModello)
            {

                RigaContiModello riga = new RigaContiModello();

                EntityMapper.Copy(itemContoModello, riga);

                Entity.ListRigheContiAbbinati.Add(riga);
            }
        }
    }
}
