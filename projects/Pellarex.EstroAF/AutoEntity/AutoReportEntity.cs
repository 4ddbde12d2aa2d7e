/*
 * Report entity whose engine parameters, record selections, group selections and formulas are four
 * serialized DataParameters collections. Clear resets all four together, and templates are copied
 * in through EntityMapper.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.EstroAF.AutoEntity
{
    [DataContract(Namespace = CommonNamespace.EntityNS)]
    public class AutoReportEntity : AbstractReportEntity, Core.IAutoBindableEntity
    {
        public AutoReportEntity()
        {
            // The constructor calls Clear so all four collections start non-null and empty.
            Clear();
        }

        //Parametri IC
        [DataMember]
        public DataParameters EngineParameters { get; set; }
        [DataMember]
        public DataParameters RecordSelections { get; set; }
        [DataMember]
        public DataParameters GroupSelections { get; set; }
        [DataMember]
        public DataParameters Formulas { get; set; }

        public void Clear()
        {
            // Clear assigns new instances rather than emptying the old ones, so references held
            // elsewhere keep their previous contents.
            EngineParameters = new DataParameters();
            RecordSelections = new DataParameters();
            GroupSelections = new DataParameters();
            Formulas = new DataParameters();
        }

        protected override void CopyFromTemplate(AbstractBindableEntity source)
        {
            EntityMapper.Copy(source, this);
        }
        ExtensionsStorage Core.IAutoBindableEntity.Extensions => Extensions;
    }
}
