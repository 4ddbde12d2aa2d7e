using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Produzione
{
    /// <summary>
    /// Summary description for CausaliAvanzamentoFasiManager.
    /// </summary>
	public class CausaliAvanzamentoFasiManager: UIManagerBase
	{
        /// <summary>
        /// Metodo invidiato al server
        /// </summary>
        protected CardCommand mServerCommand;

		public CausaliAvanzamentoFasiManager()
		{
		}

        public new CausaliAvanzamentoFasiEntity Entity
        {
            // Explicit cast: throws InvalidCastException if mEntity holds another entity type.
            get { return (CausaliAvanzamentoFasiEntity)this.mEntity; }
        }

		#region ControlDescriptors
        /// <summary>
        /// Descritore flag quantità lavorata
        /// </summary>
        public CodeControlDescriptor UtilizzaQuantitaLavorata { get; protected set; }

        /// <summary>
        /// Descritore flag chiudi fase
        /// </summary>
        public CodeControlDescriptor ChiudiFase { get; protected set; }

        /// <summary>
        /// Descritore flag lavorazione
        /// </summary>
        public CodeControlDescriptor IgnoraLavorazione { get; protected set; }

        /// <summary>
        /// Descritore flag tempi e costi lavorazione
        /// </summary>
        public CodeControlDescriptor TempiCostiLavorazione { get; protected set; }

        /// <summary>
        /// Descritore flag manodopera
        /// </summary>
        public CodeControlDescriptor IgnoraManodopera { get; protected set; }

        /// <summary>
        /// Descritore flag tempi e costi manodopera
        /// </summary>
        public CodeControlDescriptor TempiCostiManodopera { get; protected set; }

        /// <summary>
        /// Descritore rilavorazione qualità
        /// </summary>
        public ControlDescriptor Rilavorazione { get; protected set; }
        #endregion

        public override void OnInit()
        {
            mServerCommand = CreateCommand<CardCommand>();
        }

        /// <summary>
        /// Fired after data has been loaded.
        /// </summary>
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // Lock states depend on the loaded values, so they are recomputed after every load.
            AbilitaControlli();
        }

        /// <summary>
        /// On data changed.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            string propName = e.Property;

            switch (propName)
            {
                case nameof(this.Entity.TipoFase):
                    {
                        // Setto i valori ad un valore neutro
                        AzzeraValori();
                        // The reset must come first: the lock states computed here read
                        // IgnoraLavorazione and IgnoraManodopera, which the reset leaves true, so
                        // the time and cost flags start locked.
                        AbilitaControlli();

                        // Runs after AbilitaControlli, so the Rilavorazione lock set here replaces
                        // the one set there.
                        switch (this.Entity.TipoFase)
                        {
                            case TipoFaseProduzione.Modificabile:
                            {
                                    // Set after the reset, so a Modificabile phase always ends
                                    // with quantity worked on and rework off.
                                    this.Entity.UtilizzaQuantitaLavorata = true;
                                    Rilavorazione.IsReadOnly = true;
                                    this.Entity.RilavorazioneQualita = false;
                                }
                                break;
                            case TipoFaseProduzione.NonModificabile:
                                // NonModificabile is the only phase type here that unlocks quality
                                // rework.
                                Rilavorazione.IsReadOnly = false;
                                break;
                            case TipoFaseProduzione.Standard:
                                Rilavorazione.IsReadOnly = true;
                                break;
                            default:
                                break;
                        }
                    }
                    break;
                // Al cambiare del check Lavorazione 
                // pongo i check dei campi tempi e costi lavorazione a false
                case nameof(this.Entity.IgnoraLavorazione):
                    {
                        // Time and cost flags are editable only while the work is not ignored, and
                        // are cleared on every change of the flag in either direction.
                        TempiCostiLavorazione.IsReadOnly = this.Entity.IgnoraLavorazione;
                        this.Entity.TempiLavorazione = false;
                        this.Entity.CostiLavorazione = false;
                    }
                    break;
                // Al cambiare del check Manodopera 
                // pongo i check dei campi tempi e costi manodopera a false
                case nameof(this.Entity.IgnoraManodopera):
                    {
                        // Same rule as for machine work: editable only while labour is not
                        // ignored, cleared on every change.
                        TempiCostiManodopera.IsReadOnly = this.Entity.IgnoraManodopera;
                        this.Entity.TempiManodopera = false;
                        this.Entity.CostiManodopera = false;
                    }
                    break;
                // Se UtilizzaQuantitaLavorata è true allora setto il check del campo ChiudiFase a false 
                // e lo blocco, altrimenti lo setto Readonly false.
                case nameof(this.Entity.UtilizzaQuantitaLavorata):
                    {
                        // UtilizzaQuantitaLavorata and ChiudiFase exclude each other: turning one
                        // on clears the other and locks it, and turning it off unlocks the other
                        // without restoring its value.
                        if (this.Entity.UtilizzaQuantitaLavorata == true)
                        {
                            this.Entity.ChiudiFase = false;
                            ChiudiFase.IsReadOnly = true;
                        }
                        else 
                            ChiudiFase.IsReadOnly = false;
                    }
                    break;
                // Se ChiudiFase è true allora setto il check del campo UtilizzaQuantitaLavorata 
                // a false e lo blocco, altrimenti lo setto Readonly false.
                case nameof(this.Entity.ChiudiFase):
                    {
                        if (this.Entity.ChiudiFase == true)
                        {
                            this.Entity.UtilizzaQuantitaLavorata = false;
                            UtilizzaQuantitaLavorata.IsReadOnly = true;
                        }
                        else 
                            UtilizzaQuantitaLavorata.IsReadOnly = false;
                    }
                    break;
                // Rework changes which of quantity worked and phase closing may be edited, so all
                // lock states are recomputed.
                case nameof(this.Entity.RilavorazioneQualita):
                    AbilitaControlli();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Metodo che permette l'abilitazione dei flags a seconda del tipo fase.
        /// </summary>
        private void AbilitaControlli()
        {
            switch (this.Entity.TipoFase)
            {
                // Both types lock every flag; their values stay as set by the reset and the
                // phase-type switch.
                case TipoFaseProduzione.Riferimento:
                case TipoFaseProduzione.Modificabile:
                    {
                        UtilizzaQuantitaLavorata.IsReadOnly = true;
                        IgnoraLavorazione.IsReadOnly = true;
                        TempiCostiLavorazione.IsReadOnly = true;
                        IgnoraManodopera.IsReadOnly = true;
                        TempiCostiManodopera.IsReadOnly = true;
                        ChiudiFase.IsReadOnly = true;
                        Rilavorazione.IsReadOnly = true;
                    }
                    break;
                case TipoFaseProduzione.NonModificabile:
                    {
                        UtilizzaQuantitaLavorata.IsReadOnly = false;
                        IgnoraLavorazione.IsReadOnly = false;
                        TempiCostiLavorazione.IsReadOnly = this.Entity.IgnoraLavorazione;
                        IgnoraManodopera.IsReadOnly = false;
                        TempiCostiManodopera.IsReadOnly = this.Entity.IgnoraManodopera;
                        ChiudiFase.IsReadOnly = false;
                    }
                    break;
                case TipoFaseProduzione.Standard:
                    {
                        UtilizzaQuantitaLavorata.IsReadOnly = false;
                        IgnoraLavorazione.IsReadOnly = false;
                        TempiCostiLavorazione.IsReadOnly = this.Entity.IgnoraLavorazione;
                        IgnoraManodopera.IsReadOnly = false;
                        TempiCostiManodopera.IsReadOnly = this.Entity.IgnoraManodopera;
                        ChiudiFase.IsReadOnly = false;
                    }
                    break;
                // An unlisted phase type keeps the previous lock states, apart from the rework
                // rule below.
                default:
                    break;
            }

            // Runs after the phase-type switch, so quality rework takes precedence for these two
            // flags: when rework is set, both are cleared and locked whatever the phase type.
            if (this.Entity.RilavorazioneQualita == true)
            {
                UtilizzaQuantitaLavorata.IsReadOnly = true;
                this.Entity.UtilizzaQuantitaLavorata = false;
                ChiudiFase.IsReadOnly = true;
                this.Entity.ChiudiFase = false;
            }
            else if (this.Entity.TipoFase != TipoFaseProduzione.Riferimento && this.Entity.TipoFase != TipoFaseProduzione.Modificabile)
            {
                // Without rework, on editable phase types, each flag is locked only while the other is set.
                UtilizzaQuantitaLavorata.IsReadOnly = this.Entity.ChiudiFase == true;
                ChiudiFase.IsReadOnly = this.Entity.UtilizzaQuantitaLavorata == true;
            }
        }

        /// <summary>
        /// Metodo che permette di portare a default tutti i valori dell'entità.
        /// </summary>
        private void AzzeraValori()
        {
            this.Entity.UtilizzaQuantitaLavorata = false;
            this.Entity.ChiudiFase = false;
            this.Entity.TempiLavorazione = false;
            this.Entity.CostiLavorazione = false;
            this.Entity.TempiManodopera = false;
            this.Entity.CostiManodopera = false;
            // The ignore flags default to true, so time and cost tracking start off and locked.
            this.Entity.IgnoraLavorazione = true;
            this.Entity.IgnoraManodopera = true;
        }
    }
}
