/*
 * Wraps a Microsoft Project COM instance so callers can build, fill, format and save a Gantt
 * document. The constructor starts the application, and then CreateNewGantt or OpenGantt must run
 * to set the current project that the calendar, task, formatting and save methods use.
 * AddNewColumns maps the caller's column names to Project's numbered Text, Number and Date fields,
 * and SetValueCustomColumn writes values through that map. CloseInterop quits without saving and
 * releases both COM objects, after which the instance cannot be used again.
 */
namespace Pellarex.ProduzioneAvanzata
{
    using Pellarex.EstroAF;
    using Pellarex.Produzione;
    using Microsoft.Office.Interop.MSProject;
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;

    public class GanttInteropt
    {
        private Application mApplication;
        /// <summary>
        /// Maps each caller column name to a Project field name such as Text1. AddNewColumns fills
        /// it and SetValueCustomColumn reads it.
        /// </summary>
        private Dictionary<string, string> mMapFields = new Dictionary<string, string>();
        private Project mProject;
        /// <summary>
        /// The full path set by CreateNewGantt. SaveProject saves to it, and the Gantt bar
        /// formatting calls name it as the project.
        /// </summary>
        private string mProjectName;
        private List<TypeNewColumn> mCustomColums;

        public GanttInteropt(ref MessageList result)
        {
            try
            {
                // If creation fails with a COMException, an error message is added to result and
                // mApplication stays null, so callers must check result before using the instance.
                // Any other exception is rethrown.
                this.mApplication = (Application)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("36D27C48-A1E8-11D3-BA55-00C04F72F325")));
            }
            catch (COMException)
            {
                result.Add(new MessageItem("Per utilizzare la funzionalità è necessario installare Microsoft Project", -1, MessageType.Error));
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void AddCalendar(List<RigaEccezioni> eccezioni, List<RigaInclusioni> inclusioni)
        {
            if (eccezioni != null)
            {
                foreach (RigaEccezioni eccezione in eccezioni)
                {
                    // Each exception row becomes a daily exception on the first base calendar,
                    // since COM collections start at 1. Dates are passed as short date strings in
                    // the current culture.
                    this.mProject.BaseCalendars[1].Exceptions.Add(PjExceptionType.pjDaily, eccezione.DataInizio.ToShortDateString(), eccezione.DataFine.ToShortDateString(), "", eccezione.Descrizione, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                }
            }
            if (inclusioni != null)
            {
                foreach (RigaInclusioni inclusione in inclusioni)
                {
                    // Each inclusion row becomes a work week on the same calendar. A null list of
                    // either kind is skipped.
                    this.mProject.BaseCalendars[1].WorkWeeks.Add(inclusione.DataInizio.ToShortDateString(), inclusione.DataFine.ToShortDateString(), inclusione.Descrizione);
                }
            }
        }

        public void AddNewColumns(List<TypeNewColumn> customColums)
        {
            this.mCustomColums = customColums;
            string nomeCampo = string.Empty;
            short textProg = 1;
            short dataProg = 1;
            short intProg = 1;
            // A separate counter runs for each type. For example, String, Date, String, Int gives
            // Text1, Date1, Text2, Number1. A repeated ColumnName makes Dictionary.Add throw.
            foreach (TypeNewColumn column in customColums)
            {
                nomeCampo = this.DecodeNomeCampo(column.DataType, ref textProg, ref dataProg, ref intProg);
                this.mMapFields.Add(column.ColumnName, nomeCampo);
                try
                {
                    // Adds the field to the &Entry table. If that call throws, the same edit is
                    // retried on the table named &Immissione.
                    this.mApplication.TableEditEx("&Entry", true, Type.Missing, Type.Missing, "", Type.Missing, nomeCampo, column.ColumnHeader, 20, Type.Missing, true, true, 0xff, 1, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                    this.mApplication.TableApply("&Entry");
                }
                catch (Exception)
                {
                    this.mApplication.TableEditEx("&Immissione", true, Type.Missing, Type.Missing, "", Type.Missing, nomeCampo, column.ColumnHeader, 20, Type.Missing, true, true, 0xff, 1, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                    this.mApplication.TableApply("&Immissione");
                }
            }
        }

        public void CloseInterop()
        {
            // Alerts are turned off so that Quit does not prompt. Collecting garbage and waiting
            // for finalizers first lets pending runtime wrappers release before the explicit
            // releases below.
            this.mApplication.DisplayAlerts = false;
            GC.Collect();
            GC.WaitForPendingFinalizers();
            try
            {
                // ReleaseComObject repeats until the reference count reaches zero. The field is
                // set to null even if a release throws.
                do
                {
                }
                while (Marshal.ReleaseComObject(this.mProject) > 0);
            }
            finally
            {
                this.mProject = null;
            }
            try
            {
                // Quit discards unsaved changes, so SaveProject must run before CloseInterop.
                this.mApplication.Quit(PjSaveType.pjDoNotSave);
                do
                {
                }
                while (Marshal.ReleaseComObject(this.mApplication) > 0);
            }
            finally
            {
                this.mApplication = null;
            }
        }

        /// <summary>
        /// Crea un documento gant vuoto nella directory d lavoro predefinita
        /// </summary>
        /// <param name="percorsoNomeFile">Percorso e nome file</param>
        /// <param name="dataInizioProgetto">data di inizio del progetto</param>
        public void CreateNewGantt(string percorsoNomeFile, DateTime dataInizioProgetto)
        {
            // FileNew opens a blank project, which is then taken as the first entry of the
            // Projects collection.
            this.mApplication.FileNew(Type.Missing, Type.Missing, Type.Missing, Type.Missing);
            this.mProject = this.mApplication.Projects[1];
            this.mProjectName = percorsoNomeFile;
            this.mApplication.ProjectSummaryInfo(Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, dataInizioProgetto.ToShortDateString(), Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
        }

        /// <summary>
        /// Any DataType other than String, Int or Date returns an empty field name and leaves all
        /// three counters unchanged.
        /// </summary>
        private string DecodeNomeCampo(DataType dataType, ref short textProg, ref short dataProg, ref short intProg)
        {
            string str = string.Empty;
            switch (dataType)
            {
                case DataType.String:
                    str = "Text" + textProg;
                    textProg = (short)(textProg + 1);
                    break;

                case DataType.Int:
                    str = "Number" + intProg;
                    intProg = (short)(intProg + 1);
                    break;

                case DataType.Date:
                    str = "Date" + dataProg;
                    dataProg = (short)(dataProg + 1);
                    break;
            }
            return str;
        }

        /// <summary>
        /// Compares the id with each task's Number1 and returns the UniqueID of the last match, or
        /// 0 when no task matches.
        /// </summary>
        public int ExistTask(int idProposta)
        {
            int taskID = 0;
            foreach (Task task in this.mProject.Tasks)
            {
                if (idProposta == task.Number1)
                {
                    taskID = task.UniqueID;
                }
            }
            return taskID;
        }

        public void OpenGantt(string projectPath)
        {
            this.mApplication.FileOpen(projectPath, false, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, PjPoolOpen.pjPromptPool, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
            // The first project in the collection becomes the current one.
            this.mProject = this.mApplication.Projects[1];
        }

        /// <summary>
        /// release dell'oggetto passato
        /// </summary>
        /// <param name="item"></param>
        public void Release(Task item)
        {
            if (item != null)
            {
                Marshal.ReleaseComObject(item);
            }
        }

        /// <summary>
        /// Metodo di salvataggio documento
        /// </summary>
        public void SaveProject()
        {
            this.mApplication.FileSaveAs(this.mProjectName, PjFileFormat.pjMPP, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
        }

        public void SetBestFit()
        {
            // Best-fits columns 1 through 9, then sets the height of every task row to 1.
            for (int i = 1; i < 10; i++)
            {
                this.mApplication.ColumnBestFit(i);
            }
            foreach (Task task in this.mProject.Tasks)
            {
                this.mApplication.SetRowHeight(1, task.UniqueID, Type.Missing);
            }
        }

        public void SetTaskLate(int taskID)
        {
            this.mApplication.GanttBarFormatEx(taskID, 1, 0, 0, 0, 1, 1, Type.Missing, 13, 0, 0xff, Type.Missing, "Name", Type.Missing, Type.Missing, Type.Missing, Type.Missing, this.mProjectName);
        }

        public void SetTaskType(int taskID, int middlePattern, int color)
        {
            this.mApplication.GanttBarFormatEx(taskID, 1, 0, 0, 0, 1, middlePattern, color, 0, 0, 0, Type.Missing, "Name", Type.Missing, Type.Missing, Type.Missing, Type.Missing, this.mProjectName);
        }

        public void SetValueCustomColumn(int taskID, List<TypeNewColumn> customColums)
        {
            // Null values are skipped. Each ColumnName must already have been mapped by
            // AddNewColumns, or the dictionary lookup throws KeyNotFoundException.
            foreach (TypeNewColumn column in customColums)
            {
                if (column.ColumnValue != null)
                {
                    this.mApplication.SetTaskField(this.mMapFields[column.ColumnName], column.ColumnValue.ToString(), Type.Missing, Type.Missing, taskID, Type.Missing);
                }
            }
        }

        /// <summary>
        /// Null until CreateNewGantt or OpenGantt has run, and null again after CloseInterop.
        /// </summary>
        public Project Project
        {
            get
            {
                return this.mProject;
            }
        }
    }
}
