/*
 * Loads carrier master records. On each read path (by key, from a template or from another entity)
 * it copies the manual-record id from the company account parameters onto the entity after the
 * base read. The additional-parameters step reads the same parameters again and passes them, with
 * the entity, to the entity's settings object.
 */
using System;
using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Anagrafiche
{
    public class AnagraficaVettoriEngine : AnagraficaEngine
    {
        protected AnagraficaVettoriEngine(String item)
            : base(item)
        {
        }

        protected AnagraficaVettoriEntity Entity
        {
            get { return (AnagraficaVettoriEntity)mBusinessEntity; }
        }

        protected override AbstractCardEntity Read()
        {
            // The base read runs first so the id set next is not replaced by loaded data; the
            // method returns mBusinessEntity, the same object that Entity casts.
            base.Read();

            // Calcolo dell'id anagrafica per gestire l'eventuale anagrafica manuale
            ParametriAziendaConti parametriAziendaConti = AlbeTorCommon.GetParametriAziendaConti(AlbeTor);
            Entity.IdAnagraficaManuale = parametriAziendaConti.IdAnagraficaManuale;

            return mBusinessEntity;
        }

        protected override AbstractCardEntity ReadFromTemplate(String templateName)
        {
            base.ReadFromTemplate(templateName);

            // Calcolo dell'id anagrafica per gestire l'eventuale anagrafica manuale
            ParametriAziendaConti parametriAziendaConti = AlbeTorCommon.GetParametriAziendaConti(AlbeTor);
            Entity.IdAnagraficaManuale = parametriAziendaConti.IdAnagraficaManuale;

            return mBusinessEntity;
        }

        protected override AbstractCardEntity ReadFromEntity(AbstractCardEntity entity)
        {
            base.ReadFromEntity(entity);

            // Calcolo dell'id anagrafica per gestire l'eventuale anagrafica manuale
            ParametriAziendaConti parametriAziendaConti = AlbeTorCommon.GetParametriAziendaConti(AlbeTor);
            Entity.IdAnagraficaManuale = parametriAziendaConti.IdAnagraficaManuale;

            return Entity;
        }

        protected override void ReadParametriAggiuntivi()
        {
            base.ReadParametriAggiuntivi();
            ParametriAziendaConti parametriAziendaConti = AlbeTorCommon.GetParametriAziendaConti(AlbeTor);

            // The parameters are fetched again here rather than reused from the read methods.
            Entity.Impostazioni.SetImpostazioni(Entity, parametriAziendaConti);
        }

    }
}
