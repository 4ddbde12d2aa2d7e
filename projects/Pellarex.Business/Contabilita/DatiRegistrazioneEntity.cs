/*
 * Holds the data needed for automatic accounting registrations: comment, causale, an enabled flag,
 * the fiscal year, the sezionale, the prima nota property code and the registration and competence
 * dates. Every value is serialized through its property, whose setter raises change events only
 * when the value differs. OnIsValid always requires the sezionale, property code, causale and both
 * dates, whether or not automatic registrations are enabled.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Contabilita
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class DatiRegistrazioneEntity : AbstractModalEntity
	{
		private string mCommentoRegAutomatica;

		private string mCausaleRegAutomatica;

		private bool mRegAutomaticheAbilitate;

		private short mCodEsercizio;

		private string mSezionaleRegistrazioni;

		private string mCodProprietaRegistrazioni;

		private DateTime mDataRegistrazione;

		private DateTime mDataCompetenzaContabile;

        #region Properties

		/// <summary>
		/// StringLen(50) declares the limit. OnIsValid checks neither the length nor the presence
		/// of the comment.
		/// </summary>
		[DataMember]
		[StringLen(50)]
		public string CommentoRegAutomatica
		{
			get
			{
				return mCommentoRegAutomatica;
			}
			set
			{
				if (mCommentoRegAutomatica != value)
				{
					RaiseNotifyPropertyChanging("CommentoRegAutomatica");
					mCommentoRegAutomatica = value;
					RaiseNotifyPropertyChanged("CommentoRegAutomatica");
				}
			}
		}

		[DataMember]
		public string CausaleRegAutomatica
		{
			get
			{
				return mCausaleRegAutomatica;
			}
			set
			{
				if (mCausaleRegAutomatica != value)
				{
					RaiseNotifyPropertyChanging("CausaleRegAutomatica");
					mCausaleRegAutomatica = value;
					RaiseNotifyPropertyChanged("CausaleRegAutomatica");
				}
			}
		}

		/// <summary>
		/// This flag is stored and serialized but does not gate validation. OnIsValid checks the
		/// other fields even when it is false.
		/// </summary>
		[DataMember]
		public bool RegAutomaticheAbilitate
		{
			get
			{
				return mRegAutomaticheAbilitate;
			}
			set
			{
				if (mRegAutomaticheAbilitate != value)
				{
					RaiseNotifyPropertyChanging("RegAutomaticheAbilitate");
					mRegAutomaticheAbilitate = value;
					RaiseNotifyPropertyChanged("RegAutomaticheAbilitate");
				}
			}
		}

		/// <summary>
		/// The fiscal year is not validated, so 0 passes OnIsValid.
		/// </summary>
		[DataMember]
		public short CodEsercizio
		{
			get
			{
				return mCodEsercizio;
			}
			set
			{
				if (mCodEsercizio != value)
				{
					RaiseNotifyPropertyChanging("CodEsercizio");
					mCodEsercizio = value;
					RaiseNotifyPropertyChanged("CodEsercizio");
				}
			}
		}

		[DataMember]
		public string SezionaleRegistrazioni
		{
			get
			{
				return mSezionaleRegistrazioni;
			}
			set
			{
				if (mSezionaleRegistrazioni != value)
				{
					RaiseNotifyPropertyChanging("SezionaleRegistrazioni");
					mSezionaleRegistrazioni = value;
					RaiseNotifyPropertyChanged("SezionaleRegistrazioni");
				}
			}
		}

		[DataMember]
		public string CodProprietaRegistrazioni
		{
			get
			{
				return mCodProprietaRegistrazioni;
			}
			set
			{
				if (mCodProprietaRegistrazioni != value)
				{
					RaiseNotifyPropertyChanging("CodProprietaRegistrazioni");
					mCodProprietaRegistrazioni = value;
					RaiseNotifyPropertyChanged("CodProprietaRegistrazioni");
				}
			}
		}

		[DataMember]
		public DateTime DataRegistrazione
		{
			get
			{
				return mDataRegistrazione;
			}
			set
			{
				if (mDataRegistrazione != value)
				{
					RaiseNotifyPropertyChanging("DataRegistrazione");
					mDataRegistrazione = value;
					RaiseNotifyPropertyChanged("DataRegistrazione");
				}
			}
		}

		[DataMember]
		public DateTime DataCompetenzaContabile
		{
			get
			{
				return mDataCompetenzaContabile;
			}
			set
			{
				if (mDataCompetenzaContabile != value)
				{
					RaiseNotifyPropertyChanging("DataCompetenzaContabile");
					mDataCompetenzaContabile = value;
					RaiseNotifyPropertyChanged("DataCompetenzaContabile");
				}
			}
		}

        #endregion

        /// <summary>
        /// Unlike the check in ConfermaDistintaAnticipiEntity, these checks run unconditionally.
        /// Each missing value appends its own message, so an empty entity yields five messages in
        /// the order they are checked.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            if (string.IsNullOrEmpty(SezionaleRegistrazioni))
            {
                messageList.Add(new MessageItem("Impostare un sezionale iva"));
            }
            if (string.IsNullOrEmpty(CodProprietaRegistrazioni))
            {
                messageList.Add(new MessageItem("Impostare una proprietà di prima nota"));
            }
            // The causale checked here is CausaleRegAutomatica. CommentoRegAutomatica is not
            // checked.
            if (string.IsNullOrEmpty(CausaleRegAutomatica))
            {
                messageList.Add(new MessageItem("Impostare la causale contabile"));
            }
            // Dates still equal to DBHelper.NullDateValue are treated as unset.
            if (DataRegistrazione == DBHelper.NullDateValue)
            {
                messageList.Add(new MessageItem("Impostare una data registrazione"));
            }
            if (DataCompetenzaContabile == DBHelper.NullDateValue)
            {
                messageList.Add(new MessageItem("Impostare una data competenza contabile"));
            }
        }
	}
}
