/*
 * Exports the structure of a balance sheet reclassification. Ok is first refused when there are no
 * rows. The server's EsportaExcel action then returns the export result. Its target path is set
 * from the entity's folder and file name before it becomes the dialog result. The base action
 * handler runs after the switch, not before.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using System.IO;

namespace Pellarex.Contabilita
{
    public class RiclassificazioneBilancioEsportaStrutturaManager : UIManagerBase
    {
        protected ModalCommand mServerCommand;

        public RiclassificazioneBilancioEsportaStrutturaEntity Entity =>  mEntity as RiclassificazioneBilancioEsportaStrutturaEntity; 

        public RiclassificazioneBilancioEsportaStrutturaManager()
            : base()
        { }

        public override void OnInit()
        {
            mServerCommand = CreateCommand<ModalCommand>();
        }

        protected override void OnAction(string action)
        {
            switch(action)
            {
                case "Ok":
                    BinaryResultEntity result = new BinaryResultEntity();
                    result = mServerCommand.ExecuteAction("EsportaExcel", Entity) as BinaryResultEntity as RiclassificazioneBilancioEsportaStrutturaResult;
                    RiclassificazioneBilancioEsportaStrutturaResult resultBil = result as RiclassificazioneBilancioEsportaStrutturaResult;
                    // Path.Combine joins folder and name; for example, C:\Export and Bilancio.xlsx
                    // give C:\Export\Bilancio.xlsx.
                    resultBil.PercorsoFile = Path.Combine(Entity.PercorsoFile, Entity.NomeFile);
                    Entity.Result = resultBil;                   
                    break;
            }
            base.OnAction(action);
        }

        protected override MessageList OnBeforeAction(string action)
        {
            MessageList msgList = new MessageList();

            if (action == "Ok")
            {
                // A null or empty row list adds an error message for Ok; other actions get back an
                // empty list.
                if (Entity.RigheRiclassificazioneBilancio == null || Entity.RigheRiclassificazioneBilancio.Count == 0)
                {
                    msgList.Add(new MessageItem("Il bilancio non ha righe", -1));
                }
            }

            return msgList;
        }
    }
}
