/*
 * Drives the screen of a wizard that writes bank files (transfer, RiBa or XML) for selected lists
 * and saves them on the client. OnInit and the browser filter set up the read-only selection grid,
 * the save-file dialog and the company-bank lookup. The dialog's extension filter follows the
 * chosen file type on load and whenever that type changes. OnBeforeAction checks that an output
 * path has been given before the wizard advances, and OnAfterAction writes every file that
 * generation produced. Each write outcome updates whether the negative result pane is shown.
 */
using System;
using System.Text;
using System.IO;
using System.Security.Cryptography;

using Pellarex.Common;
using Pellarex.Distinte;
using Pellarex.Enum;

using Pellarex.EstroAF;

using MessageList = Pellarex.EstroAF.MessageList;
using MessageItem = Pellarex.EstroAF.MessageItem;
using MessageType = Pellarex.EstroAF.MessageType;


namespace Pellarex.Distinte
{
    public class GenerazioneFileBonificiManager : UIManagerBase
    {
        protected WizardCommand mServerCommand;
        
        public GenerazioneFileBonificiManager()
        {

        }

        public GenerazioneFileBonificiEntity Entity => mEntity as GenerazioneFileBonificiEntity;

        #region Definizione componenti UI

        public ListViewControlDescriptor GrdRigheSelezione { get; protected set; }
        public OperationResultControlDescriptor EsitoResult { get; protected set; }
        public OperationResultControlDescriptor ListaControlloResult { get; protected set; }
        public RadiolistControlDescriptor TipoFileDaGenerare { get; protected set; }
        public SelectFileControlDescriptor PercorsoNomeFile { get; protected set; }
        public CodeControlDescriptor BancaDitta { get; protected set; }

        #endregion

        #region UIManagerBase members

        public override void OnInit()
        {
            base.OnInit();

            // The command is created after base.OnInit has run, so it exists before any later
            // handler uses it.
            mServerCommand = CreateCommand<WizardCommand>();
            GrdRigheSelezione.IsReadOnly = true;
            GrdRigheSelezione.UserSelect = GrdRigheSelezione_UserSelect;

            PercorsoNomeFile.DialogType = DialogType.SaveFile;
            BancaDitta.ViewName = "BancheDitta";
            BancaDitta.BrowserFilter = BancheDitta_BrowserFilter;
        }

        private void BancheDitta_BrowserFilter(BrowserFilterArg arg)
        {
            // For RiBa only, banks are restricted to those whose CodDivisa is the base currency,
            // an empty string or null; the three parameters are joined by the forced OR pattern
            // instead of being combined separately.
            if (Entity.TipoDistintaContabilizzare == TipoFileGenerazioneAmmistrazione.RIBA)
            {
                arg.Filters.Add(new DataParameter("DivisaBase", "CodDivisa", "STDBancheDitta", DataType.String, Operator.Equal, CurrentUserContext.DivisaBase(UserContext.Current)));
                arg.Filters.Add(new DataParameter("DivisaVuota", "CodDivisa", "STDBancheDitta", DataType.String, Operator.Equal, string.Empty));
                arg.Filters.Add(new DataParameter("CodDivisaNulla", "CodDivisa", "STDBancheDitta", DataType.Int, Operator.Equal, null));
                arg.Filters.ForceWherePattern = "(DivisaBase OR DivisaVuota OR CodDivisaNulla)";
            }
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            ImpostaFiltroTipoFile();
        }

        protected override bool OnAllowAction(string action)
        {
            // Only going back is blocked in the result phase; NextPhase and LastPhase stay
            // allowed.
            if (action == "PreviousPhase")
                return Entity.CurrentState != "Esito";

            return true;
        }
        protected override MessageList OnBeforeAction(string action)
        {

			MessageList l = new MessageList();

			switch(action)
			{
				case "NextPhase":
					// A blank path raises an error when leaving the control-list phase with
					// NextPhase, and at any phase with LastPhase.
					if ((Entity.CurrentState == "ListaControllo") && (string.IsNullOrWhiteSpace(Entity.PercorsoFile)))
                        l.Add(new MessageItem("Nome file non valido", -1, MessageType.Error));
                    break;
                case "LastPhase":
                    if (string.IsNullOrWhiteSpace(Entity.PercorsoFile))
                        l.Add(new MessageItem("Nome file non valido", -1, MessageType.Error));
                    break;
            }

            return l;
        }

        protected override void OnAfterAction(string action)
        {
            switch (action)
            {
                case "NextPhase":
                    // Files are written only on arriving in the result phase with no negative
                    // result. A null FileDaScrivere in that case is also reported by showing the
                    // negative pane.
                    if (Entity.CurrentState == "Esito")
                    {
                        if (Entity.EsitoNegativo == null || Entity.EsitoNegativo.Master.IsEmpty)
                        {
                            if (Entity.FileDaScrivere != null)
                            {
                                foreach (var f in Entity.FileDaScrivere)
                                {
                                    // Each file is saved under its own NomeFile, not under
                                    // Entity.PercorsoFile.
                                    CreaFile(f.NomeFile, f);
                                }
                            }
                            else
                            {
                                EsitoResult.ShowNegativeResult = true;
                            }
                        }
                        else
                        {
                            EsitoResult.ShowNegativeResult = true;
                        }
                    }
                    break;
                case "LastPhase":
                    // Same rule as for NextPhase, checked in one condition: writing needs no
                    // negative result and a non-null file set, and anything else shows the
                    // negative pane.
                    if ((Entity.EsitoNegativo == null || Entity.EsitoNegativo.Master.IsEmpty) && Entity.FileDaScrivere != null)
                    {
                        foreach (var file in Entity.FileDaScrivere)
                        {
                            CreaFile(file.NomeFile, file);
                        }
                    }
                    else
                    {
                        EsitoResult.ShowNegativeResult = true;
                    }
                    break;
            }

        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);
            if (e.Property == nameof(Entity.TipoDistintaContabilizzare))
            { 
                ImpostaFiltroTipoFile();
            }
        }

        private void ImpostaFiltroTipoFile()
        {
            // The switch always replaces this text value: BON gives .bon, RIBA gives .rib, and any
            // other type gives .xml.
            string t = "File di Testo (*.txt)|*.txt";
            switch (Entity.TipoDistintaContabilizzare)
            {
                case TipoFileGenerazioneAmmistrazione.BON:
                    t = "Bonifico files (*.bon)|*.bon";
                    break;
                case TipoFileGenerazioneAmmistrazione.RIBA:
                    t = "Riba files (*.rib)|*.rib";
                    break;
                default:
                    t = "XML files (*.xml)|*.xml";
                    break;
            }
            PercorsoNomeFile.Filter = t;
        }

        /// <summary>
        /// RiBa content not flagged as UTF8 is written with code page 1252; everything else uses
        /// CreateFile's default encoding. Each call overwrites ShowNegativeResult, so with several
        /// files the last write decides the pane: a failed first file followed by a successful
        /// second one leaves it hidden.
        /// </summary>
        private void CreaFile(string percorso, AbstractGenerazioneFile fileDaScrivere)
        {
            bool crea = false;

            if (Entity.TipoDistintaContabilizzare == TipoFileGenerazioneAmmistrazione.RIBA && fileDaScrivere.Codifica != "UTF8")
            {
                crea = ClientCommand.CreateFile(percorso, fileDaScrivere.GetContent(), Encoding.GetEncoding(1252));
            }
            else 
            {
                crea = ClientCommand.CreateFile(percorso, fileDaScrivere.GetContent()); 
            }

            if (crea)
            {
                EsitoResult.ShowNegativeResult = false;
            }
            else
            {
                // A failed save is reported to the user in a message box naming the path, as well
                // as through the negative pane.
                MessageList al = new MessageList();
                al.Add(new MessageItem($"Salvataggio file {percorso} fallito", -1, Pellarex.EstroAF.MessageType.Error));
                ClientCommand.ShowUserMessage(new TextItem("Errore", -1), al);
                EsitoResult.ShowNegativeResult = true;
            }
        }

        /// <summary>
        /// Keeps the window open and opens the clicked list's card. BON and BONXML types open it as
        /// DistinteBonificoRibaRid and every other type as the SEPA variant. A row of any other
        /// type is ignored.
        /// </summary>
        private void GrdRigheSelezione_UserSelect(UserSelectArg arg)
        {
            arg.CloseWindow = false;

            var f = (arg as Slave1NArgBase).CurrentItem as RigaTemporaneoDistinte;
            if (f == null)
                return;

            TipologiaDocumento tipoDocumento;
            if (Entity.TipoDistintaContabilizzare == TipoFileGenerazioneAmmistrazione.BON || Entity.TipoDistintaContabilizzare == TipoFileGenerazioneAmmistrazione.BONXML)
            {
                tipoDocumento = TipologiaDocumento.DistinteBonificoRibaRid;
            }
            else
            {
                tipoDocumento = TipologiaDocumento.DistinteBonificoRibaRidSEPA;
            }
            ClientCommand.ShowActiveCard(ItemName.GetItemName(tipoDocumento), f.IdDistinta);
        }
        #endregion
    }
}
