/*
 * Filter mask of the inventory book report. OnInit creates the report command and locks the
 * substitute conservation option unless that module is licensed. Page numbering is locked after
 * load and unlocked only while IntestaBollato is set. Data changes fill the date range from the
 * chosen fiscal year, tie SoloSaldiConti to Contrapposto, warn that customer, supplier or asset
 * data need a prior recalculation, and set the starting page. OnAllowAction makes PreviewNew and
 * Conservation mutually exclusive, based on AbilitaConservazioneSostitutiva.
 */
using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Contabilita
{
    public class LibroInventariManager : EstroAF.UIManagerBase
    {
        protected EstroAF.ReportCommand mServerCommand;
        public LibroInventariEntity Entity { get { return mEntity as LibroInventariEntity; } }
        public LibroInventariManager()
        {
        }

        #region Controldescriptor

        public EstroAF.ChecklistControlDescriptor OpzioniStampa { get; protected set; }
        public EstroAF.ControlDescriptor NumerazionePagina { get; protected set; }
        public EstroAF.ControlDescriptor ConservazioneSostitutiva { get; protected set; }

        #endregion

        public override void OnInit()
        {
            // inizializzo il command utilizzato al momento del preview e della stampa
            mServerCommand = CreateCommand<EstroAF.ReportCommand>();


            // The option can be changed only when the ConservazioneSostitutiva module is licensed.
            ConservazioneSostitutiva.IsReadOnly = !LicenseHelper.IsEnabled(Enum.ModuliGestionali.ConservazioneSostitutiva);
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // La stampa contabile (e quindi la numerazione pagine) non è abilitata.
            // Il controllo è visibile al fine della sola visualizzazione dei valori.
            NumerazionePagina.IsReadOnly = true;

        }

        protected override void OnDataChanged(EstroAF.DataChangedEventArgs e)
        {

            // This message is built on every change but shown only for the customer, supplier and
            // asset list options.
            var warningMessageList = new MessageList
            {
                new MessageItem("Per avere i dati aggiornati verificare di aver lanciato l'aggiornamento del libro inventari dalla maschera Ricalcolo dati", -1, MessageType.Info)
            };

            switch (e.Property)
            {
                case "Esercizio":
                    // Zero means no fiscal year is chosen, and the dates are kept.
                    if (Entity.Esercizio == 0)
                        break;

                    var esercizio = AlbeTorCommon.GetEsercizio(mServerCommand.AlbeTor, Entity.Esercizio);

                    // An invalid fiscal year leaves DataDal and DataAl as they were.
                    if (esercizio.IsValid)
                    {
                        Entity.DataDal = esercizio.DataInizio;
                        Entity.DataAl = esercizio.DataFine;
                    }
                    break;


                case "Contrapposto":
                    if (Entity.Contrapposto)
                    {
                        // Contrapposto forces balances only, and the option is locked in the
                        // checklist so it cannot be unticked.
                        Entity.SoloSaldiConti = true;

                        //Se l'impostazione è del db non devo toccarla
                        if (this.OpzioniStampa.ReadonlyValues.Contains("SoloSaldiConti"))
                            break;

                        this.OpzioniStampa.ReadonlyValues.Add("SoloSaldiConti");
                    }
                    else
                    {
                        //Perchè se no avrebbe preservato il valore "contrapposto"
                        Entity.SoloSaldiConti = false;

                        // The lock is removed only if it is present.
                        if (!this.OpzioniStampa.ReadonlyValues.Contains("SoloSaldiConti"))
                            break;

                        //Se l'impostazione dal dizionario dati deve rimanere invariata...
                        this.OpzioniStampa.ReadonlyValues.Remove("SoloSaldiConti");
                    }

                    break;


                case "ElencoClienti":
                case "ElencoFornitori":
                case "DatiCespiti":

                    // The message appears whenever any of the three lists is still on after the
                    // change, even when a different one was just turned off.
                    if (Entity.ElencoClienti || Entity.ElencoFornitori || Entity.DatiCespiti)
                        this.ClientCommand.ShowUserMessage(new TextItem("Attenzione! ", -1), warningMessageList);
                    break;


                case "IntestaBollato":
                    // Turning the bollato header on makes numbering editable from page 1; turning
                    // it off locks numbering and resets the start page to 0.
                    if (Entity.IntestaBollato)
                    {
                        this.NumerazionePagina.IsReadOnly = false;
                        Entity.NumeroPaginaIniziale = 1;
                    }
                    else
                    {
                        this.NumerazionePagina.IsReadOnly = true;
                        Entity.NumeroPaginaIniziale = 0;
                    }
                    break;
            }


        }

        protected override MessageList OnBeforeAction(string action)
        {
            if (action == "PreviewNew")
            {
                // The conservation option is locked before the new preview, and the base handling
                // then runs as it does for other actions.
                ConservazioneSostitutiva.IsReadOnly = true;
                return base.OnBeforeAction(action);
            }
            else
                return base.OnBeforeAction(action);
        }

        protected override bool OnAllowAction(string action)
        {
            // With conservation enabled only Conservation is allowed, otherwise only PreviewNew;
            // every other action follows the base.
            switch (action)
            {
                case "PreviewNew":
                    return !Entity.AbilitaConservazioneSostitutiva;

                case "Conservation":
                    return Entity.AbilitaConservazioneSostitutiva;

                default:
                    return base.OnAllowAction(action);
            }
        }
    }
}
