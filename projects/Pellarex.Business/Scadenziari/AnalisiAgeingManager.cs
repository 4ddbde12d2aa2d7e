/*
 * Drives the ageing analysis screen. OnInit sets up the lookup and file controls once. Later
 * data-change handlers keep the entity's subject type, effects option and risk date consistent as
 * the user switches analysis type, toggles risk, or edits month or year. On "Execute" it checks
 * that the output file is not locked, runs the server action, and writes any binary reply to the
 * chosen path. It then opens that file. Read-only state of the effects, risk and risk-date
 * controls follows the analysis type, and the risk flag then governs the date control on load.
 */
using System.IO;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Scadenziari
{
    public class AnalisiAgeingManager : UIManagerBase
    {
        /// <summary>
        /// Created in OnInit; OnAction relies on it, so initialisation must happen before any
        /// action is handled.
        /// </summary>
        protected ActionViewCommand mServerCommand;

        public AnalisiAgeingManager()
        {
        }

        public AnalisiAgeingEntity Entity
        {
            get { return this.mEntity as AnalisiAgeingEntity; }
        }

        public ComboControlDescriptor TipoPrimeNote { get; protected set; }

        public CodeControlDescriptor IdAnagrafica { get; protected set; }

        public CodeControlDescriptor CategoriaSoggetto { get; protected set; }

        public CodeControlDescriptor BancaDitta { get; protected set; }

        public ControlDescriptor Effetti { get; protected set; }

        public ControlDescriptor TipoAnalisi { get; protected set; }

        public ControlDescriptor ValutaRischio { get; protected set; }

        public ControlDescriptor DataRischio { get; protected set; }

        public SelectFileControlDescriptor PercorsoNomeFile { get; protected set; }

        public override void OnInit()
        {
            mServerCommand = CreateCommand<ActionViewCommand>();
            IdAnagrafica.BrowserStart = UIUtility.BrowserStartAnagrafiche;
            BancaDitta.ViewName = "BancheDitta";
            // The save dialog is limited to .xlsx because the chosen path is where the generated
            // workbook bytes are written.
            PercorsoNomeFile.Filter = "File Excel (*.xlsx)|*.xlsx";
            PercorsoNomeFile.DialogType = DialogType.SaveFile;
        }

        protected override void OnDataLoaded()
        {
            ImpostaViewAnagrafica();

            // Runs after ImpostaViewAnagrafica, so on load the risk flag overrides the read-only
            // state that method gave the date control from the analysis type.
            DataRischio.IsReadOnly = !Entity.ValutaRischio;
        }

        protected override void OnAction(string action)
        {
            base.OnAction(action);
            ResultEntity _result = new ResultEntity();

            if (action == "Execute")
            {
                // The lock check comes before the server call, so no analysis is requested when
                // the output cannot be overwritten. A path that does not exist counts as not in
                // use.
                if (!IsFileinUse(Entity.PercorsoNomeFile))
                {
                    _result = mServerCommand.ExecuteAction("Execute", Entity);

                    if (_result != null)
                    {
                        BinaryResultEntity _temp = _result as BinaryResultEntity;

                        // Only a binary result with a non-blank path is saved; other result types,
                        // or a blank path, are ignored here.
                        if (_temp != null && !string.IsNullOrWhiteSpace(Entity.PercorsoNomeFile))
                        {
                            _temp.BytesToFile(Entity.PercorsoNomeFile);
                            // Opens the saved file with the application the operating system
                            // associates with its extension.
                            System.Diagnostics.Process.Start(Entity.PercorsoNomeFile);
                        }
                    }
                }
                else
                {
                    ClientCommand.ShowUserMessage(new TextItem(@"Il file è aperto. Chiuderlo e procedere nuovamente all'operazione."));
                }
            }
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            string _property = e.Property;

            switch (_property)
            {
                case "TipoAnalisi":
                    {
                        // Values are reset before the controls are re-pointed, so the new subject
                        // type and risk defaults are already on the entity.
                        ImpostaValoriAnagrafica();
                        ImpostaViewAnagrafica();
                        break;
                    }
                case "ValutaRischio":
                    {
                        ImpostaDataRischio();
                        break;
                    }
                case "Mese":
                    {
                        OnDataChanged_Mese();
                        break;
                    }
                case "Anno":
                    {
                        OnDataChanged_Anno();
                        break;
                    }
            }
        }

        /// <summary>
        /// Only while risk is evaluated: with Mese 3 the risk date becomes the last day of March of
        /// the new year, and with Mese 0 it is cleared to the null-date value.
        /// </summary>
        private void OnDataChanged_Anno()
        {
            if (Entity.ValutaRischio)
            {
                if (Entity.Mese != 0)
                {
                    Entity.DataRischio = DateUtility.UltimoGiornoMese(Entity.Mese, Entity.Anno);
                }
                else
                {
                    Entity.DataRischio = DBHelper.NullDateValue;
                }
            }
        }

        /// <summary>
        /// A month of 0 clears the risk date instead of computing a month end. The year handler
        /// applies the same check.
        /// </summary>
        private void OnDataChanged_Mese()
        {
            if (Entity.ValutaRischio)
            {
                if (Entity.Mese != 0)
                {
                    Entity.DataRischio = DateUtility.UltimoGiornoMese(Entity.Mese, Entity.Anno);
                }
                else
                {
                    Entity.DataRischio = DBHelper.NullDateValue;
                }
            }
        }

        /// <summary>
        /// Handles the risk toggle: on, the date becomes editable and is set to month end; off, it
        /// is locked and cleared. Unlike the month and year handlers, it does not test Mese for 0.
        /// </summary>
        private void ImpostaDataRischio()
        {
            if (Entity.ValutaRischio)
            {
                DataRischio.IsReadOnly = false;
                Entity.DataRischio = DateUtility.UltimoGiornoMese(Entity.Mese, Entity.Anno);
            }
            else
            {
                DataRischio.IsReadOnly = true;
                Entity.DataRischio = DBHelper.NullDateValue;
            }
        }

        /// <summary>
        /// Detects a file held by another process by trying an exclusive read/write open. It is
        /// virtual so a derived manager can replace the check.
        /// </summary>
        protected virtual bool IsFileinUse(string path)
        {
            if (!File.Exists(path))
            {
                return false;
            }

            FileInfo file = new FileInfo(path);
            FileStream stream = null;

            try
            {
                stream = file.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.None);
            }
            catch (IOException _ex)
            {
                // Exact type match: only a plain IOException means in use. Subclasses such as
                // FileNotFoundException fall through to false, and non-IO exceptions are not
                // caught here.
                if (_ex.GetType() == typeof(IOException))
                {
                    return true;
                }
            }
            finally
            {
                // Closes the stream when the open succeeded, releasing the exclusive handle before
                // the file is written.
                if (stream != null)
                {
                    stream.Close();
                }
            }

            return false;
        }

        /// <summary>
        /// Passivo locks effects, risk and risk date. Attivo points the lookups at client views and
        /// Passivo at supplier views. Any other value uses the generic registry view with client
        /// categories.
        /// </summary>
        private void ImpostaViewAnagrafica()
        {
            this.Effetti.IsReadOnly = Entity.TipoAnalisi == TipologiaAnalisi.Passivo;
            this.ValutaRischio.IsReadOnly = Entity.TipoAnalisi == TipologiaAnalisi.Passivo;
            this.DataRischio.IsReadOnly = Entity.TipoAnalisi == TipologiaAnalisi.Passivo;

            switch (Entity.TipoAnalisi)
            {
                case TipologiaAnalisi.Attivo:
                    {
                        this.IdAnagrafica.ViewName = "AnagraficaClienti";
                        this.CategoriaSoggetto.ViewName = "CategorieClienti";
                        break;
                    }
                case TipologiaAnalisi.Passivo:
                    {
                        this.IdAnagrafica.ViewName = "AnagraficaFornitori";
                        this.CategoriaSoggetto.ViewName = "CategorieFornitori";
                        break;
                    }
                default:
                    {
                        this.IdAnagrafica.ViewName = "Anagrafiche";
                        this.CategoriaSoggetto.ViewName = "CategorieClienti";
                        break;
                    }
            }
        }

        /// <summary>
        /// Clears the chosen subject first. Attivo and Passivo then set subject type, effects, risk
        /// and category; any other analysis type only has IdAnagrafica zeroed.
        /// </summary>
        private void ImpostaValoriAnagrafica()
        {
            this.Entity.IdAnagrafica = 0;

            switch (Entity.TipoAnalisi)
            {
                case TipologiaAnalisi.Attivo:
                    {
                        this.Entity.TipoAnagrafica = TipoAnagraficaOperativa.Cliente;

                        // With the Scadenze module licensed, client analyses start with risk on at
                        // month end and only non-bonificati effects counted; without it both are
                        // off.
                        if (LicenseHelper.IsEnabled(ModuliGestionali.Scadenze))
                        {
                            Entity.ConsideraEffetti = ConsideraEffetti.SoloNonBonificati;
                            Entity.ValutaRischio = true;
                            Entity.DataRischio = DateUtility.UltimoGiornoMese(Entity.Mese, Entity.Anno);
                        }
                        else
                        {
                            Entity.ConsideraEffetti = ConsideraEffetti.Mai;
                            Entity.ValutaRischio = false;
                            Entity.DataRischio = DBHelper.NullDateValue;
                        }

                        this.Entity.CategoriaSoggetto = string.Empty;
                        break;
                    }
                case TipologiaAnalisi.Passivo:
                    {
                        Entity.ValutaRischio = false;
                        Entity.DataRischio = DBHelper.NullDateValue;
                        Entity.ConsideraEffetti = ConsideraEffetti.Mai;


                        this.Entity.TipoAnagrafica = TipoAnagraficaOperativa.Fornitore;
                        this.Entity.CategoriaSoggetto = string.Empty;
                        break;
                    }
            }
        }
    }
}
