/*
 * Engine for free-form registry records. After each of the four read paths it copies the company's
 * phone-field formatting flag from the account parameters onto the entity. The check, update and
 * prepare overrides only call the base, so their behaviour is the base's.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Enum;
using Pellarex.Common;
namespace Pellarex.Anagrafiche
{
    public class AnagraficaLiberaEngine : CardEngineBase
    {
        protected AnagraficaLiberaEngine(string item)
            : base(item) { }

        /// <summary>
        /// Direct cast, so a non-null base entity of another type throws InvalidCastException.
        /// </summary>
        protected AnagraficaLiberaEntity Entity { get { return (AnagraficaLiberaEntity)mBusinessEntity; } }

        protected override AbstractCardEntity Read()
        {
            base.Read();
            // The account parameters are fetched again on each read rather than kept in the
            // engine, so every read reflects the current company setting.
            ParametriAziendaConti parametriAziendali = AlbeTorCommon.GetParametriAziendaConti(AlbeTor);
            Entity.UtilizzaFormattazioneCampiTelefonici = parametriAziendali.UtilizzaFormattazioneCampiTelefonici;
            return Entity;
        }

        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            base.Read(pkValue, onlyBrowsing);
            ParametriAziendaConti parametriAziendali = AlbeTorCommon.GetParametriAziendaConti(AlbeTor);
            Entity.UtilizzaFormattazioneCampiTelefonici = parametriAziendali.UtilizzaFormattazioneCampiTelefonici;
            return Entity;
        }

        protected override AbstractCardEntity ReadFromEntity(AbstractCardEntity entity)
        {
            base.ReadFromEntity(entity);
            ParametriAziendaConti parametriAziendali = AlbeTorCommon.GetParametriAziendaConti(AlbeTor);
            Entity.UtilizzaFormattazioneCampiTelefonici = parametriAziendali.UtilizzaFormattazioneCampiTelefonici;
            return Entity;
        }

        protected override AbstractCardEntity ReadFromTemplate(string templateName)
        {
            base.ReadFromTemplate(templateName);
            ParametriAziendaConti parametriAziendali = AlbeTorCommon.GetParametriAziendaConti(AlbeTor);
            Entity.UtilizzaFormattazioneCampiTelefonici = parametriAziendali.UtilizzaFormattazioneCampiTelefonici;
            return Entity;
        }

        /// <summary>
        /// Pass-through override that adds no checks of its own.
        /// </summary>
        protected override void CheckUpdate(MessageList messageList)
        {
            base.CheckUpdate(messageList);
        }

        protected override void Update(DataDB db)
        {
            base.Update(db);
        }

        protected override void PrepareUpdate()
        {
            base.PrepareUpdate();
        }
    }
}
