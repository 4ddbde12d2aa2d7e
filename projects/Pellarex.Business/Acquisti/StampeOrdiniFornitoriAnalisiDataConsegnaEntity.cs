/*
 * Extends the supplier-order date print entity with a requested estimated delivery date range on
 * PASDocRighe, row and document state filters, a discordant-dates flag and a document number
 * range. The constructor presets the states. Validation fills in a missing bound of the requested
 * range from the application date's month, then checks that the range is ordered. Because
 * validation writes to properties, it raises change notifications and leaves the entity changed.
 */
using System;
using System.ComponentModel;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.Anagrafiche;
using Pellarex.Operativi;
using System.Runtime.Serialization;
namespace Pellarex.Acquisti
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class StampeOrdiniFornitoriAnalisiDataConsegnaEntity : StampeOrdiniFornitoriDateEntity
	{
		#region Proprietà 

		/// <summary>
		/// Exposed as the Formulas parameter StatoRigaOrdine and defaulted to Confermata.
		/// </summary>
		private int mStatoRigaOrdine;
		[DataMember]
		[DataParameter(Group = "Formulas", Name = "StatoRigaOrdine")]
		public int StatoRigaOrdine { get { return mStatoRigaOrdine; }
			set { if (mStatoRigaOrdine != value) { RaiseNotifyPropertyChanging("StatoRigaOrdine"); mStatoRigaOrdine = value; RaiseNotifyPropertyChanged("StatoRigaOrdine"); } } }

        /// <summary>
        /// Has no DataParameter attribute and is defaulted to InCorso in the constructor.
        /// </summary>
        private int mStatoDocumento;
        [DataMember]
        public int StatoDocumento { get { return mStatoDocumento; }
            set { if (mStatoDocumento != value) { RaiseNotifyPropertyChanging("StatoDocumento"); mStatoDocumento = value; RaiseNotifyPropertyChanged("StatoDocumento"); } } }

        /// <summary>
        /// Lower bound, applied as a greater-or-equal filter on
        /// PASDocRighe.DataPresConsegnaRichiesta. The dynamic default is None, so it starts unset
        /// unless validation fills it.
        /// </summary>
        private DateTime mDataPresuntaConsegnaRichiestaDa;
        [DataMember]
        [DynamicDate(DefaultValue = DynamicDateValues.None)]
        [DataParameter(Group = "RecordSelections", Name = "DataPresConsegnaRichiestaDA", TableName = "PASDocRighe", FieldName = "DataPresConsegnaRichiesta", Operator = Operator.GreatEqual, IgnoreIfDefault = true)]
        public DateTime DataPresuntaConsegnaRichiestaDa
        {
            get { return mDataPresuntaConsegnaRichiestaDa; }
            set { if (mDataPresuntaConsegnaRichiestaDa != value) { RaiseNotifyPropertyChanging("DataPresuntaConsegnaRichiestaDa"); mDataPresuntaConsegnaRichiestaDa = value; RaiseNotifyPropertyChanged("DataPresuntaConsegnaRichiestaDa"); } }
        }

        /// <summary>
        /// Upper bound, applied as a less-or-equal filter on the same field.
        /// </summary>
        private DateTime mDataPresuntaConsegnaRichiestaA;
        [DataMember]
        [DynamicDate(DefaultValue = DynamicDateValues.None)]
        [DataParameter(Group = "RecordSelections", Name = "DataPresConsegnaRichiestaA", TableName = "PASDocRighe", FieldName = "DataPresConsegnaRichiesta", Operator = Operator.LessEqual, IgnoreIfDefault = true)]
        public DateTime DataPresuntaConsegnaRichiestaA
        {
            get { return mDataPresuntaConsegnaRichiestaA; }
            set { if (mDataPresuntaConsegnaRichiestaA != value) { RaiseNotifyPropertyChanging("DataPresuntaConsegnaRichiestaA"); mDataPresuntaConsegnaRichiestaA = value; RaiseNotifyPropertyChanged("DataPresuntaConsegnaRichiestaA"); } }
        }

		/// <summary>
		/// These overrides pass straight through to the base properties and only attach Formulas
		/// parameter names, DataConsegnaA and DataConsegnaDa.
		/// </summary>
		[DataMember]
		[DataParameter(Group = "Formulas", Name = "DataConsegnaA", IgnoreIfDefault = true)]
		public override DateTime DataPresuntaConsegnaA { get { return base.DataPresuntaConsegnaA; } set { base.DataPresuntaConsegnaA = value; } }
		[DataMember]
		[DataParameter(Group = "Formulas", Name = "DataConsegnaDa", IgnoreIfDefault = true)]
		public override DateTime DataPresuntaConsegnaDa { get { return base.DataPresuntaConsegnaDa; } set { base.DataPresuntaConsegnaDa = value; } }

        /// <summary>
        /// Exposed as the Formulas parameter DateDiscordi.
        /// </summary>
        private bool mDataDiscordi;
        [DataMember]
        [DataParameter(Group = "Formulas", Name = "DateDiscordi")]
        public bool DataDiscordi { get { return mDataDiscordi; }
            set { if (mDataDiscordi != value) { RaiseNotifyPropertyChanging("DataDiscordi"); mDataDiscordi = value; RaiseNotifyPropertyChanged("DataDiscordi"); } } }

        /// <summary>
        /// The number bounds are strings of up to 20 characters with no DataParameter attribute.
        /// </summary>
        private string mNumeroDocumentoDa;
        [DataMember]
        [StringLen(20)]
        public string NumeroDocumentoDa { get { return mNumeroDocumentoDa; }
            set { if (mNumeroDocumentoDa != value) { RaiseNotifyPropertyChanging("NumeroDocumentoDa"); mNumeroDocumentoDa = value; RaiseNotifyPropertyChanged("NumeroDocumentoDa"); } } }

        private string mNumeroDocumentoA;
        [DataMember]
        [StringLen(20)]
        public string NumeroDocumentoA
        {
            get { return mNumeroDocumentoA; }
            set { if (mNumeroDocumentoA != value) { RaiseNotifyPropertyChanging("NumeroDocumentoA"); mNumeroDocumentoA = value; RaiseNotifyPropertyChanged("NumeroDocumentoA"); } }
        }

		#endregion

		#region Costruttori
		/// <summary>
		/// Costruttore di StampeOrdiniFornitoriAnalisiDataConsegnaEntity
		/// </summary>
		public StampeOrdiniFornitoriAnalisiDataConsegnaEntity() : base()
		{
			// Runs after the base constructor, so these defaults replace any values the base set.
			this.StatoRigaOrdine = (int)StatoRiga.Confermata;
			this.StatoDocumento = (int)StatoDocumentoInfo.Stato.InCorso;
		}
		#endregion

		#region Overrides
		protected override void OnIsValid(MessageList messageList)
		{
			// Base validation runs before the range bounds are filled in.
			base.OnIsValid(messageList);

            #region Preimpostazioni Date

            // When only the upper bound is set, the lower bound becomes PrimoGiornoMese of the
            // application date's month and year. When neither bound is set, both stay empty and
            // the range check below is skipped.
            if (DBHelper.IsNullDate(DataPresuntaConsegnaRichiestaDa) && !DBHelper.IsNullDate(DataPresuntaConsegnaRichiestaA))
            {
                DataPresuntaConsegnaRichiestaDa = DateUtility.PrimoGiornoMese(UserContext.Current.DataApplicazione.Date.Month, UserContext.Current.DataApplicazione.Date.Year);
            }
            else if (!DBHelper.IsNullDate(DataPresuntaConsegnaRichiestaDa) && DBHelper.IsNullDate(DataPresuntaConsegnaRichiestaA))
            {
                // When only the lower bound is set, the upper bound becomes UltimoGiornoMese of
                // the application date's month and year. A supplied bound outside that month can
                // therefore produce an inverted range.
                DataPresuntaConsegnaRichiestaA = DateUtility.UltimoGiornoMese(UserContext.Current.DataApplicazione.Date.Month, UserContext.Current.DataApplicazione.Date.Year);
            }
            
            #endregion
            // Compares the bounds only when both are set, including a bound just filled in above.
            if (!DBHelper.IsNullDate(DataPresuntaConsegnaRichiestaDa) && !DBHelper.IsNullDate(DataPresuntaConsegnaRichiestaA))
            {
                // Adds an error when Da compares greater than A. Equal dates pass.
                if (DataPresuntaConsegnaRichiestaDa.CompareTo(DataPresuntaConsegnaRichiestaA) == 1)
                    messageList.Add(new MessageItem("La Data Presunta Consegna Richiesta Da deve essere precedente alla Data Presunta Consegna Richiesta A", -1, MessageType.Error, "DataPresuntaConsegnaRichiestaDa"));
            }
		}
		#endregion
	}
}
