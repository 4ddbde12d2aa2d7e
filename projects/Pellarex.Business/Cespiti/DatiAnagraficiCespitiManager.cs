using Pellarex.Enum;
using System;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using Pellarex.Common;

namespace Pellarex.Cespiti
{
    #region public class 'DatiAnagraficiCespitiManager'
    /// <summary>
    /// Classe di tipo Manager per l'entity DatiAnagraficiCespitiManager.
    /// </summary>
    public class DatiAnagraficiCespitiManager : UIManagerBase
    {
        #region Campi ed elementi di servizio

        /// <summary>
        /// Istanza del Command del server per l'interazione
        /// </summary>
        protected ModalCommand mServerCommand;

        #endregion

        #region Alias

        /// <summary>
        /// Alias per Entity
        /// </summary>
        public new DatiAnagraficiCespitiEntity Entity
        {
            get { return (DatiAnagraficiCespitiEntity)this.mEntity; }
        }

        #endregion

        #region Costruttore

        /// <summary>
        /// Costruttore
        /// </summary>
        public DatiAnagraficiCespitiManager()
            : base()
        {

        }

        #endregion

        #region Control Descriptor

        /// <summary>
        /// Sottoclasse
        /// </summary>
        public CodeControlDescriptor SottoClasse
        {
            get;
            protected set;
        }

        /// <summary>
        /// Materiali
        /// </summary>
        public ControlDescriptor Materiali
        {
            get;
            protected set;
        }

        /// <summary>
        /// A Vita Utile
        /// </summary>
        public ControlDescriptor AVitaUtile
        {
            get;
            protected set;
        }

        /// <summary>
        /// Percentuale Ammortamento Civilistico
        /// </summary>
        public ControlDescriptor PercAmmtoCivilistico
        {
            get;
            protected set;
        }

        /// <summary>
        /// Ammortamento finanziario
        /// </summary>
        public ControlDescriptor AmmortamentoFinanziario
        {
            get;
            protected set;
        }
        #endregion

        #region Eventi

        /// <summary>
        /// Inizializzazione
        /// </summary>
        public override void OnInit()
        {
            this.mServerCommand = this.CreateCommand<ModalCommand>();

            // gestione della sorgente dati dei descrittori di controllo
            this.SottoClasse.ViewName = "SottoClasseCespiti";

            // Definizione da codice dell'impostazione del filtro sulla proprietà
            this.SottoClasse.BrowserFilter = this.SottoClasse_BrowserFilter;
         

        }

        /// <summary>
        /// Locks are set from the loaded values; AbilitaCivilistico may also rewrite percentages
        /// and useful-life dates.
        /// </summary>
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            // A subclass needs a class, because its browser is filtered by ClasseCespite.
            this.SottoClasse.IsReadOnly = string.IsNullOrWhiteSpace(this.Entity.ClasseCespite);

            // Only material assets can edit this field.
            this.Materiali.IsReadOnly = this.Entity.TipoCespite != TipologiaCespite.Materiale;

            this.AmmortamentoFinanziario.IsReadOnly = this.Entity.TipoAmmortamento == TipoAmmortamentoFiscaleFinanziario.Fiscale;

            this.AbilitaCivilistico();
        }


        /// <summary>
        /// Evento alla modifica di una property sulla testata
        /// </summary>
        /// <param name="e"></param>
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            switch (e.Property)
            {
                // al cambio della classe il codice sottoclasse deve essere azzerato
                case "ClasseCespite":

                    this.SottoClasse.IsReadOnly = string.IsNullOrWhiteSpace(this.Entity.ClasseCespite);
                    // The old subclass belongs to the previous class, so it is cleared whenever
                    // the class changes.
                    this.Entity.SottoClasseCespite = string.Empty;

                    break;

                case "DataInizioVitaUtile":
                    // se ora, mi muovo sulla data inizio vita utile, aggiorno la 
                    // data di fine e durata (se valorizzato
                    if (DBHelper.IsNullDate(this.Entity.DataInizioVitaUtile))
                        break;

                    // inserisco la data fine se non era impostata
                    if (this.Entity.DurataVitaUtile == 0)
                    {
                        // With no duration, the end date equals the start date, which is one day
                        // inclusive.
                        this.Entity.DataFineVitaUtile = this.Entity.DataInizioVitaUtile;
                        break;
                    }

                    // Start and end both count. For example, a 30-day duration starting on day 1
                    // ends on day 30, so AddDays adds 29.
                    this.Entity.DataFineVitaUtile = this.Entity.DataInizioVitaUtile.AddDays((double)this.Entity.DurataVitaUtile - 1);
                    break;

                case "DurataVitaUtile":

                    // inserisco la data fine se non era impostata
                    if (this.Entity.DurataVitaUtile == 0 || DBHelper.IsNullDate(this.Entity.DataInizioVitaUtile))
                        break;

                    // Zero duration or a missing start leaves the end date as it is.
                    this.Entity.DataFineVitaUtile = this.Entity.DataInizioVitaUtile.AddDays((double)this.Entity.DurataVitaUtile - 1);
                    break;

                case "DataFineVitaUtile":

                    // nel caso non ci fosse nessuno dei dati necessari: non faccio niente
                    if (DBHelper.IsNullDate(this.Entity.DataInizioVitaUtile) || DBHelper.IsNullDate(this.Entity.DataFineVitaUtile))
                        break;

                    // inserisco la durata vita utile se non era impostata
                    this.Entity.DurataVitaUtile = (short)(this.Entity.DataFineVitaUtile.Subtract(this.Entity.DataInizioVitaUtile).Days + 1);
                    break;

                case "PercentualeFiscale":

                    // Without separate civil depreciation, the civil percentage always mirrors the
                    // fiscal one.
                    if (this.Entity.AbilitaAmmtoCivilistico == false)
                        this.Entity.PercentualeCivilistica = this.Entity.PercentualeFiscale;

                    break;
            }
        }

        #endregion

        #region Action
        /// <summary>
        /// Evento OnAction
        /// </summary>
        /// <param name="action">Action</param>
        protected override void OnAction(string action)
        {
            base.OnAction(action);

            if (action == "Ok")
            {
                this.Entity.Result = this.Entity;
            }
        }
        #endregion


        #region Browser Filter

        /// <summary>
        /// Imposto uno specifico filtro nella sottoclasse
        /// </summary>
        /// <param name="arg"></param>
        private void SottoClasse_BrowserFilter(Pellarex.EstroAF.BrowserFilterArg arg)
        {
            // la sottoclasse deve appartenere alla classe del cespite
            arg.Filters.Add(new DataParameter("CodClasseCespite", "CodClasseCespite", null, DataType.String, Operator.Equal, this.Entity.ClasseCespite));
        }
        #endregion

        #region Methods

        /// <summary>
        /// Three states: civil depreciation off copies the fiscal percentage; useful-life mode
        /// zeroes the civil percentage; percentage mode clears the start date, end date and
        /// duration.
        /// </summary>
        private void AbilitaCivilistico()
        {
            //se il cespite gestisce l'ammortamento civilistico abilito i campi 
            // AVitaUtile o PercentualeCivilistica in base a cosa è stato indicato

            if (!this.Entity.AbilitaAmmtoCivilistico)
            {
                this.AVitaUtile.IsReadOnly = true;
                this.PercAmmtoCivilistico.IsReadOnly = true;

                this.Entity.PercentualeCivilistica = this.Entity.PercentualeFiscale;
            }
            else
            {
                if (this.Entity.AVitaUtile)
                {
                    this.AVitaUtile.IsReadOnly = false;
                    this.PercAmmtoCivilistico.IsReadOnly = true;

                    this.Entity.PercentualeCivilistica = 0;
                }
                else
                {
                    this.AVitaUtile.IsReadOnly = true;
                    this.PercAmmtoCivilistico.IsReadOnly = false;

                    this.Entity.DataInizioVitaUtile = DBHelper.NullDateValue;
                    this.Entity.DataFineVitaUtile = DBHelper.NullDateValue;
                    this.Entity.DurataVitaUtile = 0;
                }
            }
        }

        #endregion
    }
    #endregion Gestione DatiAnagraficiCespitiManager
}
