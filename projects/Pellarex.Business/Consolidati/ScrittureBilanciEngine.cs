/*
 * Loads and checks consolidation balance entries. Every load path sets the item name and loads the
 * consolidation parameters through SetEDIParametri. It then resolves the exchange rate for the
 * entry's currency and period. Saving is blocked when the user's company restrictions exclude the
 * entry's company. Before saving, the header company is copied to the rows when the posting reason
 * does not carry a company on each row.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Data;
using System.Linq;
using System.Text;

namespace Pellarex.Consolidati
{
    public class ScrittureBilanciEngine : CardEngineBase
    {
        protected ScrittureBilanciEngine(string item) : base(item)
        {
        }
        protected ScrittureBilanciEntity Entity => (ScrittureBilanciEntity)mBusinessEntity;

        #region Read

        protected override AbstractCardEntity Read()
        {
            base.Read();
            Entity.ItemName = mItemName;
            Entity.Divisa = CurrentUserContext.DivisaBase(UserContext.Current);
            SetEDIParametri();
            // A new entry takes the user's base currency. Its rate is looked up without the fixing
            // values, while the other load paths pass FixingPatrimoniale and FixingEconomico.
            var cambio = AlbeTorConsolidati.GetCambioConsolidati(AlbeTor, Entity.Divisa, Entity.Periodo);
            Entity.SetCambioConsolidati(cambio);

            if (!String.IsNullOrEmpty(Entity.Causale))
            {
                Entity.SetCausaleScrittura(AlbeTorConsolidati.GetCausaleScrittura(AlbeTor, Entity.Causale));
            }
            return Entity;
        }


        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            mBusinessEntity = base.Read(pkValue, onlyBrowsing);
            Entity.ItemName = mItemName;
            // Here the posting reason is looked up even when Causale is empty. The other paths
            // skip the lookup in that case.
            Entity.SetCausaleScrittura(AlbeTorConsolidati.GetCausaleScrittura(AlbeTor, Entity.Causale));
            SetEDIParametri();
            Entity.SetCambioConsolidati(AlbeTorConsolidati.GetCambioConsolidati(AlbeTor, Entity.Divisa, Entity.Periodo, Entity.FixingPatrimoniale, Entity.FixingEconomico));
            Entity.SetPeriodoBilanci(AlbeTorConsolidati.GetPeriodoBilancio(AlbeTor, Entity.Periodo));
            Entity.CalcolaTotali();
            return Entity;
        }

        protected override AbstractCardEntity ReadFromEntity(AbstractCardEntity entity)
        {
            base.ReadFromEntity(entity);
            Entity.ItemName = mItemName;
            if (!string.IsNullOrEmpty(Entity.Causale))
            {
                Entity.SetCausaleScrittura(AlbeTorConsolidati.GetCausaleScrittura(AlbeTor, Entity.Causale));
            }
            SetEDIParametri();
            Entity.SetCambioConsolidati(AlbeTorConsolidati.GetCambioConsolidati(AlbeTor, Entity.Divisa, Entity.Periodo, Entity.FixingPatrimoniale, Entity.FixingEconomico));
            Entity.SetPeriodoBilanci(AlbeTorConsolidati.GetPeriodoBilancio(AlbeTor, Entity.Periodo));
            Entity.CalcolaTotali();
            return Entity;
        }

        protected override AbstractCardEntity ReadFromTemplate(string templateName)
        {
            base.ReadFromTemplate(templateName);
            Entity.ItemName = mItemName;
            if (!string.IsNullOrEmpty(Entity.Causale))
            {
                Entity.SetCausaleScrittura(AlbeTorConsolidati.GetCausaleScrittura(AlbeTor, Entity.Causale));
            }
            SetEDIParametri();
            Entity.SetCambioConsolidati(AlbeTorConsolidati.GetCambioConsolidati(AlbeTor, Entity.Divisa, Entity.Periodo, Entity.FixingPatrimoniale, Entity.FixingEconomico));
            Entity.SetPeriodoBilanci(AlbeTorConsolidati.GetPeriodoBilancio(AlbeTor, Entity.Periodo));
            Entity.CalcolaTotali();
            return Entity;
        }
        #endregion

        #region CheckUpdate

        protected override void CheckUpdate(MessageList messageList)
        {
            base.CheckUpdate(messageList);

            // Uses the same rule as the company list of the balance reports. A user with
            // restrictions may save only for companies listed among their Tipo 1 rows.
            if (!CheckProprieta())
            {
                messageList.Add(new MessageItem("Le norme di sicurezza non permettono il salvataggio di scritture sull'Azienda {0} per l'utente {1}", -1, MessageType.Error, new[] {Entity.Azienda,UserContext.Current.User}));
            }

            // The message is a warning, not an error, so it does not block saving. It is raised
            // when automatic balancing is on and some row already uses the balancing account.
            if (Entity.SquadraturaAutomatica && Entity.RigheScrittureBilanci.Any(p => p.Conto == Entity.ContoSquadraturaBilancioEDI.Conto))
            {
                messageList.Add(new MessageItem("Sarà generata una squadratura di Bilancio", -1, MessageType.Warning));
            }
        }
        #endregion
        #region Update

        protected override void Update(DataDB db)
        {
            base.Update(db);

        }
        #endregion

        #region PrepareUpdate

        protected override void PrepareUpdate()
        {
            base.PrepareUpdate();
            // When the posting reason does not keep a company per row, every row is overwritten
            // with the header company before saving.
            if (!Entity.CausaleScritturaEDI.AziendaSulleRighe)
            {
                Entity.RigheScrittureBilanci.ToList().ForEach(p => p.Azienda = Entity.Azienda);
            }
        }
        #endregion





        private void SetEDIParametri()
        {
            Entity.SetParametriConsolidati(AlbeTorCommon.GetParametriAziendaConsolidati(AlbeTor));
            // The posting reasons and accounts are refreshed only when the parameters are valid.
            // Otherwise they keep whatever values the entity already had.
            if (Entity.ParametriAziendaConsolidatiEDI.IsValid)
            {
                Entity.SetCausaleBilancio(AlbeTorConsolidati.GetCausaleScrittura(AlbeTor, Entity.ParametriAziendaConsolidatiEDI.CausaleBilancio));
                Entity.SetCausaleInterCompany(AlbeTorConsolidati.GetCausaleScrittura(AlbeTor, Entity.ParametriAziendaConsolidatiEDI.CausaleIntercompany));
                Entity.SetContoSquadraturaBilancio(AlbeTorConsolidati.GetPianoDeiContiAggregato(AlbeTor, Entity.ParametriAziendaConsolidatiEDI.ContoSquadraturaBilancio));
                Entity.SetContoDiffCambioAttiva(AlbeTorConsolidati.GetPianoDeiContiAggregato(AlbeTor, Entity.ParametriAziendaConsolidatiEDI.ContoDiffCambioAttiva));
                Entity.SetContoDiffCambioPassiva(AlbeTorConsolidati.GetPianoDeiContiAggregato(AlbeTor, Entity.ParametriAziendaConsolidatiEDI.ContoDiffCambioPassiva));
            }
        }

        private bool CheckProprieta()
        {
            var db = DataDBFactory.DBCreate();
            var sql = new StringBuilder();
            var dt = new DataTable();
            var parms = new DataParameters();
            parms.Add(new DataParameter("Utente", DataType.String, UserContext.Current.User));
            parms.Add(new DataParameter("Azienda", DataType.String, Entity.Azienda));
            // The query always returns exactly one row, so reading Rows[0] below is safe. A login
            // with no CNSUtentiTesta row is always allowed.
            sql.Append(@"IF EXISTS (SELECT * FROM CNSUtentiTesta where UtenteLogin = @Utente) 
	                    AND NOT EXISTS (select t.IdUtente from CNSUtentiTesta t
	                    inner join CNSUtentiRighe r on t.IdUtente = r.IdUtente
	                    where t.UtenteLogin = @Utente and Valore = @Azienda and Tipo = 1)
                    BEGIN
	                    Select Valido = convert(bit,0 )
                    END
                    ELSE
                    BEGIN
	                    Select Valido = convert(bit,1 )
                    END");

            db.ExecuteRead(dt, sql.ToString(), parms);
            return dt.Rows[0].GetField<bool>("Valido");
        }
    }

}
