/*
 * Lists the users of the current tenant as address book entries, with an optional free-text
 * filter. The filter is split on spaces, and each word becomes its own bound parameter, so the
 * words never go into the SQL text. A user matches when any one word occurs anywhere in its
 * UserName or Description.
 */
using Pellarex.EstroAF.Core;
using System;
using System.Collections.Generic;

namespace Pellarex.EstroAF.Engines
{
    public class AddressBookUserEngine
    {
        public List<AddressBookEntity> GetUser(AddressBookGetPageParams param)
        {
            var pars = new DataParameters();
            var db = DataDBFactory.DBCreate(ConfigurationManager.ConnectionStrings["AppConfig"].ConnectionString);

            // The tenant always comes from UserContextCore.Current, so callers cannot read users
            // of another tenant through param.
            pars.Add(new DataParameter("@pIDTenant", DataType.Int, UserContextCore.Current.IdTenant));
            string filterExtra = string.Empty;
            if (!string.IsNullOrWhiteSpace(param.Filter))
            {
                var filterParts = param.Filter.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (filterParts.Length > 0)
                {
                    int i = 0;
                    var conditions = new List<string>();
                    foreach (var item in filterParts)
                    {
                        // Each word gets a numbered parameter wrapped in % for a contains-match.
                        // For example, "ros bian" gives @Filtro0 = "%ros%" and @Filtro1 =
                        // "%bian%", and filterExtra becomes " AND (UserName LIKE @Filtro0 OR
                        // Description LIKE @Filtro0 OR UserName LIKE @Filtro1 OR Description LIKE
                        // @Filtro1)".
                        pars.Add(new DataParameter("@Filtro" + i, DataType.String, "%" + item + "%"));
                        conditions.Add($"UserName LIKE @Filtro{i} OR Description LIKE @Filtro{i}");
                        i++;
                    }

                    filterExtra = $" AND ({string.Join(" OR ", conditions)})";
                }
            }

            string filter;
            filter = $"SELECT UserName as Nome, Description as RagioneSociale, Mail FROM Users WHERE IDTenant = @pIDTenant" + filterExtra;

            return db.ExecuteRead<List<AddressBookEntity>>(filter, pars);
        }
    }
}
