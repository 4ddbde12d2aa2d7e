/*
 * Drives a modal where the user picks the currency and exchange rate of a payment or collection
 * list. On load it copies the currency, rate settings and due-date rows from the caller's
 * DistinteIncassiPagamentiEntity, passed as ClientParam, into its own entity and sets which fields
 * can be edited. Each change to the currency, manual-rate flag or rate date can fetch a new rate
 * through AlbeTorCommon.GetCambio. On Ok it sends the entity to the server action AggiornaCambio
 * and writes the recalculated rows and totals back onto the caller's entity, which it returns as
 * Result.
 */
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Enum;


namespace Pellarex.Distinte
{
    /// <summary>
    /// Manager di Imposta Divisa
    /// </summary>
    public class ImpostaDivisaManager : UIManagerBase
    {
        #region Variabili private

        /// <summary>
        /// Serve per eseguire i metodi lato server
        /// </summary>
        protected ModalCommand mServerCommand;

        #endregion Variabili private


        #region Propietà

        /// <summary>
        /// Riferimento all'Entity
        /// </summary>
        public ImpostaDivisaEntity Entity
        {
            get
            {
                return mEntity as ImpostaDivisaEntity;
            }
        }

        /// <summary>
        /// Riferimento al control descriptor del codice della divisa
        /// </summary>
        public CodeControlDescriptor CodDivisa
        {
            get;
            protected set;
        }

        /// <summary>
        /// Riferimento al control descriptor del tipo fixing
        /// </summary>
        public ControlDescriptor UsaFixing
        {
            get;
            protected set;
        }

        /// <summary>
        /// Riferimento al control descriptor del fixing
        /// </summary>
        public ControlDescriptor Fixing
        {
            get;
            protected set;
        }

        /// <summary>
        /// Riferimento al control descriptor della data fixing
        /// </summary>
        public ControlDescriptor DataFixing
        {
            get;
            protected set;
        }

        #endregion Propietà


        #region Eventi overridati

        /// <summary>
        /// Scatta alla creazione del manager
        /// </summary>
        public override void OnInit()
        {
            // Every rate lookup and the Ok action use this command, so it must exist before any
            // data change or action arrives.
            mServerCommand = CreateCommand<ModalCommand>();

            this.CodDivisa.ViewName = "Divise";
        }

        /// <summary>
        /// Scatta dopo il caricamento dei dati
        /// </summary>
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // ClientParam must be a DistinteIncassiPagamentiEntity; with any other type the
            // as-cast gives null and the first assignment below throws.
            var iParam = this.ClientParam as DistinteIncassiPagamentiEntity;

            this.Entity.Divisa = iParam.Divisa;
            this.Entity.FixingManuale = iParam.FixingManuale;
            this.Entity.Fixing = iParam.Fixing;
            this.Entity.TipoDocumento = iParam.TipoDocumento;
            this.Entity.RigheScadenze = (TempTable1N)iParam.RigheScadenzeMS;

            // Se la data è nulla -> data = data distinta
            if (DBHelper.IsNullDate(iParam.DataFixing))
            {
                this.Entity.DataFixing = iParam.DataDistinta;
            }
            else
            {
                this.Entity.DataFixing = iParam.DataFixing;
            }

            // The currency can be changed only while the caller's master due-date table is empty;
            // any row there locks it.
            this.CodDivisa.IsReadOnly = !iParam.RigheScadenzeMS.Master.IsEmpty;
            // When the currency equals the user's base currency, the rate settings and rate date
            // are locked; for any other currency they stay editable.
            this.UsaFixing.IsReadOnly = (this.Entity.Divisa == CurrentUserContext.DivisaBase(UserContext.Current)); 
            this.DataFixing.IsReadOnly = (this.Entity.Divisa == CurrentUserContext.DivisaBase(UserContext.Current));
            // The rate can be typed only in manual mode; otherwise its value comes from the
            // lookups in OnDataChanged.
            this.Fixing.IsReadOnly = !this.Entity.FixingManuale;
        }

        /// <summary>
        /// Scatta al cambio di un dato
        /// </summary>
        /// <param name="e"></param>
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            Cambio iCambio;

            switch (e.Property)
            {
                case "Divisa":

                    this.UsaFixing.IsReadOnly = (this.Entity.Divisa == CurrentUserContext.DivisaBase(UserContext.Current));
                    this.DataFixing.IsReadOnly = (this.Entity.Divisa == CurrentUserContext.DivisaBase(UserContext.Current));
                    // A new currency always turns off manual mode, so the rate below is looked up
                    // for the new currency at the current rate date.
                    this.Entity.FixingManuale = false;

                    // Richiama il metodo lato server che restituisce l'ultimo cambio per la divisa selezionata
                    iCambio = AlbeTorCommon.GetCambio(this.mServerCommand.AlbeTor, this.Entity.Divisa, this.Entity.DataFixing);
                    this.Entity.Fixing = iCambio.Fixing;

                    break;

                case "FixingManuale":

                    this.Fixing.IsReadOnly = !this.Entity.FixingManuale;

                    // The lookup runs whichever way the flag changes, so turning manual mode on
                    // also replaces the rate with the looked-up value.
                    iCambio = AlbeTorCommon.GetCambio(this.mServerCommand.AlbeTor, this.Entity.Divisa, this.Entity.DataFixing);
                    this.Entity.Fixing = iCambio.Fixing;

                    break;

                case "DataFixing":

                    // In manual mode a new date leaves the typed rate as it is; only the automatic
                    // rate follows the date.
                    if (this.Entity.FixingManuale == false)
                    {
                        iCambio = AlbeTorCommon.GetCambio(this.mServerCommand.AlbeTor, this.Entity.Divisa, this.Entity.DataFixing);
                        this.Entity.Fixing = iCambio.Fixing;
                    }

                    break;

                // The three cases above do not call the base handler; only other properties reach
                // it.
                default:
                    base.OnDataChanged(e);
                    break;
            }
        }

        /// <summary>
        /// Scatta all'esecuzione di una azione
        /// </summary>
        /// <param name="action"></param>
        protected override void OnAction(string action)
        {
            switch (action)
            {
                case "Ok":

                    // The server recalculates the rows and totals with the chosen rate; the
                    // explicit cast throws if the result is not an AggiornaDistintaResult.
                    var iAggiornaResult = (AggiornaDistintaResult)mServerCommand.ExecuteAction("AggiornaCambio", this.Entity);

                    var iClientParam = this.ClientParam as DistinteIncassiPagamentiEntity;

                    // The caller's entity is changed in place, so its rows, amounts in both
                    // currencies and rate settings already reflect this dialog.
                    iClientParam.RigheScadenzeMS = iAggiornaResult.RigheScadenzeDistinta;

                    iClientParam.Rate = iAggiornaResult.Rate;
                    iClientParam.RateVB = iAggiornaResult.RateValutaBase;
                    iClientParam.ArrotondamentoValutaBase = iAggiornaResult.ArrotondamentoValutaBase;
                    iClientParam.DifferenzaCambioValutaBase = iAggiornaResult.DifferenzaCambioValutaBase;
                    iClientParam.Totale = iAggiornaResult.Totale;
                    iClientParam.TotaleVB = iAggiornaResult.TotaleValutaBase;

                    iClientParam.Divisa = this.Entity.Divisa;
                    iClientParam.FixingManuale = this.Entity.FixingManuale;
                    iClientParam.Fixing = this.Entity.Fixing;
                    // The rate is also passed to CambioDistintaEDI through SetFixing, separately
                    // from the Fixing property set above.
                    iClientParam.CambioDistintaEDI.SetFixing(this.Entity.Fixing);
                    iClientParam.DataFixing = this.Entity.DataFixing;

                    // Only the Ok action sets Result; any other action leaves Result and the
                    // caller's entity unchanged.
                    this.Entity.Result = iClientParam;

                    break;
            }
        }

        #endregion Eventi overridati
    }
}
