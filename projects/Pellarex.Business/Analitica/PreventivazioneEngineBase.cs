/*
 * Fills in company-level settings on a quotation card entity whenever it is read, copied or built
 * from a template. Each override first lets the card engine base load or build the entity and then
 * writes values over it. These values are the exchange rate, the company's analytic parameters and
 * the validity-date flag, all taken from AlbeTor. The new-entity, copy and template paths also
 * stamp the current application date as the registration date; reading by key does not.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Analitica
{
    public class PreventivazioneEngineBase : CardEngineBase
    {
        protected PreventivazioneEngineBase(string item) : base(item)
        {
        }

        /// <summary>
        /// Typed view of mBusinessEntity; the cast throws if the engine holds an entity that is not
        /// a PreventivazioneEntityBase.
        /// </summary>
        protected PreventivazioneEntityBase Entity => (PreventivazioneEntityBase)mBusinessEntity;

        #region Lettura entity
        
        protected override AbstractCardEntity Read()
        {
            // Runs first so that the values set below overwrite whatever the base read put on the
            // new entity.
            base.Read();

            Entity.DataRegistrazione = UserContext.Current.DataApplicazione;
            Entity.SetCambioEDI(AlbeTorCommon.GetCambio(AlbeTor));
            // Only this new-entity path passes true as the second argument; the key, copy and
            // template paths pass false.
            Entity.SetParametriAziendaAnaliticaEDI(AlbeTorCommon.GetParametriAziendaAnalitica(AlbeTor), true);
            Entity.AbilitaGestioneDateValidita = AlbeTorCommon.GetParametriAzienda(AlbeTor).AbilitaGestioneDateValidita; 
            return Entity;
        }

        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            base.Read(pkValue, onlyBrowsing);

            Entity.SetCambioEDI(AlbeTorCommon.GetCambio(AlbeTor));
            Entity.SetParametriAziendaAnaliticaEDI(AlbeTorCommon.GetParametriAziendaAnalitica(AlbeTor), false);
            Entity.AbilitaGestioneDateValidita = AlbeTorCommon.GetParametriAzienda(AlbeTor).AbilitaGestioneDateValidita; 
            return Entity;
        }

        protected override AbstractCardEntity ReadFromEntity(AbstractCardEntity entity)
        {
            base.ReadFromEntity(entity);
            ImpostaFromEntity_Template();
            return Entity;
        }

        protected override AbstractCardEntity ReadFromTemplate(string templateName)
        {
            base.ReadFromTemplate(templateName);
            ImpostaFromEntity_Template();
            return Entity;
        }

        /// <summary>
        /// Shared by the copy and template paths so both set up the entity the same way; derived
        /// engines can override it.
        /// </summary>
        protected virtual void ImpostaFromEntity_Template()
        {
            Entity.DataRegistrazione = UserContext.Current.DataApplicazione;
            Entity.SetCambioEDI(AlbeTorCommon.GetCambio(AlbeTor));
            Entity.SetParametriAziendaAnaliticaEDI(AlbeTorCommon.GetParametriAziendaAnalitica(AlbeTor), false);
            Entity.AbilitaGestioneDateValidita = AlbeTorCommon.GetParametriAzienda(AlbeTor).AbilitaGestioneDateValidita; 
        }

        #endregion
    } 
}
