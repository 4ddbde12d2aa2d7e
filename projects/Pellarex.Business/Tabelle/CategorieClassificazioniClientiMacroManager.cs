/*
 * Edit card for CategorieClassificazioniClientiMacroEntity records: OnInit only creates the card
 * command, and no field gets a lookup view, filter or editability rule.
 */
using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Tabelle
{
    public class CategorieClassificazioniClientiMacroManager : UIManagerBase
    {

        protected CardCommand mCommand;

        public CategorieClassificazioniClientiMacroManager() { }



        public override void OnInit()
        {
            this.mCommand = CreateCommand<CardCommand>();
        }


        public CategorieClassificazioniClientiMacroEntity Entity => mEntity as CategorieClassificazioniClientiMacroEntity;

    }
}
