/*
 * Flips the document flag on every prime-note property row that shares one property code. Action
 * handles a single action name and passes the entity's property code and current flag to
 * ConvertiProprieta. That method runs one UPDATE writing the opposite flag value and returns an
 * info message.
 */
using System.Text;

using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Contabilita
{
    public class ConvertiProprietaPrimeNoteEngine : ModalEngineBase
    {

        protected ConvertiProprietaPrimeNoteEngine(string itemName) : base(itemName) { }

        protected ConvertiProprietaPrimeNoteEntity Entity
        {
            get { return mEntity as ConvertiProprietaPrimeNoteEntity; }
        }

        protected override ResultEntity Action(string actionName)
        {
            ResultEntity result = null;
            // Any action other than ConvertiProprieta returns null.
            if (actionName == "ConvertiProprieta")
            {
                // The explicit cast throws InvalidCastException if mEntity holds another type,
                // whereas the Entity property would return null.
                ConvertiProprietaPrimeNoteEntity entity = (ConvertiProprietaPrimeNoteEntity)mEntity;
                result = ConvertiProprieta(entity.CodiceProprieta, entity.PrimaNotaDocumento);
            }
            return result;
        }

        /// <summary>
        /// Sets PNDocumento to the opposite of primaNotaDocumento on every row with this property
        /// code.
        /// </summary>
        private ResultEntity ConvertiProprieta(string codiceProprieta, bool primaNotaDocumento)
        {
            MessageList messageList = new MessageList();
            DataDB dataDB = DataDBFactory.DBCreate();
            StringBuilder sb = new StringBuilder();

            sb.Append("UPDATE COGPrimeNoteProprieta ");
            // Only the constant 0 or 1 is built into the SQL text. The property code travels as
            // the @codProprieta parameter.
            if (primaNotaDocumento)
            {
                sb.Append("SET PNDocumento = 0 ");
            }
            else
            {
                sb.Append("SET PNDocumento = 1 ");
            }
            sb.Append("WHERE CodProprieta = @codProprieta ");

            ResultEntity result = new ResultEntity();
            // If ExecuteCommand throws, the exception leaves this method and no message is
            // returned.
            dataDB.ExecuteCommand(sb.ToString(), new DataParameter("@codProprieta", DataType.String, codiceProprieta));

            // The success message is added whatever the number of rows updated, including zero.
            messageList.Add(new MessageItem("Conversione effettuata con successo", -1, MessageType.Info));

            result.MessageList.Add(messageList);
            return result;
        }
    }
}
