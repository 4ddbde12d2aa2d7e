using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex;

namespace Pellarex.Anagrafiche
{
    /// <summary>
    /// Classe di comando della scheda dei parametri lotti e matricole
    /// </summary>
    public class ParametriLottiMatricoleBaseManager : UIManagerBase
    {
        #region Members

        /// <summary>
        /// Dichiaro un field di tipo CardCommand che verrà valorizzato all'interno del metodo "Create" passato ad un metodo del servizio di comanda.
        /// </summary>
        protected CardCommand mServerCommand;

        #endregion

        #region Properties

        /// <summary>
        /// Recupera l'istanza del Master, nel caso in cui ne esista uno
        /// </summary>
        public ParametriLottiMatricoleBaseEntity Entity
        {
            get
            {
                // The cast throws if the card is bound to an entity that does not derive from
                // ParametriLottiMatricoleBaseEntity.
                return (ParametriLottiMatricoleBaseEntity)this.mEntity;
            }
        }

        /// <summary>
        /// Recupera l'istanza del controllo del check sul caricamento automatico
        /// </summary>
        public ControlDescriptor CheckAutomatico { get; protected set; } = null;

        /// <summary>
        /// Recupera l'istanza del controllo del check sul caricamento automatico
        /// </summary>
        public ControlDescriptor CaricoAutomatico { get; protected set; } = null;

        /// <summary>
        /// Recupera l'istanza del controllo del check sullo scarico automatico
        /// </summary>
        public ControlDescriptor ScaricoAutomatico { get; protected set; } = null;

        /// <summary>
        /// Recupera l'istanza del controllo per la lunghezza del numero progressivo
        /// </summary>
        public NumericControlDescriptor LunghezzaNumeroProgressivo { get; protected set; } = null;

        #endregion

        #region Eventi Base

        /// <summary>
        /// Evento di init
        /// </summary>
        public override void OnInit()
        {
            // Metodi del servizio
            mServerCommand = CreateCommand<CardCommand>();
        }

        /// <summary>
        /// Evento di caricamento dei dati nella scheda
        /// </summary>
        protected override void OnDataLoaded()
        {
            // The automatic check is locked whenever the numbering class is in use, so it cannot
            // be changed by hand.
            base.OnDataLoaded();

            // Imposto che caricato automaticamente non posso cambiarlo manualmente
            CheckAutomatico.IsReadOnly = (this.Entity.ClasseNumerazioneUtilizzata);
            // Setto i campi del caricamento e scaricamento se la classe di numerazione si attiva automaticamente non posso disattivarlo
            CaricoAutomatico.IsReadOnly = (!this.Entity.CaricoAutomatico || this.Entity.ClasseNumerazioneUtilizzata);
            // Automatic load (above) and automatic unload (below) are editable only while they are
            // on and the numbering class is unused. Once switched off they lock, so this card
            // cannot turn them back on. The progressive length can be edited only while automatic
            // load is on.
            this.LunghezzaNumeroProgressivo.IsReadOnly = !this.Entity.CaricoAutomatico;
            this.ScaricoAutomatico.IsReadOnly = (!this.Entity.ScaricoAutomatico || this.Entity.ClasseNumerazioneUtilizzata);
        }

        /// <summary>
        /// Evento di modifica sui dati
        /// </summary>
        /// <param name="e">Argomento dell'evento con la proprietà modificata</param>
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            switch (e.Property)
            {
                case "CaricoAutomatico":
                    // Applies the same rules as OnDataLoaded as soon as the value changes, so
                    // unchecking locks the control without reloading.
                    this.CaricoAutomatico.IsReadOnly = (!this.Entity.CaricoAutomatico || this.Entity.ClasseNumerazioneUtilizzata);
                    this.LunghezzaNumeroProgressivo.IsReadOnly = !this.Entity.CaricoAutomatico;
                    break;

                case "ScaricoAutomatico":
                    // Same rule as in OnDataLoaded: once off, or with the numbering class in use,
                    // the option is locked.
                    this.ScaricoAutomatico.IsReadOnly = (!this.Entity.ScaricoAutomatico || this.Entity.ClasseNumerazioneUtilizzata);
                    break;
            }
        }

        /// <summary>
        /// Evento di dopo azione
        /// </summary>
        /// <param name="action">Nome dell'azione eseguita</param>
        protected override void OnAfterAction(string action)
        {
            // After a save the warning appears when any of the three code parameters comes from
            // the item detail. The limit shown to the user is the 50 passed into the message.
            base.OnAfterAction(action);

            // Se il salvataggio è andato a buon fine proseguo
            if (action == "Save")
            {
                // Se la parte dei parametri lotti / matricola è stata impostata derivante dai dettagli
                if (this.Entity.ParametroDefinizioneCodice1 == TipoParametroCodiceLottoMatricola.ParametroDetailArticolo ||
                    this.Entity.ParametroDefinizioneCodice2 == TipoParametroCodiceLottoMatricola.ParametroDetailArticolo ||
                    this.Entity.ParametroDefinizioneCodice3 == TipoParametroCodiceLottoMatricola.ParametroDetailArticolo)
                {
                    // Istanzio il messaggio
                    var message = new MessageList();

                    // Aggiungo la semplificazione del messaggio
                    message.Add(new MessageItem("Il codice articolo potrebbe essere troncato nel caso in cui il codice del dettaglio dovesse superare i {0} caratteri.",
                        -1,
                        MessageType.Warning,
                        new string[] 
                        { 
                            "50"
                        }
                    ));

                    // Visualizzo il messaggio
                    this.ClientCommand.ShowUserMessage(new TextItem("Attenzione:", -1),
                        message
                    );
                }
            }
        }

        #endregion
    }
}
