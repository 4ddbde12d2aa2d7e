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

            pars.Add(new DataParameter("@pIDTenant", DataType.Int, UserContextCore.Current.IdTenant));
            string filterExtra = string.Empty;
            if (!string.IsNullOrWhiteSpace(param.Filter))
            {
                var filterParts = param.Filter.Split(' ');
                if (filterParts.Length > 0)
                {
                    foreach (var item in filterParts)
                    {
                        pars.Add(new DataParameter("@Filtro", DataType.String, "%" + item + "%"));
                    }

                    filterExtra = $" AND (UserName LIKE @Filtro OR Description LIKE @Filtro)";
                }
            }

            string filter;
            filter = $"SELECT UserName as Nome, Description as RagioneSociale, Mail FROM Users WHERE IDTenant = @pIDTenant" + filterExtra;

            return db.ExecuteRead<List<AddressBookEntity>>(filter, pars);
        }
    }
}
