/*
 * Prepares the file picker for exporting or saving a dynamic analysis. On load it chooses the file
 * filter and starting path from the export type, and the dialog kind from the operation type. On
 * Ok it returns the chosen path as the entity's Result. The caller supplies TipoEsportazione and
 * TipoOperazione before load, and reads Result afterwards.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Enum;

namespace Pellarex.Analitica
{
    public class SelezioneFileAnalisiRedditivitaManager : UIManagerBase
    {
        #region Descrittori

        public SelectFileControlDescriptor SelezioneFile { get; protected set; }

        #endregion

        #region Entita

        public SelezioneFileAnalisiRedditivitaEntity Entity
        {
            get { return (SelezioneFileAnalisiRedditivitaEntity)mEntity; }
        }

        #endregion

        #region Membri di UIManagerBase

        protected ModalCommand mServerCommand;


        public override void OnInit()
        {
            base.OnInit();
            // The full path is shown because NomeFile, the value returned, holds a complete path.
            SelezioneFile.ShowFullPath = true;
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // Xls and Pdf start in their repository folders, with a trailing backslash so that
            // only a file name remains to be added. Xml sets only the filter and keeps whatever
            // NomeFile the caller passed. Any other value leaves both Filter and NomeFile
            // untouched.
            switch (Entity.TipoEsportazione)
            {
                case TipoEstensioneEsportazioneAnalisiDinamiche.Xls:
                    SelezioneFile.Filter = "File excel (*.xlsx) | *.xlsx";
                    Entity.NomeFile = EstroHelper.GetRepositoryExcelPath() + @"\";
                    break;
                case TipoEstensioneEsportazioneAnalisiDinamiche.Pdf:
                    SelezioneFile.Filter = "File pdf (*.pdf) | *.pdf";
                    Entity.NomeFile = EstroHelper.GetRepositoryReportPath() + @"\";
                    break;
                case TipoEstensioneEsportazioneAnalisiDinamiche.Xml:
                    SelezioneFile.Filter = "File xml (*.xml) | *.xml";
                    break;                
            }

            // Salvataggio maps to an OpenFile dialog, and every other operation maps to SaveFile.
            if (Entity.TipoOperazione == TipoOperazioneEsportazioneAnalisiDinamiche.Salvataggio)
                SelezioneFile.DialogType = DialogType.OpenFile;
            else
                SelezioneFile.DialogType = DialogType.SaveFile;
        }

        protected override void OnAction(string action)
        {
            base.OnAction(action);

            // Only Ok sets Result. On any other action Result keeps its previous value.
            if (action == ActionAF.Ok)
            {
                //restituisce come risultato entity result il nome del file interessato
                Entity.Result =  Entity.NomeFile;
            }
        }

        #endregion
    }
}
