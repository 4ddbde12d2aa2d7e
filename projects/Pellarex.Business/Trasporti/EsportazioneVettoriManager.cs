/*
 * Drives the carrier export screen: the user picks a carrier category, runs Refresh or Save
 * through an action-view command, and reviews the errors the server returns. Save also copies back
 * the list of files produced. If the server flags it and the user agrees, Save then asks the
 * server to compose a mail, shows it for editing and sends it through a further action. The
 * category lookup is filtered by validity dates when the entity enables them, and selecting an
 * error row opens the DdtEmessi card for that row's document.
 */
using System;
using System.Collections.Generic;

using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Trasporti;
using Pellarex.Enum;

namespace Pellarex.Trasporti
{
    /// <summary>
    /// Esportazione Vettori Manager
    /// </summary>
    public class EsportazioneVettoriManager : UIManagerBase
    {

        /// <summary>
        /// ServerCommand
        /// </summary>
        private ActionViewCommand mServerCommand;

        /// <summary>
        /// Controllo IdCategoriaVettori.
        /// </summary>
        /// <remarks>Oggetto rappresentativo del campo gestionale IdCategoriaVettori.<remarks>
        public CodeControlDescriptor IdCategoriaVettori { get; protected set; }

        /// <summary>
        /// Controllo Errori.
        /// </summary>                                                      
        /// <remarks>Oggetto rappresentativo del campo gestionale Errori.<remarks>
        public ListViewControlDescriptor Errori { get; protected set; }
        
        #region Properties

        /// <summary>
        /// Entity
        /// </summary>
        public EsportazioneVettoriEntity Entity
        {
            get { return (EsportazioneVettoriEntity)mEntity; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Costruttore di default.
        /// </summary>
        public EsportazioneVettoriManager()
        {

        }

        #endregion

        /// <summary>
        /// Descrizione.
        /// </summary>
        public override void OnInit()
        {
            base.OnInit();
            mServerCommand = CreateCommand<ActionViewCommand>();

            IdCategoriaVettori.ViewName = "CategorieVettori";

            Errori.UserSelect += Errori_UserSelect;
        }

        /// <summary>
        /// Descrizione.
        /// </summary>
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            // Attaches the validity filter to the category lookup once data is loaded.
            IdCategoriaVettori.BrowserFilter = IdCategoriaVettori_BrowserFilter;
            
        }
        /// <summary>
        /// Descrizione.
        /// </summary>
        protected override void OnAction(string action)
        {
            base.OnAction(action);

            ResultEntity res = null;


            switch (action)
            {
                case "Refresh":
                    // The Refresh result is not inspected here; only Save processes returned data.
                    res = mServerCommand.ExecuteAction("Refresh", Entity);
                    break;
                case "Save":
                    res = mServerCommand.ExecuteAction("Save", Entity);
                    // Without data nothing else happens, because the errors, the files and the
                    // mail prompt all depend on keys in res.Data.
                    if (res.HasData)
                    {
                        if (res.Data.Contains("Errors"))
                        {
                            List<RigaEsportazioneVettoriErrore> errori = res.Data["Errors"] as List<RigaEsportazioneVettoriErrore>;
                            // Replaces the whole error list rather than appending to it, so errors
                            // from an earlier run disappear.
                            Entity.Errori = new ObservableList<RigaEsportazioneVettoriErrore>(errori);
                        }
                        if (res.Data.Contains("filesToSend"))
                        {
                            Entity.Files = new List<string>();
                            foreach (string file in res.Data["filesToSend"] as List<string>)
                            {
                                Entity.Files.Add(file);
                            }
                        }
                        // A missing InviaMail key counts as false, so no prompt is shown.
                        bool InviaMail = false;
                        if (res.Data.Contains("InviaMail"))
                        {
                            InviaMail = (bool)res.Data["InviaMail"];
                        }

                        // The prompt is skipped when InviaMail is false; a No answer ends the
                        // action after the Save action has already run on the server.
                        if (InviaMail && base.ClientCommand.ShowUserMessage(new TextItem("Esportazione Terminata, si vuole inviare i file al Vettore?"), UserMessageButton.YesNo) == UserMessageResult.Yes)
                        {
                            ResultEntity resMail = mServerCommand.ExecuteAction("ComponiMail", Entity);

                            if (resMail.Data.Contains("mail"))
                            {
                                // The server returns the mail as a DataContract-serialised string;
                                // marking it Added makes it a new entity for the compose window.
                                EMailEntity mail = Pellarex.EstroAF.SerializeHelper.DataContractDeserialize(resMail.Data["mail"] as string) as EMailEntity;
                                mail.State = EntityState.Added;
                                // Only an OK from the compose window stores the edited mail on the
                                // entity and triggers the server InviaMail action, whose result is
                                // not read.
                                if (base.ClientCommand.ShowComposeMail(mail, false) == UserMessageResult.OK)
                                {
                                    Entity.MailEntity = mail;
                                    mServerCommand.ExecuteAction("InviaMail",Entity);


                                }
                            }
                        }

                    }
                    break;
            }
        }

        #region Event Handlers

        /// <summary>
        /// Responsabile dell'impostazione della valutazione di filtri su un controllo dell'anagrafica.
        /// </summary>
        /// <param name="arg">BrowserFilterArg</param>
        private void IdCategoriaVettori_BrowserFilter(BrowserFilterArg arg)
        {
            FiltraDataValidita(arg);
        }

        /// <summary>
        /// Imposta i filtri su DataValidita (o da - a).
        /// </summary>
        /// <param name="arg"></param>
        private void FiltraDataValidita(BrowserFilterArg arg)
        {

            // With validity management off, or with no entity, the browser keeps its default
            // filters.
            if (Entity != null && Entity.AbilitaGestioneDateValidita)
            {
                // Replaces any existing filters. The where pattern then joins the two named
                // parameters with OR: an end date on or after the application date, or no end date
                // at all. Example: a category ending the day before the application date is
                // hidden, while one ending on that date is shown.
                arg.Filters = new DataParameters();
                arg.Filters.ForceWherePattern = "(FineValidita OR FineValiditaNulla)";

                arg.Filters.Add(new DataParameter("FineValidita", "FineValidita", "TRACategorieVettori", DataType.Date, Operator.GreatEqual, UserContext.Current.DataApplicazione));
                arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "TRACategorieVettori", DataType.Date, Operator.Equal, null));

            }
        }
        private void Errori_UserSelect(UserSelectArg obj)
        {
            RigaEsportazioneVettoriErrore riga = obj.CurrentItem as RigaEsportazioneVettoriErrore;
            // Keeps the list window open, so several documents can be opened in turn.
            obj.CloseWindow = false;
            if (riga != null)
            {
                base.ClientCommand.ShowCard("DdtEmessi", riga.IdDoc);
            }
        }

        #endregion
    }
}
