/*
 * Edit card for CategorieClassificazioniFornitoriSottoEntity records: OnInit creates the card
 * command and binds the CategoriaFornitore code picker to the "CatClassificazioniForn" view, whose
 * rows its browser then lists.
 */
using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Tabelle
{
    public class CategorieClassificazioniFornitoriSottoManager : UIManagerBase
    {

        protected CardCommand mCommand;

        public CategorieClassificazioniFornitoriSottoManager() { }

        public CodeControlDescriptor CategoriaFornitore { get; protected set; }


        public override void OnInit()
        {
            this.mCommand = CreateCommand<CardCommand>();
            this.CategoriaFornitore.ViewName = "CatClassificazioniForn";
        }


        public CategorieClassificazioniFornitoriSottoEntity Entity => mEntity as CategorieClassificazioniFornitoriSottoEntity;

    }
}
