/*
 * Three filter enums: the kinds of data query filter, the narrower Excel data query set, which
 * adds Boolean, and that Boolean filter's Si/No values.
 */
using System;

namespace Pellarex.EstroAF.Core
{
    public enum DataQueryFilterType
    {
        Text,
        MultipleSelection,
        Currency,
        Numeric,
        Integer,
        Date,
        Time,
        ESCode,
        SingleSelection,
        Datalist,
        Dropbox,
    }

    public enum ExcelDataQueryFilterType
    {
        Text,
        ESCode,
        Currency,
        Numeric,
        Integer,
        Date,
        Time,
        Boolean
    }

    public enum ExcelDataQueryBooleanFilter
    { 
        Si,
        No
    }
}
