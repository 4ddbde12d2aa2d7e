/*
 * Holds the managers of the accounting quick-info widgets, each bound to its own entity type
 * through an Entity property that casts the base mEntity. They share one pattern: OnInit creates a
 * WidgetCommand, OnDataChanged calls ReadData only for a fixed set of property names, and ReadData
 * runs the server-side ReadData action on the entity. When the returned message list reports
 * errors, it is shown under the widget's title; the two totals widgets also show it for warnings.
 * Several ReadData methods first check a key field and skip the call when it is unset. Some
 * managers also handle actions that open cards, data views or modal details, and gate them through
 * OnAllowAction.
 */
using Pellarex.EstroAF;

using Pellarex.Enum;

namespace Pellarex.Widgets
{
    #region [ Widget Descrizioni Registrazione ]

    /// <summary>
    /// Reloads whenever the causale, company, card state or position changes. Its ReadData has no
    /// precondition, so every such change reaches the server.
    /// </summary>
    public class DescrizioniRegistrazioneManager : UIWidgetManagerBase
    {
        /// <summary>
        /// Created in OnInit. ReadData dereferences it, so it must be set before the first data
        /// change reaches ReadData.
        /// </summary>
        private WidgetCommand mServerCommand;

        public DescrizioniRegistrazioneManager()
        {

        }
        
        /// <summary>
        /// Casts the base mEntity; if the bound entity is of another type, the cast throws
        /// InvalidCastException.
        /// </summary>
        public DescrizioniRegistrazioneEntity Entity { get { return (DescrizioniRegistrazioneEntity)mEntity; } }

        protected override void OnInit()
        {
            mServerCommand = CreateCommand<WidgetCommand>();            
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            switch( e.Property )
            {
                // The four cases fall through to the same ReadData call, so a change to any one of
                // them triggers one reload.
                case "Causale":
                case "Azienda":
                case "CardEntityState":
                case "PositionChanged":
                    ReadData();
                    break;
            }
        }

        private void ReadData()
        {
            mServerCommand.ExecuteAction("ReadData", this.Entity, (result) =>
            {
                if (result.MessageList.HasErrors)
                {
                    ClientCommand.ShowUserMessage(new TextItem("Widget Descrizioni Registrazione"), result.MessageList);
                }
            });
        }
    }

    #endregion [ Widget Descrizioni Registrazione ]

    #region [ Widget Saldo Conti Aggregati ]

    /// <summary>
    /// Reloads when the account code, period, company, card state or position changes, but only
    /// once an account code is set.
    /// </summary>
    public class SaldoContiAggregatiManager : UIWidgetManagerBase
    {
        private WidgetCommand mServerCommand;

        public SaldoContiAggregatiManager()
        {

        }

        public SaldoContiAggregatiEntity Entity { get { return (SaldoContiAggregatiEntity)mEntity; } }

        protected override void OnInit()
        {
            mServerCommand = CreateCommand<WidgetCommand>();            
        }

        /// <summary>
        /// Both overrides only forward to the base class, so this widget adds no actions of its
        /// own.
        /// </summary>
        protected override void OnAction(string action)
        {
            base.OnAction(action);
        }

        protected override bool OnAllowAction(string action)
        {
            return base.OnAllowAction(action);
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            switch( e.Property )
            {
                case "CodiceConto":
                case "Periodo":
                case "Azienda":
                case "CardEntityState":
                case "PositionChanged":
                    ReadData();
                    break;
            }
        }

        private void ReadData()
        {
            // A null, empty or whitespace-only account code ends here without a server call and
            // without clearing data already on the entity.
            if (string.IsNullOrWhiteSpace(this.Entity.CodiceConto))
                return;

            mServerCommand.ExecuteAction("ReadData", this.Entity, (result) =>
            {
                if(result.MessageList.HasErrors)
                {
                    ClientCommand.ShowUserMessage(new TextItem("Widget Saldo Conti Aggregati"), result.MessageList);
                }
            });
        }       
    }

    #endregion [ Widget Saldo Conti Aggregati ]

	#region [ Widget Banca Ditta Info ]

    /// <summary>
    /// Reloads on every BancaDitta change and offers an ApriBanca action that opens the BancheDitta
    /// card keyed by that value.
    /// </summary>
    public class BancaDittaInfoManager : UIWidgetManagerBase
	{
		private WidgetCommand mServerCommand;

		public BancaDittaInfoManager()
		{

		}

		public BancaDittaInfoEntity Entity { get { return (BancaDittaInfoEntity)mEntity; } }

		protected override void OnInit()
		{
			mServerCommand = CreateCommand<WidgetCommand>();
		}

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            switch (e.Property)
            {
				case "BancaDitta":
                    ReadData();
					break;
            }
        }

		protected override void OnAction(string action)
		{
			switch (action)
			{
				case "ApriBanca":
					ClientCommand.ShowCard("BancheDitta", Entity.BancaDitta);
					break;
				default:
					base.OnAction(action);
					break;
			}
		}

		private void ReadData()
		{
			// There is no guard here: every BancaDitta change goes to the server action.
			mServerCommand.ExecuteAction("ReadData", this.Entity, (result) =>
			{
				if (result.MessageList.HasErrors)
				{
					ClientCommand.ShowUserMessage(new TextItem("Widget Dati Banca Ditta"), result.MessageList);
				}
			});
		}


	}

	#endregion

	#region [ Widget Credito Iva Utilizzato ]

	/// <summary>
	/// Manager del widget credito iva utilizzato nel modulo contabilità
	/// </summary>
	public class CreditoIvaUtilizzatoManager : UIWidgetManagerBase
    {
        private WidgetCommand mServerCommand;

        public CreditoIvaUtilizzatoEntity Entity { get { return (CreditoIvaUtilizzatoEntity)mEntity; } }

        public CreditoIvaUtilizzatoManager()
        {

        }

        protected override void OnInit()
        {
            mServerCommand = CreateCommand<WidgetCommand>();
        }

        private void ReadData()
        {
            // A CreditoAnnoPrecedente of 0 returns before any server call.
            if (this.Entity.CreditoAnnoPrecedente == 0)
                return;

            mServerCommand.ExecuteAction("ReadData", this.Entity, (result) =>
            {

            });
        }

        protected override void OnAction(string action)
        {
            switch (action)
            {
                case "ShowDetail":
                    ShowDetailCreditoUtilizzato();
                    break;
                default:
                    base.OnAction(action);
                    break;
            }
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            // Unlike the other managers in this file, base.OnDataChanged runs first, before the
            // reload is chosen.
            base.OnDataChanged(e);
            switch (e.Property)
            {
                // Each of the six listed properties leads to ReadData, which still returns early
                // while CreditoAnnoPrecedente is 0.
                case "Anno":
                case "CreditoUtilizzato":
                case "CreditoAnnoPrecedente":
                case "CreditoAnnoPrecUtilizzatoSalvato":
                case "CreditoAnnoPrecUtilizzatoCorrente":
                case "Periodo":
                    ReadData();
                    break;
            }
        }

        protected override bool OnAllowAction(string action)
        {
            switch (action)
            {
                case "ShowDetail":
                    // ShowDetail is enabled only when both Anno and Periodo are nonzero; for
                    // example, Anno set with Periodo 0 gives false.
                    return Entity.Anno != 0 && Entity.Periodo != 0;
                default:
                    return base.OnAllowAction(action);
            }
        }

        private void ShowDetailCreditoUtilizzato()
        {
            // Builds a fresh detail entity. AggiornaCampi is called with the monthly list first;
            // then the period, the credit totals and the same monthly list are copied from the
            // widget entity before the modal opens.
            var dettaglio = new Contabilita.CreditoIvaUtilizzatoDettaglioEntity();
            dettaglio.AggiornaCampi(Entity.CreditiAnnoPrecedenteUsatiPerMese);

            dettaglio.Periodo = Entity.Periodo;
            dettaglio.CreditoAnnoPrecedente = Entity.CreditoAnnoPrecedente;
            dettaglio.CreditoAnnoPrecedenteUsato = Entity.CreditoAnnoPrecUtilizzatoCorrente;
            dettaglio.CreditiAnnoPrecedenteUsatiPerMese = Entity.CreditiAnnoPrecedenteUsatiPerMese;
            ClientCommand.ShowModal("CreditoIvaUtilizzatoDettaglio", dettaglio);
        }
    }

    #endregion [ Widget Credito Iva Utilizzato ]

    #region [ Plafond Info ]

    /// <summary>
    /// Manager del widget plafond nel modulo contabilità
    /// </summary>
    public class PlafondInfoManager : UIWidgetManagerBase
    {
        private WidgetCommand mServerCommand;

        public PlafondInfoEntity Entity { get { return (PlafondInfoEntity)mEntity; } }

        public PlafondInfoManager()
        {

        }

        protected override void OnInit()
        {
            mServerCommand = CreateCommand<WidgetCommand>();
        }

        protected override void OnAction(string action)
        {
            switch (action)
            {
                case "ShowDetail":
                    ShowDetailPlafond();
                    break;
                default:
                    base.OnAction(action);
                    break;
            }
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            switch (e.Property)
            {
                // Reloads on the date or on the current or previous registration amount; ReadData
                // still needs a DataPlafond that is not a null date.
                case "DataPlafond":
                case "ImportoRegistrazione":
                case "ImportoRegistrazionePrecedente":
                    ReadData();
                    break;
            }
        }

        protected override bool OnAllowAction(string action)
        {
            switch (action)
            {
                case "ShowDetails":
                    return Entity.PlafondUtilizzato != 0;
                default:
                    return base.OnAllowAction(action);
            }
        }

        private void ReadData()
        {
            // DBHelper.IsNullDate decides whether DataPlafond counts as set, and the server action
            // runs only when it does.
            if (!DBHelper.IsNullDate(Entity.DataPlafond))
            {
                mServerCommand.ExecuteAction("ReadData", this.Entity, (result) =>
                {
                    if (result.MessageList.HasErrors)
                    {
                        ClientCommand.ShowUserMessage(new TextItem("Widget Plafond"), result.MessageList);
                    }
                });
            }
        }

        private void ShowDetailPlafond()
        {
            // The detail entity is passed as created, with no fields set. The only value taken
            // from the widget is the year of DataPlafond, sent as an Int parameter named
            // dataPlafond.
            var dettaglio = new Contabilita.PlafondDettaglioEntity();
            GenericParamEntity p = new GenericParamEntity();
            p.Parameters.Add(new DataParameter("dataPlafond", DataType.Int, Entity.DataPlafond.Year));
            ClientCommand.ShowModal("PlafondDettaglio", null, dettaglio, p);
        }
    }

    #endregion [ Plafond Info ]

    #region [ Widget Sald Conti Info ]

    /// <summary>
    /// Reloads on changes to IdAnagrafica, TipoAnagrafica, CodiceConto or DataValutazione once an
    /// account code is set. It also opens the ScContabileVideo data view for that same account.
    /// </summary>
    public class SaldoContiInfoManager : UIWidgetManagerBase
    {
        private WidgetCommand mServerCommand;

        public SaldoContiInfoEntity Entity { get { return (SaldoContiInfoEntity)mEntity; } }

        public SaldoContiInfoManager()
        {

        }

        protected override void OnInit()
        {
            mServerCommand = CreateCommand<WidgetCommand>();
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            switch (e.Property)
            {
                case "IdAnagrafica":
                case "TipoAnagrafica":
                case "CodiceConto":
                case "DataValutazione":
					ReadData();
                    break;
            }
        }

		/// <summary>
        /// check action type and call the proper action
        /// </summary>
        protected override void OnAction(string action)
        {
            switch (action)
            {
                case "ApriSchedaContabile":
                    ApriSchedaContabile();
                    break;
                default:
                    base.OnAction(action);
                    break;
            }
        }

        /// <summary>
        /// Apre scheda contabile video
        /// </summary>
        private void ApriSchedaContabile()
        {
            var schedaConto = new Contabilita.SchedaContabileVideoEntity();
            // ContoDal and ContoAl both get CodiceConto, so the range covers exactly this one
            // account.
            schedaConto.ContoDal = Entity.CodiceConto;
            schedaConto.ContoAl = Entity.CodiceConto;

            // The anagrafica type and id are copied only when TipoDocumento is Nessuno. For any
            // other document type, only the account range and Infrannuale are set.
            if (Entity.TipoDocumento == TipologiaDocumento.Nessuno)
            {
                schedaConto.TipoAnagrafica = Entity.TipoAnagrafica;
                schedaConto.IdAnagrafica = Entity.IdAnagrafica;
            }

            schedaConto.Infrannuale = false;

            ClientCommand.ShowDataView("ScContabileVideo", schedaConto);
        }

        private void ReadData()
        {
            // Without an account code, the method returns before the server call.
            if (string.IsNullOrWhiteSpace(this.Entity.CodiceConto))
                return;

            mServerCommand.ExecuteAction("ReadData", this.Entity, (result) =>
            {
                if (result.MessageList.HasErrors)
                {
                    ClientCommand.ShowUserMessage(new TextItem("Widget Saldo Conti"), result.MessageList);
                }
            });
        }
    }

    #endregion [ Widget Sald Conti Info ]

    #region [ Widget Totali PND Valuta Base ]

    /// <summary>
    /// Reloads only when the RefreshWidget property is reported as changed; no other field change
    /// triggers the server call.
    /// </summary>
    public class TotaliPNDValutaBaseManager : UIWidgetManagerBase
    {
        private WidgetCommand mServerCommand;

        public TotaliPNDValutaBaseEntity Entity { get { return (TotaliPNDValutaBaseEntity)mEntity; } }

        public TotaliPNDValutaBaseManager()
        {

        }

        protected override void OnInit()
        {
            // base.OnInit runs before the command is created. This is the only OnInit in this file
            // that calls the base.
            base.OnInit();
            mServerCommand = CreateCommand<WidgetCommand>();
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        { 
            switch(e.Property)
            {
                case "RefreshWidget":
                    ReadData();
                    break;
            }
        }

        private void ReadData()
        {
            mServerCommand.ExecuteAction("ReadData", this.Entity, (result) =>
            {
                // Warnings as well as errors open the message box here, under the Widget Saldi
                // title.
                if(result.MessageList.HasErrors || result.MessageList.HasWarnings)
                {
                    ClientCommand.ShowUserMessage(new TextItem("Widget Saldi"), result.MessageList);
                }
            });
        }
    }

    #endregion [ Widget Totali PND Valuta Base ]

    #region [ Widget Totali Scheda Contabile ]

    /// <summary>
    /// Uses the same refresh rule and message handling as TotaliPNDValutaBaseManager: only
    /// RefreshWidget triggers ReadData, and warnings are shown alongside errors under the same
    /// title.
    /// </summary>
    public class TotaliSchedaContabileManager : UIWidgetManagerBase
    {
        private WidgetCommand mServerCommand;

        public TotaliSchedaContabileEntity Entity { get { return (TotaliSchedaContabileEntity)mEntity; } }

        public TotaliSchedaContabileManager()
        {

        }

        protected override void OnInit()
        {
            mServerCommand = CreateCommand<WidgetCommand>();
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            switch (e.Property)
            {
                case "RefreshWidget":
                    ReadData();
                    break;
            }
        }

        private void ReadData()
        {
            mServerCommand.ExecuteAction("ReadData", this.Entity, (result) =>
            {
                if (result.MessageList.HasErrors || result.MessageList.HasWarnings)
                {
                    ClientCommand.ShowUserMessage(new TextItem("Widget Saldi"), result.MessageList);
                }
            });
        }
    }
    #endregion [ Widget Totali Scheda Contabile ]

    #region [Widget Utilizzo Castelletto Info]

    /// <summary>
    /// Reloads on each BancaDitta change with no guard and shows only errors.
    /// </summary>
    public class UtilizzoCastellettoInfoManager : UIWidgetManagerBase
    {
        private WidgetCommand mServerCommand;

        public UtilizzoCastellettoInfoEntity Entity { get { return (UtilizzoCastellettoInfoEntity)mEntity; } }

        public UtilizzoCastellettoInfoManager()
        {

        }

        protected override void OnInit()
        {
            mServerCommand = CreateCommand<WidgetCommand>();
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            switch (e.Property)
            {
                case "BancaDitta":
                    ReadData();
                    break;
            }
        }

        private void ReadData()
        {
            mServerCommand.ExecuteAction("ReadData", this.Entity, (result) =>
            {
                if (result.MessageList.HasErrors)
                {
                    ClientCommand.ShowUserMessage(new TextItem("Widget Dati Utilizzo Castelletto"), result.MessageList);
                }
            });
        }
    }

    #endregion

    #region [ Fido Info ]

    /// <summary>
    /// Reads data for a nonzero IdAnagrafica and enables ShowDetail only while FidoGestito is true.
    /// </summary>
    public class FidoInfoManager : UIWidgetManagerBase
    {
        private WidgetCommand mServerCommand;

        public FidoInfoEntity Entity { get { return (FidoInfoEntity)mEntity; } }

        protected override void OnInit()
        {
            mServerCommand = CreateCommand<WidgetCommand>();
        }

        protected override bool OnAllowAction(string action)
        {
            switch (action)
            {
                case "ShowDetail":
                    // The flag itself is the answer, so false disables ShowDetail whatever the
                    // other fields hold.
                    return Entity.FidoGestito;
                default:
                    return base.OnAllowAction(action);
            }
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            switch (e.Property)
            {
                case "IdAnagrafica":
                // A FidoGestito change also reloads, so the widget follows the same flag that
                // gates ShowDetail.
                case "FidoGestito":
                    ReadData();
                    break;
            }
        }

        private void ReadData()
        {
            // Id 0 returns before any server call and leaves the entity as it is.
            if (Entity.IdAnagrafica == 0)
                return;

            mServerCommand.ExecuteAction("ReadData", this.Entity, (result) =>
            {
                if (result.MessageList.HasErrors)
                {
                    ClientCommand.ShowUserMessage(new TextItem("Widget Fido"), result.MessageList);
                }
            });
        }
    }
    #endregion [ Fido Info ]
}
