/*
 * Returns the names of properties to serialize, as strings.
 */
using System;
using System.Collections.Generic;

namespace Pellarex.EstroAF.Core
{        
    public interface ISerializeTemplate
    {
        List<String> GetSerializableProperties();
    }
}
