#region UTILIZZO

/*

	Questo oggetto viene creato dopo la fase di autentucazione dell'utente e contiene delle informazioni sulla sessione
	corrente.

*/
#endregion

using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Provider;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Security.Claims;
using System.Security.Principal;
using System.Threading;

namespace Pellarex.EstroAF
{
    /// <summary>
    /// Holds the session data of an authenticated user: a list of key/value entries with lowercased
    /// keys, plus number and date formats, area and menu security lists, rights, database info and
    /// UI settings, and it serves as the thread's IPrincipal. Most typed properties, such as the
    /// user, client, application date and tenant ids, read an entry through GetData and cast it, so
    /// they fail or return null when the key was never stored. Entries added through
    /// IUserContext.SetData are protected, and later public SetData or RemoveData calls on that key
    /// throw, while entries added by the public SetData stay writable. Current picks the static
    /// context first, then the thread principal or a cached context. Serialization helpers send a
    /// reduced copy without area security and rights.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    [KnownType(typeof(MessageList))]
    [KnownType(typeof(MessageItem))]
    [KnownType(typeof(DatabaseInfo))]
    public sealed class UserContext : IUserContext, IPrincipal, IEnumerable<StoreContextValue>, System.Collections.IEnumerable
    {

        #region CAMPI PRIVATI

        /// <summary>
        /// Key of the user name entry; every key is lowercased on each access, so "User" and "user"
        /// reach the same entry.
        /// </summary>
        private const string USER_KEY = "User";

        /// <summary>
        /// Entry holding the semicolon-separated group names that IsInRole splits.
        /// </summary>
        private const string GROUP_LIST_KEY = "GroupList";

        /// <summary>
        /// Entry holding a DateTime that DataApplicazione casts; date formulas and most dynamic
        /// dates are relative to it.
        /// </summary>
        private const string APPLICATION_DATE = "DataApp";
        private const string LICENCE_INFO = "LicenceInfo";
        /// <summary>
        /// Entry holding a string of '0'/'1' flags that IsModuleActive reads by position.
        /// </summary>
        private const string MODULE_INFO = "ModuleInfo";

        private const string   CLIENT_KEY = "Client";
        private const string  SERVER_KEY = "Server";
        private const string GOOGLE_ID = "GoogleID";
        private const string CONTEXT_KEY = "Context";

        /// <summary>
        /// 1-based character positions in the module string; for example SECURITY makes
        /// IsModuleActive test the 99th character.
        /// </summary>
        private const int DATAQUERY = 94;
        private const int      SDP = 98;
        private const int SECURITY = 99;
        private const int SCHPROCESSI = 89;


        /// <summary>
        /// Entries read as int by IdTenant and IdDeployment; the unboxing cast throws if the entry
        /// is missing or holds another type.
        /// </summary>
        private const string IDTENANT = "IdTenant";
        private const string IDDEPLOYMENT = "IdDeployment";


        /// <summary>
        /// The entry store behind GetData, SetData, RemoveData, ExistData and enumeration; GetData
        /// and the public SetData take the SyncObject lock around their lookups, the other
        /// accessors do not.
        /// </summary>
        [DataMember(Name = "C1")]
        private List<StoreContextValue> mDataList = null;
        /// <summary>
        /// Filled with default formats by the constructor and replaceable through FormatInfoList.
        /// </summary>
        [DataMember(Name = "C3")]
        private FormatInfoList mFormatInfoList = null;

        /// <summary>
        /// Not a data member, so after deserialization it is null until SyncObject first creates
        /// it.
        /// </summary>
        private object mSyncObject = null;

        #region Proprietà di accesso ai sublist


        /// <summary>
        /// Copied into the reduced contexts built by the serialization helpers.
        /// </summary>
        [DataMember(Name = "C4")]
        public string RagioneSociale { get; set; }



        #endregion

        /// <summary>
        /// Area, menu and rights data are set only through the IUserContext setters, which require
        /// a non-null provider.
        /// </summary>
        [DataMember(Name = "C5")]
        private List<AreaSecurity> mAreaSecurityList = null;
        [DataMember(Name = "C10")]
        private List<MenuSecurity> mMenuSecurityList = null;
        [DataMember(Name = "C6")]
        private Rights mRights = null;
        /// <summary>
        /// Shared by all threads; when non-null it takes precedence over the thread principal in
        /// Current.
        /// </summary>
        private static UserContext mCurrent = null;


        #endregion

        #region Property

        /// <summary>
        /// The serialized copies keep only its DBSource.
        /// </summary>
        [DataMember(Name = "C7")]
        public DatabaseInfo DatabaseInfo { get; set; }

        /// <summary>
        /// Created on first read, because a data-contract deserializer does not run the constructor
        /// and would leave the lock object null.
        /// </summary>
        private object SyncObject
        {
            get
            {
                if (mSyncObject == null)
                {
                    mSyncObject = new object();
                }
                return mSyncObject;
            }
        }

        #endregion

        #region Construttori


        /// <summary>
        /// Seeds the formats: percentage, currency and numeric use 2 decimals with "," as the
        /// decimal and "." as the group separator, integers use 0 decimals and no group separator,
        /// dates use dd/MM/yyyy and HH:mm:ss.
        /// </summary>
        internal UserContext()
        {
            mDataList = new List<StoreContextValue>();
            DatabaseInfo = new DatabaseInfo();

            mFormatInfoList = new FormatInfoList();
            mFormatInfoList.Add("Percentuale", new FormatInfo { DecimalNumber = 2, Symbol = "%", NumberDecimalSeparator = ",", NumberGroupSeparator = "." });
            mFormatInfoList.Add("Valuta", new FormatInfo { DecimalNumber = 2, Symbol = "€", NumberDecimalSeparator = ",", NumberGroupSeparator = "." });
            mFormatInfoList.Add("Numerico", new FormatInfo { DecimalNumber = 2, Symbol = "", NumberDecimalSeparator = ",", NumberGroupSeparator = "." });
            mFormatInfoList.Add("Intero", new FormatInfo { DecimalNumber = 0, Symbol = "", NumberDecimalSeparator = ",", NumberGroupSeparator = "" });
            mFormatInfoList.Add("Data", new FormatInfo { DateSeparator = "/", ShortDatePattern = "dd/MM/yyyy", TimeSeparator = "-", ShortTimePattern = "HH:mm:ss" });
        }

        #endregion

        #region Metodi pubblici

        /// <summary>
        /// Serializes a reduced copy of Current and gzips it; the copy shares the data list and
        /// format list by reference. Unlike the next method it dereferences Current without a
        /// check, so it throws when no context is available.
        /// </summary>
        internal static string SerializeForWCF()
        {
            return Core.GzipHelper.Zip(SerializeHelper.DataContractSerialize(new UserContext { mAreaSecurityList = null, mRights = null, DatabaseInfo = new DatabaseInfo { DBSource = Current.DatabaseInfo.DBSource }, mFormatInfoList = Current.mFormatInfoList, mDataList = Current.mDataList, RagioneSociale = Current.RagioneSociale }, false));
        }

        /// <summary>
        /// Same reduced copy as SerializeForWCF but uncompressed, and null when there is no current
        /// context.
        /// </summary>
        internal static string SerializeForJsonVisionRPC()
        {
            if (Current == null)
            {
                return null;
            }
            else
            {
                return SerializeHelper.DataContractSerialize(new UserContext { mAreaSecurityList = null, mRights = null, DatabaseInfo = new DatabaseInfo { DBSource = Current.DatabaseInfo.DBSource }, mFormatInfoList = Current.mFormatInfoList, mDataList = Current.mDataList, RagioneSociale = Current.RagioneSociale }, false);
            }
        }

        /// <summary>
        /// Passing null makes Current fall back to the thread principal lookup.
        /// </summary>
        internal static void SetCurrentClientContext(UserContext context)
        {
            mCurrent = context;
        }

        #endregion

        #region IUserContext


        /// <summary>
        /// Casts to the interface so the explicit implementations below can call one another.
        /// </summary>
        IUserContext iThis
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// The provider is only checked for null, not stored; the list itself may be null.
        /// </summary>
        void IUserContext.SetAreaSecurityList(AbstractContextProvider provider, List<AreaSecurity> list)
        {
            if (provider == null)
            {
                throw new ArgumentNullException();
            }
            mAreaSecurityList = list;
        }

        void IUserContext.SetMenuSecurityList(AbstractContextProvider provider, List<MenuSecurity> list)
        {
            if (provider == null)
            {
                throw new ArgumentNullException();
            }
            mMenuSecurityList = list;
        }

        List<AreaSecurity> IUserContext.AreaSecurityList
        {
            get
            {
                return mAreaSecurityList;
            }
        }

        List<MenuSecurity> IUserContext.MenuSecurityList
        {
            get
            {
                return mMenuSecurityList;
            }
        }
        /// <summary>
        /// Same rule as the list setters: a null provider throws ArgumentNullException with no
        /// parameter name.
        /// </summary>
        void IUserContext.SetRights(AbstractContextProvider provider, Rights rights)
        {
            if (provider == null)
            {
                throw new ArgumentNullException();
            }
            mRights = rights;
        }

        Rights IUserContext.UserSecurity
        {
            get
            {
                return mRights;
            }
        }

        /// <summary>
        /// Each of these four flags tests a fixed position in the module string through
        /// IsModuleActive.
        /// </summary>
        bool IUserContext.DATAQUERYEnabled
        {
            get
            {
                return iThis.IsModuleActive(DATAQUERY);
            }
        }

        bool IUserContext.SDPEnabled
        {
            get
            {
                return iThis.IsModuleActive(SDP);
            }
        }

        bool IUserContext.SecurityEnabled
        {
            get
            {
                return iThis.IsModuleActive(SECURITY);
            }
        }

        bool IUserContext.SCHSchedulerEnabled
        {
            get
            {
                return iThis.IsModuleActive(SCHPROCESSI);
            }
        }

        /// <summary>
        /// Enum values are stored as int. An existing unprotected entry is updated in place and
        /// stays unprotected; a new entry is added as protected, so for example after
        /// SetData(provider, "IdTenant", 5) a public SetData("IDTENANT", 6) throws "Protected key".
        /// The provider is not checked here and no lock is taken.
        /// </summary>
        void IUserContext.SetData(AbstractContextProvider provider, string key, object value)
        {
            if (value != null && value.GetType().IsEnum)
            {
                value = Convert.ToInt32(value);
            }

            StoreContextValue item = null;
            key = key.ToLower();
            item = mDataList.FirstOrDefault(a => a.Key == key);
            if (item != null)
            {
                if (item.IsProtected)
                {
                    throw new Exception("Protected key");
                }
                item.value = value;
                return;
            }

            mDataList.Add(new StoreContextValue { Key = key, value = value, IsProtected = true });
        }

        /// <summary>
        /// positionIdx is 1-based: with "0010" and positionIdx 3, Substring(2, 1) is "1", so the
        /// result is true. A missing or empty string gives false, but a string shorter than
        /// positionIdx or a position of 0 makes Substring throw ArgumentOutOfRangeException.
        /// </summary>
        bool IUserContext.IsModuleActive(int positionIdx)
        {
            var licenceInfo = (string)GetData(MODULE_INFO);
            if (licenceInfo == null || licenceInfo == "")
            {
                return false;
            }

            if (licenceInfo.Substring(positionIdx - 1, 1) == "1")
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Areas with no entry get a new AreaSecurity allowing every action. Matching is
        /// case-sensitive, and the lookup throws if the area list was never set.
        /// </summary>
        AreaSecurity IUserContext.GetSecurity(string area)
        {
            var item = mAreaSecurityList.FirstOrDefault(a => a.Area.Equals(area));
            if (item == null)
            {
                return new AreaSecurity { Area = area, ActionDelete = true, ActionExecute = true, ActionInsert = true, ActionModify = true, ActionPrint = true };
            }
            return item;
        }


        /// <summary>
        /// Grants access when there is no menu list, no matching item or an unrecognized action.
        /// Menu names match case-insensitively, while action names must match exactly, such as
        /// "Insert".
        /// </summary>
        bool IUserContext.GetUserMenuSecurity(string menuItem, string action)
        {
            if (mMenuSecurityList == null)
            {
                return true;
            }

            var security = mMenuSecurityList.FirstOrDefault(a => a.MenuItem.ToLower() == menuItem.ToLower());
            if (security == null)
            {
                return true;
            }
            switch (action)
            {
                case "Insert":
                    return security.ActionInsert;
                case "Delete":
                    return security.ActionDelete;
                case "Execute":
                    return security.ActionExecute;
                case "Modify":
                    return security.ActionModify;
                case "Print":
                    return security.ActionPrint;
                default:
                    return true;
            }
        }

        /// <summary>
        /// Most cases are relative to DataApplicazione. StartDateOfNextMonth moves the first of the
        /// month forward one month, so month 12 rolls into January of the next year.
        /// LastDayOfPreviousPeriod steps one day back from the first of the month, which handles
        /// month lengths and leap years. Fiscal-year cases cast stored entries and throw if those
        /// are missing. Unlisted values return DBHelper.NullDateValue.
        /// </summary>
        DateTime IUserContext.ResolveDynamicDate(DynamicDateValues dynamicDateValue)
        {
            switch (dynamicDateValue)
            {
                case DynamicDateValues.FirstDayOfMonth:
                    return (DateTime)ResolveFormula("$meseinizio");
                case DynamicDateValues.LastDayOfMonth:
                    return (DateTime)ResolveFormula("$mesefine");
                case DynamicDateValues.FirstDayOfFiscalYear:
                    return (DateTime)GetData("DataInizioEsercizio");
                case DynamicDateValues.LastDayOfFiscalYear:
                    return (DateTime)GetData("DataFineEsercizio");
                case DynamicDateValues.FirstDayOfYear:
                    return (DateTime)ResolveFormula("$annoinizio");
                case DynamicDateValues.LastDayOfYear:
                    return (DateTime)ResolveFormula("$annofine");
                case DynamicDateValues.AppDate:
                    return DataApplicazione;
                case DynamicDateValues.NextWeek:
                    return DataApplicazione.AddDays(7);
                case DynamicDateValues.NextMonth:
                    return DataApplicazione.AddMonths(1);
                case DynamicDateValues.StartDateOfNextMonth:
                    return new DateTime(DataApplicazione.Year, DataApplicazione.Month, 1).AddMonths(1);
                case DynamicDateValues.MinDate:
                    return DBHelper.MinValidDate;
                case DynamicDateValues.MaxDate:
                    return System.Data.SqlTypes.SqlDateTime.MaxValue.Value;
                case DynamicDateValues.Yesterday:
                    return DataApplicazione.AddDays(-1);
                case DynamicDateValues.Tomorrow:
                    return DataApplicazione.AddDays(1);
                case DynamicDateValues.FirstDayOfLastMonth:
                    return new DateTime(DataApplicazione.Year, DataApplicazione.Month, 1).AddMonths(-1);
                case DynamicDateValues.TodayAddYear1:
                    return DataApplicazione.AddYears(1);
                case DynamicDateValues.LastDayOfPreviousPeriod:
                    return new DateTime(DataApplicazione.Year, DataApplicazione.Month, 1).AddDays(-1);
            }
            return DBHelper.NullDateValue;
        }

        /// <summary>
        /// Only the four month and year bounds use the given date; every other value ignores it and
        /// is resolved from the application date.
        /// </summary>
        DateTime IUserContext.ResolveDynamicDate(DynamicDateValues dynamicDateValue, DateTime date)
        {

            switch (dynamicDateValue)
            {
                case DynamicDateValues.FirstDayOfMonth:
                    return (DateTime)ResolveFormula("$meseinizio", date);
                case DynamicDateValues.LastDayOfMonth:
                    return (DateTime)ResolveFormula("$mesefine", date);
                case DynamicDateValues.FirstDayOfYear:
                    return (DateTime)ResolveFormula("$annoinizio", date);
                case DynamicDateValues.LastDayOfYear:
                    return (DateTime)ResolveFormula("$annofine", date);
            }

            return iThis.ResolveDynamicDate(dynamicDateValue);
        }

        /// <summary>
        /// Not a data member, so it is not carried by serialization.
        /// </summary>
        string IUserContext.RequestID
        {
            get;
            set;
        }

        /// <summary>
        /// Serialized as C8; the public License property reads it through the interface.
        /// </summary>
        [DataMember(Name = "C8")]
        LicenseEntry IUserContext.License
        {
            get;
            set;
        }

        int IUserContext.IdTenant
        {
            get
            {
                return (int)GetData(IDTENANT);
            }
        }

        int IUserContext.IdDeployment
        {
            get
            {
                return (int)GetData(IDDEPLOYMENT);
            }
        }


        /// <summary>
        /// ExistData is checked first so a missing key gives false instead of failing the bool
        /// cast; an entry stored as null would still make the cast throw.
        /// </summary>
        bool IUserContext.IsPrivateCloud
        {
            get
            {
                return ExistData("IsPrivateCloud") && (bool)GetData("IsPrivateCloud");
            }
        }




        #endregion

        #region Public Property

        /// <summary>
        /// Logs a trace on every read. Without a static context it takes the thread principal if it
        /// is a UserContext; if the principal is instead a ClaimsPrincipal with an authenticated
        /// "Forms" identity, the context is read from the cache under that identity's name. If
        /// neither applies, the result is null.
        /// </summary>
        public static UserContext Current
        {
            get
            {
                Log.TraceUserContextCurrent();

                // Verifichiamo se c'è un contesto utilizzato da Estro o se ci troviamo sul server Estro WebArchitecture
                if (mCurrent == null)
                {
                    var resut = Thread.CurrentPrincipal as UserContext;
                    var p = Thread.CurrentPrincipal as ClaimsPrincipal;
                    if (p != null)
                    {
                        var ci = p.Identities.FirstOrDefault(i => i.AuthenticationType == "Forms");
                        if (ci != null && ci.IsAuthenticated)
                        {
                            resut = Core.CacheManager.Get<UserContext>(typeof(UserContext), ci.Name);
                        }
                    }
                    return resut;
                }
                else
                {
                    return mCurrent;
                }
            }
        }

        /// <summary>
        /// The cast throws if the application date entry was never stored.
        /// </summary>
        public DateTime DataApplicazione
        {
            get
            {
                return (DateTime)GetData(APPLICATION_DATE);
            }
        }

        public string User
        {
            get
            {
                return (string)GetData(USER_KEY);
            }
            }

        public string Client
        {
            get
            {
                return (string)GetData(CLIENT_KEY);
            }
        }

        public string Server
        {
            get
            {
                return (string)GetData(SERVER_KEY);
            }
        }

        public string GoogleID
        {
            get
            {
                return (string)GetData(GOOGLE_ID);
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Returns null both for a missing key and for a stored null; use ExistData to tell them
        /// apart. A null key throws on ToLower.
        /// </summary>
        public object GetData(string key)
        {
            key = key.ToLower();
            StoreContextValue item = null;

            lock (SyncObject)
            {
                item = mDataList.FirstOrDefault(a => a.Key == key);
            }

            if (item != null)
            {
                return item.value;
            }

            // Not found
            return null;
        }

        /// <summary>
        /// Same steps as IUserContext.SetData, but new entries are unprotected and can later be
        /// overwritten or removed. Because enums are stored as int, GetData returns the boxed
        /// number, not the enum.
        /// </summary>
        public void SetData(string key, object value)
        {
            if (value != null && value.GetType().IsEnum)
            {
                value = Convert.ToInt32(value);
            }

            StoreContextValue item = null;
            key = key.ToLower();

            lock (SyncObject)
            {
                item = mDataList.FirstOrDefault(a => a.Key == key);
            }
            if (item != null)
            {
                if (item.IsProtected)
                {
                    throw new Exception("Protected key");
                }
                item.value = value;
                return;
            }

            // mSyncObject is used directly here because the earlier SyncObject read has already
            // created it.
            lock (mSyncObject)
            {
                mDataList.Add(new StoreContextValue { Key = key, value = value, IsProtected = false });
            }
        }

        /// <summary>
        /// A missing key is ignored, while a protected entry makes it throw.
        /// </summary>
        public void RemoveData(string key)
        {
            key = key.ToLower();
            var item = mDataList.FirstOrDefault(a => a.Key == key);
            if (item != null)
            {
                if (item.IsProtected)
                {
                    throw new Exception("Protected key");
                }
                mDataList.Remove(item);
            }
        }

        /// <summary>
        /// True whenever the key exists, even if its stored value is null.
        /// </summary>
        public bool ExistData(string key)
        {
            StoreContextValue item = null;
            key = key.ToLower();
            item = mDataList.FirstOrDefault(a => a.Key == key);
            if (item != null)
            {
                return true;
            }

            // Not found

            return false;
        }

        /// <summary>
        /// Case-insensitive match against the entries of the semicolon-separated GroupList string.
        /// For example, "sales" matches "Admin;Sales".
        /// </summary>
        public bool IsInRole(string groupName)
        {
            // Without a group list the user is in no role.
            var list = (string)GetData(GROUP_LIST_KEY);
            if (list != null)
            {
                return list.Split(';').Any(g => string.Equals(g.Trim(), groupName, StringComparison.OrdinalIgnoreCase));
            }
            return false;
        }


        /// <summary>
        /// An empty string is not a formula; a null value throws on CompareTo.
        /// </summary>
        public bool IsFormula(string value)
        {
            if (value.CompareTo("") == 0)
            {
                return false;
            }
            return value.Substring(0, 1) == "$";
        }

        public object ResolveFormula(string key)
        {
            return ResolveFormula(key, DataApplicazione);
        }

        /// <summary>
        /// Keys are case-insensitive. "$anno", "$mese" and "$giorno" return boxed ints, and
        /// "$mesefine" uses DaysInMonth, so February of a leap year ends on day 29. Any other key
        /// has every "$" removed and is read as stored data, so "$Cliente" returns
        /// GetData("Cliente").
        /// </summary>
        private object ResolveFormula(string key, DateTime date)
        {
            switch (key.ToLower())
            {
                case "$anno":
                    return date.Year;
                case "$mese":
                    return date.Month;
                case "$giorno":
                    return date.Day;
                case "$oggi":
                    return date;
                case "$meseinizio":
                    var month = (short)date.Month;
                    var day = (short)1;
                    return new DateTime(date.Year, month, day);
                case "$mesefine":
                    month = (short)date.Month;
                    var year = (short)date.Year;
                    day = (short)DateTime.DaysInMonth(year, month);
                    return new DateTime(year, month, day);
                case "$annoinizio":
                    day = 1;
                    month = 1;
                    return new DateTime(date.Year, month, day);
                case "$annofine":
                    day = 31;
                    month = 12;
                    return new DateTime(date.Year, month, day);
                default:
                    return GetData(key.Replace("$", ""));
            }
        }

        #endregion

        #region IPrincipal

        /// <summary>
        /// Returns a new EstroUserIdentity on every read.
        /// </summary>
        public IIdentity Identity
        {
            get
            {
                return new EstroUserIdentity();
            }
        }


        #endregion

        /// <summary>
        /// Setting it replaces the defaults seeded by the constructor.
        /// </summary>
        public FormatInfoList FormatInfoList
        {
            get
            {
                return mFormatInfoList;
            }
            set
            {
                mFormatInfoList = value;
            }
        }


        #region IEnumerable

        /// <summary>
        /// Yields the live entries, so their values and protection flags can be changed through
        /// them, and adding or removing entries while enumerating throws InvalidOperationException.
        /// </summary>
        IEnumerator<StoreContextValue> IEnumerable<StoreContextValue>.GetEnumerator()
        {
            return mDataList.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return mDataList.GetEnumerator();
        }

        #endregion

        public LicenseEntry License
        {
            get
            {
                return iThis.License;
            }
        }

        #region UI

        /// <summary>
        /// Serialized as C9; stays null until SetUserSettings is called.
        /// </summary>
        [DataMember(Name = "C9")]
        private UIUserSettings mUserSettings = null;

        UIUserSettings IUserContext.UserSettings
        {
            get
            {
                return mUserSettings;
            }
        }

        /// <summary>
        /// Stores a clone, then copies State from the argument so the stored state matches the
        /// caller's whatever Clone does; a null argument throws.
        /// </summary>
        void IUserContext.SetUserSettings(UIUserSettings settings)
        {
            mUserSettings = (UIUserSettings)settings.Clone();
            mUserSettings.State = settings.State;
        }

        #endregion


    }
}
