/*
 * Card engine for CategorieClassificazioniFornitoriSotto records. After the base read, for a new
 * or an existing record alike, it stamps the entity with the company's
 * GerarchiaCategorieClassificazioniFornitori setting, taken from the company parameters.
 */
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using Pellarex.Common;

namespace Pellarex.Tabelle
{
    public class CategorieClassificazioniFornitoriSottoEngine : CardEngineBase
    {
        protected CategorieClassificazioniFornitoriSottoEngine(string item) : base(item)
        {
        }

        protected CategorieClassificazioniFornitoriSottoEntity Entity
        {
            get { return (CategorieClassificazioniFornitoriSottoEntity)mBusinessEntity; }
        }


        protected override AbstractCardEntity Read()
        {
            base.Read();
         
            // The value comes from the company parameters, not from the record, and replaces
            // whatever the base read set here.
            Entity.GerarchiaCategorieClassificazioniFornitori = AlbeTorCommon.GetParametriAzienda(AlbeTor).GerarchiaCategorieClassificazioniFornitori;

            return Entity;
        }

        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            base.Read(pkValue, onlyBrowsing);

            Entity.GerarchiaCategorieClassificazioniFornitori = AlbeTorCommon.GetParametriAzienda(AlbeTor).GerarchiaCategorieClassificazioniFornitori;

            return Entity;
        }
    }
}
