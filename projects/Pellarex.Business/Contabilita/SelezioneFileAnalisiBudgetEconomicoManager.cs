/*
 * Configures a file picker for dynamic-analysis budget files. The export type sets the file filter
 * and, for Excel and PDF, a default folder. The operation type picks an open or a save dialog. Ok
 * returns the chosen file name. No server call is made by this class.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using System;

namespace Pellarex.Contabilita
{
    public class SelezioneFileAnalisiBudgetEconomicoManager : UIManagerBase
    {
        protected ModalCommand mServerCommand;

        public SelezioneFileAnalisiBudgetEconomicoEntity Entity
        {
            get { return (SelezioneFileAnalisiBudgetEconomicoEntity)mEntity; }
        }

        public SelezioneFileAnalisiBudgetEconomicoManager()
            :base()
        { }

        #region Controlli

        public SelectFileControlDescriptor SelezioneFile
        {
            get;
            protected set;
        }

        #endregion

        #region Metodi Manager
        public override void OnInit()
        {
            base.OnInit();

            // The picker shows the full path, so NomeFile holds a complete path rather than a bare
            // name.
            SelezioneFile.ShowFullPath = true;
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            switch(Entity.TipoEsportazione)
            {
                case Enum.TipoEstensioneEsportazioneAnalisiDinamiche.Xls:
                    SelezioneFile.Filter = "File excel (*.xlsx) | *.xlsx";
                    // NomeFile is preset to the Excel repository folder ending in a backslash,
                    // ready for a file name to be appended.
                    Entity.NomeFile = EstroHelper.GetRepositoryExcelPath() + "\\";
                    break;
                case Enum.TipoEstensioneEsportazioneAnalisiDinamiche.Pdf:
                    SelezioneFile.Filter = "File pdf (*.pdf) | *.pdf";
                    Entity.NomeFile = EstroHelper.GetRepositoryReportPath() + "\\";
                    break;
                case Enum.TipoEstensioneEsportazioneAnalisiDinamiche.Xml:
                    SelezioneFile.Filter = "File xml (*.xml) | *.xml";
                    // XML sets only the filter and leaves NomeFile as it was loaded; any other
                    // export type sets neither.
                    break;
            }

            // Caricamento uses an open dialog; every other operation uses a save dialog.
            if (Entity.TipoOperazione == Enum.TipoOperazioneEsportazioneAnalisiDinamiche.Caricamento)
            {
                SelezioneFile.DialogType = DialogType.OpenFile;
            }
            else
            {
                SelezioneFile.DialogType = DialogType.SaveFile;
            }

        }
        

        protected override void OnAction(string action)
        {
            base.OnAction(action);

            switch (action)
            {

                case "Ok":
                    Entity.Result = Entity.NomeFile;
                    break;
            }
        }
        #endregion

    }
}
