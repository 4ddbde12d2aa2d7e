/*
 * Reads allocation-plan cards. Each read path (new, by key, from an entity, from a template) runs
 * the base read, then copies the company's validity-date setting and the analytic business and
 * product line flags.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Analitica
{
    /// <summary>
    /// Engine
    /// API_HIDE_MEMBER
    public class PianiRibaltamentoEngine : CardEngineBase
    {
        protected PianiRibaltamentoEngine(string item) : base(item)
        {
        }

        protected PianiRibaltamentoEntity Entity => (PianiRibaltamentoEntity)mBusinessEntity;

        protected override AbstractCardEntity Read()
        {
            // Leggo l'entity dalla base implementation di EstroAF: legge i dati dalla GenericParam, setta default e valori a cascata.
            base.Read();

            // Set after base.Read, so the company setting replaces whatever the base read loaded.
            Entity.AbilitaGestioneDateValidita = AlbeTorCommon.GetParametriAzienda(AlbeTor).AbilitaGestioneDateValidita;
            // Only a new card starts with SoloTransitori set to true; the other read paths keep
            // the loaded value.
            Entity.SoloTransitori = true;

            ImpostaParametriAnalitica();

            return Entity;
        }

        protected override AbstractCardEntity Read(object? pkValue, bool onlyBrowsing)
        {
            base.Read(pkValue, onlyBrowsing);

            Entity!.AbilitaGestioneDateValidita = AlbeTorCommon.GetParametriAzienda(AlbeTor).AbilitaGestioneDateValidita;

            ImpostaParametriAnalitica();

            return Entity;
        }

        protected override AbstractCardEntity ReadFromEntity(AbstractCardEntity entity)
        {
            base.ReadFromEntity(entity);

            Entity!.AbilitaGestioneDateValidita = AlbeTorCommon.GetParametriAzienda(AlbeTor).AbilitaGestioneDateValidita;

            ImpostaParametriAnalitica();

            return Entity;
        }

        protected override AbstractCardEntity ReadFromTemplate(string templateName)
        {
            base.ReadFromTemplate(templateName);

            Entity!.AbilitaGestioneDateValidita = AlbeTorCommon.GetParametriAzienda(AlbeTor).AbilitaGestioneDateValidita;

            ImpostaParametriAnalitica();

            return Entity;
        }

        private void ImpostaParametriAnalitica()
        {
            ParametriAziendaAnalitica parametriAnalitica = AlbeTorCommon.GetParametriAziendaAnalitica(AlbeTor);
            // When the analytic parameters are not valid, both line flags keep whatever the base
            // read set.
            if (parametriAnalitica.IsValid)
            {
                // GestisciLineaBusiness takes its value from the business unit setting.
                Entity.GestisciLineaBusiness = parametriAnalitica.GestisciUnitaBusiness;
                Entity.GestisciLineaProdotto = parametriAnalitica.GestisciLineaProdotto;
            }
        }
    } // class
} //namespace
