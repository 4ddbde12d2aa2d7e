using System;
using System.Data;
using System.Text;
using Pellarex;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Servizi
{
	/// <summary>Engine della Card _Anagrafica numerazioni Richieste di Acquisto_.</summary>
	public class NumerazioneRichiesteDiAcquistoEngine : CardEngineBase
	{
		#region Costruttori
		/// <summary>
        /// Il costruttore privato forza l'utilizzo della Factory<br />
		/// V. <see cref="EngineBase.CreateInstance{TEngine}(string, object[])"/>
        /// </summary>
		/// <param name="item">Istanza della ICardEngine da costruire.</param>
        protected NumerazioneRichiesteDiAcquistoEngine(string item)
            : base(item)
		{
		}
		#endregion

		#region Proprietà

		/// <summary> Entity della Windows Card gestita dall'engine.</summary>
		protected NumerazioneRichiesteDiAcquistoEntity Entity
		{
			get { return (NumerazioneRichiesteDiAcquistoEntity)mBusinessEntity; }
		}
		#endregion

		#region Operazioni su database

		/// <summary>
		/// Effettua la lettura ed il posizionamento sul vuoto, con l'impostazione dei dati di default.
		/// </summary>
		protected override AbstractCardEntity Read()
		{
			// Blank card: the year comes from the application date. A new series has no purchase
			// requests yet, so it is marked unused.
			base.Read();
			//Abbiamo le date applicative e quindi mettiamo l'anno per ottimizzare
			Entity.Anno = (short)UserContext.Current.DataApplicazione.Year;
            Entity.ClasseRDAUtilizzata = false;
			return Entity;

		}

        /// <summary>
        /// The usage query runs only on a full read, not when browsing.
        /// </summary>
        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            base.Read(pkValue, onlyBrowsing);
            if (!onlyBrowsing)
            {
                //Verifico se la classe è già stata utilizzata
                Entity.ClasseRDAUtilizzata = RDAEsistenti();
            }

            return Entity;
        }

		/// <summary>
		/// Effettua i controlli in inserimento ed in aggiornamento.
		/// </summary>
		/// <param name="messageList">Lista dei messaggi di errore o di avviso.</param>
		protected override void CheckUpdate(MessageList messageList)
		{
			base.CheckUpdate (messageList);
			// Only new series are checked for duplicates. Updates skip the query.
			if (mBusinessEntity.EntityState == CardEntityState.Added)
			{
                OkAggiorna(messageList);
			}
		}

		/// <summary>
		/// Carica la _Utility_ in base al template.<br />
        /// Lo stato verrà posto a _Inserting_
		/// </summary>
		/// <param name="templateName">Nome del template da utilizzare.</param>
		protected override AbstractCardEntity ReadFromTemplate(string templateName)
		{
			base.ReadFromTemplate(templateName);
            // The copy keeps its year and class. Only the last date and last number are cleared,
            // so numbering starts again from zero.
            SvuotaCampi();
			return Entity;
		}

		/// <summary>
		/// Carica la _Utility_ da clonare.
		/// Lo stato verrà posto a _Browsing_
		/// </summary>
		/// <param name="entity">Entity da clonare.</param>
		protected override AbstractCardEntity ReadFromEntity(AbstractCardEntity entity)
		{
			base.ReadFromEntity(entity);
            SvuotaCampi();
			return Entity;
		}
		#endregion

        #region Metodi privati

        /// <summary>
        /// Example: inserting year 2024, class "A" while STDClassiRichiesteAcquisto already holds
        /// 2024/"A" adds "Numerazione già inserita". The return value also reflects messages added
        /// earlier.
        /// </summary>
        private bool OkAggiorna(MessageList messageList)
        {
            DataDB db = DataDBFactory.DBCreate();
            DataTable tbControllo = new DataTable();
            DataParameters dpControllo = new DataParameters();
            StringBuilder sb = new StringBuilder();
            dpControllo.Add(new DataParameter("@Anno", DataType.Int, Entity.Anno));
            dpControllo.Add(new DataParameter("@CodClasse", DataType.String, Entity.CodiceClasse));
            sb.Append("SELECT TOP 1 IdClasse ");
            sb.Append("FROM STDClassiRichiesteAcquisto ");
            sb.Append("WHERE Anno = @Anno ");
            sb.Append("AND CodClasse = @CodClasse");
            db.ExecuteRead(tbControllo, sb.ToString(), dpControllo);
            if (tbControllo.Rows.Count > 0)
            {
                messageList.Add(new MessageItem("Numerazione già inserita", -1));
            }

            return messageList.IsEmpty;
        }

        //Controlla se esistono richieste di acquisto con quella numerazione
        private bool RDAEsistenti()
        {
            DataDB db = DataDBFactory.DBCreate();
            DataTable tbControllo = new DataTable();
            DataParameters dpControllo = new DataParameters();
            StringBuilder sb = new StringBuilder();
            bool exist = false;

            dpControllo.Add(new DataParameter("@Anno", DataType.Int, Entity.Anno));
            dpControllo.Add(new DataParameter("@CodClasse", DataType.String, Entity.CodiceClasse));
            sb.Append("SELECT TOP 1 IdDoc ");
            sb.Append("FROM PASDocTeste ");
            // Documents are matched on the calendar year of DataRegistrazione. A request
            // registered on 31 December 2023 therefore counts for the 2023 series, not 2024.
            sb.Append("WHERE YEAR(DataRegistrazione) = @Anno ");
            sb.Append("AND CodClasse = @CodClasse");
            db.ExecuteRead(tbControllo, sb.ToString(), dpControllo);
            if (tbControllo.Rows.Count > 0)
            {
                exist = true;
            }

            return exist;
        }
        #endregion

        /// <summary>
        /// The year is left as copied. Only the counter and its last date are reset.
        /// </summary>
        private void SvuotaCampi()
        {
            Entity.UltimaData = DBHelper.NullDateValue;
            Entity.UltimoNumero = 0;
        }
	}
}
