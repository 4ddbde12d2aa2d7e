/*
 * Declares selection criteria for reports on distinte through one abstract base and two concrete
 * variants that differ only in the document type they fix. The base holds IdAnagrafica, Partita,
 * bank, cash account, StatoDistinta and RagioneSociale values with change notifications, and it
 * declares RecordSelections filters on COGScadenze and COGDistinte columns. Each subclass returns
 * a constant TipoDocumento and declares it as an Equal selection on COGDistinte:
 * IncassiInCorsoEntity uses FatturaEmessa and PagamentiInCorsoEntity uses FatturaRicevuta.
 */
using System;
using System.Runtime.Serialization;

using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Common;

namespace Pellarex.Distinte
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public abstract class DistinteInCorsoEntity : InvioMailBaseReportEntity
    {
        #region "Members"
        private Int32 mIdAnagrafica;
        private String mPartita;
        private Int32 mBancheDitta;
        private String mContoCassa;
        private TipoStatoDistinteIncassiPagamenti mStatoDistinta;
        private String mRagioneSociale;
        #endregion

        #region ...[ "Constructor" ]............
        /// <summary>
        /// Starts StatoDistinta at Tutte through the setter, so both subclasses begin with that
        /// status. This includes PagamentiInCorsoEntity, whose constructor calls this one
        /// implicitly. Notifications fire only if Tutte differs from the enum's default value.
        /// </summary>
        public DistinteInCorsoEntity()
        {
            StatoDistinta = TipoStatoDistinteIncassiPagamenti.Tutte;
        }
        #endregion

        #region "Properties"
        /// <summary>
        /// Overrides a base-class IdAnagrafica and adds a selection on COGScadenze.IdAnagrafica.
        /// The bank and cash account filters use COGDistinte, so the declared selections span both
        /// tables.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "RecordSelections", FieldName = "IdAnagrafica", TableName = "COGScadenze", Operator = Operator.Equal, IgnoreIfDefault = true)]
        public override Int32 IdAnagrafica
        {
            get { return mIdAnagrafica; }
            set
            {
                if (mIdAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging("IdAnagrafica");
                    mIdAnagrafica = value;
                    RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "RecordSelections", FieldName = "Partita", TableName = "COGScadenze", Operator = Operator.Equal, IgnoreIfDefault = true)]
        [StringLen(26)]
        public String Partita
        {
            get { return mPartita; }
            set
            {
                if (mPartita != value)
                {
                    RaiseNotifyPropertyChanging("Partita");
                    mPartita = value;
                    RaiseNotifyPropertyChanged("Partita");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "RecordSelections", FieldName = "IdBancaDitta", TableName = "COGDistinte", Operator = Operator.Equal, IgnoreIfDefault = true)]
        public Int32 BancheDitta
        {
            get { return mBancheDitta; }
            set
            {
                if (mBancheDitta != value)
                {
                    RaiseNotifyPropertyChanging("BancheDitta");
                    mBancheDitta = value;
                    RaiseNotifyPropertyChanged("BancheDitta");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "RecordSelections", FieldName = "CodContoCassa", TableName = "COGDistinte", Operator = Operator.Equal, IgnoreIfDefault = true)]
        public String ContoCassa
        {
            get { return mContoCassa; }
            set
            {
                if (mContoCassa != value)
                {
                    RaiseNotifyPropertyChanging("ContoCassa");
                    mContoCassa = value;
                    RaiseNotifyPropertyChanged("ContoCassa");
                }
            }
        }
        /// <summary>
        /// StatoDistinta and RagioneSociale carry no DataParameter attribute, so neither is
        /// declared as a filter.
        /// </summary>
        [DataMember]
        public TipoStatoDistinteIncassiPagamenti StatoDistinta
        {
            get { return mStatoDistinta; }
            set
            {
                if (mStatoDistinta != value)
                {
                    RaiseNotifyPropertyChanging("StatoDistinta");
                    mStatoDistinta = value;
                    RaiseNotifyPropertyChanged("StatoDistinta");
                }
            }
        }
        [DataMember]
        public String RagioneSociale
        {
            get { return mRagioneSociale; }
            set
            {
                if (mRagioneSociale != value)
                {
                    RaiseNotifyPropertyChanging("RagioneSociale");
                    mRagioneSociale = value;
                    RaiseNotifyPropertyChanged("RagioneSociale");
                }
            }
        }

        /// <summary>
        /// Each concrete subclass fixes this to a constant, and with no setter it cannot be chosen
        /// per instance.
        /// </summary>
        public abstract TipologiaDocumento TipoDocumento { get; }

        /// <summary>
        /// Carries TipoDocumento in the data contract; the incoming value is ignored because the
        /// subclass fixes it.
        /// </summary>
        [DataMember(Name = "TipoDocumento")]
        private TipologiaDocumento TipoDocumentoContratto
        {
            get { return TipoDocumento; }
            // DataContractSerializer requires a set accessor on a property marked DataMember, so
            // one is present even though it stores nothing.
            set { }
        }
        #endregion
    }


    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class IncassiInCorsoEntity : DistinteInCorsoEntity
    {

        public IncassiInCorsoEntity()
            : base()
        {

        }

        /// <summary>
        /// Selects COGDistinte rows whose TipoDocumento equals FatturaEmessa. Unlike the base-class
        /// filters, it is not marked IgnoreIfDefault.
        /// </summary>
        [DataParameter(Group = "RecordSelections", FieldName = "TipoDocumento", TableName = "COGDistinte", Operator = Operator.Equal)]
        public override TipologiaDocumento TipoDocumento
        {
            get { return TipologiaDocumento.FatturaEmessa; }
        }
    }

    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class PagamentiInCorsoEntity : DistinteInCorsoEntity
    {

        #region "Constructor"

        public PagamentiInCorsoEntity()
        {

        }
        #endregion

        /// <summary>
        /// Same selection as in IncassiInCorsoEntity, with FatturaRicevuta as the fixed value.
        /// </summary>
        [DataParameter(Group = "RecordSelections", FieldName = "TipoDocumento", TableName = "COGDistinte", Operator = Operator.Equal)]
        public override TipologiaDocumento TipoDocumento
        {
            get { return TipologiaDocumento.FatturaRicevuta; }
        }

    }
}
