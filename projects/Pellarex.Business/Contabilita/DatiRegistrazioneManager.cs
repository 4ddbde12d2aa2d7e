/*
 * Drives the dialog that edits registration data. OnInit binds the causale, proprietà and
 * sezionale lookups to their views and filters. OnDataChanged keeps the entity's exercise in step
 * with the registration date. Ok returns the entity itself as Result without calling the server,
 * and Cancel sets Result to null.
 */
using System;
using Pellarex.Common;
using Pellarex.EstroAF;



namespace Pellarex.Contabilita
{
    
    public class DatiRegistrazioneManager : UIManagerBase
    {
        /// <summary>
        /// Created in OnInit; this class uses it only for its AlbeTor member when looking up the
        /// exercise.
        /// </summary>
        protected ModalCommand mServerCommand;
        
        public DatiRegistrazioneManager()
        {         
        }

        #region Controlli
        public CodeControlDescriptor CausaleRegAutomatica { get; protected set; }
        public CodeControlDescriptor CodProprietaPNC { get; protected set; }
        public CodeControlDescriptor Sezionale { get; protected set; }
        #endregion

        public DatiRegistrazioneEntity Entity
        {
            get { return mEntity as DatiRegistrazioneEntity; }
        }

        public override void OnInit()
        {
            mServerCommand = CreateCommand<ModalCommand>();

            //properietà del controllo Proprietà prime note
            CodProprietaPNC.ViewName = "ProprietaPrimeNoteCont";

            //properietà del controllo Sezionali
            Sezionale.ViewName = "SezionaliContabili";
            Sezionale.BrowserFilter = new Action<BrowserFilterArg>(Sezionale_BrowserFilter);

            //properietà del controllo Causale Contabile
            CausaleRegAutomatica.ViewName = "CausaliContabili";
            CausaleRegAutomatica.BrowserFilter = new Action<BrowserFilterArg>(CausaleRegAutomatica_BrowserFilter);
        }

        private void CausaleRegAutomatica_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("TipoRegIva", "TipoRegIva", (string)null, DataType.Int, Operator.Equal, 0));
        }

        private void Sezionale_BrowserFilter(BrowserFilterArg arg)
        {
            // Filters on Entity.CodEsercizio as it is when the browser opens; OnDataChanged
            // updates that value whenever the registration date moves to another exercise.
            arg.Filters.Add(new DataParameter("CodEsercizio", "CodEsercizio", (string)null, DataType.Int, Operator.Equal, (int)Entity.CodEsercizio));
        }


        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);
            switch (e.Property)
            {
                case "DataRegistrazione":
                    // The exercise is resolved from the new date. When it differs from the stored
                    // one, the chosen sezionale is cleared before CodEsercizio is updated, because
                    // it was picked under the old exercise's filter. Moving the date into the next
                    // exercise empties SezionaleRegistrazioni; a date within the same exercise
                    // changes nothing.
                    short codEsercizio = AlbeTorCommon.GetEsercizio(mServerCommand.AlbeTor, Entity.DataRegistrazione).CodiceEsercizio;
                    if (this.Entity.CodEsercizio != codEsercizio)
                    {
                        this.Entity.SezionaleRegistrazioni = string.Empty;
                        this.Entity.CodEsercizio = codEsercizio;

                    }
                    break;
            }
        }


        protected override void OnAction(string action)
        {

            switch (action)
            {
                case "Ok":
                    Confirm();
                    break;
                case "Cancel":
                    {
                        Entity.Result = null;
                        break;
                    }
            }
            // base.OnAction runs after Result is set, for both Ok and Cancel.
            base.OnAction(action);
        }

        /// <summary>
        /// Restituisce l'entità come risultato della finestra
        /// </summary>
        private void Confirm()
        {
            Entity.Result = this.Entity;
        }
    }
}
