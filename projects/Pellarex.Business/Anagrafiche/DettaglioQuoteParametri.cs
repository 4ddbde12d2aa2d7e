/*
 * Parameter object pairing IdAnagrafica and IdValidita with a list of RigaQuoteMandati rows; the
 * list stays null until a caller assigns it.
 */
using System.Collections.Generic;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Anagrafiche
{
    public class DettaglioQuoteParametri : GenericParamEntity
    {

        [DataMember()]
        public int IdAnagrafica { get; set; }

        [DataMember()]
        public int IdValidita { get; set; }

        [DataMember()]
        public List<RigaQuoteMandati> DettaglioQuoteMandati { get; set; }

    }
}
