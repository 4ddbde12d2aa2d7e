/*
 * Manages the screen for file-import schema reports, enabling or locking options according to the
 * file family, the extension and the fixed-length flag. OnDataChanged reacts to each of those
 * three fields, and ImpostaEstensione holds the extension rules. Whenever the separator is locked
 * for fixed-length or Xml files, its value is also cleared on the entity.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using System.Windows.Forms;

namespace Pellarex.Servizi
{
    public class SchemaImportazioneFileReportManager : UIManagerBase
    {
        #region Property

        protected ReportCommand mServerCommand = null;

        public ControlDescriptor TipoFamiglia { get; protected set; }

        public ControlDescriptor TipoSeparatore { get; protected set; }

        public ControlDescriptor LunghezzaFissa { get; protected set; }

        public ControlDescriptor AggiungiArticoliNuovi { get; protected set; }

        public ControlDescriptor AggiungiDettagliNuovi { get; protected set; }

        public ControlDescriptor AggiornaDescrizione { get; protected set; }

        public CodeControlDescriptor Codici { get; protected set; }

        /// <summary>
        /// A direct cast, so an entity of another type throws InvalidCastException instead of
        /// yielding null.
        /// </summary>
        public SchemaImportazioneFileReportEntity Entity { get { return (SchemaImportazioneFileReportEntity)this.mEntity; } }

        #endregion Property

        #region Costruttori

        public SchemaImportazioneFileReportManager() : base()
        {

        }

        #endregion Costruttori

        #region Public

        public override void OnInit()
        {
            this.mServerCommand = this.CreateCommand<ReportCommand>();

            this.Codici.ViewName = "SchemiImportazioneFile";
        }

        #endregion Public

        #region Protected

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            switch (e.Property)
            {
                case "Estensione":
                    this.ImpostaEstensione();
                    break;
                case "TipoFamiglia":
                    // The two article options are editable only for FilePerArticoli, and the
                    // detail option only for FilePerDettagli; any other family locks all three.
                    // Values already set on the entity are left unchanged.
                    this.AggiungiArticoliNuovi.IsReadOnly = this.Entity.TipoFamiglia != TipoFamigliaSchemaImportazioneFile.FilePerArticoli;
                    this.AggiungiDettagliNuovi.IsReadOnly = this.Entity.TipoFamiglia != TipoFamigliaSchemaImportazioneFile.FilePerDettagli;
                    this.AggiornaDescrizione.IsReadOnly = this.Entity.TipoFamiglia != TipoFamigliaSchemaImportazioneFile.FilePerArticoli;
                    break;
                case "LunghezzaFissa":
                    // Fixed-length records need no separator, so it is locked and emptied. Turning
                    // fixed length off only unlocks it and does not restore a value.
                    if (this.Entity.LunghezzaFissa == true)
                    {
                        this.TipoSeparatore.IsReadOnly = true;
                        this.Entity.TipoSeparatore = string.Empty;
                    }
                    else
                    {
                        this.TipoSeparatore.IsReadOnly = false;
                    }
                    break;
            }
        }
        #endregion Protected

        #region Private
        private void ImpostaEstensione()
        {
            // Txt enables the fixed-length choice and locks the separator exactly when fixed
            // length is on. Xml forces fixed length off, then locks and clears the separator. Any
            // other extension changes nothing.
            if (this.Entity.Estensione == TipoEstensioneFileImportazione.Txt)
            {
                this.LunghezzaFissa.IsReadOnly = false;
                this.TipoSeparatore.IsReadOnly = this.Entity.LunghezzaFissa;
            }
            if (this.Entity.Estensione == TipoEstensioneFileImportazione.Xml)
            {
                this.LunghezzaFissa.IsReadOnly = true;
                this.Entity.LunghezzaFissa = false;
                this.TipoSeparatore.IsReadOnly = true;
                this.Entity.TipoSeparatore = string.Empty;
            }
        }
        #endregion
    }
}
