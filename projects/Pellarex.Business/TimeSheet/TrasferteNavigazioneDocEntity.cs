/*
 * Maps the trasferta document type to its storage for document navigation: TSHTrasferteTeste as
 * the head table, TSHTrasferteRighe as the row table, and TipologiaDocumento.Trasferta as its
 * type. The evasione-detail table name is an empty string rather than a table name.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Enum;
using System;
using System.Runtime.Serialization;

namespace Pellarex.TimeSheet
{
    [DataContractAttribute(Namespace = "http://www.pellarex.it/entity")]
    public class TrasferteNavigazioneDocEntity : DocumentoCommonNavigazioneDocEntity
    {
        public override string TabellaTeste
        {
            get
            {
                return "TSHTrasferteTeste";
            }
        }

        public override string TabellaRighe
        {
            get
            {
                return "TSHTrasferteRighe";
            }
        }

        public override string TabellaDettaglioEvasione
        {
            get
            {
                return String.Empty;
            }
        }

        public override TipologiaDocumento TipoDocumento
        {
            get
            {
                return TipologiaDocumento.Trasferta;
            }
        }
    }
}
