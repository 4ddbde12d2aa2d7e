/*
 * Turnover selection for TipoFamigliaDocumento.CicloAttivo. It points the inherited logic at the
 * ATTDoc header, row and footer tables and at STDAnagraficaClienti. It also turns the inherited
 * month and year bounds into a registration-date range.
 */
using System.Runtime.Serialization;
using System;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Operativi;

namespace Pellarex.Vendite
{
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class FatturatoAziendaEntity : FatturatoAcquistatoAziendaEntity
    {
        public FatturatoAziendaEntity()
        {
            TipoFamiglia = TipoFamigliaDocumento.CicloAttivo;
        }

        public override string TabellaTeste
        {
            get { return "ATTDocTeste"; }
        }
        public override string TabellaRighe
        {
            get { return "ATTDocRighe"; }
        }
        public override string TabellaCoda
        {
            get { return "ATTDocCoda"; }
        }
        public override string TabellaAnagrafiche
        {
            get { return "STDAnagraficaClienti"; }
        }

        /// <summary>
        /// PeriodoDa and PeriodoA become the lower (&gt;=) and upper (&lt;=) filters on
        /// DataRegistrazione. DateUtility computes them from MeseDa/AnnoDa as the first day of that
        /// month and from MeseA/AnnoA as the last day. So MeseDa 2 and MeseA 4 in one year cover
        /// the whole of months 2 through 4. Both are computed on each read and are not serialized.
        /// </summary>
        [DataParameter(TableName = "", FieldName = "DataRegistrazione", Name = "DataRegistrazioneDa", Group = "RecordSelections", Operator = Operator.GreatEqual, IgnoreIfDefault = true)]
        public DateTime PeriodoDa
        {
            get { return DateUtility.PrimoGiornoMese(MeseDa, AnnoDa); }
        }

        [DataParameter(TableName = "", FieldName = "DataRegistrazione", Name = "DataRegistrazioneA", Group = "RecordSelections", Operator = Operator.LessEqual, IgnoreIfDefault = true)]
        public DateTime PeriodoA
        {
            get { return DateUtility.UltimoGiornoMese(MeseA, AnnoA); }
        }
    }


}
