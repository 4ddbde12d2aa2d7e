namespace Pellarex.Tabelle
{
    #region declarations

    using Pellarex.EstroAF;
	using Enum;

	#endregion

	/// <summary>
	/// Manager UI per l'entità <see cref="NazioniEntity"/>.
	/// </summary>
	public class NazioniManager : UIManagerBase
	{
		/// <summary>
		/// Comando del manager.
		/// </summary>
		protected CardCommand mServerCommand;
		#region properties

		/// <summary>
		/// Entità di business <see cref="NazioniEntity"/>gestita da questo manager.
		/// </summary>
		public NazioniEntity Entity
		{
			get
			{
				return (NazioniEntity)this.mEntity;
			}
		}

        /// <summary>
        /// Control descriptor di <see cref="NazioniEntity.FlagUME"/>
        /// </summary>
        public ControlDescriptor FlagUME { get; protected set; }

        /// <summary>
        /// Control descriptor di <see cref="NazioniEntity.CodStatoEstero"/>
        /// </summary>
        public ControlDescriptor CodStatoEstero { get; protected set; }

        /// <summary>
        /// Control descriptor di <see cref="NazioniEntity.BlackList"/>
        /// </summary>
        public ControlDescriptor BlackList { get; protected set; }

        #endregion

        /// <summary>
        /// Metodo richiamato all'inizializzazione del manager lato UI.
        /// </summary>
        public override void OnInit()
		{

			this.mServerCommand	= this.CreateCommand<CardCommand>();
		}

		/// <summary>
		/// Metodo richiamato dopo una modifica su <see cref="NazioniEntity"/>.
		/// </summary>
		/// <param name="e">Parametri per l'evento.</param>
		protected override void OnDataChanged(DataChangedEventArgs e)
		{
            // Only TipoNazione and tax-haven flag edits are handled. Every other property change falls through with
            // no effect.
            switch (e.Property)
            {
                case nameof(NazioniEntity.TipoNazione):
                    // The locks are set before the UME and ISO defaults are written.
                    this.AbilitaMonetaEuro();
                    // Italy is always in UME and ExtraCEE never is. Other nation types keep their
                    // current UME value.
                    switch (this.Entity.TipoNazione)
                    {
                        case TipoNazione.Italia:
                            this.Entity.UME = true;
                            break;
                        case TipoNazione.ExtraCee:
                            this.Entity.UME = false;
                            break;
                    }

                    // ISO becomes "IT" for Italy and is emptied for any other type. A typed ISO
                    // code is therefore lost on every type change.
                    if (this.Entity.TipoNazione == TipoNazione.Italia)
                        this.Entity.ISO = "IT";
                    else
                        this.Entity.ISO = string.Empty;
                    break;
                case nameof(NazioniEntity.PaeseAFiscalitaAgevolata):
                    this.AbilitaDatiFiscalitaAgevolata();
                    break;
                default:
                    break;
            }
		}

        /// <summary>
        /// Gestisce l'abilitazione del campo <see cref="FlagUME"/> descriptor
        /// </summary>
        private void AbilitaMonetaEuro()
        {
            // The UME flag is locked for non-EU countries, and the black-list flag is locked for
            // Italy.
            this.FlagUME.IsReadOnly = this.Entity.TipoNazione == TipoNazione.ExtraCee;
            this.BlackList.IsReadOnly = this.Entity.TipoNazione == TipoNazione.Italia;
        }

        /// <summary>
        /// Metodo richiamato dopo l'esecuzione di un'azione.
        /// </summary>
        /// <param name="action">Tipo azione.</param>
        protected override void OnAfterAction(string action)
		{
			switch (action)
			{
				// Insert and Modify reapply the locks, because OnDataChanged only recomputes them
				// when TipoNazione or the tax-haven flag is edited.
				case "Insert":

                    this.AbilitaMonetaEuro();
                    this.AbilitaDatiFiscalitaAgevolata();
                    break;

				case "Modify":

                    this.AbilitaMonetaEuro();
                    this.AbilitaDatiFiscalitaAgevolata();
                    break;

			}
		}

        /// <summary>
        /// The foreign state code is editable only for tax-haven countries. When the flag is off,
        /// the code is also emptied so no stale value is saved.
        /// </summary>
        private void AbilitaDatiFiscalitaAgevolata()
        {
            this.CodStatoEstero.IsReadOnly = !this.Entity.PaeseAFiscalitaAgevolata;

            if (!this.Entity.PaeseAFiscalitaAgevolata)
            {
                this.Entity.CodiceStatoEstero = string.Empty;
            }
        }

        /// <summary>
        /// Metodo richiamato prima dell'esecuzione di un'azione.
        /// </summary>
        /// <param name="action">Tipo azione.</param>
        /// <returns>Lista messaggi</returns>
        protected override MessageList OnBeforeAction(string action)
        {
            // Only saves of existing records prompt. The question appears if the tax-haven flag
            // changed, or if the flag is set and the foreign state code changed. Otherwise
            // EseguiAggiornamentoAnagrafiche keeps its current value.
            if (action == "Save" && this.Entity.EntityState == CardEntityState.Modified)
            {
                if (this.Entity.PaeseAFiscalitaAgevolata != this.Entity.OldPaeseFiscalitaAgevolata ||
                    (this.Entity.PaeseAFiscalitaAgevolata && this.Entity.CodiceStatoEstero != this.Entity.OldCodiceStatoEstero)
                    )
                {
                    var result = this.ClientCommand.ShowUserMessage(new TextItem("Sono cambiati alcuni dati relativi alla fiscalità agevolata.\nSi vogliono aggiornare le anagrafiche clienti e fornitori di conseguenza?"), UserMessageButton.YesNo);

                    if (result == UserMessageResult.Yes)
                    {
                        this.Entity.EseguiAggiornamentoAnagrafiche = true;
                    }
                    else
                    {
                        this.Entity.EseguiAggiornamentoAnagrafiche = false;
                    }
                }
            }

            return base.OnBeforeAction(action);
        }
}
}
