/*
 * Checks sign-ins against tenant and user configuration and warms up CrystalReportEngine in the
 * background. SignIn returns a ResultEntity whose MessageList stays empty on success and otherwise
 * holds one message with code -1 for whichever check failed first. PreloadCRRuntime returns at
 * once and does its work on a thread-pool thread.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.IO;
using System.Runtime.Serialization.Json;

namespace Pellarex.EstroAF.Engines
{
    public class WebApplicationEngine
    {
        public ResultEntity SignIn(string idCloud, string userName, string pwd)
        {
            var ret = new ResultEntity();
            // A non-numeric idCloud such as 'abc' stops here. A numeric one is also checked
            // against the tenant list and its active flag.
            if (int.TryParse(idCloud, out int id))
            {
                var tenant = AppConfig.GetTenant(id);
                if (tenant != null && tenant.IsActive)
                {
                    var user = AppConfig.GetUser(userName, id);
                    if (user != null)
                    {
                        // The supplied password goes through Base64Helper.Encrypt and is compared
                        // with the stored value by exact string equality.
                        if (user.CryptedPassword == Base64Helper.Encrypt(pwd))
                        {
                            return ret;
                        }
                    }
                    // Both an unknown user and a wrong password reach this line, so both give the
                    // same message.
                    ret.MessageList.Add(new MessageItem("Utente non valido", -1));
                }
                else
                {
                    ret.MessageList.Add(new MessageItem("ID Cloud errato", -1));
                }
            }
            else
            {
                ret.MessageList.Add(new MessageItem("ID Cloud non valido", -1));
            }
            return ret;
        }

        /// <summary>
        /// Preload CR Runtime with thread + unused rpt file
        /// </summary>
        public void PreloadCRRuntime()
        {
            ThreadPool.QueueUserWorkItem((x) =>
            {
                CrystalReportParams inputPar = null;
                // GetTempFileName creates an empty file, so the finally block always has a file to
                // remove.
                string fileInput = Path.GetTempFileName();
                try
                {
                    // The embedded empty report is copied to the temp file because the report
                    // params take a file path in FileInput.
                    var rpt = EmbeddedResourceHelper.GetResource("Pellarex.EstroAF.Engines.Resources.Empty.rpt", this.GetType().Assembly);
                    var fs = File.OpenWrite(fileInput);
                    rpt.Seek(0, SeekOrigin.Begin);
                    rpt.CopyTo(fs);
                    fs.Flush();
                    fs.Close();
                    inputPar = new CrystalReportParams();
                    inputPar.Locations = new List<Location>();
                    inputPar.Formulas = new DataParameters();
                    inputPar.RecordSelections = new DataParameters();
                    inputPar.FileInput = fileInput;
                    inputPar.FileType = ReportOuputType.NativeReport;
                    inputPar.SubReports = new List<SubReportInfo>();
                    inputPar.Header = string.Empty;
                    inputPar.HeaderSelection = string.Empty;
                    // With no database source and empty locations, formulas and selections, the
                    // report runs without any data connection.
                    inputPar.NoDBSource = true;
                    new CrystalReportEngine("").ExecuteToStream(inputPar);

                }
                catch (Exception ex)
                {
                    // Failures are only logged; the caller has already returned and never learns
                    // of them.
                    Log.TraceException(ex);
                }
                finally
                {
                    inputPar = null;
                    try
                    {
                        // Deletion errors are ignored so cleanup never throws out of the pool
                        // thread.
                        if (File.Exists(fileInput)) File.Delete(fileInput);
                    }
                    catch (Exception) { }
                }
            });
        }

    }
}
