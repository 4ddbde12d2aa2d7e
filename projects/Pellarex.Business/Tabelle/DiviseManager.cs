namespace Pellarex.Tabelle
{
    #region declarations

    using Pellarex.Common;
    using Pellarex.EstroAF;
    using Pellarex.EstroAF.Core;
    using System;

    #endregion

    /// <summary>
    /// Manager UI per l'entità <see cref="DiviseEntity"/>.
    /// </summary>
    public class DiviseManager : UIManagerBase
    {
        /// <summary>
        /// Comando del manager.
        /// </summary>
        protected CardCommand mServerCommand;

        /// <summary>
        /// Metodo invocato alla creazione del manager lato UI. Effettua un'inizializzazione manuale del manager stesso.
        /// </summary>
        public DiviseManager() { }

        /// <summary>
        /// Control descriptor associato al campo <see cref="DiviseEntity.Cambio"/>.
        /// </summary>
        public ChecklistControlDescriptor Cambio { get; protected set; }

        /// <summary>
        /// Control descriptor associato al field <see cref="DiviseEntity.AggiornaCambio"/>.
        /// </summary>
        public ControlDescriptor AggiornaCambio { get; protected set; }

        /// <summary>
        /// Metodo richiamato all'inizializzazione del manager lato UI.
        /// </summary>
        public override void OnInit()
        {
            this.mServerCommand = this.CreateCommand<CardCommand>();
        }

        /// <summary>
        /// Metodo richiamato dopo il caricamento dell'entity da parte del manager.
        /// </summary>
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            this.GestisciAbilitazioneControlDescriptor();
        }

        /// <summary>
        /// Gestisce l'abilitazione dei control descriptor in visualizzazione, e modifica.
        /// </summary>
        private void GestisciAbilitazioneControlDescriptor()
        {
            // A blank or null currency never matches the base currency, so it falls to the
            // rate-direction branch. The comparison ignores case. For the base currency the whole
            // rate checklist is editable and the update flag is locked.
            if (
                (!string.IsNullOrWhiteSpace(this.Entity.Divisa) && this.Entity.Divisa.ToUpper() == CurrentUserContext.DivisaBase(UserContext.Current).ToUpper())
                )
            {
                this.Cambio.IsReadOnly = false;
                this.AggiornaCambio.IsReadOnly = true;
            }
            else
            {
                // If both rate flags are set, the direct rate wins: the inverse option is locked
                // and the update flag stays read-only.
                if (this.Entity.TassoDiretto)
                {
                    this.Cambio.ReadonlyValues.Add("TassoInverso");
                    this.Cambio.ReadonlyValues.Remove("TassoDiretto");
                    this.AggiornaCambio.IsReadOnly = true;
                }
                else if(this.Entity.TassoInverso)
                {
                    // Only the inverse rate leaves the update flag editable.
                    this.Cambio.ReadonlyValues.Add("TassoDiretto");
                    this.Cambio.ReadonlyValues.Remove("TassoInverso");
                    this.AggiornaCambio.IsReadOnly = false;
                }
                else
                {
                    // With neither direction chosen, both options become selectable. The update
                    // flag's editability is left as it was.
                    this.Cambio.ReadonlyValues.Remove("TassoDiretto");
                    this.Cambio.ReadonlyValues.Remove("TassoInverso");
                }
            }
        }
        #region properties

        /// <summary>
        /// Entità di business <see cref="DiviseEntity"/>gestita da questo manager.
        /// </summary>
        public DiviseEntity Entity
        {
            get
            {
                return this.mEntity as DiviseEntity;
            }
        }
        #endregion

        #region event handlers

        /// <summary>
        /// Metodo richiamato dopo una modifica allentity <see cref="DiviseEntity"/>gestita dal manager.
        /// </summary>
        /// <param name="e">Parametri per l'evento.</param>
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            // The locks are recomputed before AggiornaCambio is cleared, so the flag's value and
            // its read-only state agree after each of these edits.
            switch (e.Property)
            {
                case nameof(DiviseEntity.TassoDiretto):
                case nameof(DiviseEntity.TassoInverso):
                case nameof(DiviseEntity.Divisa):
                    this.GestisciAbilitazioneControlDescriptor();
                    this.ValorizzaAggiornaCambio();
                    break;
                default:
                    break;
            }
        }

        #endregion

        #region esegui

        /// <summary>
        /// Ripulisce la scelttella <see cref="AggiornaCambio"/>. 
        /// </summary>
        private void ValorizzaAggiornaCambio()
        {
            // se la divisa principale è la divisa base, o se il tasso diretto è attivo, le informazioni non possono essere aggiornate
            if ((!string.IsNullOrWhiteSpace(this.Entity.Divisa) && this.Entity.Divisa.ToUpper() == CurrentUserContext.DivisaBase(UserContext.Current).ToUpper())
                || this.Entity.TassoDiretto)
            {
                // This matches the read-only state set for the base currency or a direct rate. In
                // every other case the user's value is kept.
                this.Entity.AggiornaCambio = false;
            }
        }

        #endregion

    }
}
