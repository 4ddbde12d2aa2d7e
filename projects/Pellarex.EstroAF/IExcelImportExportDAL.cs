/*
 * Declares reading an xls file into a list of strings and writing such a list to an xls file.
 */
using System.Collections.Generic;

namespace Pellarex.EstroAF
{
    public interface IExcelImportExportDAL
    {
        List<string> FromXls(string xlsFile);
        void ToXls(List<string> listOfJsonEntity, string xlsDestinationFile);
    }
}
