/*
 * Edit card for CategorieClassificazioniFornitoriMacroEntity records: OnInit only creates the card
 * command, and no field gets a lookup view, filter or editability rule.
 */
using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Tabelle
{
    public class CategorieClassificazioniFornitoriMacroManager : UIManagerBase
    {

        protected CardCommand mCommand;

        public CategorieClassificazioniFornitoriMacroManager() { }



        public override void OnInit()
        {
            this.mCommand = CreateCommand<CardCommand>();
        }


        public CategorieClassificazioniFornitoriMacroEntity Entity => mEntity as CategorieClassificazioniFornitoriMacroEntity;

    }
}
