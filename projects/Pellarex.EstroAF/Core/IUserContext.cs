/*
 * Extends IPrincipal with user, client, database, license, tenant and deployment details, area and
 * menu security lists, rights, feature flags and UI settings. Keyed data of any type is stored and
 * read through SetData, GetData and ExistData. The setters for rights and security lists take an
 * AbstractContextProvider, and ResolveDynamicDate turns a DynamicDateValues into a DateTime, with
 * or without a reference date.
 */
using Pellarex.EstroAF.Interfaces.Core;
using Pellarex.EstroAF.Provider;
using System;
using System.Collections.Generic;
using System.Security.Principal;

namespace Pellarex.EstroAF.Core
{
    public interface IUserContext : IPrincipal
    {
        string RequestID { get; set; }

        string User { get; }

        string Client { get; }
        DatabaseInfo DatabaseInfo { get; set; }

        bool ExistData(string key);

        /// <summary>
        /// The new keyword hides IPrincipal.Identity, so which member runs depends on whether the
        /// reference is typed as IUserContext or as IPrincipal.
        /// </summary>
        new System.Security.Principal.IIdentity Identity { get; }

        List<AreaSecurity> AreaSecurityList { get; }

        List<MenuSecurity> MenuSecurityList { get; }

        Rights UserSecurity { get; }

        bool SDPEnabled { get; }

        bool DATAQUERYEnabled { get; }

        bool SecurityEnabled { get; }

        bool SCHSchedulerEnabled { get; }

        void SetRights(AbstractContextProvider provider, Rights rights);
        void SetAreaSecurityList(AbstractContextProvider provider, List<AreaSecurity> list);
        void SetMenuSecurityList(AbstractContextProvider provider, List<MenuSecurity> list);

        object GetData(string key);

        /// <summary>
        /// One SetData overload takes a provider and one does not, so keyed data can be set either
        /// way.
        /// </summary>
        void SetData(AbstractContextProvider provider, string key, object value);

        void SetData(string key, object value);

        bool IsModuleActive(int positionIdx);

        AreaSecurity GetSecurity(string area);

        bool GetUserMenuSecurity(string menuItem, string action);

        DateTime ResolveDynamicDate(DynamicDateValues dynamicDateValue, DateTime date);

        DateTime ResolveDynamicDate(DynamicDateValues dynamicDateValue);

        LicenseEntry License { get; set; }

        int IdTenant { get; }

        int IdDeployment { get; }

        UIUserSettings UserSettings { get; }
        
        void SetUserSettings(UIUserSettings settings);

        bool IsPrivateCloud { get; }
    }
}
