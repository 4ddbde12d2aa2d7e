// Stand-in for the DevExpress WPF pivot grid (assembly DevExpress.Xpf.PivotGrid, namespace
// DevExpress.Xpf.PivotGrid), which no package registry serves. Only the members the project
// calls are here, written from those calls; the grid draws nothing.

using System.Collections.ObjectModel;
using System.Linq;

namespace DevExpress.Xpf.PivotGrid
{
    public class PivotGridFieldCollection : Collection<PivotGridField>
    {
        /// <summary>
        /// The field bound to fieldName (its FieldName, else its Name), or null.
        /// </summary>
        public PivotGridField this[string fieldName]
        {
            get
            {
                return this.FirstOrDefault(f => f.FieldName == fieldName) ?? this.FirstOrDefault(f => f.Name == fieldName);
            }
        }
    }
}
