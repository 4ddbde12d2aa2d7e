/*
 * Maps the timesheet document type to its storage for document navigation: TSHTimeSheetTeste as
 * the head table, TSHTimeSheetRigheOre as the row table, and TipologiaDocumento.TimeSheet as its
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
    public class TimeSheetNavigazioneDocEntity : DocumentoCommonNavigazioneDocEntity
    {
        public override string TabellaTeste
        {
            get
            {
                return "TSHTimeSheetTeste";
            }
        }

        public override string TabellaRighe
        {
            get
            {
                return "TSHTimeSheetRigheOre";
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
                return TipologiaDocumento.TimeSheet;
            }
        }
    }
}
