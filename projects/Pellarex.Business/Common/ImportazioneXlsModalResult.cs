/*
 * Plain result holder with two JSON strings and a dictionary of string lists that starts empty
 * rather than null.
 */
using System.Collections.Generic;

namespace Pellarex.Common
{
    public class ImportazioneXlsModalResult
    {
        public string JsonResult { get; set; }
        public string OriginalJSON { get; set; }
        public Dictionary<string, List<string>> ProprietaValorizzateExcel { get; set; } = new Dictionary<string, List<string>>();
    }
}
