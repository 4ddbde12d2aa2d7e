using System;
using System.Runtime.Serialization;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Operativi;

namespace Pellarex.Acquisti
{
    /// <summary>
    /// Entità di riepilogo del fatturato per Fornitore
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class AcquistatoFornitoreEntity : FatturatoAcquistatoCliForEntity
    {
        /// <summary>
        /// Costruttore di default.
        /// </summary>
        public AcquistatoFornitoreEntity()
        {
            // Fixes the document family of this summary when the object is constructed.
            TipoFamiglia = TipoFamigliaDocumento.CicloPassivo;
        }
        ///<summary>
        /// Tabella delle Testate
        ///</summary>
        public override string TabellaTeste
        {
            get
            {
                // Header, row and tail use the fixed PAS document tables.
                return "PASDocTeste";
            }
        }
        ///<summary>
        /// Tabella delle Righe
        ///</summary>
        public override string TabellaRighe
        {
            get
            {
                return "PASDocRighe";
            }
        }
        ///<summary>
        /// Tabella delle Code
        ///</summary>
        public override string TabellaCoda
        {
            get
            {
                return "PASDocCoda";
            }
        }

        ///<summary>
        /// Tabella delle Anagrafiche
        ///</summary>
        public override string TabellaAnagrafiche
        {
            get
            {
                return "STDAnagraficaFornitori";
            }
        }

        /// <summary>
        ///Periodo iniziale del riepilogo.
        /// </summary>
        [DataParameter(Group = DataParameter.RecordSelectionsGroup, Name = KnownNames.DataRegistrazioneDa, TableName = "", FieldName = ColumnNames.DataRegistrazione, Operator = Operator.GreatEqual, IgnoreIfDefault = true)]
        public DateTime PeriodoDa
        {
            get
            {
                // Computed on every read from MeseDa and AnnoDa. There is no backing field and no
                // setter, and without DataMember the value is not part of the data contract.
                return DateUtility.PrimoGiornoMese(MeseDa, AnnoDa);
            }
        }

        /// <summary>
        ///Periodo finale del riepilogo.
        /// </summary>
        [DataParameter(Group = DataParameter.RecordSelectionsGroup, Name = KnownNames.DataRegistrazioneA, TableName = "", FieldName = ColumnNames.DataRegistrazione, Operator = Operator.Less, IgnoreIfDefault = true)]
        public DateTime PeriodoA
        {
            get
            {
                // Built like PeriodoDa, from MeseA and AnnoA through UltimoGiornoMese, moved to the
                // following day because the operator is Less and the last day must be included.
                return DateUtility.UltimoGiornoMese(MeseA, AnnoA).Date.AddDays(1);
            }
        }
    }
}
