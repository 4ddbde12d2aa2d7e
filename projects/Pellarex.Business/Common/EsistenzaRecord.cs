/*
 * Declares a cachable entity that adds no members to its EntityDataInfoBase base.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Common
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    [EDICachable(CardItemNames = new String[] { "VersamentoIva" })]
    public class EsistenzaRecord : EntityDataInfoBase
    {
        public EsistenzaRecord() { }

    }
}
