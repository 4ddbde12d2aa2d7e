/*
 * Keeps a process-wide log of client-side errors as a JSON list of ClientErrorEntity records in a
 * file under the settings path. The single instance from Current creates that file with an empty
 * list on first use. Init fills the static OS fields that every later record copies, so it needs
 * to run before errors are saved. Each save reads the whole list, appends one item and rewrites
 * the file under a lock. ReadClientErrors returns the list and empties the file in the same locked
 * step, so each record is handed out once.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Net;
using System.Runtime.Serialization;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// One logged error, holding the user, tenant, database, machine and OS details captured when
    /// it was saved; each Column attribute gives the column name for its property.
    /// </summary>
    [DataContract]
    public class ClientErrorEntity : IUpdatableEntity
    {
        /// <summary>
        /// Left out of Newtonsoft JSON output but still a data-contract member.
        /// </summary>
        [DataMember]
        [Newtonsoft.Json.JsonIgnore]
        [Column("IDLog")]
        public int IdLog { get; set; }
        [DataMember]
        [Column("IDTenant")]
        public int IdTenant { get; set; }
        [DataMember]
        [Column("DBSource")]
        public string DBSource { get; set; }
        [DataMember]
        [Column("UserName")]
        public string UserName { get; set; }
        [DataMember]
        [Column("ErrorMessage")]
        public string ErrorMessage { get; set; }
        [DataMember]
        [Column("ErrorDate")]
        public DateTime ErrorDate { get; set; }
        [DataMember]
        [Column("Checked")]
        public bool Checked { get; set; }
        [DataMember]
        [Column("PcName")]
        public string PcName { get; set; }
        [DataMember]
        [Column("SysRelease")]
        public string SysRelease { get; set; }
        [DataMember]
        [Column("OSVersion")]
        public string OSVersion { get; set; }
        [DataMember]
        [Column("Is64BitSystem")]
        public bool Is64BitSystem { get; set; }
        /// <summary>
        /// Kept out of Newtonsoft JSON output, so it is not written to the local file.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public EntityState State { get; set; }
    }
    public class ClientErrorLog
    {
        /// <summary>
        /// Created on first access to Current and reused afterwards.
        /// </summary>
        private static ClientErrorLog mCurrent;
        /// <summary>
        /// Lock object taken around every read-modify-write of the storage file.
        /// </summary>
        private object mSyncObj;
        private string mStorage;
        /// <summary>
        /// Static, so values set by Init are shared and copied into each new record; until Init
        /// runs they hold their defaults.
        /// </summary>
        private static string mOSVersion;
        private static bool mIs64Bit;
        /// <summary>
        /// Private so instances only come from Current. Creating the folder tree and an empty list
        /// file up front lets ReadFromStorage assume the file exists.
        /// </summary>
        private ClientErrorLog()
        {
            mSyncObj = new object();
            mStorage = System.IO.Path.Combine(EstroHelper.GetSettingsPath(), "clientErrors.js");
            if (!System.IO.File.Exists(mStorage))
            {
                SetupHelper.FolderCreate(System.IO.Path.GetDirectoryName(mStorage), FolderCreateEnum.CreateTree);
                List<ClientErrorEntity> list = new List<ClientErrorEntity>();
                SaveOnStorage(list);
            }
        }
        public static ClientErrorLog Current
        {
            get
            {
                if (mCurrent == null)
                {
                    mCurrent = new ClientErrorLog();
                }
                return mCurrent;
            }
        }
        /// <summary>
        /// Captures the OS version and bitness once; if reading fails the version becomes "nd" and
        /// the bitness keeps its previous value.
        /// </summary>
        public void Init()
        {
            try
            {
                mOSVersion = SetupHelper.ReadOSVersion();
                mIs64Bit = Environment.Is64BitOperatingSystem;
            }
            catch (Exception)
            {
                mOSVersion = "nd";
            }
        }
        /// <summary>
        /// Formats the exception with ExceptionHelper and puts the description on its own line
        /// above it, then delegates to the string overload; a null or empty description adds
        /// nothing.
        /// </summary>
        public void SaveClientError(string description, Exception ex)
        {
            string exString = ExceptionHelper.ToString(ex);
            if (!string.IsNullOrEmpty(description))
            {
                exString = description + Environment.NewLine + exString;
            }
            SaveClientError(exString);
        }
        /// <summary>
        /// Drains the log by reading the list and replacing the file with an empty list inside one
        /// lock, so a concurrent save cannot land between the two steps and be lost. Any failure
        /// yields null rather than an empty list, so callers must check for null.
        /// </summary>
        public List<ClientErrorEntity> ReadClientErrors()
        {
            try
            {
                List<ClientErrorEntity> lst = null;
                lock (mSyncObj)
                {
                    lst = ReadFromStorage();
                    SaveOnStorage(new List<ClientErrorEntity>());
                }
                return lst;
            }
            catch (Exception)
            {
                return null;
            }
        }       
        /// <summary>
        /// Builds a record stamped with UTC time, the client version and the static OS data. User,
        /// tenant, host name and database source are added only when a user context exists. The
        /// record is then appended to the file, and every exception is swallowed, so logging never
        /// throws to the caller.
        /// </summary>
        public void SaveClientError(string message)
        {
            try
            {
                string version = GetVersionFromClient();
                if (!string.IsNullOrEmpty(version))
                {
                    if(version.ToCharArray().Count(a => a == '.') >=3 ) { return; }
                }
                ClientErrorEntity item = new ClientErrorEntity();
                item.ErrorMessage = message;
                item.ErrorDate = DateTime.UtcNow;
                item.SysRelease = version;
                item.OSVersion = mOSVersion;
                item.Is64BitSystem = mIs64Bit;
                if (UserContextCore.Current != null)
                {
                    item.UserName = UserContextCore.Current.User;
                    item.IdTenant = UserContextCore.Current.IdTenant;
                    item.PcName = Dns.GetHostName();
                    if (UserContextCore.Current.DatabaseInfo != null)
                    {
                        item.DBSource = UserContextCore.Current.DatabaseInfo.DBSource;
                    }
                }
                // Read, add and write happen under one lock so concurrent saves do not overwrite
                // each other's entries.
                lock (mSyncObj)
                {
                    List<ClientErrorEntity> lst = ReadFromStorage();
                    lst.Add(item);
                    SaveOnStorage(lst);                    
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Reads the version text from versione.txt in the folder named by the SearchEstroDllPath
        /// app setting. A missing setting, a missing or blank file, or any error gives null, which
        /// skips the dot check and leaves SysRelease null.
        /// </summary>
        private string GetVersionFromClient()
        {
            try
            {
                string coresoftwarePath = ConfigurationManager.AppSettings["SearchEstroDllPath"];
                if (string.IsNullOrWhiteSpace(coresoftwarePath)) { return null; }
                string versionFile = System.IO.Path.Combine(coresoftwarePath, "versione.txt");
                if (System.IO.File.Exists(versionFile))
                {
                    var version = System.IO.File.ReadAllText(versionFile);
                    if (!string.IsNullOrWhiteSpace(version))
                    {
                        return version.Trim();
                    }
                }
                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Called only while mSyncObj is held; a missing or unreadable file throws to the caller's
        /// catch.
        /// </summary>
        private List<ClientErrorEntity> ReadFromStorage()
        {
            return JsonHelper.Deserialize<List<ClientErrorEntity>>(System.IO.File.ReadAllText(this.mStorage));
        }
        /// <summary>
        /// Serializes the complete list each time, so the file always holds the whole log, never an
        /// appended fragment.
        /// </summary>
        private void SaveOnStorage(List<ClientErrorEntity> errors)
        {
            string jsonValue = JsonHelper.Serialize(errors);
            System.IO.File.Delete(this.mStorage);
            System.IO.File.WriteAllText(this.mStorage, jsonValue);
        }
    }

}
