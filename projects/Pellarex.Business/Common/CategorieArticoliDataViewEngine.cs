/*
 * Data view for article categories. Both entry paths, Read and ReadFromTemplate, first let the
 * base class build the entity and then overlay the two hierarchy flags from the company warehouse
 * parameters. A view opened either way therefore shows the same hierarchy settings, read at the
 * moment of opening. CheckEntity adds no checks of its own.
 */
using Pellarex.EstroAF.Factories;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Common
        {
        public class CategorieArticoliDataViewEngine : DataViewEngineBase
        {
            #region Constructors

            protected CategorieArticoliDataViewEngine(string itemName)
                : base(itemName)
            {

            }

            #endregion

             public CategorieArticoliDataViewEntity Entity
             {
                 get { return mEntity as CategorieArticoliDataViewEntity; }
             }

             /// <summary>
             /// The base call must come first: it fills mEntity, and the flags set afterwards would
             /// otherwise be overwritten or land on a missing entity.
             /// </summary>
             protected override AbstractDataViewEntity Read(GenericParamEntity param)
             {
                 base.Read(param);
                 ParametriAziendaMagazzino parametriAzienda = AlbeTorCommon.GetParametriAziendaMagazzino(AlbeTor);
                 Entity.GerarchiaFamigliaClasseNatura = parametriAzienda.GerarchiaFamigliaClasseNatura;
                 Entity.GerarchiaMarcaModello = parametriAzienda.GerarchiaMarcaModello;
                 return mEntity;
             }

             /// <summary>
             /// Repeats the overlay done in Read, because entities loaded from a saved template
             /// would otherwise carry the hierarchy flags stored with the template.
             /// </summary>
             protected override AbstractDataViewEntity ReadFromTemplate(string templateName)
             {
                 base.ReadFromTemplate(templateName);
                 ParametriAziendaMagazzino parametriAzienda = AlbeTorCommon.GetParametriAziendaMagazzino(AlbeTor);
                 Entity.GerarchiaFamigliaClasseNatura = parametriAzienda.GerarchiaFamigliaClasseNatura;
                 Entity.GerarchiaMarcaModello = parametriAzienda.GerarchiaMarcaModello;
                 return mEntity;
             }


            protected override void CheckEntity(MessageList messageList)
            {
                base.CheckEntity(messageList);
            }

        }
}
