/*
 * Card engine for CategorieClassificazioniClientiMacro records. Both Read overloads first run the
 * base read, then set GerarchiaCategorieClassificazioniClienti from the company parameters, so new
 * and existing records see the same hierarchy setting.
 */
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using Pellarex.Common;

namespace Pellarex.Tabelle
{
    public class CategorieClassificazioniClientiMacroEngine : CardEngineBase
     {
        protected CategorieClassificazioniClientiMacroEngine(string item) : base(item)
        {
        }

        protected CategorieClassificazioniClientiMacroEntity Entity
        {
            get { return (CategorieClassificazioniClientiMacroEntity)mBusinessEntity; }
        }


        protected override AbstractCardEntity Read()
        {
            base.Read();
         
            // Fetched fresh from the company parameters each time, so a change in those parameters
            // shows on the next load.
            Entity.GerarchiaCategorieClassificazioniClienti = AlbeTorCommon.GetParametriAzienda(AlbeTor).GerarchiaCategorieClassificazioniClienti;

            return Entity;
        }

        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            base.Read(pkValue, onlyBrowsing);

            Entity.GerarchiaCategorieClassificazioniClienti = AlbeTorCommon.GetParametriAzienda(AlbeTor).GerarchiaCategorieClassificazioniClienti;

            return Entity;
        }
    }
}
