/*
 * Job movements not linked to a document. A new card is forced to manual type and, when the
 * analytic parameters name a default job, gets that job and its default sub-job. Before saving,
 * the header job and every row job are looked up, and each closed one adds a blocking error
 * alongside the inherited checks.
 */
using Pellarex.Analitica;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Analitica
{
    public class MovimentiCommesseScollegatiEngine : MovimentiCommesseEngine
    {
        #region Costruttori

        /// <summary>
        /// Engine base
        /// </summary>
        /// <param name="item"></param>
        protected MovimentiCommesseScollegatiEngine(string item) 
            : base(item)
        {
        }

        #endregion

        #region Proprietà

        /// <summary>
        /// Entity movimenti analitici
        /// </summary>
        protected MovimentoCommessaScollegatoEntity Entity
        {
            get { return (this.mBusinessEntity as MovimentoCommessaScollegatoEntity); }
        }
        #endregion

        #region Egn

        protected override AbstractCardEntity Read()
        {
            base.Read();

            // Imposta stesso movimenot
            Entity.TipologiaMovimento = TipoMovimentoAnalitico.Manuale;

            // ParametriAnaliticaEDI was filled by the inherited new-card setup inside base.Read.
            if (!string.IsNullOrWhiteSpace(Entity.ParametriAnaliticaEDI.CodCommessaDefault))
            {
                Entity.CodCommessa = Entity.ParametriAnaliticaEDI.CodCommessaDefault;

                if (!string.IsNullOrWhiteSpace(Entity.ParametriAnaliticaEDI.CodCommessaDefault))
                {
                    Commessa commessa = AlbeTorAnalitica.GetCommessa(AlbeTor, Entity.ParametriAnaliticaEDI.CodCommessaDefault);
                    // Reads the default job's own record so that the header starts with the job's
                    // default sub-job.
                    Entity.CodSottocommessa = commessa.SottoCommessaDefault;
                }
            }

            return this.mBusinessEntity;
        }

        protected override void CheckUpdate(MessageList messageList)
        {
            base.CheckUpdate(messageList);

			// Runs after the inherited coherence checks, adding its errors to the same list.
			CheckUpdate_CommessaChiusa(messageList);
        }
		#endregion

        #region Metodi

        /// <summary>
        /// Metodo che controlla se le le commesse sono chiuse
        /// </summary>
        /// <param name="messageList">messaggi</param>
        private void CheckUpdate_CommessaChiusa(MessageList messageList)
        {
            // Commesse in testa al movimento
            if (AlbeTorAnalitica.GetCommessa(AlbeTor, Entity.CodCommessa).Chiusa)
            {
                // The header job is looked up even when blank, so the result depends on what
                // GetCommessa returns for an empty code.
                messageList.Add(new MessageItem("Sulla testa del movimento è indicata una Commessa che è stata Chiusa. Non è possibile salvare.", -1, MessageType.Error));
            }

            // Commesse in riga al movimento
            foreach (RigaMovimentoAnaliticoCommessa rigaMovimentoAnaliticoCommessa in Entity.GetRigheMovimentoAnalitico())
            {
                // Each row costs one lookup, and every row on a closed job adds its own error with
                // that row's NrRiga.
                if (AlbeTorAnalitica.GetCommessa(AlbeTor, rigaMovimentoAnaliticoCommessa.CodCommessa).Chiusa)
                {
                    messageList.Add(new MessageItem("Sulla riga movimento {0} è indicata una Commessa che è stata Chiusa. Non è possibile salvare il movimento.", -1, MessageType.Error, new string[] { rigaMovimentoAnaliticoCommessa.NrRiga.ToString() }));
                }
            }
        }

        #endregion
    }
}
