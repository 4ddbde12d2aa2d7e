/*
 * Analytic-document properties type that adds no members to ProprietaDocumento and only calls its
 * base constructor explicitly.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace Pellarex.Common
{
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class ProprietaDocumentoAnalitico : ProprietaDocumento
    {
        #region Public Constructors

        public ProprietaDocumentoAnalitico() : base() { }

        #endregion Public Constructors
    }
}
