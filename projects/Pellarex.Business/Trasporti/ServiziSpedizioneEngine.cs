/*
 * Card engine for shipping services and their detail rows. Before saving, PrepareUpdate copies the
 * header's service code into every row. CheckUpdate adds an error when another service already
 * uses the same code. The database query runs after the base checks, and a duplicate adds a
 * message instead of throwing.
 */
namespace Pellarex.Trasporti
{
    using System;
    using System.Data;
    using Pellarex.EstroAF;
    using Pellarex.EstroAF.Core;
    using Pellarex.EstroAF.Engines;

    /// <summary>
    /// Engine di <B>ServiziSpedizioneEngine</B>
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Generato.")]
    public class ServiziSpedizioneEngine :CardEngineBase
    {
        #region Private Constructors.

        /// <summary>
        /// Costruisce l&#39;Engine di <SEE CREF="ServiziSpedizioneEngine"/>
        /// </summary>
        /// <param name="item">Nome descrittore <SEE CREF="BusinessEntityAttribute"/>.</param>
        protected ServiziSpedizioneEngine(string item)
            : base(item)
        {
        }

        #endregion

        #region Protected Properties.

        /// <summary>
        /// Entity di borsellino ServiziSpedizioneEntity
        /// </summary>
        private ServiziSpedizioneEntity Entity
        {
            get
            {
                return (ServiziSpedizioneEntity)this.mBusinessEntity;
            }
        }

        #endregion

        #region Protected and Internal methods.

        /// <summary>
        /// PrepareUpdate
        /// </summary>
        protected override void PrepareUpdate()
        {
            // The base step runs first and the rows are aligned afterwards, so each row's code
            // always matches the header code being saved.
            base.PrepareUpdate();
            foreach (ServiziSpedizioneRighe riga in this.Entity.ServiziSpedizioneRighe)
            {
                // A code changed on the header therefore reaches every row, including rows that
                // were not edited.
                riga.CodServizio = this.Entity.CodServizio;
            }
        }

        /// <summary>
        /// Eseguo il check sull'Entity.
        /// </summary>
        /// <param name="messageList">lista dei messaggi</param>
        protected override void CheckUpdate(MessageList messageList)
        {
            base.CheckUpdate(messageList);

            DataDB db = DataDBFactory.DBCreate();
            DataTable dt = new DataTable();
            DataParameters parametri = new DataParameters();
            parametri.Add(new DataParameter("@IdServizio", DataType.Int, this.Entity.IdServizio));
            parametri.Add(new DataParameter("@CodServizio", DataType.String, this.Entity.CodServizio));
            // Rows with the same CodServizio are searched while excluding this record's own
            // IdServizio, so saving an unchanged record does not match itself.
            db.ExecuteRead(dt, @"SELECT IdServizio, CodServizio FROM TRAServiziSpedizione WHERE CodServizio = @CodServizio AND IdServizio <> @IdServizio ", parametri);
            if (dt.Rows.Count > 0)
            {
                // Any other match adds this error; the check compares codes as the database
                // compares strings.
                messageList.Add(new MessageItem("Il Codice Servizio inserito è già utilizzato ", -1, MessageType.Error));
            }
        }

        #endregion
    }
}
