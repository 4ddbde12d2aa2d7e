/*
 * Holds one document property, a code and a description, both with protected setters.
 */
#region using directives

using System.Runtime.Serialization;
using Pellarex.EstroAF;

#endregion

namespace Pellarex.Common
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ProprietaDocumento : EntityDataInfoBase
    {
        #region Properties

        /// <summary>
        /// The DataMember names PD01 and PD02 replace the property names in the serialized
        /// contract, so renaming the properties leaves that contract unchanged.
        /// </summary>
        [DataMember(Name = "PD01")]
        [Column(Name = "CodProprieta")]
        public string CodiceProprieta { get; protected set; }

        [DataMember(Name = "PD02")]
        [Column(Name = "Descrizione")]
        public string Descrizione { get; protected set; }

        #endregion

        public ProprietaDocumento()
        {
        }
    }
}
