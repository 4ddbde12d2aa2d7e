/*
 * Data-contract result entity that carries a single Codice string, returned by the detail-code
 * lookups on the factory.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Common
{
	[DataContract(Namespace="http://www.pellarex.it/entity")]
	public class CodiceDettaglioResult : EntityDataInfoBase
	{
		#region Propriet'
        [DataMember]
        public string Codice
        {
            get;
            set;
        }
        #endregion
        #region Costruttori
        public CodiceDettaglioResult()
		{
		}
        #endregion
	}
}
