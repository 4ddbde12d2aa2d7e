/*
 * Edit card for CategorieClassificazioniClientiEntity records: OnInit creates the card command and
 * binds the MacroCategoriaCliente code picker to the "CatClassificazioniClientiMacro" view, whose
 * rows its browser then lists.
 */
using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Tabelle
{
    public class CategorieClassificazioniClientiManager : UIManagerBase
    {

        protected CardCommand mCommand;
        public CategorieClassificazioniClientiManager() { }

        public CodeControlDescriptor MacroCategoriaCliente { get; protected set; }

        public override void OnInit()
        {
            this.mCommand = CreateCommand<CardCommand>();
            this.MacroCategoriaCliente.ViewName = "CatClassificazioniClientiMacro";
        }

        public CategorieClassificazioniClientiEntity Entity => mEntity as CategorieClassificazioniClientiEntity;

    }
}
