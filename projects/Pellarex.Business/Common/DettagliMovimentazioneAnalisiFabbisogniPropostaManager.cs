/*
 * Adds the details managers to ManagerLocator and defines three of them. The two
 * DettagliMovimentazioneManager subclasses reshape a details grid. The needs-analysis proposal one
 * opens the source document of the selected row, numbers new rows and keeps only rows of one
 * proposal. The phase-progress one hides columns, blocks adding and deleting, optionally keeps
 * only rework rows, and locks the lot, serial, variant and coordinate columns whenever the current
 * row changes. The master-data manager drives a modal whose supplier code is read-only and whose
 * data field follows the entity's read-only flag.
 */
using System.Collections.Generic;
using System.Linq;
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.EstroAF.Core;

namespace Pellarex.Common
{
    public partial class ManagerLocator
    {
        public DettagliMovimentazioneDepADepManager DettagliMovimentazioneDepADep { get; set; }
        public DettagliMovimentazioneManager DettagliMovimentazione { get; set; }
        public DettagliMovimentazioneSostituzioneManager DettagliMovimentazioneSostituzione { get; set; }
        public DettagliMovimentazioneSelezioneSostituzioneManager DettagliMovimentazioneSelezioneSostituzione { get; set; }
        public DettagliMovimentazioneDatiAnagraficiManager DettagliMovimentazioneDatiAnagrafici { get; set; }
        public DettagliMovimentazioneAnalisiFabbisogniPropostaManager DettagliMovimentazioneAnalisiFabbisogniProposta { get; set; }
        public DettagliMovimentazioneGenerazioneRapportiCollaudoManager DettagliMovimentazioneGenerazioneRapportiCollaudo { get; set; }
        public DisponibilitaDettagliManager DisponibilitaDettagli { get; set; }
        public DisponibilitaDettagliScaricoMultiploManager DisponibilitaDettagliScaricoMultiplo { get; set; }
        public DettagliMovimentazioneAvanzamentoFasiManager DettagliMovimentazioneAvanzamentoFasi { get; set; }
    }

    /// <summary>
    /// Details grid for a needs-analysis proposal; Entity casts the shared mEntity to the modal
    /// entity this screen works on.
    /// </summary>
    public class DettagliMovimentazioneAnalisiFabbisogniPropostaManager : DettagliMovimentazioneManager
    {
        public DettagliMovimentazioneAnalisiFabbisogniModalEntity Entity
        {
            get { return (DettagliMovimentazioneAnalisiFabbisogniModalEntity)mEntity; }
        }

        protected override void OnAction(string action)
        {
            base.OnAction(action);

            // The command works on whichever row is current in the master grid.
            RigaDettaglioMovimentazioneBase dm = RigheDettagliMaster.CurrentItem as RigaDettaglioMovimentazioneBase;

            if (action == "CMVisualizzaDocumentoProposta")
            {
                // Each supported document type opens its own card with the row's document id; any
                // other type does nothing.
                switch (dm.TipoDocumento)
                {
                    case TipologiaDocumento.PAL:
                        ClientCommand.ShowCard("OrdiniCliente", dm.IdDocumento);
                        break;
                    case TipologiaDocumento.C4:
                        ClientCommand.ShowCard("MPS", dm.IdDocumento);
                        break;
                    case TipologiaDocumento.C1:
                        ClientCommand.ShowCard("OrdineProduzione", dm.IdDocumento);
                        break;
                    default:
                        break;
                }
            }
        }

        protected override void AggiornaDettagliResult(List<RigaDettaglioMovimentazioneBase> dettagliResult)
        {
            dettagliResult.ForEach(a =>
            {
                // A row numbered 0 takes the highest number in the master list plus one, and rows
                // already numbered keep theirs. Example: master numbers 1, 2 and 5 give the new
                // row 6.
                a.NrDettaglioMovimentazione = a.NrDettaglioMovimentazione == 0 ?
                    Entity.DettagliMovimentazione.Master.Max(b => b.NrDettaglioMovimentazione) + 1 : a.NrDettaglioMovimentazione;
                // The base quantity is the row quantity times its conversion factor, rounded by
                // ProdottiBase.ArrotondaQuantita. Example: 3 packs with factor 12 give 36.
                a.QtaDettaglioBase = ProdottiBase.ArrotondaQuantita(a.QtaDettaglio * a.FattoreConversione);
            });
        }

        protected override bool FiltroDettaglioMovimentazione(RigaDettaglioMovimentazioneBase a)
        {
            // Only rows belonging to the proposal named in the entity's parameters reach the grid.
            return a.IdFabbisognoProposta == Entity.ParametriDettagli.IdFabbisognoProposta;
        }
    }

    /// <summary>
    /// Details grid for phase progress, where rows can be edited but not added or removed.
    /// </summary>
    public class DettagliMovimentazioneAvanzamentoFasiManager : DettagliMovimentazioneManager
    {
        protected override void ImpostaVisibilitaColonne()
        {
            base.ImpostaVisibilitaColonne();

            // DettaglioSostituzione is hidden in every case, while the Rilavorazione column shows
            // only in rework mode.
            RigheDettagliMaster.HiddenColumns.Add("DettaglioSostituzione");
            if (!Entity.ParametriDettagli.Rilavorazione)
            {
                RigheDettagliMaster.HiddenColumns.Add("Rilavorazione");
            }

            RigheDettagliMaster.AllowAddNew = false;
            RigheDettagliMaster.AllowDelete = false;
        }

        protected override List<RigaDettaglioMovimentazioneBase> GetDettagliResult()
        {
            List<RigaDettaglioMovimentazioneBase> result = base.GetDettagliResult();
            if (Entity.ParametriDettagli.Rilavorazione)
            {
                // In rework mode only rows flagged Rilavorazione are kept.
                result = result.Where(a => a.Rilavorazione).ToList();
            }

            // The grid gets the results of Clone, not the row objects base.GetDettagliResult
            // returned.
            return result.Select(a => a.Clone() as RigaDettaglioMovimentazioneBase).ToList();
        }

        protected override void RigheDettagliMasterCurrentPositionChaged(CurrentPositionArg arg)
        {
            // On every move of the current row, the identity columns below are set read-only
            // again.
            RigaDettaglioMovimentazioneBase ogg = arg.CurrentItem as RigaDettaglioMovimentazioneBase;

            RigheDettagliMaster_Lotto.IsReadOnly = true;
            RigheDettagliMaster_Matricola.IsReadOnly = true;
            RigheDettagliMaster_MatricolaEsterna.IsReadOnly = true;
            RigheDettagliMaster_LottoAuto.IsReadOnly = true;
            RigheDettagliMaster_MatricolaAuto.IsReadOnly = true;
            RigheDettagliMaster_MatricolaEsternaAuto.IsReadOnly = true;
            RigheDettagliMaster_Variante1.IsReadOnly = true;
            RigheDettagliMaster_Variante2.IsReadOnly = true;
            RigheDettagliMaster_Variante3.IsReadOnly = true;
            RigheDettagliMaster_Variante4.IsReadOnly = true;
            RigheDettagliMaster_Variante5.IsReadOnly = true;
            RigheDettagliMaster_CoordinataX.IsReadOnly = true;
            RigheDettagliMaster_CoordinataY.IsReadOnly = true;
            RigheDettagliMaster_CoordinataZ.IsReadOnly = true;
            RigheDettagliMaster_CoordinataW.IsReadOnly = true;

            // In rework mode the quantity is locked as well, so no column in this list stays
            // editable.
            if (Entity.ParametriDettagli.Rilavorazione)
            {
                RigheDettagliMaster_QuantitaDettaglio.IsReadOnly = true;
            }
        }
    }

    /// <summary>
    /// Modal for a row's master data; its supplier code is shown but cannot be changed.
    /// </summary>
    public class DettagliMovimentazioneDatiAnagraficiManager : UIManagerBase
    {
        protected ModalCommand mServerCommand;

        public DettagliMovimentazioneDatiAnagraficiEntity Entity
        {
            get { return (DettagliMovimentazioneDatiAnagraficiEntity)mEntity; }
        }

        public CodeControlDescriptor IdAnagrafica { get; protected set; }
        public ControlDescriptor DatoAnagrafico { get; protected set; }

        public override void OnInit()
        {
            base.OnInit();

            // The modal command is created once at init, before anything else uses mServerCommand.
            mServerCommand = CreateCommand<ModalCommand>();

            // The supplier lookup opens on the AnagraficaFornitori view with the shared starting
            // browser.
            IdAnagrafica.ViewName = "AnagraficaFornitori";
            IdAnagrafica.BrowserStart = UIUtility.BrowserStartAnagrafiche;
            IdAnagrafica.IsReadOnly = true;
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            // This runs after loading, so the field's edit state follows the loaded entity's
            // read-only flag.
            DatoAnagrafico.IsReadOnly = Entity.IsReadOnly;
        }

        protected override void OnAction(string action)
        {
            base.OnAction(action);

            if (action == "Ok")
            {
                // Ok hands the edited entity back as the modal's result. Other actions leave
                // Result as it is.
                Entity.Result = Entity;
            }
        }
    }
}
