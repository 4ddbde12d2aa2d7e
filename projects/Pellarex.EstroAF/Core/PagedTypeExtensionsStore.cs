/*
 * Process-wide store of per-tenant field extensions, keyed by the current user context's tenant
 * id. Set replaces the current tenant's whole list. Get filters that list down to one type and
 * turns each entry into a FieldColumnInfo with max length 0, and Extensions returns the list as
 * stored.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace Pellarex.EstroAF.Core
{
    public class PagedTypeExtensionsStore
    {
        public List<FieldColumnInfo> Get(Type type)
        {
            var currentUserContext = UserContextCore.Current;
            // Returns null when there is no user context or nothing is stored for the tenant.
            if (currentUserContext == null || !mExtensions.TryGetValue(currentUserContext.IdTenant, out var extensionsCurrent) || extensionsCurrent == null)
            {
                return null;
            }

            // Example: "Ns.Row, MyAsm, Version=..., Culture=..." keeps only "Ns.Row, MyAsm", which
            // becomes "ns.row,myasm". Stored names also lose their spaces and are compared
            // ignoring case, so they match.
            var parts = type.AssemblyQualifiedName.Split(',');
            var qualifiedName = parts[0] + "," + parts[1];//togliamo la versione
            qualifiedName = qualifiedName.Replace(" ", "").ToLower();
            var currentTypeExtensions = extensionsCurrent.Where(a => string.Equals(a.RowQualifiedName.Replace(" ", string.Empty), qualifiedName, StringComparison.OrdinalIgnoreCase)).ToList();
            if (currentTypeExtensions.Count == 0) return null;
            var result = new List<FieldColumnInfo>();
            foreach (var ext in currentTypeExtensions)
            {
                // The DataType enum name is turned into a CLR type through DBHelper.
                result.Add(new FieldColumnInfo(ext.FieldName, DBHelper.GetTypeFromDBDataType(ext.DataType.ToString()), 0));
            }
            return result;
        }

        private readonly ConcurrentDictionary<int, List<PagedTypeExtension>> mExtensions = new ConcurrentDictionary<int, List<PagedTypeExtension>>();

        public void Set(List<PagedTypeExtension> extensions)
        {
            // Needs a non-null user context and replaces rather than merges the tenant's previous
            // list.
            mExtensions[UserContextCore.Current.IdTenant] = extensions;
        }

        public List<PagedTypeExtension> Extensions
        {
            get
            {
                var currentUserContext = UserContextCore.Current;
                return currentUserContext == null || !mExtensions.TryGetValue(currentUserContext.IdTenant, out var extensionsCurrent) ? null : extensionsCurrent;

            }
        }

        public static PagedTypeExtensionsStore Current { get; } = new PagedTypeExtensionsStore();
    }
}
