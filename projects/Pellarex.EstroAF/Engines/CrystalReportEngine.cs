/*
 * Loads a Crystal Reports file into a ReportDocument, prepares it for the current user and exports
 * it either to a disk file or to a stream. Both public run methods go through PrepareExecute,
 * which loads the document (retrying when the job limit is hit), sets the database connection,
 * fills report tables through Location callbacks and VBScript SQL, turns DataParameters into
 * record selection formulas and writes formula fields, for the main report and for named
 * subreports. A finally block then deletes the report-table rows keyed by the current user and
 * item name, and closes the document and its subreports. The document, retry counter and item name
 * are instance fields, and the document field is replaced on every run, so one instance handles
 * one report at a time.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using CrystalDecisions.Shared;
using CrystalDecisions.CrystalReports.Engine;
using System.Collections;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF;
using System.Text.RegularExpressions;
using System.Threading;
using System.Runtime.InteropServices;

namespace Pellarex.EstroAF.Engines
{
    using ExportFormatType = CrystalDecisions.Shared.ExportFormatType;

    /// <summary>
    /// Runs one report at a time for the item name given at construction, keeping the loaded
    /// document in a field between the preparation and export steps.
    /// </summary>
    public class CrystalReportEngine
    {
        /// <summary>
        /// Replaced by a new document in each PrepareExecute call and closed in the finally block
        /// of ExecuteToFile or Export, including when the run fails.
        /// </summary>
        private ReportDocument mReportDocument;

        /// <summary>
        /// Stays -1 until a loaded report defines a MaxDrilldownlevel formula. It is not reset
        /// between runs, so a later report without that formula keeps the value read from an
        /// earlier one.
        /// </summary>
        private int mMaxDrillDownLevel;
        public int MaxDrillDownLevel
        {
            get { return mMaxDrillDownLevel; }
        }

        /// <summary>
        /// Formula names that CrystalSetFormula leaves out of the warnings when a report does not
        /// define them. SetReportFormulas adds these names to every run, so reports that omit them
        /// produce no noise in the message list.
        /// </summary>
        string[] estroFormulas = new string[] {
                                                   "_H1C",
                                                    "_H1L",
                                                    "_H1R",
                                                    "_H2C",
                                                    "_H2L",
                                                    "_H2R",
                                                    "DivisaBase",                                                   
                                                    "DivisaBaseSimbolo",                                                   
                                                    "DivisaBaseDecimali",                                                   
                                                    "DivisaBaseDecimaliMag",                                                   
                                                    "DivisaBaseDecimaliValUnit",
                                                    "QuantitaDecimali",
                                                    "QuantitaMagDecimali"
        };

        /// <summary>
        /// The item name becomes the ItemName value on report-table filters, the key of the rows
        /// deleted by CleanLocations, and extra information on rethrown exceptions.
        /// </summary>
        public CrystalReportEngine(string itemName)
        {
            mMaxDrillDownLevel = -1;
            mItemName = itemName;

        }

        /// <summary>
        /// The order of steps matters. SetReportLocations and AddVBScriptLocations add
        /// UserName/ItemName filters to the RecordSelections that SetRecordSelectionFormula turns
        /// into the selection formula afterwards. SetReportFormulas fills the standard Formulas
        /// before AddVBScriptReportFormulas matches VBScript formulas against them and overwrites
        /// their values.
        /// </summary>
        private void PrepareExecute(CrystalReportParams reportParams)
        {
            UserContext userContext = UserContext.Current;

            // Checking first gives an error that names the missing path instead of a Crystal load
            // failure.
            if (!System.IO.File.Exists(reportParams.FileInput))
                throw new System.Exception(new TextItem("File non esistente:\r\n{0}", -1, reportParams.FileInput).Text);

            try
            {
                // A fresh document is made for every attempt, including each retry, because a
                // failed load closes the previous one.
                mReportDocument = new ReportDocument();
                mReportDocument.Load(reportParams.FileInput);
                // A successful load clears the counter so the next run starts with a full set of
                // retries.
                mRetry = 0;
            }
            catch (CrystalReportsException crex)
            {
                // A partly loaded document is closed before retrying or rethrowing, so a failed
                // attempt does not keep a report job open.
                if (mReportDocument != null)
                    CloseReports(mReportDocument);

                if (crex.InnerException != null && crex.InnerException is COMException)
                {
                    // Only a COM inner exception whose message begins with this exact text counts
                    // as the job-limit case. Any other COM error is wrapped as a plain load
                    // failure, without retrying.
                    if (crex.InnerException.Message.StartsWith("The maximum report processing jobs limit configured by your system administrator has been reached sleep"))
                    {
                        // Allows two retries after the first attempt, 500 ms apart. Traced: the
                        // first failure raises mRetry from 0 to 1 and retries, the second raises
                        // it to 2 and retries, and the third finds mRetry at 2, resets it and
                        // throws. That gives at most three load attempts.
                        if (mRetry < 2)
                        {
                            mRetry++;
                            Thread.Sleep(500);
                            // The recursive call runs the whole preparation itself, including the
                            // setup steps below, so this frame returns straight away to avoid
                            // running that setup a second time.
                            PrepareExecute(reportParams);
                            return;
                        }
                        else
                        {
                            mRetry = 0;
                            throw new Exception("Non è stato possibile caricare il report, limite job raggiunto", crex);
                        }
                    }
                    else
                    {
                        mRetry = 0;
                        throw new Exception(new TextItem("Caricamento Report fallito", -1).Text, crex);
                    }
                }
                else
                {
                    mRetry = 0;
                    throw new Exception(new TextItem("Caricamento Report fallito ! Verificare campi e formule del file rpt", -1).Text, crex);
                }
            }
            catch (System.Exception ex)
            {
                mRetry = 0;
                if (mReportDocument != null)
                    CloseReports(mReportDocument);
                throw new System.Exception(new TextItem("Caricamento Report fallito ! Verificare l'esistenza del file :\n {0} !", -1, reportParams.FileInput).Text, ex);
            }

            // The formula's text is converted with Convert.ToInt32, so the formula must contain a
            // plain integer literal such as 3. Any other text throws a FormatException and aborts
            // the preparation.
            if (CrystalExistFormula(mReportDocument, "MaxDrilldownlevel"))
                mMaxDrillDownLevel = Convert.ToInt32(CrystalGetFormula(mReportDocument, "MaxDrilldownlevel", reportParams.MessageList));

            SetLogOnInfo(reportParams);
            SetReportLocations(reportParams);
            AddVBScriptLocations(reportParams);
            SetRecordSelectionFormula(reportParams);
            SetReportFormulas(reportParams);
            AddVBScriptReportFormulas(reportParams);
        }

        /// <summary>
        /// For the main report, VBScript filters go straight into reportParams.RecordSelections.
        /// For each subreport they are collected in a fresh set and appended to the matching
        /// VBScript subreport's RecordSelections, which AddVBScriptRecordSelectionOnSubReports
        /// merges later. Subreports are matched to VBScript entries by exact, case-sensitive name.
        /// </summary>
        private void AddVBScriptLocations(CrystalReportParams reportParams)
        {
            if (reportParams.VBReportItem == null)
                return;

            // One database object serves the main report and all subreports in this step.
            DataDB db = DataDBFactory.DBCreate();
            AddVBScriptLocationCore(mReportDocument, reportParams.VBReportItem.Locations, reportParams.RecordSelections, db);
            foreach (ReportDocument subReportDocument in mReportDocument.Subreports)
            {
                var vbSubReport = reportParams.VBReportItem.SubReports.FirstOrDefault(a => a.Name == subReportDocument.Name);
                if (vbSubReport != null)
                {
                    var recordSelections = new DataParameters();
                    AddVBScriptLocationCore(subReportDocument, vbSubReport.Locations, recordSelections, db);
                    vbSubReport.RecordSelections.AddRange(recordSelections.OfType<DataParameter>());
                }
            }
        }
        /// <summary>
        /// Skips a location that has no ReportTable or no Query, and a location whose table is not
        /// in the document (names compared ignoring case). In both cases its SQL is not executed
        /// and no filters are added.
        /// </summary>
        private void AddVBScriptLocationCore(ReportDocument reportDocument, List<VBScriptReportLocation> locations, DataParameters recordSelections, DataDB db)
        {
            foreach (var location in locations.Where(a => !string.IsNullOrEmpty(a.ReportTable) && !string.IsNullOrEmpty(a.Query)))
            {
                if (reportDocument.Database.Tables.OfType<Table>().FirstOrDefault(a => a.Name.ToLower() == location.ReportTable.ToLower()) != null)
                {
                    // The script is split at lines beginning with the word GO, in any case, because GO is a
                    // batch separator and not SQL. Each piece runs as its own command with the
                    // location's parameters.
                    string[] qs = Regex.Split(location.Query, @"^GO\b", RegexOptions.Multiline | RegexOptions.IgnoreCase);

                    // Each piece between GO lines is sent as a separate command with the same
                    // parameters. A script without GO runs as a single command.
                    foreach (string q in qs)
                    {
                        db.ExecuteCommand(q, location.Parameters);
                    }
                    // Filters are keyed by table name plus "UserName" or "ItemName", and the
                    // Contains check stops two locations on the same table from adding the same
                    // filter twice. The resulting conditions limit the table to the current user
                    // and this item name, which are the same keys CleanLocations deletes by.
                    if (!recordSelections.Contains(location.ReportTable + "UserName"))
                        recordSelections.Add(new DataParameter(location.ReportTable + "UserName", "UserName", location.ReportTable, DataType.String, Operator.Equal, UserContext.Current.User));
                    if (!recordSelections.Contains(location.ReportTable + "ItemName"))
                        recordSelections.Add(new DataParameter(location.ReportTable + "ItemName", "ItemName", location.ReportTable, DataType.String, Operator.Equal, mItemName));
                }
            }
        }

        /// <summary>
        /// Merges the VBScript record selections into the standard ones and applies them to the
        /// documents. Nothing happens when no VBScript item is attached.
        /// </summary>
        private void AddVBScriptRecordSelections(CrystalReportParams engineEntity)
        {
            if (engineEntity.VBReportItem != null)
            {
                AddVBScriptRecordSelectionOnReport(engineEntity);
                AddVBScriptRecordSelectionOnSubReports(engineEntity);
            }
        }

        /// <summary>
        /// For each subreport in the document that has a VBScript counterpart, the standard
        /// SubReportInfo is found by name ignoring case, or created and added when missing. The
        /// VBScript selections are merged into it, and the merged set is applied to that
        /// subreport's document.
        /// </summary>
        private void AddVBScriptRecordSelectionOnSubReports(CrystalReportParams engineEntity)
        {
            if (engineEntity.VBReportItem.SubReports.Count > 0)
            {
                foreach (ReportDocument subReportDocument in mReportDocument.Subreports)
                {
                    var vbSubReport = engineEntity.VBReportItem.SubReports.FirstOrDefault(a => a.Name == subReportDocument.Name);
                    if (vbSubReport == null)
                        continue;

                    var stdSubReport = engineEntity.SubReports.FirstOrDefault(a => a.Name.ToLower() == vbSubReport.Name.ToLower());
                    if (stdSubReport == null)
                    {
                        stdSubReport = new SubReportInfo() { Name = vbSubReport.Name };
                        engineEntity.SubReports.Add(stdSubReport);
                    }

                    // The Join keeps the VBScript entries whose FieldName also appears in the
                    // standard set, and Except leaves the others. Example: VBScript fields A and B
                    // against standard field A copy A's value onto the standard A entry and append
                    // B as a new entry.
                    var values = vbSubReport.RecordSelections.Join(stdSubReport.RecordSelections.OfType<DataParameter>(), a => a.FieldName, b => b.FieldName, (c, d) => c);
                    var formulasNotDoDefined = vbSubReport.RecordSelections.Except(values);
                    values.ToList().ForEach(a => stdSubReport.RecordSelections[a.FieldName].Value = a.Value);
                    formulasNotDoDefined.ToList().ForEach(a => stdSubReport.RecordSelections.Add(a));

                    LoopOnRecordSelections(subReportDocument, stdSubReport.RecordSelections);
                }
            }
        }

        /// <summary>
        /// Applies the same value-overwrite-or-append merge to the main report's selections. It
        /// only acts when the VBScript item has at least one record selection.
        /// </summary>
        private void AddVBScriptRecordSelectionOnReport(CrystalReportParams engineEntity)
        {
            if (engineEntity.VBReportItem.RecordSelections.Count > 0)
            {
                var values = engineEntity.VBReportItem.RecordSelections.Join(engineEntity.RecordSelections.OfType<DataParameter>(), a => a.FieldName, b => b.FieldName, (c, d) => c);
                var formulasNotDoDefined = engineEntity.VBReportItem.RecordSelections.Except(values);
                DataParameters recordSelections = new DataParameters();
                values.ToList().ForEach(a => engineEntity.RecordSelections[a.FieldName].Value = a.Value);
                formulasNotDoDefined.ToList().ForEach(a => engineEntity.RecordSelections.Add(a));

                LoopOnRecordSelections(mReportDocument, engineEntity.RecordSelections);
            }
        }

        /// <summary>
        /// Collects only the formulas touched by VBScript into a separate set, so that only those
        /// are written to the document again after SetReportFormulas.
        /// </summary>
        private void AddVBScriptReportFormulas(CrystalReportParams engineEntity)
        {
            if (engineEntity.VBReportItem != null)
            {
                //Main Document
                var vbFormulas = new DataParameters();

                // Appends the VBScript header text to the header selection and sends it as _H2C,
                // unless the header selection already ends with "...". The combined text is
                // capped: 300 characters become the first 251 plus "...", which is 254 in total.
                if (!string.IsNullOrEmpty(engineEntity.VBReportItem.HeaderDataSelectionText)
                    && !engineEntity.HeaderSelection.EndsWith("..."))
                {
                    var tmpVal = (engineEntity.HeaderSelection + " " + engineEntity.VBReportItem.HeaderDataSelectionText).Trim();
                    if (tmpVal.Length > 255)
                        tmpVal = tmpVal.Substring(0, 251) + "...";
                    vbFormulas.Add(new DataParameter("_H2C", DataType.String, tmpVal));
                }
                // VBScript formulas are matched by ReportFormula against the FieldName of the
                // standard formulas. A match overwrites the standard value and queues that entry.
                // A formula with no match is queued as a new parameter whose type comes from
                // DBHelper.GetDbColumnType on the runtime type of its value, so its Value must not
                // be null.
                var values = engineEntity.VBReportItem.Formulas.Join(engineEntity.Formulas.OfType<DataParameter>(), a => a.ReportFormula, b => b.FieldName, (c, d) => c);
                var formulasNotDoDefined = engineEntity.VBReportItem.Formulas.Except(values);
                values.ToList().ForEach(a =>
                                            {
                                                engineEntity.Formulas[a.ReportFormula].Value = a.Value;
                                                vbFormulas.Add(engineEntity.Formulas[a.ReportFormula]);
                                            }
                    );
                formulasNotDoDefined.ToList().ForEach(a => vbFormulas.Add(new DataParameter(a.ReportFormula, DBHelper.GetDbColumnType(a.Value.GetType()), a.Value)));
                LoopOnFormulas(mReportDocument, vbFormulas, engineEntity.MessageList);
            }
            // The subreport document is found by exact name, while its SubReportInfo is found
            // ignoring case and created when missing. Only the VBScript formulas for that
            // subreport are written to it.
            if (engineEntity.VBReportItem != null && engineEntity.VBReportItem.SubReports.Count > 0)
            {
                foreach (var vbSubReport in engineEntity.VBReportItem.SubReports)
                {
                    var subReportDocument = mReportDocument.Subreports.OfType<ReportDocument>().FirstOrDefault(a => a.Name == vbSubReport.Name);
                    if (subReportDocument != null)
                    {
                        var subReportDocumentInfo = engineEntity.SubReports.FirstOrDefault(a => a.Name.ToLower() == vbSubReport.Name.ToLower());
                        if (subReportDocumentInfo == null)
                        {
                            subReportDocumentInfo = new SubReportInfo() { Name = vbSubReport.Name };
                            engineEntity.SubReports.Add(subReportDocumentInfo);
                        }

                        var values = vbSubReport.Formulas.Join(subReportDocumentInfo.Formulas.OfType<DataParameter>(), a => a.ReportFormula, b => b.FieldName, (c, d) => c);
                        var formulasNotDoDefined = vbSubReport.Formulas.Except(values);
                        var vbSubReportFormulas = new DataParameters();
                        values.ToList().ForEach(a =>
                        {
                            subReportDocumentInfo.Formulas[a.ReportFormula].Value = a.Value;
                            vbSubReportFormulas.Add(subReportDocumentInfo.Formulas[a.ReportFormula]);
                        });
                        formulasNotDoDefined.ToList().ForEach(a => vbSubReportFormulas.Add(new DataParameter(a.ReportFormula, DBHelper.GetDbColumnType(a.Value.GetType()), a.Value)));
                        LoopOnFormulas(subReportDocument, vbSubReportFormulas, engineEntity.MessageList);
                    }
                }
            }
        }

        /// <summary>
        /// Prepares the document, sets disk export options and exports to FileOutput, then calls
        /// EndPrintAction only if the export succeeded. On failure the exception is given the item
        /// name and file details and rethrown with its original stack. The finally block always
        /// removes report-table rows and closes the document.
        /// </summary>
        public void ExecuteToFile(CrystalReportParams reportParams)
        {
            try
            {
                PrepareExecute(reportParams);
                SetExportOptions(reportParams);
                mReportDocument.Export();
                if (reportParams.EndPrintAction != null)
                    reportParams.EndPrintAction();
            }
            catch (Exception ex)
            {
                ex.AddInfo("ItemName", mItemName);
                if (reportParams != null)
                {
                    ex.AddInfo("FileInput", reportParams.FileInput);
                    ex.AddInfo("FileOutput", reportParams.FileOutput);
                    ex.AddInfo("FileType", reportParams.FileType.ToString());
                }
                throw;
            }
            finally
            {
                CleanLocations(reportParams);
                CloseReports(mReportDocument);
            }
        }

        /// <summary>
        /// Rewinds the exported stream, copies its Length bytes into an array and disposes it. The
        /// caller receives an independent MemoryStream positioned at 0.
        /// </summary>
        public MemoryStream ExecuteToStream(CrystalReportParams reportParams)
        {
            Stream rpt = Export(reportParams);
            rpt.Seek(0, SeekOrigin.Begin);
            byte[] fileBytes = new byte[rpt.Length];
            rpt.Read(fileBytes, 0, fileBytes.Length);
            rpt.Flush();
            rpt.Close();
            rpt.Dispose();
            return new MemoryStream(fileBytes);
        }

        /// <summary>
        /// The stream from ExportToStream is returned after the finally block has closed the
        /// document, and disposing it is left to the caller. Unlike ExecuteToFile, this path does
        /// not use SetExportOptions. The format comes from GetExportFormatType.
        /// </summary>
        public Stream Export(CrystalReportParams reportParams)
        {
            Stream rptSteam = null; ;
            try
            {
                PrepareExecute(reportParams);
                rptSteam = mReportDocument.ExportToStream(GetExportFormatType(reportParams));
                if (reportParams.EndPrintAction != null)
                    reportParams.EndPrintAction();
            }
            catch (Exception ex)
            {
                ex.AddInfo("ItemName", mItemName);
                if (reportParams != null)
                {
                    ex.AddInfo("FileInput", reportParams.FileInput);
                    ex.AddInfo("FileOutput", reportParams.FileOutput);
                    ex.AddInfo("FileType", reportParams.FileType.ToString());
                }
                throw;
            }
            finally
            {
                CleanLocations(reportParams);
                CloseReports(mReportDocument);
            }
            return rptSteam;
        }

        /// <summary>
        /// Opens every subreport object found in the document's sections and disposes and closes
        /// it, then closes and disposes the main document. Each subreport's errors are swallowed
        /// separately, so the remaining subreports still close. The outer catch swallows
        /// everything, so this method can run inside catch and finally blocks without replacing the
        /// exception already in flight.
        /// </summary>
        private void CloseReports(ReportDocument reportDocument)
        {
            try
            {
                // A null document, or one with no definition or sections, skips the subreport walk
                // and goes straight to the null-guarded close below.
                if (reportDocument?.ReportDefinition != null && reportDocument.ReportDefinition.Sections != null)
                {
                    foreach (Section section in reportDocument.ReportDefinition.Sections)
                    {
                        ReportObjects reportObjects = section.ReportObjects;

                        if (reportObjects != null)
                        {
                            foreach (ReportObject reportObject in reportObjects)
                            {
                                if (reportObject.Kind == ReportObjectKind.SubreportObject)
                                {
                                    try
                                    {
                                        SubreportObject s = (SubreportObject)reportObject;
                                        ReportDocument subRpt = s.OpenSubreport(s.SubreportName);
                                        if (subRpt != null)
                                            (subRpt as Component).Dispose();
                                        subRpt?.Close();

                                    }
                                    catch (Exception)
                                    {
                                    }
                                }
                            }
                        }
                    }
                }

                if (reportDocument != null)
                    reportDocument.Close();
                (reportDocument as Component)?.Dispose();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Used only by ExecuteToFile. A FileType outside the five cases leaves the document's
        /// current export format untouched. The destination is always a disk file at FileOutput.
        /// </summary>
        private void SetExportOptions(CrystalReportParams engineEntity)
        {
            ExportOptions exportOptions = mReportDocument.ExportOptions;
            switch (engineEntity.FileType)
            {
                case ReportOuputType.PdfFormat:
                    exportOptions.ExportFormatType = ExportFormatType.PortableDocFormat;
                    break;
                case ReportOuputType.MsWord:
                    exportOptions.ExportFormatType = ExportFormatType.WordForWindows;
                    break;
                case ReportOuputType.MsExcel:
                    exportOptions.ExportFormatType = ExportFormatType.Excel;
                    break;
                case ReportOuputType.NativeReport:
                    exportOptions.ExportFormatType = ExportFormatType.CrystalReport;
                    break;
                case ReportOuputType.Xml:
                    exportOptions.ExportFormatType = ExportFormatType.Xml;
                    break;
            }
            exportOptions.ExportDestinationType = ExportDestinationType.DiskFile;

            DiskFileDestinationOptions diskFileDestinationOptions = new DiskFileDestinationOptions();
            diskFileDestinationOptions.DiskFileName = engineEntity.FileOutput;

            exportOptions.DestinationOptions = diskFileDestinationOptions;
        }

        /// <summary>
        /// Used by Export. Any FileType outside the five cases falls back to the native Crystal
        /// Reports format, whereas SetExportOptions leaves the format unchanged in that case.
        /// </summary>
        private ExportFormatType GetExportFormatType(CrystalReportParams engineEntity)
        {
            switch (engineEntity.FileType)
            {
                case ReportOuputType.NativeReport:
                    return ExportFormatType.CrystalReport;
                case ReportOuputType.PdfFormat:
                    return ExportFormatType.PortableDocFormat;
                case ReportOuputType.MsWord:
                    return ExportFormatType.WordForWindows;
                case ReportOuputType.MsExcel:
                    return ExportFormatType.Excel;
                case ReportOuputType.Xml:
                    return ExportFormatType.Xml;
            }
            return ExportFormatType.CrystalReport;
        }

        /// <summary>
        /// Runs the VBScript merge first, so that SubReportInfo entries it creates are included in
        /// the loop below.
        /// </summary>
        private void SetRecordSelectionFormula(CrystalReportParams engineEntity)
        {
            AddVBScriptRecordSelections(engineEntity);
            LoopOnRecordSelections(mReportDocument, engineEntity.RecordSelections);

            foreach (var par in engineEntity.SubReports)
            {
                // A SubReportInfo whose name matches no subreport in the document stops the run
                // with an error that names the report file and the subreport.
                if (mReportDocument.Subreports[par.Name] == null)
                    throw new System.Exception(new TextItem("All'interno del Report \"{0}\" non è definito alcun Subreport denominato \"{1}\" ! ",
                        -1, System.IO.Path.GetFileName(mReportDocument.FilePath), par.Name).ToString());
                LoopOnRecordSelections(mReportDocument.Subreports[par.Name], par.RecordSelections);
            }
        }

        /// <summary>
        /// Combines the generated filter with the selection formula already in the report. Example:
        /// existing "{T.A} &gt; 1" and generated "{T.U} = \"x\"" give "({T.A} &gt; 1) and {T.U} =
        /// \"x\"". An empty generated filter leaves an existing formula unchanged. When the report
        /// has no formula, the generated text, even if empty, becomes the formula.
        /// </summary>
        private void LoopOnRecordSelections(ReportDocument document, DataParameters recordSelections)
        {
            //Loop on RecordSelections
            String tmpRP = ToDbWhereStatement(recordSelections);
            if (!String.IsNullOrEmpty(document.RecordSelectionFormula))
            {
                if (!String.IsNullOrEmpty(tmpRP))
                    document.RecordSelectionFormula = String.Format("({0}) and {1}", document.RecordSelectionFormula, tmpRP);
            }
            else
            {
                document.RecordSelectionFormula = tmpRP;
            }
        }

        /// <summary>
        /// Builds a Crystal selection formula from the filters. The template is either the caller's
        /// ForceWherePattern, in which parameter names act as placeholders, or the names joined
        /// with " AND ". Each filter's name is replaced once in the template by its condition.
        /// Example: P1 (T.A equal to decimal 5) and P2 (T.B Like "x") give "{T.A} = 5 AND {T.B}
        /// LIKE \"x*\"". Null or empty filters return "".
        /// </summary>
        public string ToDbWhereStatement(DataParameters filters)
        {
            string TmpSqlWhere = string.Empty;
            string TmpSqlWhereOp = string.Empty;
            string TmpSqlWhereVal = string.Empty;
            Match TmpPatMatch = null;
            string TmpValTrimmed = null;

            if (filters != null && filters.Count > 0)
            {

                if (!string.IsNullOrEmpty(filters.ForceWherePattern))
                {
                    TmpValTrimmed = filters.ForceWherePattern;
                }

                foreach (DataParameter filter in filters)
                {
                    // Every filter must name both a table and a field, because the condition is
                    // written as {Table.Field}. Binary values cannot be written into a formula, so
                    // they are rejected.
                    if (string.IsNullOrEmpty(filter.TableName) || string.IsNullOrEmpty(filter.FieldName))
                        throw new System.Exception(new TextItem("Valorizzare il Nome Tabella ed il Nome Campo per il parametro {0} !",
                                                                -1,
                                                                filter.Name).Text);

                    if (filter.Type == DataType.Binary)
                        throw new Exception(new TextItem("I parametri di tipo Binary non sono accettati !", -1).Text);

                    TmpSqlWhere = string.Empty;
                    TmpSqlWhereOp = string.Empty;
                    TmpSqlWhereVal = string.Empty;

                    // Without a forced pattern, the template grows by one name per filter, and
                    // each name is replaced before the next one is appended.
                    if (string.IsNullOrEmpty(filters.ForceWherePattern))
                    {
                        if (!string.IsNullOrEmpty(TmpValTrimmed))
                            TmpValTrimmed += " AND " + filter.Name;
                        else if (!string.IsNullOrEmpty(filter.FieldName))
                            TmpValTrimmed = filter.Name;
                        else
                            TmpValTrimmed = "";
                    }

                    // A name matches only as a whole token: with whitespace or the text boundary
                    // on both sides, with "(" before and whitespace after, or with whitespace
                    // before and ")" after. In a forced pattern "( P1)" and "(P1 )" match, but
                    // "(P1)" matches none of these forms and stays as it is. Names that are absent
                    // from the pattern are skipped.
                    Regex TmpPat = new Regex(string.Format(@"(?<start>\s+|^){0}(?<end>\s+|$)|(?<start>\(){0}(?<end>\s+)|(?<start>\s+){0}(?<end>\))", filter.Name));
                    TmpPatMatch = TmpPat.Match(TmpValTrimmed);

                    if (TmpPatMatch != null && TmpPatMatch.Success)
                    {
                        TmpSqlWhere = CrystalTableFieldFormat(filter.TableName, filter.FieldName);

                        TmpSqlWhereVal = string.Empty;

                        switch (filter.Operator)
                        {
                            // Boolean filters become a bare field test: {T.F} for true and NOT
                            // {T.F} for false. Other types are compared with "=" against the
                            // formatted value.
                            case Operator.Equal:
                                TmpSqlWhereOp = GetCRValueByType(filter);
                                if (filter.Type == DataType.Boolean)
                                {
                                    if ((bool)filter.Value == false)
                                        TmpSqlWhere = "NOT " + TmpSqlWhere;
                                }
                                else
                                    TmpSqlWhere += " = " + TmpSqlWhereOp;

                                break;
                            case Operator.GreatEqual:
                                TmpSqlWhereOp = GetCRValueByType(filter);
                                TmpSqlWhere += " >= " + TmpSqlWhereOp;
                                break;
                            case Operator.Greater:
                                TmpSqlWhereOp = GetCRValueByType(filter);
                                TmpSqlWhere += " > " + TmpSqlWhereOp;
                                break;
                            case Operator.Less:
                                TmpSqlWhereOp = GetCRValueByType(filter);
                                TmpSqlWhere += " < " + TmpSqlWhereOp;
                                break;
                            case Operator.LessEqual:
                                TmpSqlWhereOp = GetCRValueByType(filter);
                                TmpSqlWhere += " <= " + TmpSqlWhereOp;
                                break;
                            case Operator.Like:
                                TmpSqlWhereOp = GetCRValueByType(filter);
                                TmpSqlWhere += " LIKE " + TmpSqlWhereOp;
                                break;
                            case Operator.NotEqual:
                                TmpSqlWhereOp = GetCRValueByType(filter);
                                // The Boolean case is the reverse of Equal: a true value gives NOT
                                // {T.F} and a false value gives {T.F}.
                                if (filter.Type == DataType.Boolean)
                                {
                                    if ((bool)filter.Value == true)
                                        TmpSqlWhere = "NOT " + TmpSqlWhere;
                                }
                                else
                                    TmpSqlWhere += " <> " + TmpSqlWhereOp;
                                break;
                            case Operator.In:
                                TmpSqlWhere = TmpSqlWhere + DefineDbWhereInClause(filter);
                                break;
                            case Operator.Between:
                                TmpSqlWhere = TmpSqlWhere + DefineDbWhereBetweenClause(filter);
                                break;
                            default:
                                throw new NotSupportedException();

                        }
                        // Only the first match is replaced, and the captured start and end
                        // delimiters are kept. The surrounding spaces or brackets of the template
                        // therefore survive the replacement.
                        TmpValTrimmed = TmpPat.Replace(TmpValTrimmed, string.Format("${{start}}{0}${{end}}",
                                                                     TmpSqlWhere), 1);
                    }
                }

                return TmpValTrimmed;
            }
            return "";
        }

        /// <summary>
        /// The casts need the boxed value to have exactly the declared type. For example, a Decimal
        /// parameter holding a boxed int fails the cast. Dates keep only the year, month and day.
        /// Types without a case use Value.ToString().
        /// </summary>
        private string GetCRValueByType(DataParameter par)
        {
            switch (par.Type)
            {
                case DataType.Decimal:
                    return this.CrystalDecimalFormat((decimal)par.Value);
                case DataType.String:
                    return this.CrystalStringCompareFormat((string)par.Value, par.Operator);
                case DataType.Date:
                    return this.CrystalDateTimeFormat((DateTime)par.Value);
                case DataType.Boolean:
                    // Booleans return an empty text because ToDbWhereStatement builds their
                    // condition from the value itself. Only Equal and NotEqual make sense for
                    // them, and any other operator throws here.
                    if (par.Operator != Operator.Equal && par.Operator != Operator.NotEqual)
                        throw new Exception("Per i tipo boolean gli operatori consentiti sono uguale e diverso");

                    //Per i parametri booleani la costruzioen dello statement SQL avviene poi sulla base della valorizzazione
                    //del valore
                    return "";
                default:
                    return par.Value.ToString();
            }
        }

        /// <summary>
        /// Value must be an IList of exactly two items, the lower and the upper bound. Decimals 1
        /// and 10 on field T.A give "{T.A} IN 1 TO 10 ". The bounds are formatted as Between
        /// parameters, so strings are only quoted, with no Like or LessEqual changes.
        /// </summary>
        private string DefineDbWhereBetweenClause(DataParameter par)
        {
            IList lstPar = par.Value as IList;
            if (lstPar == null || (lstPar != null && lstPar.Count != 2))
                throw new Exception("La proprietà Value di un DataParameter da utilizzare con operatore Between deve essere un array di 2 posizioni");

            //Cambio il NOME del parametro affiché non crei problemi
            DataParameter par1 = new DataParameter(par.Name + "_1", par.FieldName, par.TableName, par.Type, Operator.Between, lstPar[0]);
            DataParameter par2 = new DataParameter(par.Name + "_2", par.FieldName, par.TableName, par.Type, Operator.Between, lstPar[1]);


            return string.Format(" IN {0} TO {1} ", GetCRValueByType(par1), GetCRValueByType(par2));
        }

        /// <summary>
        /// Value must be an IList, because its Count is read without a check. Each item is
        /// formatted as its own In parameter and the items are joined with ", ": strings a and b
        /// give " IN [\"a\", \"b\"]", and an empty list gives " IN []".
        /// </summary>
        private string DefineDbWhereInClause(DataParameter par)
        {
            IList lstPar = par.Value as IList;
            string retValue = " IN [";

            DataParameter par1 = null;
            for (int i = 0; i < lstPar.Count; i++)
            {
                par1 = new DataParameter(par.Name + (i + 1).ToString(), par.FieldName, par.TableName, par.Type, par.Operator, lstPar[i]);
                if (i > 0)
                    retValue += ", ";
                retValue += string.Format("{0}", GetCRValueByType(par1));
            }
            retValue += "]";
            return retValue;

        }

        /// <summary>
        /// Adds the header formulas _H1C, _H1L, _H1R and _H2C, empty _H2L and _H2R, and currency
        /// and decimal-place formulas taken from the user context, then writes them all to the main
        /// report. Subreports get only the currency and decimal formulas, and only those they do
        /// not already define, so a value set by the caller wins.
        /// </summary>
        private void SetReportFormulas(CrystalReportParams engineEntity)
        {
            string defaultHeader = engineEntity.Header;
            string defaultHeaderSelection = engineEntity.HeaderSelection;

            // The values are quoted here and quoted again when LoopOnFormulas writes them. For a
            // simple value the second pass changes nothing: abc becomes "abc" and stays "abc".
            engineEntity.Formulas.Add(new DataParameter("_H1C", DataType.String, this.CrystalStringFormat(defaultHeader)));
            if (UserContext.Current != null)
            {
                engineEntity.Formulas.Add(new DataParameter("_H1L", DataType.String, this.CrystalStringFormat(UserContext.Current.User)));
                engineEntity.Formulas.Add(new DataParameter("_H1R", DataType.String, this.CrystalStringFormat(UserContext.Current.RagioneSociale)));
            }
            engineEntity.Formulas.Add(new DataParameter("_H2C", DataType.String, this.CrystalStringFormat(defaultHeaderSelection)));
            engineEntity.Formulas.Add(new DataParameter("_H2L", DataType.String, ""));
            engineEntity.Formulas.Add(new DataParameter("_H2R", DataType.String, ""));

            // DivisaBase is added only when the user context holds CodDivisaBase. The other
            // currency formulas below read their FormatInfoList entries without a check.
            if (UserContext.Current != null
                && UserContext.Current.GetData("CodDivisaBase") != null)
                engineEntity.Formulas.Add(new DataParameter("DivisaBase", DataType.String, this.CrystalStringFormat(UserContext.Current.GetData("CodDivisaBase").ToString())));

            if (UserContext.Current != null)
            {
                engineEntity.Formulas.Add(new DataParameter("DivisaBaseSimbolo", DataType.String, this.CrystalStringFormat(UserContext.Current.FormatInfoList["ValutaBase"].Symbol)));

                engineEntity.Formulas.Add(new DataParameter("DivisaBaseDecimali", DataType.Int, UserContext.Current.FormatInfoList["ValutaBase"].DecimalNumber));

                engineEntity.Formulas.Add(new DataParameter("DivisaBaseDecimaliMag", DataType.Int, UserContext.Current.FormatInfoList["ValoreMagazzino"].DecimalNumber));

                engineEntity.Formulas.Add(new DataParameter("DivisaBaseDecimaliValUnit", DataType.Int, UserContext.Current.FormatInfoList["ValoreUnitario"].DecimalNumber));

                engineEntity.Formulas.Add(new DataParameter("QuantitaDecimali", DataType.Int, UserContext.Current.FormatInfoList["Quantita"].DecimalNumber));

                engineEntity.Formulas.Add(new DataParameter("QuantitaMagDecimali", DataType.Int, UserContext.Current.FormatInfoList["QuantitaMagazzino"].DecimalNumber));
            }
            //Loop on Formulas
            LoopOnFormulas(mReportDocument, engineEntity.Formulas, engineEntity.MessageList);

            //Loop on SubReports
            if (engineEntity.SubReports == null)
                return;

            foreach (var subReport in engineEntity.SubReports)
            {
                if (UserContext.Current != null)
                {
                    if (UserContext.Current.GetData("CodDivisaBase") != null
                        && !subReport.Formulas.Contains("DivisaBase"))
                        subReport.Formulas.Add(new DataParameter("DivisaBase", DataType.String, this.CrystalStringFormat(UserContext.Current.GetData("CodDivisaBase").ToString())));

                    if (!subReport.Formulas.Contains("DivisaBaseSimbolo"))
                        subReport.Formulas.Add(new DataParameter("DivisaBaseSimbolo", DataType.String, this.CrystalStringFormat(UserContext.Current.FormatInfoList["ValutaBase"].Symbol)));

                    if (!subReport.Formulas.Contains("DivisaBaseDecimali"))
                        subReport.Formulas.Add(new DataParameter("DivisaBaseDecimali", DataType.Int, UserContext.Current.FormatInfoList["ValutaBase"].DecimalNumber));

                    if (!subReport.Formulas.Contains("DivisaBaseDecimaliMag"))
                        subReport.Formulas.Add(new DataParameter("DivisaBaseDecimaliMag", DataType.Int, UserContext.Current.FormatInfoList["ValoreMagazzino"].DecimalNumber));

                    if (!subReport.Formulas.Contains("DivisaBaseDecimaliValUnit"))
                        subReport.Formulas.Add(new DataParameter("DivisaBaseDecimaliValUnit", DataType.Int, UserContext.Current.FormatInfoList["ValoreUnitario"].DecimalNumber));

                    if (!subReport.Formulas.Contains("QuantitaDecimali"))
                        subReport.Formulas.Add(new DataParameter("QuantitaDecimali", DataType.Int, UserContext.Current.FormatInfoList["Quantita"].DecimalNumber));

                    if (!subReport.Formulas.Contains("QuantitaMagDecimali"))
                        subReport.Formulas.Add(new DataParameter("QuantitaMagDecimali", DataType.Int, UserContext.Current.FormatInfoList["QuantitaMagazzino"].DecimalNumber));
                }

                LoopOnFormulas(mReportDocument.Subreports[subReport.Name], subReport.Formulas, engineEntity.MessageList);
            }
        }

        /// <summary>
        /// Turns each parameter into Crystal formula text according to its type. Strings are
        /// quoted, dates become Date(y,m,d), and Int and Decimal values use the invariant culture,
        /// so 2.5 is written as 2.5 whatever the current culture. Binary throws, and a null
        /// document or formula set does nothing.
        /// </summary>
        private void LoopOnFormulas(ReportDocument document, DataParameters formulas, MessageList messages)
        {
            if (formulas == null || document == null)
                return;

            foreach (DataParameter par in formulas)
            {
                switch (par.Type)
                {
                    case DataType.String:
                        CrystalSetFormula(document, par.Name, this.CrystalStringFormat(Convert.ToString(par.Value)), messages);
                        break;
                    case DataType.Date:
                        CrystalSetFormula(document, par.Name, this.CrystalDateTimeFormat(Convert.ToDateTime(par.Value)), messages);
                        break;
                    case DataType.Binary:
                        throw new Exception(new TextItem("I parametri di tipo Binary non sono accettati !", -1).Text);
                    case DataType.Int:
                    case DataType.Decimal:
                        CrystalSetFormula(document, par.Name, Convert.ToString(par.Value, CultureInfo.InvariantCulture.NumberFormat), messages);
                        break;
                    default:
                        CrystalSetFormula(document, par.Name, par.Value.ToString(), messages);
                        break;
                }

            }
        }

        /// <summary>
        /// Each location's filters go into the RecordSelections of the report it belongs to: the
        /// main report's own, or the matching SubReportInfo's for subreports.
        /// </summary>
        private void SetReportLocations(CrystalReportParams reportParams)
        {
            LoopOnLocations(mReportDocument, reportParams.Locations, reportParams.RecordSelections);

            if (reportParams.SubReports == null)
                return;

            foreach (SubReportInfo TmpLoc in reportParams.SubReports)
            {
                LoopOnLocations(mReportDocument.Subreports[TmpLoc.Name], TmpLoc.Locations, TmpLoc.RecordSelections);
            }
        }

        /// <summary>
        /// Runs only when some location exists in the standard or VBScript parameters, for the main
        /// report or any subreport. It then deletes, from every location table, the rows whose
        /// UserName is the current user and whose ItemName is this engine's item name, which are
        /// the rows the report filters selected.
        /// </summary>
        public void CleanLocations(CrystalReportParams reportParams)
        {
            if ((reportParams.Locations != null && reportParams.Locations.Count > 0) ||
                (reportParams.SubReports != null && reportParams.SubReports.Any(x => x.Locations != null && x.Locations.Count > 0)) ||
                (reportParams.VBReportItem != null && ((reportParams.VBReportItem.Locations != null && reportParams.VBReportItem.Locations.Count > 0)
                    || (reportParams.VBReportItem.SubReports != null && reportParams.VBReportItem.SubReports.Any(x => x.Locations != null && x.Locations.Count > 0)))))
            {
                DataDB db = DataDBFactory.DBCreate();

                DataParameters parameters = new DataParameters(new DataParameter[] {
                    new DataParameter("UserName", DataType.String, UserContext.Current.User),
                    new DataParameter("ItemName", DataType.String, mItemName)
                });

                try
                {
                    db.Open();

                    // A null Locations list is treated as empty, so subreports with no locations
                    // are simply skipped.
                    foreach (Location TmpLoc in reportParams.Locations ?? new List<Location>())
                    {
                        db.ExecuteCommand(string.Format("DELETE FROM {0} WHERE UserName = @UserName AND ItemName = @ItemName", TmpLoc.ReportTable), parameters);
                    }
                    if (reportParams.SubReports != null)
                    {
                        foreach (SubReportInfo TmpLocList in reportParams.SubReports)
                        {
                            foreach (Location TmpLoc in TmpLocList.Locations ?? new List<Location>())
                            {
                                db.ExecuteCommand(string.Format("DELETE FROM {0} WHERE UserName = @UserName AND ItemName = @ItemName", TmpLoc.ReportTable), parameters);
                            }
                        }
                    }
                    if (reportParams.VBReportItem != null)
                    {
                        // VBScript locations are cleaned here even when they have no Query, unlike
                        // AddVBScriptLocationCore, which skips those.
                        foreach (var vbscriptLocation in reportParams.VBReportItem.Locations)
                        {
                            db.ExecuteCommand("DELETE FROM " + vbscriptLocation.ReportTable + " WHERE UserName = @UserName AND ItemName = @ItemName", parameters);
                        }
                        if (reportParams.VBReportItem.SubReports != null)
                        {
                            foreach (var vbSubReport in reportParams.VBReportItem.SubReports)
                            {
                                foreach (var vbscriptLocation in vbSubReport.Locations)
                                {
                                    db.ExecuteCommand("DELETE FROM " + vbscriptLocation.ReportTable + " WHERE UserName = @UserName AND ItemName = @ItemName", parameters);
                                }
                            }
                        }
                    }
                }
                finally
                {
                    // The connection is closed only if it is still open, including when a DELETE
                    // has failed.
                    if (db.IsConnectionOpened)
                        db.Close();
                }
            }
        }

        private void LoopOnLocations(ReportDocument document, List<Location> locations, DataParameters recordSelections)
        {
            if (locations == null)
                return;

            foreach (Location TmpLoc in locations)
            {
                FillReportTable(TmpLoc, recordSelections);
            }
        }

        /// <summary>
        /// The location's callback fills the table first, if one is set. The two filters added next
        /// restrict the report to the current user and item name, with the same keys CleanLocations
        /// deletes by.
        /// </summary>
        private void FillReportTable(Location location, DataParameters recordSelections)
        {
            if (location.FillReportTable != null)
                location.FillReportTable();

            //Filtro su tabella di rapporto base per ogni report
            recordSelections.Add(new DataParameter(
                                    location.ReportTable + "UserName", "UserName", location.ReportTable,
                                    DataType.String, Operator.Equal, UserContext.Current.User));
            recordSelections.Add(new DataParameter(
                                    location.ReportTable + "ItemName", "ItemName", location.ReportTable,
                                    DataType.String, Operator.Equal, mItemName));
        }

        /// <summary>
        /// Skipped for reports with no database source. Otherwise the connection details come from
        /// the user context, with the password passed through Base64Helper.Decrypt, and only the
        /// first data source connection of the document is set.
        /// </summary>
        private void SetLogOnInfo(CrystalReportParams entity)
        {
            if (entity.NoDBSource)
                return;

            string TmpSerName = UserContext.Current.DatabaseInfo.Server;
            string TmpDbName = UserContext.Current.DatabaseInfo.DatabaseName;
            string TmpUserName = UserContext.Current.DatabaseInfo.User;
            string TmpPwd = Base64Helper.Decrypt(UserContext.Current.DatabaseInfo.Password);

            mReportDocument.DataSourceConnections[0].SetConnection(TmpSerName, TmpDbName, TmpUserName, TmpPwd);
        }

        /// <summary>
        /// Applies the user context's logon to the named table and then repoints the table. Names
        /// starting with "##", which SQL Server uses for global temporary tables, are given the
        /// tempdb.dbo. prefix: "##Rpt" becomes "tempdb.dbo.##Rpt". Other names are used as given.
        /// </summary>
        private void CrystalSetLocation(ReportDocument document, string reportTable, string tableName)
        {
            TableLogOnInfo TmpTableInfo;

            TmpTableInfo = document.Database.Tables[reportTable].LogOnInfo;
            TmpTableInfo.ConnectionInfo.ServerName = UserContext.Current.DatabaseInfo.Server;
            TmpTableInfo.ConnectionInfo.UserID = UserContext.Current.DatabaseInfo.User;
            TmpTableInfo.ConnectionInfo.Password = Base64Helper.Decrypt(UserContext.Current.DatabaseInfo.Password);
            TmpTableInfo.ConnectionInfo.DatabaseName = UserContext.Current.DatabaseInfo.DatabaseName;
            TmpTableInfo.ConnectionInfo.Type = ConnectionInfoType.CRQE;

            document.Database.Tables[reportTable].ApplyLogOnInfo(TmpTableInfo);
            if (tableName.StartsWith("##"))
            {
                document.Database.Tables[reportTable].Location = "tempdb.dbo." + tableName;
            }
            else
            {
                string TmpLocation = document.Database.Tables[reportTable].Location;
                document.Database.Tables[reportTable].Location = tableName;
            }
        }

        /// <summary>
        /// Formula names are matched exactly and case-sensitively. A missing formula only adds a
        /// warning, and names listed in estroFormulas produce no warning at all.
        /// </summary>
        private void CrystalSetFormula(ReportDocument document, string varName, string varValue, MessageList messages)
        {
            FormulaFieldDefinition TmpFormula = document.DataDefinition.FormulaFields.Cast<FormulaFieldDefinition>().FirstOrDefault(a => a.Name == varName);

            if (TmpFormula != null)
                TmpFormula.Text = varValue;
            else if (!estroFormulas.Contains(varName))
            {
                messages.Add(new MessageItem("Attenzione La formula {0} non è definita nel report", -1, MessageType.Warning, varName));
            }
        }

        /// <summary>
        /// Returns the formula's text as written in the report. A missing formula adds a warning
        /// and returns null.
        /// </summary>
        private string CrystalGetFormula(ReportDocument document, string varName, MessageList messages)
        {
            FormulaFieldDefinition TmpFormula = document.DataDefinition.FormulaFields.Cast<FormulaFieldDefinition>().FirstOrDefault(a => a.Name == varName);

            if (TmpFormula != null)
                return TmpFormula.Text;
            else
            {
                messages.Add(new MessageItem("Attenzione La formula {0} non è definita nel report", -1, MessageType.Warning, varName));
                return null;
            }
        }

        /// <summary>
        /// Uses the same exact, case-sensitive match as CrystalSetFormula, without adding a
        /// warning.
        /// </summary>
        private bool CrystalExistFormula(ReportDocument document, string varName)
        {
            return document.DataDefinition.FormulaFields.Cast<FormulaFieldDefinition>().FirstOrDefault(a => a.Name == varName) != null;
        }

        /// <summary>
        /// The time of day is dropped. Day 5 of month 3 in year Y gives Date(Y,3,5).
        /// </summary>
        private string CrystalDateTimeFormat(DateTime v)
        {
            return "Date(" + v.Year.ToString() + "," +
                v.Month.ToString() + "," +
                v.Day.ToString() + ")";
        }

        /// <summary>
        /// Formats with the current culture and then swaps a decimal comma for a dot, so 1234.5
        /// printed as "1234,5" becomes "1234.5".
        /// </summary>
        private string CrystalDecimalFormat(decimal v)
        {
            return v.ToString().Replace(',', '.');
        }

        /// <summary>
        /// Returns a pair of quotes for null or empty text. Otherwise the value is quoted and then
        /// adapted to the operator. For Like, % becomes *, or, with no %, a * goes before the
        /// closing quote, so "ab" becomes "ab*".
        /// </summary>
        private string CrystalStringCompareFormat(string v, Operator parOP)
        {
            if (string.IsNullOrEmpty(v))
                return "\"\"";

            string retValue;
            retValue = this.CrystalStringFormat(v);

            switch (parOP)
            {
                case Operator.Like:
                    if (retValue.Contains("%"))
                    {
                        retValue = retValue.Replace("%", "*");
                    }
                    else
                    {
                        retValue = retValue.Insert(retValue.Length - 1, "*");
                    }
                    break;
                case Operator.LessEqual:
                    // The \x00FF character goes just before the closing quote, so "ab" becomes
                    // "ab\x00FF". CrystalStringFormat runs before this insertion, so its removal
                    // of that character does not undo it.
                    retValue = retValue.Insert(retValue.Length - 1, "\x00FF");
                    break;
            }
            return retValue;
        }

        /// <summary>
        /// Null or empty text is returned unchanged. When the text is longer than three characters
        /// and has a quote between its first and last character, those inner quotes are doubled:
        /// a"bc becomes a""bc and then "a""bc". Quotes are added only where missing, so text that
        /// already starts and ends with a quote is not wrapped again. CR, LF and \x00FF characters
        /// are removed.
        /// </summary>
        private string CrystalStringFormat(string v)
        {
            if (string.IsNullOrEmpty(v))
                return v;

            string retValue = v;
            if (v.Length > 3 && v.Substring(1, v.Length - 2).Contains("\""))
            {
                retValue = v.Substring(1, v.Length - 2);
                retValue = v[0] + retValue.Replace("\"", "\"\"") + v[v.Length - 1];
            }
            if (!(retValue.Substring(0, 1).Equals("\"")))
                retValue = string.Format("\"{0}", retValue);
            if (!(retValue.Substring(retValue.Length - 1, 1).Equals("\"")))
                retValue = string.Format("{0}\"", retValue);

            retValue = retValue.Replace("\r", "");
            retValue = retValue.Replace("\n", "");
            retValue = retValue.Replace("\x00FF", "");

            return retValue;
        }

        /// <summary>
        /// Builds the {Table.Field} reference used in selection formulas. It returns an empty text
        /// when either part is missing.
        /// </summary>
        private string CrystalTableFieldFormat(string tableName, string fieldName)
        {
            if (string.IsNullOrEmpty(tableName) ||
                string.IsNullOrEmpty(fieldName))
                return "";
            else
                return '{' + tableName + '.' + fieldName + '}';
        }

        /// <summary>
        /// Set once by the constructor. It keys the report-table rows and filters, and is added to
        /// the information on rethrown exceptions.
        /// </summary>
        private string mItemName;
        /// <summary>
        /// Counts the load retries in the current PrepareExecute chain. It is reset on success and
        /// on every failure path that ends the chain.
        /// </summary>
        private int mRetry = 0;
    }
}
