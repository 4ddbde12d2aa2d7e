using System;
using System.Data;
using System.Text;
using Pellarex;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Servizi
{
	/// <summary>Engine della Card _Anagrafica numerazioni Piani MPS_.</summary>
	public class NumerazionePianiMPSEngine : CardEngineBase
	{
		#region Costruttori
		/// <summary>
        /// Il costruttore privato forza l'utilizzo della Factory<br />
		/// V. <see cref="EngineBase.CreateInstance{TEngine}(string, object[])"/>
        /// </summary>
		/// <param name="item">Istanza della ICardEngine da costruire.</param>
        protected NumerazionePianiMPSEngine(string item)
            : base(item)
		{
		}
		#endregion

		#region Proprietà

		/// <summary> Entity della Windows Card gestita dall'engine.</summary>
		protected NumerazionePianiMPSEntity Entity
		{
			get { return (NumerazionePianiMPSEntity)mBusinessEntity; }
		}
		#endregion

		#region Operazioni su database

		/// <summary>
		/// Effettua la lettura ed il posizionamento sul vuoto, con l'impostazione dei dati di default.
		/// </summary>
		protected override AbstractCardEntity Read()
		{
			// Blank card: the year comes from the application date. A new series has no MPS plans,
			// so it is marked unused.
			base.Read();
			//Abbiamo le date applicative e quindi mettiamo l'anno per ottimizzare
			Entity.Anno = (short)UserContext.Current.DataApplicazione.Year;
			Entity.ClasseOrdineUtilizzata = false;
			return Entity;
		
		}

        /// <summary>
        /// The usage flag is computed only on a full read. Browse-only reads skip the PRDMPSTeste
        /// query.
        /// </summary>
        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            base.Read(pkValue, onlyBrowsing);
            if (!onlyBrowsing)
            {
                Entity.ClasseOrdineUtilizzata = PianiMPSEsistenti();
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
			// Only inserts are checked for an existing series with the same year and class.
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
			// A template copy starts with an empty counter and is marked unused until a plan uses
			// it.
			base.ReadFromTemplate(templateName);
            SvuotaCampi();
            Entity.ClasseOrdineUtilizzata = false;
			return Entity;
		}

		/// <summary>
		/// Carica la _Utility_ da clonare.
		/// Lo stato verrà posto a _Browsing_
		/// </summary>
		/// <param name="entity">Entity da clonare.</param>
		protected override AbstractCardEntity ReadFromEntity(AbstractCardEntity entity)
		{
			// Clone: year and class are kept. Only the last date and number are cleared, and the
			// usage flag is reset.
			base.ReadFromEntity(entity);
            SvuotaCampi();
            Entity.ClasseOrdineUtilizzata = false;
			return Entity;
		}
		#endregion

        /// <summary>
        /// A row counts as a duplicate when year and class code match the card.
        /// A message is added in that case. The result is true only when no message is present at
        /// all.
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
            sb.Append("FROM STDClassiPianiMPS ");
            sb.Append("WHERE Anno = @Anno ");
            sb.Append("AND CodClasse = @CodClasse");
            db.ExecuteRead(tbControllo, sb.ToString(), dpControllo);
            if (tbControllo.Rows.Count > 0)
            {
                messageList.Add(new MessageItem("Numerazione già inserita", -1));
            }

            return messageList.IsEmpty;
        }

        //Controlla se esistono PianiMPS con quella numerazione
        private bool PianiMPSEsistenti()
        {
            DataDB db = DataDBFactory.DBCreate();
            DataTable tbControllo = new DataTable();
            DataParameters dpControllo = new DataParameters();
            StringBuilder sb = new StringBuilder();
            bool exist = false;

            dpControllo.Add(new DataParameter("@Anno", DataType.Int, Entity.Anno));
            dpControllo.Add(new DataParameter("@CodClasse", DataType.String, Entity.CodiceClasse));
            sb.Append("SELECT TOP 1 IdMPS ");
            sb.Append("FROM PRDMPSTeste ");
            // The calendar year of DataRegistrazione is compared with Anno. Any single plan with
            // that year and class marks the series as used.
            sb.Append("WHERE YEAR(DataRegistrazione) = @Anno ");
            sb.Append("AND CodClasse = @CodClasse");
            db.ExecuteRead(tbControllo, sb.ToString(), dpControllo);
            if (tbControllo.Rows.Count > 0)
            {
                exist = true;
            }

            return exist;
        }

        /// <summary>
        /// The year is kept. Only the last number and its date go back to empty.
        /// </summary>
        private void SvuotaCampi()
        {
            Entity.UltimaData = DBHelper.NullDateValue;
            Entity.UltimoNumero = 0;
        }
	}
}
