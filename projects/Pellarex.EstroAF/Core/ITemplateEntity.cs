/*
 * Copies state to and from a TemplateEntity; CopyTo takes an optional string list, slaveList, that
 * defaults to null.
 */
using System.Collections.Generic;

namespace Pellarex.EstroAF.Core
{
    public interface ITemplateEntity
    {
        void CopyTo(TemplateEntity template, List<string> slaveList =null);

        void CopyFrom(TemplateEntity template);

        List<DynamicDateValue> TemplateDynamicValues { get; set; }

    }
}
