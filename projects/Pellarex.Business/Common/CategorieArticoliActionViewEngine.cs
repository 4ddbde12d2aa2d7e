/*
 * Loads an article-category action view and fills in its hierarchy flags from the company
 * warehouse parameters. Read and ReadFromTemplate run the same steps: the base load, then a copy
 * of the two hierarchy settings onto Entity.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Common;
using Pellarex.EstroAF.Data;
using Pellarex.Operativi;

namespace Pellarex.Common
{
    public class CategorieArticoliActionViewEngine : ActionViewEngineBase
    {
        protected CategorieArticoliActionViewEngine(string itemName) : base(itemName)
        {

        }

        /// <summary>
        /// Casts mEntity with "as", so it yields null when the stored entity is of another type.
        /// </summary>
        public CategorieArticoliActionViewEntity Entity
        {
            get
            {
                return mEntity as CategorieArticoliActionViewEntity;
            }
        }

        protected override AbstractActionViewEntity Read(GenericParamEntity param)
        {
            base.Read(param);

            // Imposta la gerarchia
            ParametriAziendaMagazzino paramAziendeMagazzino = AlbeTorCommon.GetParametriAziendaMagazzino(AlbeTor);
            // These flags are written after base.Read returns, so they always hold the current
            // warehouse parameter values, whatever the base load left in them.
            Entity.GerarchiaFamigliaClasseNatura = paramAziendeMagazzino.GerarchiaFamigliaClasseNatura;
            Entity.GerarchiaMarcaModello = paramAziendeMagazzino.GerarchiaMarcaModello;

            return mEntity;
        }

        protected override AbstractActionViewEntity ReadFromTemplate(string templateName)
        {
            base.ReadFromTemplate(templateName);

            // Imposta la gerarchia
            ParametriAziendaMagazzino paramAziendeMagazzino = AlbeTorCommon.GetParametriAziendaMagazzino(AlbeTor);
            // Mirrors Read, so a view loaded from a template gets the same two flags as one loaded
            // from parameters, overriding any value the template load set.
            Entity.GerarchiaFamigliaClasseNatura = paramAziendeMagazzino.GerarchiaFamigliaClasseNatura;
            Entity.GerarchiaMarcaModello = paramAziendeMagazzino.GerarchiaMarcaModello;

            return mEntity;
        }

        protected override void CheckEntity(MessageList messageList, string action)
        {
            base.CheckEntity(messageList, action);


        }
    }
}
