/*
 * Supplies the designer with a sorted list of format names, taken from the current user context
 * when there is one and from a fixed list otherwise.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Designer;
using System.Collections.Generic;
using System.Linq;

namespace Pellarex.EstroAF.WPF.Designer
{
    public class FormatInfoService : IFormatInfoEditor
    {
        public List<string> Read()
        {
            return GetFormatInfoNames();
        }

        private List<string> GetFormatInfoNames()
        {
            List<string> nameList = new List<string>();
            if (UserContext.Current != null)
            {
                // OfType keeps only FormatInfo entries and drops nulls, so only those entries
                // contribute names.
                nameList.AddRange(UserContext.Current.FormatInfoList.OfType<FormatInfo>().Select(a => a.Name));
            }
            else
            {
                // Used only when UserContext.Current is null.
                nameList.AddRange(new string[]{
                "Valuta",
                "Numerico",
                "Intero",
                "Data",
                "Percentuale"});
            }

            // Sorts in ascending order with the default string comparer; for example, the fallback
            // list comes back as Data, Intero, Numerico, Percentuale, Valuta.
            return (from a in nameList.OrderBy(a => a) select a).ToList();
        }
    }
}
