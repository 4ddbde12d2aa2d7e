/*
 * Runs a wizard whose screen changes with Entity.TipoAzioneConservazione. For Elimina and
 * InviaAConservare, the Anno and TipoMacroClasse fields are editable; for Aggiorna, they are
 * locked and reset. NascondiColonneEsito rebuilds the captions and hidden columns of the three
 * result lists. It runs when data loads and after each change to one of the three handled action
 * types, so the result layout follows the current choice. OnAllowAction keeps Next enabled only
 * for the two sending actions, and selecting a row in Selezioni opens that document's card.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Servizi
{
    public class ConservazioneSostitutivaManager : UIManagerBase
    {
        protected DataViewCommand mServerCommand;
        public ConservazioneSostitutivaManager()
        {
        }

        public ConservazioneSostitutivaEntity Entity => (ConservazioneSostitutivaEntity)mEntity;
        public OperationResultControlDescriptor EsitoResult { get; protected set; }

        public CodeControlDescriptor Anno { get; protected set; }

        public ComboControlDescriptor TipoMacroClasse { get; protected set; }

        public ListViewControlDescriptor Selezioni { get; protected set; }
        public override void OnInit()
        {
            base.OnInit();
            this.mServerCommand = this.CreateCommand<DataViewCommand>();
            // Anno is looked up in the Esercizi view. The row handler below is attached once,
            // here.
            Anno.ViewName = "Esercizi";
            Selezioni.UserSelect = Selezioni_UserSelect;
        }
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            // Columns are set on load as well, so the result lists match the action type already
            // stored in the loaded entity before any change event fires.
            NascondiColonneEsito();
        }
        protected override bool OnAllowAction(string action)
        {
            switch (action)
            {
                case "NextPhase":
                    //SE ESEGUO LA GENERAZIONE NELLA SCHERMATA DI SELEZIONE NON DEVO EFFETTUARE IL CLICK SU FINE, ALTRIMENTI VIENE ESEGUITO DUE VOLTE IL WIZARD END
                    //PER EVITARE CHE L'UTENTE POSSA ARRIVARE AL RIEPILOGO E ANDARE SU FINE CON ANCORA DA PROCESSARE I DOCUMENTI DISABILITO IL BOTTONE AVANTI
                    if (Entity.TipoAzioneConservazione == TipoAzioneConservazione.Elimina) { return true; }
                    if (Entity.TipoAzioneConservazione == TipoAzioneConservazione.InviaAConservare) { return true; }
                    // Any other action type, such as Aggiorna, disables Next.
                    return false;
                case "PreviousPhase":
                    // Back is refused only on the Esito step. LastPhase and all unlisted actions
                    // are allowed.
                    return Entity.CurrentState != "Esito";
                case "LastPhase":
                    return true;
            }
            return true;
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            // The base handler runs first; after that, only changes to TipoAzioneConservazione are
            // acted on.
            base.OnDataChanged(e);

            if (e.Property == "TipoAzioneConservazione")
            {
                switch (Entity.TipoAzioneConservazione)
                {
                    case TipoAzioneConservazione.Elimina:
                    case TipoAzioneConservazione.InviaAConservare:
                        Anno.IsReadOnly = false;
                        TipoMacroClasse.IsReadOnly = false;
                        NascondiColonneEsito();
                        break;
                    case TipoAzioneConservazione.Aggiorna:
                        Anno.IsReadOnly = true;
                        TipoMacroClasse.IsReadOnly = true;
                        // Under Aggiorna, Anno is forced to 0 and TipoMacroClasse to Fornitori,
                        // and both controls are locked. These two values therefore stay fixed
                        // whatever was chosen before.
                        Entity.Anno = 0;
                        Entity.TipoMacroClasse = Pellarex.Enum.TipoMacroClasse.Fornitori;
                        NascondiColonneEsito();
                        break;
                    // Any other value leaves the controls and columns as they were.
                    default:
                        break;
                }
            }
        }

        private void NascondiColonneEsito()
        {//DEVO NASCONDERE LE COLONNE AGGIUNTIVE PERCHE' LE ELIMINAZIONI E LE CONSERVAZIONI HANNO DEI CAMPI EXTRA RISPETTO ALLE AGGIORNAMENTI
            // All three hidden-column lists are cleared first. Without this, each call would add
            // the same names again, and the lists would grow with every switch of action type.
            this.EsitoResult.PositiveControlDescriptor.HiddenColumns.Clear();
            this.EsitoResult.NegativeControlDescriptor.HiddenColumns.Clear();
            this.EsitoResult.ErrorControlDescriptor.HiddenColumns.Clear();
            // Example: InviaAConservare hides Nome, DataCreazione and StatoConservazione from both
            // outcome lists and leaves the error list fully visible. Aggiorna instead hides only
            // NomeFileZip from those lists and hides eleven document fields from the error list.
            if (Entity.TipoAzioneConservazione == TipoAzioneConservazione.Elimina || Entity.TipoAzioneConservazione == TipoAzioneConservazione.InviaAConservare)
            {
                this.EsitoResult.PositiveControlDescriptor.Description = "Documenti Inviati";
                this.EsitoResult.PositiveControlDescriptor.HiddenColumns.Add("Nome");
                this.EsitoResult.PositiveControlDescriptor.HiddenColumns.Add("DataCreazione");
                this.EsitoResult.PositiveControlDescriptor.HiddenColumns.Add("StatoConservazione");

                this.EsitoResult.NegativeControlDescriptor.Description = "Documenti Non Inviati";
                this.EsitoResult.NegativeControlDescriptor.HiddenColumns.Add("Nome");
                this.EsitoResult.NegativeControlDescriptor.HiddenColumns.Add("DataCreazione");
                this.EsitoResult.NegativeControlDescriptor.HiddenColumns.Add("StatoConservazione");
            }
            else
            {
                this.EsitoResult.PositiveControlDescriptor.Description= "Documenti Aggiornati";
                this.EsitoResult.PositiveControlDescriptor.HiddenColumns.Add("NomeFileZip");

                this.EsitoResult.NegativeControlDescriptor.Description = "Documenti Non Aggiornati";
                this.EsitoResult.NegativeControlDescriptor.HiddenColumns.Add("NomeFileZip");

                this.EsitoResult.ErrorControlDescriptor.HiddenColumns.Add("NomeFile");
                this.EsitoResult.ErrorControlDescriptor.HiddenColumns.Add("IdDoc");
                this.EsitoResult.ErrorControlDescriptor.HiddenColumns.Add("ItemName");
                this.EsitoResult.ErrorControlDescriptor.HiddenColumns.Add("DataDocumento");
                this.EsitoResult.ErrorControlDescriptor.HiddenColumns.Add("DataRegistrazione");
                this.EsitoResult.ErrorControlDescriptor.HiddenColumns.Add("NumeroDocumento");
                this.EsitoResult.ErrorControlDescriptor.HiddenColumns.Add("CodiceFiscale");
                this.EsitoResult.ErrorControlDescriptor.HiddenColumns.Add("PartitaIva");
                this.EsitoResult.ErrorControlDescriptor.HiddenColumns.Add("RagioneSociale");
                this.EsitoResult.ErrorControlDescriptor.HiddenColumns.Add("AnnoFiscale");
                this.EsitoResult.ErrorControlDescriptor.HiddenColumns.Add("ClasseLibera");
            }
        }
        private void Selezioni_UserSelect(UserSelectArg arg)
        {
            //QUESTA FUNZIONE CHIAMA IL DOCUMENTO PADRE DALL'IDDOC DI TESTA E MANTIENE APERTO
            //IL BROWSER PER FARE MODIFICHE REALMENTE ONLINE E NON SU DATASET TEMPORANEO
            RigaDocumentoConservazioneSostitutiva rigaCur = arg.CurrentItem as RigaDocumentoConservazioneSostitutiva;
            // Rows of another type (the as cast gives null) and rows with IdDoc of 0 or less are
            // ignored. Otherwise the card named by the row's ItemName opens on that IdDoc.
            if (rigaCur != null && rigaCur.IdDoc > 0)
            {
                this.ClientCommand.ShowCard(rigaCur.ItemName, rigaCur.IdDoc);
            }
            // CloseWindow is set to false in every case, even when no card was opened.
            arg.CloseWindow = false;
        }
    }
}
