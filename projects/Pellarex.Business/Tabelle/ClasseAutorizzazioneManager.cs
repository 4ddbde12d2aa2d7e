/*
 * Manages the authorization-class card. Two exclusive modes exist: due-dates only and payment
 * lists only. Enabling either mode zeroes thresholds, clears line flags and user rows, and makes
 * the unused controls read-only. OnDataLoaded applies the stored mode and the module or license
 * switches. OnDataChanged reapplies a mode when its flag changes. OnDataSlaveChanged adjusts
 * single rows of the RigheUtenti grid. Both user lookups list only non-deactivated rows of view
 * "Operai".
 */
using Pellarex.Anagrafiche;
using Pellarex.EstroAF;
using Pellarex.Enum;
using System;
using Pellarex.EstroAF.Factories;
using Pellarex.EstroAF.Core;
using System.Linq;

namespace Pellarex.Tabelle
{
    public class ClasseAutorizzazioneManager : UIManagerBase
    {
        #region Membri


        /// <summary>
        /// Created in OnInit. Its AlbeTor is passed to AlbeTorAnagrafica.GetPersonale when a row's
        /// user changes.
        /// </summary>
        protected CardCommand mServerCommand;

        #endregion

        #region Proprietà

        public NumericControlDescriptor SogliaDocumenti { get; protected set; }
        public NumericControlDescriptor SogliaScadenza { get; protected set; }
        public ChecklistControlDescriptor ListaLineeAutorizz { get; protected set; }
        public ControlDescriptor SogliaSuImponibile { get; protected set; }
        public CodeControlDescriptor RigheUtenti_Utente { get; protected set; }
        public GridControlDescriptor RigheUtenti { get; protected set; }
        public ControlDescriptor Scalata { get; protected set; }
        public CodeControlDescriptor UtenteAutDistintaPagamenti { get; protected set; }
        public ComboControlDescriptor RigheUtenti_TipoFirmatarioSignBook { get; protected set; }

        #endregion

        #region Costruttori

        public ClasseAutorizzazioneManager()
        {

        }

        #endregion

        #region Properties


        /// <summary>
        /// Uses "as", so it is null on a type mismatch. Every handler below dereferences it
        /// unchecked, so an entity must be loaded before they run.
        /// </summary>
        public ClasseAutorizzazioneEntity Entity
        {
            get
            {
                return mEntity as ClasseAutorizzazioneEntity;
            }
        }
        #endregion

        #region Metodi

        /// <summary>
        /// Both user lookups share one view and one filter method, so a change to
        /// RigheUtenti_Utente_BrowserFilter affects both.
        /// </summary>
        public override void OnInit()
        {
            mServerCommand = base.CreateCommand<CardCommand>();
            RigheUtenti_Utente.ViewName = "Operai";
            RigheUtenti_Utente.BrowserFilter = RigheUtenti_Utente_BrowserFilter;
            UtenteAutDistintaPagamenti.ViewName = "Operai";
            UtenteAutDistintaPagamenti.BrowserFilter = RigheUtenti_Utente_BrowserFilter;
        }

        /// <summary>
        /// The order matters. Both mode methods set Scalata.IsReadOnly to false when their flag is
        /// off. For example, with AbilitaScalata false and both flags false, Scalata goes true,
        /// then false, then false, and only the check after them restores true.
        /// </summary>
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            // This value is overwritten by the mode calls that follow, so the later AbilitaScalata
            // check is the one that sticks.
            Scalata.IsReadOnly = !Entity.AbilitaScalata;
            // The due-date mode is applied first. If both flags are stored as true, this call
            // clears SoloGestioneDistintePagamenti. The next call is then skipped, so due-date
            // mode wins.
            GestioneSoloScadenze(this.Entity.SoloGestioneScadenze);
            if (!this.Entity.SoloGestioneScadenze)
            {
                GestioneSoloDistintePagamenti(this.Entity.SoloGestioneDistintePagamenti);
            }
            if (!Entity.AbilitaScalata)
            {
                Scalata.IsReadOnly = true;
            }

            // When payment lists are disabled, the whole "DistintaPagamenti" container is hidden
            // rather than just locked.
            if (!Entity.AbilitaDistintaPagamenti)
            {
                base.DynamicContainers.HiddenContainers.Add("DistintaPagamenti");
            }

            // Without the SignBook module license, both SignBook columns are hidden from the user
            // grid.
            if (!LicenseHelper.IsEnabled(ModuliGestionali.SignBook))
            {
                RigheUtenti.HiddenColumns.Add("FirmaSignBook");
                RigheUtenti.HiddenColumns.Add("TipoFirmatarioSignBook");
            }
        }

        /// <summary>
        /// Reacts only to the three named properties. Any other property falls through after the
        /// base handling.
        /// </summary>
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);
            switch (e.Property)
            {
                // Turning the user-list line off locks the grid and deletes every row. Turning it
                // on only unlocks the grid, and removed rows are not restored.
                case "LineaElencoUtenti":
                    this.RigheUtenti.IsReadOnly = !this.Entity.LineaElencoUtenti;
                    if (!this.Entity.LineaElencoUtenti)
                    {
                        this.SvuotaRigheUtenti();
                    }
                    break;
                // Enabling due-dates mode also sets SoloGestioneDistintePagamenti to false on the
                // entity. Disabling it unlocks all seven controls without restoring cleared
                // values.
                case "SoloGestioneScadenze":
                    this.GestioneSoloScadenze(this.Entity.SoloGestioneScadenze);
                    break;
                // Enabling payment-list mode sets SoloGestioneScadenze to false. Disabling it
                // empties UtenteAutDistintaPagamenti.
                case "SoloGestioneDistintePagamenti":
                    this.GestioneSoloDistintePagamenti(this.Entity.SoloGestioneDistintePagamenti);
                    break;
            }
        }

        /// <summary>
        /// Handles edits inside the RigheUtenti grid only. The changed row arrives as
        /// e.CurrentItem.
        /// </summary>
        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);
            if (e.DataSlave == "RigheUtenti")
            {
                // A hard cast: any non-RigaUtenti item in this grid would throw.
                RigaUtenti slave = (RigaUtenti)e.CurrentItem;
                Personale operaio;
                switch (e.Property)
                {
                    // A mandatory authorization resets the row's threshold to zero. Unchecking it
                    // leaves the threshold at zero.
                    case "AutorizzazioneObbligatoria":
                        if (slave.AutorizzazioneObbligatoria)
                        {
                            slave.ImportoSogliaUtente = decimal.Zero;
                        }
                        break;
                    // Copies the person's ImportoAutorizzazione into the row threshold only when
                    // the lookup returns a valid record. Otherwise the previous threshold stays.
                    case "UtenteAutorizzazione":
                        operaio = AlbeTorAnagrafica.GetPersonale(this.mServerCommand.AlbeTor, slave.UtenteAutorizzazione);
                        if (operaio.IsValid)
                        {
                            slave.ImportoSogliaUtente = operaio.ImportoAutorizzazione;
                        }
                        break;
                    // Unchecking the signature flag resets the signer type to Nessuno. Checking it
                    // leaves the type unchanged.
                    case "FirmaSignBook":
                        if (!slave.FirmaSignBook)
                        {
                            slave.TipoFirmatarioSignBook = TipoFirmatarioSignBook.Nessuno;
                        }
                        break;
                }
            }
        }

        #endregion

        #region Metodi Privati

        /// <summary>
        /// Adds one parameter, named "NotDisattivo", that keeps only rows of PRDOperai whose
        /// Disattivo column equals false.
        /// </summary>
        private void RigheUtenti_Utente_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("NotDisattivo", "Disattivo", "PRDOperai", DataType.Boolean, Operator.Equal, false));
        }

        /// <summary>
        /// With true, it zeroes SogliaAutorizzazione, clears SogliasuImponibile, the four line
        /// flags, ScalatasuPersonale, all user rows, SoloGestioneDistintePagamenti and the
        /// payment-list user. It locks their controls and leaves only SogliaScadenza editable. With
        /// false, it only unlocks the same seven controls and changes no entity value.
        /// </summary>
        private void GestioneSoloScadenze(bool soloGestioneScadenze)
        {
            if (soloGestioneScadenze)
            {
                this.Entity.SogliaAutorizzazione = decimal.Zero;
                this.SogliaDocumenti.IsReadOnly = soloGestioneScadenze;
                this.Entity.SogliasuImponibile = false;
                this.SogliaSuImponibile.IsReadOnly = soloGestioneScadenze;
                // The only control whose lock is inverted: it is editable exactly when due-dates
                // mode is on.
                this.SogliaScadenza.IsReadOnly = !soloGestioneScadenze;
                this.Entity.LineaPersonalizzata = false;
                this.Entity.LineaElencoUtenti = false;
                this.Entity.LineaRespCommessa = false;
                this.Entity.LineaRespCdc = false;
                this.ListaLineeAutorizz.IsReadOnly = soloGestioneScadenze;
                this.Entity.ScalatasuPersonale = false;
                this.Scalata.IsReadOnly = soloGestioneScadenze;
                // Rows are removed before the grid is locked, so the entity holds no user rows
                // while this mode is active.
                this.SvuotaRigheUtenti();
                this.RigheUtenti.IsReadOnly = soloGestioneScadenze;
                this.Entity.SoloGestioneDistintePagamenti = false;
                this.Entity.UtenteAutDistintaPagamenti = string.Empty;
                this.UtenteAutDistintaPagamenti.IsReadOnly = soloGestioneScadenze;
            }
            else
            {
                this.SogliaDocumenti.IsReadOnly = soloGestioneScadenze;
                this.SogliaSuImponibile.IsReadOnly = soloGestioneScadenze;
                this.ListaLineeAutorizz.IsReadOnly = soloGestioneScadenze;
                this.Scalata.IsReadOnly = soloGestioneScadenze;
                this.RigheUtenti.IsReadOnly = soloGestioneScadenze;
                this.UtenteAutDistintaPagamenti.IsReadOnly = soloGestioneScadenze;
                this.SogliaScadenza.IsReadOnly = soloGestioneScadenze;
            }
        }

        /// <summary>
        /// Iterates a ToList snapshot so Remove can change Entity.RigheUtenti without invalidating
        /// the enumerator. An empty collection does nothing.
        /// </summary>
        private void SvuotaRigheUtenti()
        {
            foreach (var item in this.Entity.RigheUtenti.ToList())
            {
                this.Entity.RigheUtenti.Remove(item);
            }
        }


        /// <summary>
        /// With true, it zeroes both the document and the single due-date thresholds, clears
        /// SoloGestioneScadenze and the line, stepped and user-row data, and locks their controls.
        /// Only the payment-list user stays editable. With false, it unlocks all seven controls and
        /// empties the entity's payment-list user.
        /// </summary>
        private void GestioneSoloDistintePagamenti(bool soloGestionePagamenti)
        {
            if (soloGestionePagamenti)
            {
                this.Entity.SogliaAutorizzazione = decimal.Zero;
                this.SogliaDocumenti.IsReadOnly = soloGestionePagamenti;
                this.Entity.SogliasuImponibile = false;
                this.SogliaSuImponibile.IsReadOnly = soloGestionePagamenti;
                this.Entity.SogliaSingolaScadenza = decimal.Zero;
                this.Entity.SoloGestioneScadenze = false;
                this.SogliaScadenza.IsReadOnly = soloGestionePagamenti;
                this.Entity.LineaPersonalizzata = false;
                this.Entity.LineaElencoUtenti = false;
                this.Entity.LineaRespCommessa = false;
                this.Entity.LineaRespCdc = false;
                this.ListaLineeAutorizz.IsReadOnly = soloGestionePagamenti;
                this.Entity.ScalatasuPersonale = false;
                this.Scalata.IsReadOnly = soloGestionePagamenti;
                this.SvuotaRigheUtenti();
                this.RigheUtenti.IsReadOnly = soloGestionePagamenti;
                // Inverted lock: the payment-list user is editable only in this mode.
                this.UtenteAutDistintaPagamenti.IsReadOnly = !soloGestionePagamenti;
            }
            else
            {
                this.SogliaDocumenti.IsReadOnly = soloGestionePagamenti;
                this.SogliaSuImponibile.IsReadOnly = soloGestionePagamenti;
                this.ListaLineeAutorizz.IsReadOnly = soloGestionePagamenti;
                this.Scalata.IsReadOnly = soloGestionePagamenti;
                this.RigheUtenti.IsReadOnly = soloGestionePagamenti;
                this.UtenteAutDistintaPagamenti.IsReadOnly = soloGestionePagamenti;
                this.SogliaScadenza.IsReadOnly = soloGestionePagamenti;
                // Runs on every false call, including the one from OnDataLoaded when neither mode
                // is stored.
                this.Entity.UtenteAutDistintaPagamenti = string.Empty;

            }
        }


        #endregion
    }
}
