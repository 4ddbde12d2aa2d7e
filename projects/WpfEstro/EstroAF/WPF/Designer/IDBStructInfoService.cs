/*
 * Database structure lookup: GetTables lists table names and GetColumns returns column info for
 * one named table.
 */
using System;
using System.Collections.Generic;

namespace Pellarex.EstroAF.WPF.Designer
{
    public interface IDBStructInfoService
    {
        List<String> GetTables();

        List<Pellarex.EstroAF.Core.FieldColumnInfo> GetColumns(String tableName);
    }
}
