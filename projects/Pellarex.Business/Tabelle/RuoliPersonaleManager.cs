/*
 * Drives the card screen for RuoliPersonaleEntity records. OnInit gives the four analytic-account
 * lookups the same view, user mask, browser start routine and validity filter, and it wires the
 * RigheInquadramento grid. When a grid row's IdInquadramento changes, OnDataSlaveChanged loads
 * that Inquadramento through the card command and hands its rows to the entity. Moving between
 * rows and deleting a row also update the entity. OnInit must run first, because the data-slave
 * handler reads mServerCommand.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Factories;
using Pellarex.TimeSheet;
using System;

namespace Pellarex.Tabelle
{
    public class RuoliPersonaleManager : UIManagerBase
    {
        /// <summary>
        /// Its AlbeTor is passed to AlbeTorTimeSheet.GetInquadramento in OnDataSlaveChanged, so
        /// that lookup throws on a null reference if OnInit has not created the command.
        /// </summary>
        protected CardCommand mServerCommand;

        public RuoliPersonaleManager()
        {
        }

        /// <summary>
        /// Null when mEntity is not a RuoliPersonaleEntity; the grid handlers and the validity
        /// filter call members on it directly.
        /// </summary>
        public RuoliPersonaleEntity Entity => this.mEntity as RuoliPersonaleEntity;

        /// <summary>
        /// Conto analitico di tipo commessa per il costo. 
        /// </summary>
        public CodeControlDescriptor ContoAnaliticoCommessa { get; protected set; }

        /// <summary>
        /// Conto analitico di tipo cdc per il costo. 
        /// </summary>
        public CodeControlDescriptor ContoAnaliticoCdc { get; protected set; }
        /// <summary>
        /// Code lookup for the IdInquadramento column inside the RigheInquadramento grid, bound to
        /// the InquadramentoOrario view in OnInit.
        /// </summary>
        public CodeControlDescriptor RigheInquadramento_IdInquadramento { get; protected set; }
        public GridControlDescriptor RigheInquadramento { get; protected set; }

        /// <summary>
        /// Conto analitico di tipo commessa per il ricavo. 
        /// </summary>
        public CodeControlDescriptor ContoAnaliticoCommessaRicavo { get; protected set; }

        /// <summary>
        /// Conto analitico di tipo cdc per il ricavo. 
        /// </summary>
        public CodeControlDescriptor ContoAnaliticoCdcRicavo { get; protected set; }

        public override void OnInit()
        {
            this.mServerCommand = this.CreateCommand<CardCommand>();
            this.ContoAnaliticoCommessa.ViewName = "PianoContiAnaliticoSottCom";
            // The mask is computed from the current user context for each descriptor, so all four
            // analytic lookups format and browse codes the same way.
            this.ContoAnaliticoCommessa.Mask = CurrentUserContext.MaskContoAnalitica(UserContext.Current);
            this.ContoAnaliticoCommessa.BrowserStart = new Action<BrowserStartArg>(UIUtility.BrowserStartPDCA);
            this.ContoAnaliticoCommessa.BrowserFilter = new Action<BrowserFilterArg>(this.ContoAnalitico_BrowserFilter);

            this.ContoAnaliticoCdc.ViewName = "PianoContiAnaliticoSottCom";
            this.ContoAnaliticoCdc.Mask = CurrentUserContext.MaskContoAnalitica(UserContext.Current);
            this.ContoAnaliticoCdc.BrowserStart = new Action<BrowserStartArg>(UIUtility.BrowserStartPDCA);
            this.ContoAnaliticoCdc.BrowserFilter = new Action<BrowserFilterArg>(this.ContoAnalitico_BrowserFilter);

            // COntiAnalitici per i ricavi
            this.ContoAnaliticoCommessaRicavo.ViewName = "PianoContiAnaliticoSottCom";
            this.ContoAnaliticoCommessaRicavo.Mask = CurrentUserContext.MaskContoAnalitica(UserContext.Current);
            this.ContoAnaliticoCommessaRicavo.BrowserStart = new Action<BrowserStartArg>(UIUtility.BrowserStartPDCA);
            this.ContoAnaliticoCommessaRicavo.BrowserFilter = new Action<BrowserFilterArg>(this.ContoAnalitico_BrowserFilter);

            this.ContoAnaliticoCdcRicavo.ViewName = "PianoContiAnaliticoSottCom";
            this.ContoAnaliticoCdcRicavo.Mask = CurrentUserContext.MaskContoAnalitica(UserContext.Current);
            this.ContoAnaliticoCdcRicavo.BrowserStart = new Action<BrowserStartArg>(UIUtility.BrowserStartPDCA);
            this.ContoAnaliticoCdcRicavo.BrowserFilter = new Action<BrowserFilterArg>(this.ContoAnalitico_BrowserFilter);

            // InquadramentoOrario
            this.RigheInquadramento_IdInquadramento.ViewName = "InquadramentoOrario";
            // Row navigation and row deletion are forwarded to the entity, so its per-row data
            // follows the grid.
            this.RigheInquadramento.CurrentPositionChanged = new Action<CurrentPositionArg>(this.RigheInquadramento_CurrentPositionChanged);
            this.RigheInquadramento.AfterDelete = new Action<AfterDeleteArg>(this.RigheInquadramento_AfterDelete);
        }

        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            // Base handling runs first; this method then acts only on changes from the
            // RigheInquadramento grid.
            base.OnDataSlaveChanged(e);
            if (e.DataSlave == "RigheInquadramento")
            {
                RigaInquadramento currItem = e.CurrentItem as RigaInquadramento;
                // An IdInquadramento of 0 or below skips the lookup and leaves the row untouched.
                // For example, choosing id 5 loads Inquadramento 5, copies its Descrizione onto
                // the row and passes the result of GetRigheRuoloAttivitaRegimeOrario to the entity
                // for that row.
                if (e.Property == "IdInquadramento" && currItem.IdInquadramento > 0)
                {
                    Inquadramento inquadramento = AlbeTorTimeSheet.GetInquadramento(this.mServerCommand.AlbeTor, currItem.IdInquadramento);
                    currItem.DescrizioneInquadramento = inquadramento.Descrizione;
                    this.Entity.SetRigheInquadramento(currItem, inquadramento.GetRigheRuoloAttivitaRegimeOrario());
                }
            }
        }

        private void ContoAnalitico_BrowserFilter(BrowserFilterArg arg)
        {
            if (this.Entity.AbilitaDataFineValidita)
            {
                // The pattern joins the two parameters below by name with OR, so an account passes
                // when FineValidita is after the user's DataApplicazione or equals null. When
                // AbilitaDataFineValidita is false, no validity filter is added.
                arg.Filters.ForceWherePattern = "(DataFineValidita OR DataFineValiditaNulla)";
                arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "ANAPianoConti", DataType.Date, Operator.Greater, UserContext.Current.DataApplicazione));
                arg.Filters.Add(new DataParameter("DataFineValiditaNulla", "FineValidita", "ANAPianoConti", DataType.Date, Operator.Equal, null));
            }
        }

        private void RigheInquadramento_CurrentPositionChanged(CurrentPositionArg arg)
        {
            RigaInquadramento currentItem = arg.CurrentItem as RigaInquadramento;
            // The rows here come from the entity's own GetRigheAttivitaRegimeOrario, not from a
            // fresh AlbeTorTimeSheet lookup as in OnDataSlaveChanged.
            this.Entity.SetRigheInquadramento(currentItem, this.Entity.GetRigheAttivitaRegimeOrario(currentItem));
        }

        private void RigheInquadramento_AfterDelete(AfterDeleteArg arg)
        {
            RigaInquadramento currentItem = arg.CurrentItem as RigaInquadramento;
            // Called after the grid deletes the row, so the entity can drop what it keeps for that
            // row through DeleteRigaInquadramento.
            this.Entity.DeleteRigaInquadramento(currentItem);
        }
    }
}
