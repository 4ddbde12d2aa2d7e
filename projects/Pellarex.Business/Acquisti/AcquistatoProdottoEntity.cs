using System;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Operativi;

namespace Pellarex.Acquisti
{
    /// <summary>
    /// Entity della scheda Acquistato/Prodotto degli Acquisti
    /// </summary>
    [System.Runtime.Serialization.DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class AcquistatoProdottoEntity : FatturatoAcquistatoProdottoEntity
    {
        #region Dichiarazioni
        #endregion Dichiarazioni

        #region Costruttori

        /// <summary>
        /// Costruttore standard dell'Entity
        /// </summary>
        public AcquistatoProdottoEntity()
        {
            // The family is fixed here and has no setter in this class, so every instance starts
            // as a purchase entity before any filter is set.
            TipoFamiglia = TipoFamigliaDocumento.CicloPassivo;
        }
        #endregion Costruttori

        #region Proprietà

        /// <summary>
        /// Tabella testate documenti
        /// </summary>
        public override string TabellaTeste
        {
            // The four table names are read-only overrides; each instance always points at the
            // purchase header, row, queue and supplier tables.
            get { return "PASDocTeste"; }
        }
        /// <summary>
        /// Tabella righe documenti
        /// </summary>
        public override string TabellaRighe
        {
            get { return "PASDocRighe"; }
        }
        /// <summary>
        /// Tabella code di documenti
        /// </summary>
        public override string TabellaCoda
        {
            get { return "PASDocCoda"; }
        }
        /// <summary>
        /// Tabella fornitori
        /// </summary>
        public override string TabellaAnagrafiche
        {
            get { return "STDAnagraficaFornitori"; }
        }

        /// <summary>
        /// Data Registrazione &gt;= primo giorno di Mese/Anno Da
        /// </summary>
        [DataParameter(Group = "RecordSelections", Name = "DataRegistrazioneDa", TableName = "", FieldName = "DataRegistrazione", Operator = Operator.GreatEqual, IgnoreIfDefault = true)]
        public DateTime PeriodoDa
        {
            // Computed on every read from MeseDa/AnnoDa, with no backing field. Both bounds cover
            // whole months, so a single-month report needs the same month and year on both sides.
            get { return DateUtility.PrimoGiornoMese(this.MeseDa, this.AnnoDa); }
        }

        /// <summary>
        /// Data Registrazione &lt;= ultimo giorno di Mese/Anno A
        /// </summary>
        [DataParameter(Group = "RecordSelections", Name = "DataRegistrazioneA", TableName = "", FieldName = "DataRegistrazione", Operator = Operator.LessEqual, IgnoreIfDefault = true)]
        public DateTime PeriodoA
        {
            // The upper bound is the last day of MeseA/AnnoA, so the to-month is included in full.
            get { return DateUtility.UltimoGiornoMese(this.MeseA, this.AnnoA); }
        }

        #endregion 
    }
}
