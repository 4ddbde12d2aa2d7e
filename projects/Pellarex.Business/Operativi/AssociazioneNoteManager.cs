/*
 * Configures a modal dialog that shows a read-only product, chooses its lookup view from the row
 * type once data is loaded, and returns the association rows the user selected. Ok stores the rows
 * marked Selected in Entity.Result, and Cancel stores null. Row types other than Articolo,
 * RigaImballo, Servizio and RigaFase leave ViewName unchanged.
 */
using System.Linq;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Operativi
{
    public class AssociazioneNoteManager : UIManagerBase
    {
        protected ModalCommand mServerCommand;
        public CodeControlDescriptor Prodotto { get; protected set; }			
        public AssociazioneNoteEntity Entity {
            get { return (AssociazioneNoteEntity)mEntity; }
        }

        public AssociazioneNoteManager() : base() 
        {            
        }

        public override void OnInit()
        {
            mServerCommand = CreateCommand<ModalCommand>();
			Prodotto.IsReadOnly = true;
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            switch (Entity.TipoRiga)
            {
                case TipoRigaDocumento.Articolo:
                // Packaging rows use the same article registry as ordinary article rows.
                case TipoRigaDocumento.RigaImballo:
                    Prodotto.ViewName = "AnagraficaArticoli";
                    break;
                case TipoRigaDocumento.Servizio:
                    Prodotto.ViewName = "AnagraficaServizi";
                    break;
                case TipoRigaDocumento.RigaFase:
                    Prodotto.ViewName = "AnagraficaFasi";
                    break;
                default:
                    break;
            }    
        }
        
        protected override void OnAction(string action)
        {
            switch (action)
            {
                case "Ok":
                    // ToList builds a new list at Ok time, so later edits to the grid selection do
                    // not change the returned result.
                    Entity.Result = Entity.RigheAssociazioneElementi.Where(a => a.IsSelected == TempTableColumnIsSelected.Selected).ToList();
                    break;
                case "Cancel":
                    Entity.Result = null;
                    break;
            }
        }
    }
}
