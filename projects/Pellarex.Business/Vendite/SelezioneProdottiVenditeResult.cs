/*
 * A sales result that exposes the inherited Righe as a typed list. KnownType lets
 * RigaDocumentoVenditaResult items pass through serialization.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Pellarex.Operativi;

namespace Pellarex.Vendite
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    [KnownType(typeof(RigaDocumentoVenditaResult))]
    public class SelezioneProdottiVenditeResult : SelezioneProdottiResult
    {
        public SelezioneProdottiVenditeResult()
        {
        }

        /// <summary>
        /// Cast throws InvalidCastException for any item that is not a RigaDocumentoVenditaResult.
        /// Each read builds a new list, so edits to that list leave Righe unchanged.
        /// </summary>
        public List<RigaDocumentoVenditaResult> RigheDocumentoVenditaResult => this.Righe.Cast <RigaDocumentoVenditaResult>().ToList();
    }
}
