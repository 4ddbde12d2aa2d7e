/*
 * Edit card for CategorieClassificazioniClientiSottoEntity records: OnInit creates the card
 * command and binds the CategoriaCliente code picker to the "CatClassificazioniClienti" view,
 * whose rows its browser then lists.
 */
using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Tabelle
{
    public class CategorieClassificazioniClientiSottoManager : UIManagerBase
    {

        protected CardCommand mCommand;

        public CategorieClassificazioniClientiSottoManager() { }

        public CodeControlDescriptor CategoriaCliente { get; protected set; }


        public override void OnInit()
        {
            this.mCommand = CreateCommand<CardCommand>();
            this.CategoriaCliente.ViewName = "CatClassificazioniClienti";
        }


        public CategorieClassificazioniClientiSottoEntity Entity => mEntity as CategorieClassificazioniClientiSottoEntity;

    }
}
