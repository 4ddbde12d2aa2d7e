using System;
using System.Data;
using System.Text;
using Pellarex;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Servizi
{
	/// <summary>Engine della Card _Anagrafica numerazioni Trasferte_.</summary>
	public class NumerazioneTrasferteEngine : CardEngineBase
	{
		#region Costruttori
		/// <summary>
        /// Il costruttore privato forza l'utilizzo della Factory<br />
		/// V. <see cref="EngineBase.CreateInstance{TEngine}(string, object[])"/>
        /// </summary>
		/// <param name="item">Istanza della ICardEngine da costruire.</param>
        protected NumerazioneTrasferteEngine(string item)
            : base(item)
		{
		}
		#endregion

		#region Proprietà

		/// <summary> Entity della Windows Card gestita dall'engine.</summary>
		protected NumerazioneTrasferteEntity Entity
		{
			get { return (NumerazioneTrasferteEntity)mBusinessEntity; }
		}
		#endregion

		#region Operazioni su database

		/// <summary>
		/// Effettua la lettura ed il posizionamento sul vuoto, con l'impostazione dei dati di default.
		/// </summary>
		protected override AbstractCardEntity Read()
		{
			// Blank card: the year comes from the application date.
			base.Read();
			//Abbiamo le date applicative e quindi mettiamo l'anno per ottimizzare
			Entity.Anno = (short)UserContext.Current.DataApplicazione.Year;
			return Entity;

		}

		protected override void PrepareUpdate()
		{
			base.PrepareUpdate();
		}

		/// <summary>
		/// Effettua i controlli in inserimento ed in aggiornamento.
		/// </summary>
		/// <param name="messageList">Lista dei messaggi di errore o di avviso.</param>
		protected override void CheckUpdate(MessageList messageList)
		{
			base.CheckUpdate (messageList);
			// The duplicate check against TSHCLassiTrasferte runs only when inserting.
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
			// A template copy starts with no year, date or number and is marked unused.
			base.ReadFromTemplate (templateName);
            SvuotaCampi();
            Entity.ClasseTrasferteUtilizzata = false;
			return Entity;
		}

		/// <summary>
		/// Carica la _Utility_ da clonare.
		/// Lo stato verrà posto a _Browsing_
		/// </summary>
		/// <param name="entity">Entity da clonare.</param>
		protected override AbstractCardEntity ReadFromEntity(AbstractCardEntity entity)
		{
			// A clone likewise clears year, date and number, and is marked unused.
			base.ReadFromEntity (entity);
            SvuotaCampi();
			Entity.ClasseTrasferteUtilizzata = false;
			return Entity;
		}

		protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
		{
			base.Read (pkValue, onlyBrowsing);

			// Browse-only reads skip the numbering-checks data layer.
			if (!onlyBrowsing)
				{
				CreateDataLayer<ControlliNumerazioniDataLayer>("ControlliNumerazioniDataLayer");
				}
			return Entity;
		}

		protected override void Update(DataDB db)
		{
			base.Update (db);
		}
		#endregion

		/// <summary>
		/// Adds "Numerazione già inserita" when a row with the same year and class exists. Returns
		/// true only if no message is in the list.
		/// </summary>
		private bool OkAggiorna(MessageList messageList)
		{
			DataDB db = DataDBFactory.DBCreate();
			DataTable tbControllo = new DataTable();
			DataParameters dpControllo = new DataParameters();
			StringBuilder sb = new StringBuilder();
			dpControllo.Add(new DataParameter("@Anno", DataType.Int, Entity.Anno));
			dpControllo.Add(new DataParameter("@CodClasse", DataType.String, Entity.Classe));
			sb.Append("SELECT TOP 1 IdClasse ");
			sb.Append("FROM TSHCLassiTrasferte ");
			sb.Append("WHERE Anno = @Anno ");
			sb.Append("AND CodClasse = @CodClasse");
			db.ExecuteRead(tbControllo, sb.ToString(), dpControllo);
			if (tbControllo.Rows.Count > 0)
			{
				messageList.Add(new MessageItem("Numerazione già inserita", -1));
			}

			return messageList.IsEmpty;
		}

        private void SvuotaCampi()
        {
            // The year is cleared as well, so a copy carries no year until one is entered.
            Entity.Anno = 0;
            Entity.UltimaData = DBHelper.NullDateValue;
            Entity.UltimoNumero = 0;
        }

    }
}
