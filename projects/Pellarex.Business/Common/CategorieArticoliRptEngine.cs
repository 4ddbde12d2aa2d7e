/*
 * Adds four hierarchy settings from the warehouse company parameters to the report entity, after
 * the base mail-report engine has loaded it. The entity can be loaded from a parameter entity or
 * from a saved template. Both paths first call the base method, which fills mEntity, and then copy
 * the same four values. The two methods must stay in step for the report to match however it was
 * loaded.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Common
{
    public class CategorieArticoliRptEngine : InvioMailBaseReportEngine
    {
        protected CategorieArticoliRptEngine(string itemName) : base(itemName) { }
        /// <summary>
        /// The cast uses "as", so Entity is null if mEntity holds another entity type, and the
        /// assignments below would then throw.
        /// </summary>
        public CategorieArticoliRptEntity Entity => mEntity as CategorieArticoliRptEntity;

        protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            // The returned value is ignored; the call matters only because it fills mEntity, which
            // Entity reads.
            base.Read(param);

            ParametriAziendaMagazzino parametriAziendaMagazzino = AlbeTorCommon.GetParametriAziendaMagazzino(AlbeTor);
            Entity.GerarchiaFamigliaClasseNatura = parametriAziendaMagazzino.GerarchiaFamigliaClasseNatura;
            Entity.GerarchiaMarcaModello = parametriAziendaMagazzino.GerarchiaMarcaModello;
            Entity.GerarchiaCategorieClassificazioniClienti = parametriAziendaMagazzino.GerarchiaCategorieClassificazioniClienti;
            Entity.GerarchiaCategorieClassificazioniFornitori = parametriAziendaMagazzino.GerarchiaCategorieClassificazioniFornitori;

            // This is the same object Entity points to, now carrying the four copied settings.
            return mEntity;
        }

        protected override AbstractReportEntity ReadFromTemplate(string templateName)
        {
            base.ReadFromTemplate(templateName);

            ParametriAziendaMagazzino parametriAziendaMagazzino = AlbeTorCommon.GetParametriAziendaMagazzino(AlbeTor);
            Entity.GerarchiaFamigliaClasseNatura = parametriAziendaMagazzino.GerarchiaFamigliaClasseNatura;
            Entity.GerarchiaMarcaModello = parametriAziendaMagazzino.GerarchiaMarcaModello;
            Entity.GerarchiaCategorieClassificazioniClienti = parametriAziendaMagazzino.GerarchiaCategorieClassificazioniClienti;
            Entity.GerarchiaCategorieClassificazioniFornitori = parametriAziendaMagazzino.GerarchiaCategorieClassificazioniFornitori;

            return mEntity;
        }
    }
}
