/*
 * Edit card for CategorieClassificazioniFornitoriEntity records: OnInit creates the card command
 * and binds the MacroCategoriaFornitore code picker to the "CatClassificazioniFornMacro" view,
 * whose rows its browser then lists.
 */
using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Tabelle
{
    public class CategorieClassificazioniFornitoriManager : UIManagerBase
    {

        protected CardCommand mCommand;
        public CategorieClassificazioniFornitoriManager() { }

        public CodeControlDescriptor MacroCategoriaFornitore { get; protected set; }



        public override void OnInit()
        {
            this.mCommand = CreateCommand<CardCommand>();
            this.MacroCategoriaFornitore.ViewName = "CatClassificazioniFornMacro";

        }

        public CategorieClassificazioniFornitoriEntity Entity => mEntity as CategorieClassificazioniFornitoriEntity;

    }
}
