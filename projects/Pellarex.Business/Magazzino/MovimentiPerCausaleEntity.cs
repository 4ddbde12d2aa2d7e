/*
 * Holds the filters for the MovimentiPerCausale report: an article range, a description,
 * registration dates, a depot, a causale, IdAnagrafica with TipoAnagrafica, and the
 * DateCavalloEsercizio flag. Several properties become record-selection conditions on named tables
 * and fields, while the others are plain values. Validation runs the base checks, then CheckLimit
 * fills a missing date bound from the other one and reports an error when both are missing.
 * SetEsercizio sets DateCavalloEsercizio by comparing the codes of two Esercizio objects.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Magazzino
{
    [DataContract(Namespace = "http://www.gestionale.example/entity")]
    public class MovimentiPerCausaleEntity : CategorieArticoliRptEntity
    {
        #region Private Data Members

        private string mArticoloDa;
        private string mArticoloA;
        private string mDescrizione;
        private DateTime mDataRegistrazioneDa;
        private DateTime mDataRegistrazioneA;
        private string mDeposito;
        private string mCausale;
        private int mIdAnagrafica;
        private TipoAnagraficaOperativa mTipoAnagrafica;
        private bool mDateCavalloEsercizio;
        #endregion

        #region Gestione messaggi

        /// <summary>
        /// The base checks run first, then CheckLimit, which may change the dates before it adds
        /// its own error.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);

            CheckLimit(messageList);
        }
        #endregion

        #region Data Members

        /// <summary>
        /// ArticoloDa and ArticoloA are both mapped from the Articolo input property and capped at
        /// 50 characters.
        /// </summary>
        [DataMember]
        [StringLen(50)]
        [MapInputProperty(SourcePropertyName = "Articolo")]
        public string ArticoloDa
        {
            get { return mArticoloDa; }
            set
            {
                if (mArticoloDa != value)
                {
                    RaiseNotifyPropertyChanging("ArticoloDa");
                    mArticoloDa = value;
                    RaiseNotifyPropertyChanged("ArticoloDa");
                }
            }
        }
        [DataMember]
        [StringLen(50)]
        [MapInputProperty(SourcePropertyName = "Articolo")]
        public string ArticoloA
        {
            get { return mArticoloA; }
            set
            {
                if (mArticoloA != value)
                {
                    RaiseNotifyPropertyChanging("ArticoloA");
                    mArticoloA = value;
                    RaiseNotifyPropertyChanged("ArticoloA");
                }
            }
        }
        /// <summary>
        /// Becomes a Like condition on MAGAnagraficaArticoli.Descrizione in the record selection.
        /// IgnoreIfDefault is set for the value left unset.
        /// </summary>
        [DataMember]
        [StringLen(1024)]
        [DataParameter(Group = DataParameter.RecordSelectionsGroup, TableName = "MAGAnagraficaArticoli", FieldName = "Descrizione", Operator = Operator.Like, IgnoreIfDefault = true)]
        public string Descrizione
        {
            get { return mDescrizione; }
            set
            {
                if (mDescrizione != value)
                {
                    RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }
        /// <summary>
        /// Carries no report parameter attribute. Its dynamic default is the first day of the
        /// month, and CheckLimit may derive it from the end date.
        /// </summary>
        [DataMember]
        [DynamicDate(DefaultValue = DynamicDateValues.FirstDayOfMonth)]
        public DateTime DataRegistrazioneDa
        {
            get { return mDataRegistrazioneDa; }
            set
            {
                if (mDataRegistrazioneDa != value)
                {
                    RaiseNotifyPropertyChanging("DataRegistrazioneDa");
                    mDataRegistrazioneDa = value;
                    RaiseNotifyPropertyChanged("DataRegistrazioneDa");
                }
            }
        }
        [DataMember]
        [DynamicDate(DefaultValue = DynamicDateValues.AppDate)]
        public DateTime DataRegistrazioneA
        {
            get { return mDataRegistrazioneA; }
            set
            {
                if (mDataRegistrazioneA != value)
                {
                    RaiseNotifyPropertyChanging("DataRegistrazioneA");
                    mDataRegistrazioneA = value;
                    RaiseNotifyPropertyChanged("DataRegistrazioneA");
                }
            }
        }
        /// <summary>
        /// Equality condition on MAGMovDettaglioRighe.CodDep, mapped from the Deposito input
        /// property.
        /// </summary>
        [DataMember]
        [StringLen(10)]
        [DataParameter(Group = DataParameter.RecordSelectionsGroup, TableName = "MAGMovDettaglioRighe", FieldName = "CodDep", Operator = Operator.Equal, IgnoreIfDefault = true)]
        [MapInputProperty(SourcePropertyName = "Deposito")]
        public string Deposito
        {
            get { return mDeposito; }
            set
            {
                if (mDeposito != value)
                {
                    RaiseNotifyPropertyChanging("Deposito");
                    mDeposito = value;
                    RaiseNotifyPropertyChanged("Deposito");
                }
            }
        }
        /// <summary>
        /// Equality condition on MAGMovDettaglioRighe.CodCausale, with IgnoreIfDefault set.
        /// </summary>
        [DataMember]
        [StringLen(10)]
        [DataParameter(Group = DataParameter.RecordSelectionsGroup, TableName = "MAGMovDettaglioRighe", FieldName = "CodCausale", Operator = Operator.Equal, IgnoreIfDefault = true)]
        public string Causale
        {
            get { return mCausale; }
            set
            {
                if (mCausale != value)
                {
                    RaiseNotifyPropertyChanging("Causale");
                    mCausale = value;
                    RaiseNotifyPropertyChanged("Causale");
                }
            }
        }
        /// <summary>
        /// Overrides the base property. It becomes an equality condition on
        /// MAGMovTeste.IdAnagrafica, with IgnoreIfDefault set for the unset value 0.
        /// </summary>
        [DataMember]
        [DataParameter(Group = DataParameter.RecordSelectionsGroup, TableName = "MAGMovTeste", FieldName = "IdAnagrafica", Operator = Operator.Equal, IgnoreIfDefault = true)]
        public override int IdAnagrafica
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
        /// <summary>
        /// Has no DataMember attribute, so the data contract serializer does not carry it. The
        /// value stays with this instance.
        /// </summary>
        public TipoAnagraficaOperativa TipoAnagrafica
        {
            get { return mTipoAnagrafica; }
            set
            {
                if (mTipoAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging("TipoAnagrafica");
                    mTipoAnagrafica = value;
                    RaiseNotifyPropertyChanged("TipoAnagrafica");
                }
            }
        } 
        /// <summary>
        /// Set by SetEsercizio to true when the two Esercizio codes given there differ.
        /// </summary>
        [DataMember]
        public bool DateCavalloEsercizio
        {
            get { return mDateCavalloEsercizio; }
            set
            {
                if (mDateCavalloEsercizio != value)
                {
                    RaiseNotifyPropertyChanging("DateCavalloEsercizio");
                    mDateCavalloEsercizio = value;
                    RaiseNotifyPropertyChanged("DateCavalloEsercizio");
                }
            }
        }
        /// <summary>
        /// An auto-property: it is serialized but, unlike the others, raises no change
        /// notifications.
        /// </summary>
        [DataMember]
        public bool AbilitaGestioneDateValidita { get; set; }
        #endregion
       
        #region private methods

        /// <summary>
        /// Fills a missing bound from the one that is present, within that same month. Example: an
        /// end on the 20th of a month and no start gives a start on the 1st of that month. A start
        /// on the 10th and no end gives the last day of that month. An error is added only when
        /// both dates are null-dates.
        /// </summary>
        private void CheckLimit(MessageList messageList)
        {
            if(DBHelper.IsNullDate(DataRegistrazioneDa) && !DBHelper.IsNullDate(DataRegistrazioneA))
            {
                DataRegistrazioneDa = DateUtility.PrimoGiornoMese(DataRegistrazioneA);
            }
            // If the first branch filled the start, the end is already set, so this branch cannot
            // also fire.
            if (!DBHelper.IsNullDate(DataRegistrazioneDa) && DBHelper.IsNullDate(DataRegistrazioneA))
            {
                DataRegistrazioneA = DateUtility.UltimoGiornoMese(DataRegistrazioneDa);
            }

            if(DBHelper.IsNullDate(DataRegistrazioneDa) && DBHelper.IsNullDate(DataRegistrazioneA))
            {
                // Index -1 and the two property names tie the error to both date fields together.
                messageList.Add(new MessageItem("Impostare l'intervallo di registrazione", -1, "DataRegistrazioneDa,DataRegistrazioneA", MessageType.Error));
            }
        }
        #endregion
        #region public methods
        /// <summary>
        /// A null argument throws NullReferenceException. Equal CodiceEsercizio values clear the
        /// flag and return early. Any difference sets the flag.
        /// </summary>
        public void SetEsercizio(Esercizio esercizioDa,Esercizio esercizioA)
        {
            if(esercizioDa.CodiceEsercizio == esercizioA.CodiceEsercizio)
            {
                DateCavalloEsercizio = false;
                return;
            }
            DateCavalloEsercizio = true;
        }
        #endregion
    }
}
