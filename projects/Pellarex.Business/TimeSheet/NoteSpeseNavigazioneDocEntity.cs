/*
 * Maps the nota spese document type to its storage for document navigation: TSHNotaSpeseTeste as
 * the head table, TSHNotaSpeseRighe as the row table, and TipologiaDocumento.NotaSpese as its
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
    public class NoteSpeseNavigazioneDocEntity : DocumentoCommonNavigazioneDocEntity
    {
        public override string TabellaTeste
        {
            get
            {
                return "TSHNotaSpeseTeste";
            }
        }

        public override string TabellaRighe
        {
            get
            {
                return "TSHNotaSpeseRighe";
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
                return TipologiaDocumento.NotaSpese;
            }
        }
    }
}
