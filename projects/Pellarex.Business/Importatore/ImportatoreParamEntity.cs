/*
 * Carries import settings as a data-contract object that extends GenericParamEntity: a source and
 * a destination document type, a destination property name and two boolean flags. It holds no
 * logic, and the empty constructor leaves both enums at their zero value, the string null and both
 * flags false.
 */
using System.Runtime.Serialization;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Importatore
{
	[DataContract (Namespace="http://www.pellarex.it/entity")]
	public class ImportatoreParamEntity : GenericParamEntity
	{	
        public ImportatoreParamEntity()
        {	
		}

		[DataMember()]
        public TipologiaDocumento Source
        {
            get;
            set;
        }

        [DataMember()]
        public TipologiaDocumento Destination
        {
            get;
            set;
        }

        [DataMember()]
        public string ProprietaDestinazione
        {
            get;
            set;
        }

		[DataMember()]
        public bool EntrataProdottiTerzista
        {
            get;
            set;
        }

		[DataMember()]
        public bool DDTProvenienteTerzista
        {
            get;
            set;
        }
	}
}
