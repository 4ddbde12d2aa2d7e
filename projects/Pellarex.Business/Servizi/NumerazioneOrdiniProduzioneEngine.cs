using System;
using System.Data;
using System.Text;
using Pellarex;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Servizi
{
	/// <summary>Engine della Card _Anagrafica numerazioni Ordini di Produzione_.</summary>
	public class NumerazioneOrdiniProduzioneEngine : CardEngineBase
	{
		#region Costruttori
		/// <summary>
        /// Il costruttore privato forza l'utilizzo della Factory<br />
		/// V. <see cref="EngineBase.CreateInstance{TEngine}(string, object[])"/>
        /// </summary>
		/// <param name="item">Istanza della ICardEngine da costruire.</param>
        protected NumerazioneOrdiniProduzioneEngine(string item)
            : base(item)
		{
		}
		#endregion

		#region Proprietà

		/// <summary> Entity della Windows Card gestita dall'engine.</summary>
		protected NumerazioneOrdiniProduzioneEntity Entity
		{
			get { return (NumerazioneOrdiniProduzioneEntity)mBusinessEntity; }
		}
		#endregion

		#region Operazioni su database

		/// <summary>
		/// Effettua la lettura ed il posizionamento sul vuoto, con l'impostazione dei dati di default.
		/// </summary>
		protected override AbstractCardEntity Read()
		{
			// Blank card: the year comes from the application date. A new series has no production
			// orders, so it is marked unused.
			base.Read();
			//Abbiamo le date applicative e quindi mettiamo l'anno per ottimizzare
			Entity.Anno = (short)UserContext.Current.DataApplicazione.Year;
			Entity.ClasseOrdineUtilizzata = false;
			return Entity;
		
		}

        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            base.Read(pkValue, onlyBrowsing);
            // The usage lookup runs only on a full read, not when browsing.
            if (!onlyBrowsing)
            {
                Entity.ClasseOrdineUtilizzata = ProduzioniEsistenti();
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
			// Only inserts are checked for an existing series.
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
			// The copy keeps its year and class. The counter restarts from zero.
			base.ReadFromTemplate(templateName);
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
            Entity.ClasseOrdineUtilizzata = false;
			return Entity;
		}
		#endregion

		/// <summary>
		/// A duplicate is a row with the same year and class code. It adds a message, and the
		/// result is true only when the list is empty.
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
			sb.Append("FROM STDClassiOrdiniProduzione ");
			sb.Append("WHERE Anno = @Anno ");
			sb.Append("AND CodClasse = @CodClasse");
			db.ExecuteRead(tbControllo, sb.ToString(), dpControllo);
			if (tbControllo.Rows.Count > 0)
			{
				messageList.Add(new MessageItem("Numerazione già inserita", -1));
			}

			return messageList.IsEmpty;
		}

		//Controlla se esistono ordini di produzione con quella numerazione
		private bool ProduzioniEsistenti()
		{
			DataDB db = DataDBFactory.DBCreate();
			DataTable tbControllo = new DataTable();
			DataParameters dpControllo = new DataParameters();
			StringBuilder sb = new StringBuilder();
			bool exist = false;

			dpControllo.Add(new DataParameter("@Anno", DataType.Int, Entity.Anno));
			dpControllo.Add(new DataParameter("@CodClasse", DataType.String, Entity.CodiceClasse));
			// Only documents of type ChiusuraOrdineProduzioneADepositoVendita count as use. Other
			// PRDDocTeste types with the same class and year leave the flag false.
			dpControllo.Add(new DataParameter("@TipoDocumento", DataType.Int, Enum.TipologiaDocumento.ChiusuraOrdineProduzioneADepositoVendita));
			sb.Append("SELECT TOP 1 IdDoc ");
			sb.Append("FROM PRDDocTeste ");
			// The calendar year of DataRegistrazione is used, so a closure registered on 31
			// December counts for that year.
			sb.Append("WHERE YEAR(DataRegistrazione) = @Anno ");
			sb.Append("AND TipoDocumento = @TipoDocumento ");
			sb.Append("AND CodClasse = @CodClasse");
			db.ExecuteRead(tbControllo, sb.ToString(), dpControllo);
			if (tbControllo.Rows.Count > 0)
			{
				exist = true;
			}

			return exist;
		}

        private void SvuotaCampi()
        {
            Entity.UltimaData = DBHelper.NullDateValue;
            Entity.UltimoNumero = 0;
        }
	}
}
