/*
 * Carries a stored procedure name, its parameters and up to six sort clauses, which a
 * customization hook may rewrite before a temp table is created.
 */
using System;
using System.Reflection;
using System.ComponentModel;

namespace Pellarex.EstroAF.Engines
{
    public class CustomSpOptions
    {
        public CustomSpOptions()
        {
                
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public CustomSpOptions(String[] arOrderBy)
        {
            if (arOrderBy != null)
            {
                Type type = typeof(CustomSpOptions);

                // Copies by position into OrderBy1 to OrderBy5 only. An array of three sets
                // OrderBy1 to OrderBy3 and leaves the rest null, entries past the fifth are
                // ignored, and OrderBy6 is never set here.
                for (int i = 1; i <= arOrderBy.Length && i <= 5; i++)
                {
                    // ciclo per le proprietà che iniziano per orderby
                    PropertyInfo info = type.GetProperty("OrderBy" + i, BindingFlags.Instance | BindingFlags.Public);
                    if (info == null)
                    {
                        break;
                    }
                    info.SetValue(this, arOrderBy[i - 1]);
                }
            }
        }

        public String StoredProcedure { get; set; }
        public DataParameters Parameters { get; set; }
        public String OrderBy1 { get; set; }
        public String OrderBy2 { get; set; }
        public String OrderBy3 { get; set; }
        public String OrderBy4 { get; set; }
        public String OrderBy5 { get; set; }
        public String OrderBy6 { get; set; }
    }
}
