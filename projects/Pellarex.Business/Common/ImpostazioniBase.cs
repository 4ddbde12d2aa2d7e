using Pellarex.Enum;
using System;

namespace Pellarex.Common
{

    /// <summary>
    /// Gestisce le impostazioni di listino utente.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Namespace = "http://www.pellarex.it/entity")]
    public abstract class ImpostazioniBase
    {
        /// <summary>
        /// Abilita l'inserimento del fattore di conversione a mano.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Name = "I1")]
        public Boolean AbilitaFattoreConversioneVariabile
        { get; protected set; }

        /// <summary>
        /// Effettua controlli sul valore unitario riga zero.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Name = "I2")]
        public Boolean ControlliValoreUnitarioRigaMinoreZero
        { get; protected set; }

        /// <summary>
        /// Effettua controlli sulle date di validità.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Name = "I3")]
        public Boolean AbilitaGestioneDateValidita
        { get; protected set; }

        /// <summary>
        /// Se True non verrà abilitato lo sconto sui totali articoli a omaggio
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Name = "I4")]
        public virtual Boolean NoScontoSuOmaggio
        {
            get { return mNoScontoSuOmaggio; }
            protected set { mNoScontoSuOmaggio = value; }
        }
        /// <summary>
        /// DataContractSerializer does not run field initializers on deserialization; false is also
        /// the default of Boolean, so the result is the same.
        /// </summary>
        protected Boolean mNoScontoSuOmaggio = false;

        /// <summary>
        /// Visualizza il numero di sconti da applicare.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Name = "I5")]
        public Int16 NumeroSconti
        { get; set; }

        /// <summary>
        /// True se la modalità di gestioni dettagli è dettagli automatica
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Name = "I6")]
        public abstract Boolean DettagliMovimentazioneObbligatori
        {
            // Abstract with a DataMember attribute: each derived class supplies the accessors,
            // normally backed by the protected field below.
            get;
            set;
        }
        /// <summary>
        /// The field is not a data member itself; only the value exposed by the derived property
        /// override travels with the contract.
        /// </summary>
        protected Boolean mDettagliMovimentazioneObbligatori;

        /// <summary>
        /// TipoScontoListino: Unitario - applicato a tutti i totali delle righe! ,
        /// Sconto sul totale riga
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Name = "I7")]
        public TipoScontoListino TipoScontoListino
        { get; protected set; }

        /// <summary>
        /// True se lo Sconto a valore è su unitario
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Name = "I8")]
        public Boolean ScontoAValoreUnitario
        { get; protected set; }

        /// <summary>
        /// True se la modalità di gestioni dettagli è automatica e il valore del magazzino è uno scarico
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Name = "I9")]
        public Boolean ScaricaDettagliAutomatici
        {
            get { return mScaricaDettagliAutomatici; }
            set
            {
                // The early return leaves the field untouched when the value is unchanged; any
                // side effect added after the assignment would run only on a real change.
                if (mScaricaDettagliAutomatici == value)
                    return;

                mScaricaDettagliAutomatici = value;
            }
        }
        protected Boolean mScaricaDettagliAutomatici = false;

        /// <summary>
        /// True se la modalità di gestioni dettagli è automatica e il valore del magazzino è un carico
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Name = "I10")]
        public Boolean CaricaDettagliAutomatici
        {
            get { return mCaricaDettagliAutomatici; }
            set
            {
                if (mCaricaDettagliAutomatici == value)
                    return;

                mCaricaDettagliAutomatici = value;
            }
        }
        protected Boolean mCaricaDettagliAutomatici = false;

        /// <summary>
        /// Visibilità colonna "Disponibile":diminuzione totali
        /// dei movimenti sospesi di tipo impegno (con checkboxd)
        /// della giacenza effettiva. 
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Name = "I11")]
        public virtual Boolean VisualizzaDisponibile
        {
            // Virtual so derived settings can override it; the protected field lets an override
            // keep using the same storage.
            get { return mVisualizzaDisponibile; }
            set
            {
                if (mVisualizzaDisponibile == value)
                    return;

                mVisualizzaDisponibile = value;
            }
        }
        protected Boolean mVisualizzaDisponibile = false;

        /// <summary>
        /// Visibilità colonna "Presunto Disp.Fin.":diminuzione totali
        /// dei movimenti sospesi di tipo impegno senza checkboxd
        /// della giacenza effettiva.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Name = "I12")]
        public virtual Boolean VisualizzaPresuntoDisponibile
        {
            get { return mVisualizzaPresuntoDisponibile; }
            set
            {
                if (mVisualizzaPresuntoDisponibile == value)
                    return;

                mVisualizzaPresuntoDisponibile = value;
            }
        }
        protected Boolean mVisualizzaPresuntoDisponibile = false;

        /// <summary>
        /// Visibilità colonna "Vendibile":diminuzione totali
        /// disponibile della Fiscale.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Name = "I13")]
        public virtual Boolean VisualizzaVendibile
        {
            get { return mVisualizzaVendibile; }
            set
            {
                if (mVisualizzaVendibile == value)
                    return;

                mVisualizzaVendibile = value;
            }
        }
        protected Boolean mVisualizzaVendibile = false;

        /// <summary>
        /// Stabilisce se i movimenti di magazzino
        /// devono rispettare il disponibile
        /// e come effettuare la verifica
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Name = "I14")]
        public TipoControlloDisponibilita TipoIndiceScaricoAutomatico { get; set; }

        /// <summary>
        /// Data di calcolo per gestiore disponibilità quantità negative.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Name = "I15")]
        public TipoDataCalcoloIndiciMagazzino TipoDataCalcoloIndiciMagazzino { get; set; }

        /// <summary>
        /// Esegue controlli sulla presenza del fattore di conversione.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Name = "I16")]
        public virtual Boolean ControlliEsistenzaFattoreConversione { get; set; }

        /// <summary>
        /// Imposta da parametri magazzino.
        /// </summary>
        public virtual void SetParametriMagazzino(ParametriAziendaMagazzino aziendaMag)
        {
            // Copies only these six values. NumeroSconti, the automatic load and unload flags and
            // TipoIndiceScaricoAutomatico are not set here, so a null aziendaMag throws before
            // anything is copied.
            this.ControlliValoreUnitarioRigaMinoreZero = aziendaMag.ControlliValoreUnitarioRigaMinoreZero;
            this.ControlliEsistenzaFattoreConversione = aziendaMag.ControlliEsistenzaFattoreConversione;
            this.AbilitaFattoreConversioneVariabile = aziendaMag.AbilitaFattoreConversioneVariabile;
            this.AbilitaGestioneDateValidita = aziendaMag.AbilitaGestioneDateValidita;
            this.TipoDataCalcoloIndiciMagazzino = aziendaMag.TipoDataCalcoloIndiciMagazzino;
            // BloccoCausaleDaDepADep has a protected setter and is assigned only here among the
            // members shown.
            this.BloccoCausaleDaDepADep = aziendaMag.BloccoCausaleDaDepADep;
        }

        /// <summary>
        /// Imposta il tipo di causale.
        /// </summary>
        public virtual void SetTipoCausale(CausaliMagazzino causale)
        {
            // Only the deposit-to-deposit flag of the causale is read; a null causale throws
            // NullReferenceException.
            this.CausaleTestaDaDepADep = causale.MovimentoDaDepositoADeposito;
        }

        /// <summary>
        /// Imposta inizialiali i parametri di sconto a valore.
        /// </summary>
        public virtual void SetParametriScontoAValore(ParametriAzienda azienda)
        {
            // Both setters are protected, so these methods are the only public way to load the
            // discount values.
            TipoScontoListino = azienda.TipoScontoListino;
            ScontoAValoreUnitario = azienda.ScontoAValoreUnitario;
        }

        /// <summary>
        /// Imposta i parametri relativi alle visibilità delle colonne nei dettagli.
        /// </summary>
        public virtual void SetParametriDisponibileDettagli(ParametriAziendaMagazzino aziendaMag)
        {
            // TipoIndiceScaricoAutomatico is copied here, not in SetParametriMagazzino, so both
            // methods must run to load every warehouse parameter.
            this.VisualizzaDisponibile = aziendaMag.VisualizzaDisponibile;
            this.VisualizzaPresuntoDisponibile = aziendaMag.VisualizzaPresuntoDisponibile;
            this.VisualizzaVendibile = aziendaMag.VisualizzaVendibile;
            this.TipoIndiceScaricoAutomatico = aziendaMag.TipoIndiceScaricoAutomatico;
        }

        /// <summary>
        /// Blocco causali magazzino da deposito a deposito.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Name = "I17")]
        public Boolean BloccoCausaleDaDepADep
        { get; protected set; }

        /// <summary>
        /// Imposta i parametri relativi alla causale in intestazione.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Name = "I18")]
        public Boolean CausaleTestaDaDepADep
        { get; protected set; }
    }
}
