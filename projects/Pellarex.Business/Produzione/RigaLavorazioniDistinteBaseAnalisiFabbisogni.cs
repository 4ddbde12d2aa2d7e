/*
 * Holds one row of a fabbisogni analysis as a serializable entity built on
 * RigaAnalisiFabbisognoBase, adding only stored values and no behaviour of its own. Each public
 * property wraps a private field. Each carries a DataMember attribute for data-contract
 * serialization and a Column attribute naming the column it is bound to. Every setter follows one
 * pattern: compare the incoming value with the field, and only when they differ raise the base
 * class's changing notification, store the value, then raise the changed notification. No property
 * reads or writes another, so values can be assigned in any order and no check links one field to
 * another.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Produzione
{
	/// <summary>
	/// The Namespace here is the XML namespace the data contract is written in, so both sides of an
	/// exchange must use the same one; data written under a different namespace will not map onto
	/// this type. Members are serialized under their property names because no DataMember sets
	/// Name.
	/// </summary>
	[DataContract( Namespace = "http://www.pellarex.it/entity" )]
	public class RigaLavorazioniDistinteBaseAnalisiFabbisogni : RigaAnalisiFabbisognoBase
	{
        #region Proprietà

        /// <summary>
        /// Backing field written only through the setter below, so on a new instance it holds 0;
        /// the same starting value applies to every Int32 field in the class.
        /// </summary>
        private Int32 mNrDistinta;
		/// <summary>
		/// DataMember sits on the property rather than the field, so the data-contract serializer
		/// goes through the getter and setter. Deserialized values therefore pass the same change
		/// check and notifications, except values equal to the field's default (0, false, null),
		/// which raise nothing.
		/// </summary>
		[DataMember()]
		[Column( Name = "NrDistinta" )]
		public Int32 NrDistinta
		{
			get { return mNrDistinta; }

			set 
            {
                // Setter pattern shared by every property in the class: when the value equals the
                // current one nothing is stored and nothing is raised. For example, assigning 5
                // twice raises one changing/changed pair on the first call and none on the second.
                if (mNrDistinta != value)
                {
                    // Raised before the assignment, so a handler of the changing notification
                    // still finds the old value in the field. The name is passed as a literal
                    // string and is not checked against the property, so it must be kept identical
                    // to the property name.
                    RaiseNotifyPropertyChanging("NrDistinta");
                    mNrDistinta = value;
                    // Raised only after the field is updated, so a handler that reads NrDistinta
                    // here gets the new value.
                    RaiseNotifyPropertyChanged("NrDistinta");
                }
            }
		}

        private Int32 mIdRevisione;
		[DataMember()]
		[Column( Name = "IdRevisione" )]
		public Int32 IdRevisione
		{
			get { return mIdRevisione; }

			set 
            {
                if (mIdRevisione != value)
                {
                    RaiseNotifyPropertyChanging("IdRevisione");
                    mIdRevisione = value;
                    RaiseNotifyPropertyChanged("IdRevisione");
                }
            }
		}

        /// <summary>
        /// As with the other Int32 properties, assigning 0 to a fresh instance is no change and
        /// raises no notification.
        /// </summary>
        private Int32 mIdRiga;
		[DataMember()]
		[Column( Name = "IdRiga" )]
		public Int32 IdRiga
		{
			get { return mIdRiga; }

			set 
            {
                if (mIdRiga != value)
                {
                    RaiseNotifyPropertyChanging("IdRiga");
                    mIdRiga = value;
                    RaiseNotifyPropertyChanged("IdRiga");
                }
            }
		}

        /// <summary>
        /// No range is enforced: negative values and any other Int32 are stored as given.
        /// </summary>
        private Int32 mLivello;
		[DataMember()]
		[Column( Name = "Livello" )]
		public Int32 Livello
		{
			get { return mLivello; }

			set 
            {
                if (mLivello != value)
                {
                    RaiseNotifyPropertyChanging("Livello");
                    mLivello = value;
                    RaiseNotifyPropertyChanged("Livello");
                }
            }
		}

        private Int32 mSequenza;
		[DataMember()]
		[Column( Name = "Sequenza" )]
		public Int32 Sequenza
		{
			get { return mSequenza; }

			set 
            {
                if (mSequenza != value)
                {
                    RaiseNotifyPropertyChanging("Sequenza");
                    mSequenza = value;
                    RaiseNotifyPropertyChanged("Sequenza");
                }
            }
		}

        /// <summary>
        /// Change detection uses the != operator of TipoFaseProduzione, so that type's equality
        /// decides whether notifications are raised; the field starts at the type's default value.
        /// </summary>
        private TipoFaseProduzione mTipoFase;
		[DataMember()]
		[Column( Name = "TipoFase" )]
		public TipoFaseProduzione TipoFase
		{
			get { return mTipoFase; }

			set 
            {
                if (mTipoFase != value)
                {
                    RaiseNotifyPropertyChanging("TipoFase");
                    mTipoFase = value;
                    RaiseNotifyPropertyChanged("TipoFase");
                }
            }
		}

        /// <summary>
        /// Stored as a plain Int32; this class does not look up or validate what it refers to.
        /// </summary>
        private Int32 mOrdId;
		[DataMember()]
		[Column( Name = "OrdId" )]
		public Int32 OrdId
		{
			get { return mOrdId; }

			set 
            {
                if (mOrdId != value)
                {
                    RaiseNotifyPropertyChanging("OrdId");
                    mOrdId = value;
                    RaiseNotifyPropertyChanged("OrdId");
                }
            }
		}

        private Int32 mTipoRigaDocumento;
		[DataMember()]
		[Column( Name = "TipoRigaDocumento" )]
		public Int32 TipoRigaDocumento
		{
			get { return mTipoRigaDocumento; }

			set 
            {
                if (mTipoRigaDocumento != value)
                {
                    RaiseNotifyPropertyChanging("TipoRigaDocumento");
                    mTipoRigaDocumento = value;
                    RaiseNotifyPropertyChanged("TipoRigaDocumento");
                }
            }
		}

        /// <summary>
        /// Int32 holds whole numbers only, so a fractional time cannot be stored here and must be
        /// converted by the caller before assignment.
        /// </summary>
        private Int32 mTempoManodopera;
		[DataMember()]
		[Column( Name = "TempoManodopera" )]
		public Int32 TempoManodopera
		{
			get { return mTempoManodopera; }

			set 
            {
                if (mTempoManodopera != value)
                {
                    RaiseNotifyPropertyChanging("TempoManodopera");
                    mTempoManodopera = value;
                    RaiseNotifyPropertyChanged("TempoManodopera");
                }
            }
		}

        /// <summary>
        /// Same whole-number limit as TempoManodopera; the two times are independent, and neither
        /// is derived from the other or from Quantita.
        /// </summary>
        private Int32 mTempoLavorazione;
		[DataMember()]
		[Column( Name = "TempoLavorazione" )]
		public Int32 TempoLavorazione
		{
			get { return mTempoLavorazione; }

			set 
            {
                if (mTempoLavorazione != value)
                {
                    RaiseNotifyPropertyChanging("TempoLavorazione");
                    mTempoLavorazione = value;
                    RaiseNotifyPropertyChanged("TempoLavorazione");
                }
            }
		}

        private Int32 mRelazioneFasi;
		[DataMember()]
		[Column( Name = "RelazioneFasi" )]
		public Int32 RelazioneFasi
		{
			get { return mRelazioneFasi; }

			set 
            {
                if (mRelazioneFasi != value)
                {
                    RaiseNotifyPropertyChanging("RelazioneFasi");
                    mRelazioneFasi = value;
                    RaiseNotifyPropertyChanged("RelazioneFasi");
                }
            }
		}

        /// <summary>
        /// Stored as given, including negative values; nothing here ties it to Sequenza or
        /// RelazioneFasi.
        /// </summary>
        private Int32 mDeltaFase;
		[DataMember()]
		[Column( Name = "DeltaFase" )]
		public Int32 DeltaFase
		{
			get { return mDeltaFase; }

			set 
            {
                if (mDeltaFase != value)
                {
                    RaiseNotifyPropertyChanging("DeltaFase");
                    mDeltaFase = value;
                    RaiseNotifyPropertyChanged("DeltaFase");
                }
            }
		}

        private Int32 mIdRevisioneFineValidita;
		[DataMember()]
		[Column( Name = "IdRevisioneFineValidita" )]
		public Int32 IdRevisioneFineValidita
		{
			get { return mIdRevisioneFineValidita; }

			set 
            {
                if (mIdRevisioneFineValidita != value)
                {
                    RaiseNotifyPropertyChanging("IdRevisioneFineValidita");
                    mIdRevisioneFineValidita = value;
                    RaiseNotifyPropertyChanged("IdRevisioneFineValidita");
                }
            }
		}

        /// <summary>
        /// DateTime equality compares ticks and ignores Kind. Assigning the same instant with a
        /// different Kind, such as a Utc value over a Local one with identical ticks, counts as no
        /// change: the old Kind is kept and nothing is raised. The field starts at
        /// DateTime.MinValue.
        /// </summary>
        private DateTime mDataInizioValidita;
		[DataMember()]
		[Column( Name = "DataInizioValidita" )]
		public DateTime DataInizioValidita
		{
			get { return mDataInizioValidita; }

			set 
            {
                if (mDataInizioValidita != value)
                {
                    RaiseNotifyPropertyChanging("DataInizioValidita");
                    mDataInizioValidita = value;
                    RaiseNotifyPropertyChanged("DataInizioValidita");
                }
            }
		}

        /// <summary>
        /// The two validity dates are set independently; this setter does not compare the value
        /// with DataInizioValidita.
        /// </summary>
        private DateTime mDataFineValidita;
		[DataMember()]
		[Column( Name = "DataFineValidita" )]
		public DateTime DataFineValidita
		{
			get { return mDataFineValidita; }

			set 
            {
                if (mDataFineValidita != value)
                {
                    RaiseNotifyPropertyChanging("DataFineValidita");
                    mDataFineValidita = value;
                    RaiseNotifyPropertyChanged("DataFineValidita");
                }
            }
		}

        /// <summary>
        /// Starts false; only a switch between false and true raises notifications.
        /// </summary>
        private Boolean mStopEsplosione;
		[DataMember()]
		[Column( Name = "StopEsplosione" )]
		public Boolean StopEsplosione
		{
			get { return mStopEsplosione; }

			set 
            {
                if (mStopEsplosione != value)
                {
                    RaiseNotifyPropertyChanging("StopEsplosione");
                    mStopEsplosione = value;
                    RaiseNotifyPropertyChanged("StopEsplosione");
                }
            }
		}

        /// <summary>
        /// Stored separately from StopEsplosione; setting one never changes the other.
        /// </summary>
        private Boolean mStopEsplosionePadre;
		[DataMember()]
		[Column( Name = "StopEsplosionePadre" )]
		public Boolean StopEsplosionePadre
		{
			get { return mStopEsplosionePadre; }

			set 
            {
                if (mStopEsplosionePadre != value)
                {
                    RaiseNotifyPropertyChanging("StopEsplosionePadre");
                    mStopEsplosionePadre = value;
                    RaiseNotifyPropertyChanged("StopEsplosionePadre");
                }
            }
		}

        /// <summary>
        /// Decimal equality ignores scale, so replacing 1.0 with 1.00 counts as no change. The
        /// stored value keeps its original scale (1.0), which shows if the value is later formatted
        /// as text.
        /// </summary>
        private Decimal mQuantita;
		[DataMember()]
		[Column( Name = "Quantita" )]
		public Decimal Quantita
		{
			get { return mQuantita; }

			set 
            {
                if (mQuantita != value)
                {
                    RaiseNotifyPropertyChanging("Quantita");
                    mQuantita = value;
                    RaiseNotifyPropertyChanged("Quantita");
                }
            }
		}

        /// <summary>
        /// Plain stored value; this class never multiplies it by Quantita or derives any total from
        /// it.
        /// </summary>
        private Decimal mCostoUnitario;
		[DataMember()]
		[Column( Name = "CostoUnitario" )]
		public Decimal CostoUnitario
		{
			get { return mCostoUnitario; }

			set 
            {
                if (mCostoUnitario != value)
                {
                    RaiseNotifyPropertyChanging("CostoUnitario");
                    mCostoUnitario = value;
                    RaiseNotifyPropertyChanged("CostoUnitario");
                }
            }
		}

        /// <summary>
        /// Kept apart from CostoUnitario. Each cost field is assigned on its own, and none is
        /// recalculated when another changes.
        /// </summary>
        private Decimal mCostoFaseUnitario;
		[DataMember()]
		[Column( Name = "CostoFaseUnitario" )]
		public Decimal CostoFaseUnitario
		{
			get { return mCostoFaseUnitario; }

			set 
            {
                if (mCostoFaseUnitario != value)
                {
                    RaiseNotifyPropertyChanging("CostoFaseUnitario");
                    mCostoFaseUnitario = value;
                    RaiseNotifyPropertyChanged("CostoFaseUnitario");
                }
            }
		}

        private Decimal mCostoManodopera;
		[DataMember()]
		[Column( Name = "CostoManodopera" )]
		public Decimal CostoManodopera
		{
			get { return mCostoManodopera; }

			set 
            {
                if (mCostoManodopera != value)
                {
                    RaiseNotifyPropertyChanging("CostoManodopera");
                    mCostoManodopera = value;
                    RaiseNotifyPropertyChanged("CostoManodopera");
                }
            }
		}

        /// <summary>
        /// Like CostoManodopera, a stored figure with no link to the matching Int32 time field
        /// above.
        /// </summary>
        private Decimal mCostoLavorazione;
		[DataMember()]
		[Column( Name = "CostoLavorazione" )]
		public Decimal CostoLavorazione
		{
			get { return mCostoLavorazione; }

			set 
            {
                if (mCostoLavorazione != value)
                {
                    RaiseNotifyPropertyChanging("CostoLavorazione");
                    mCostoLavorazione = value;
                    RaiseNotifyPropertyChanged("CostoLavorazione");
                }
            }
		}

        /// <summary>
        /// Flag stored next to the cost fields; nothing in this class reads it, so it does not
        /// change how those costs are stored.
        /// </summary>
        private Boolean mCostiOrari;
		[DataMember()]
		[Column( Name = "CostiOrari" )]
		public Boolean CostiOrari
		{
			get { return mCostiOrari; }

			set 
            {
                if (mCostiOrari != value)
                {
                    RaiseNotifyPropertyChanging("CostiOrari");
                    mCostiOrari = value;
                    RaiseNotifyPropertyChanged("CostiOrari");
                }
            }
		}

		/// <summary>
		/// String != compares characters ordinally and case-sensitively. A different instance with
		/// the same text is no change, while "ABC" over "abc" is a change, and so is any string
		/// over null. The field starts as null.
		/// </summary>
		private String mCodDistinta;
		[DataMember()]
		[Column( Name = "CodDistinta" )]
		public String CodDistinta
		{
			get { return mCodDistinta; }

			set 
            {
                if (mCodDistinta != value)
                {
                    RaiseNotifyPropertyChanging("CodDistinta");
                    mCodDistinta = value;
                    RaiseNotifyPropertyChanged("CodDistinta");
                }
            }
		}

		private String mCodPadre;
		[DataMember()]
		[Column( Name = "CodPadre" )]
		public String CodPadre
		{
			get { return mCodPadre; }

			set 
            {
                if (mCodPadre != value)
                {
                    RaiseNotifyPropertyChanging("CodPadre");
                    mCodPadre = value;
                    RaiseNotifyPropertyChanged("CodPadre");
                }
            }
		}

		private String mCodiceFase;
		[DataMember()]
		[Column( Name = "CodiceFase" )]
		public String CodiceFase
		{
			get { return mCodiceFase; }

			set 
            {
                if (mCodiceFase != value)
                {
                    RaiseNotifyPropertyChanging("CodiceFase");
                    mCodiceFase = value;
                    RaiseNotifyPropertyChanged("CodiceFase");
                }
            }
		}

		/// <summary>
		/// The text is stored exactly as given, with no trimming, case folding or length check
		/// applied here.
		/// </summary>
		private String mDescrizione;
		[DataMember()]
		[Column( Name = "Descrizione" )]
		public String Descrizione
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

		private String mUnitaMisura;
		[DataMember()]
		[Column( Name = "UnitaMisura" )]
		public String UnitaMisura
		{
			get { return mUnitaMisura; }

			set 
            {
                if (mUnitaMisura != value)
                {
                    RaiseNotifyPropertyChanging("UnitaMisura");
                    mUnitaMisura = value;
                    RaiseNotifyPropertyChanged("UnitaMisura");
                }
            }
		}

		private String mCentroDiLavoro;
		[DataMember()]
		[Column( Name = "CentroDiLavoro" )]
		public String CentroDiLavoro
		{
			get { return mCentroDiLavoro; }

			set 
            {
                if (mCentroDiLavoro != value)
                {
                    RaiseNotifyPropertyChanging("CentroDiLavoro");
                    mCentroDiLavoro = value;
                    RaiseNotifyPropertyChanged("CentroDiLavoro");
                }
            }
		}

		private String mMacchina;
		[DataMember()]
		[Column( Name = "Macchina" )]
		public String Macchina
		{
			get { return mMacchina; }

			set 
            {
                if (mMacchina != value)
                {
                    RaiseNotifyPropertyChanging("Macchina");
                    mMacchina = value;
                    RaiseNotifyPropertyChanged("Macchina");
                }
            }
		}

		private String mOperaio;
		[DataMember()]
		[Column( Name = "Operaio" )]
		public String Operaio
		{
			get { return mOperaio; }

			set 
            {
                if (mOperaio != value)
                {
                    RaiseNotifyPropertyChanging("Operaio");
                    mOperaio = value;
                    RaiseNotifyPropertyChanged("Operaio");
                }
            }
		}

        /// <summary>
        /// Held as a plain number; RagioneSocialeFornitore below is a separate field and is not
        /// updated when this one changes.
        /// </summary>
        private Int32 mIdAnagraficaFornitore;
		[DataMember()]
		[Column( Name = "IdAnagraficaFornitore" )]
		public Int32 IdAnagraficaFornitore
		{
			get { return mIdAnagraficaFornitore; }

			set 
            {
                if (mIdAnagraficaFornitore != value)
                {
                    RaiseNotifyPropertyChanging("IdAnagraficaFornitore");
                    mIdAnagraficaFornitore = value;
                    RaiseNotifyPropertyChanged("IdAnagraficaFornitore");
                }
            }
		}

		private String mRagioneSocialeFornitore;
		[DataMember()]
		[Column( Name = "RagioneSocialeFornitore" )]
		public String RagioneSocialeFornitore
		{
			get { return mRagioneSocialeFornitore; }

			set 
            {
                if (mRagioneSocialeFornitore != value)
                {
                    RaiseNotifyPropertyChanging("RagioneSocialeFornitore");
                    mRagioneSocialeFornitore = value;
                    RaiseNotifyPropertyChanged("RagioneSocialeFornitore");
                }
            }
		}

        /// <summary>
        /// Another whole-number Int32; any unit conversion is up to the code that fills the row.
        /// </summary>
        private Int32 mLeadTimeEsterne;
		[DataMember()]
		[Column( Name = "LeadTimeEsterne" )]
		public Int32 LeadTimeEsterne
		{
			get { return mLeadTimeEsterne; }

			set 
            {
                if (mLeadTimeEsterne != value)
                {
                    RaiseNotifyPropertyChanging("LeadTimeEsterne");
                    mLeadTimeEsterne = value;
                    RaiseNotifyPropertyChanged("LeadTimeEsterne");
                }
            }
		}

        /// <summary>
        /// Like IdProposta below, a plain Int32 that starts at 0. This class does not check that
        /// the referenced record exists.
        /// </summary>
        private Int32 mIdFabbisogno;
		[DataMember()]
		[Column( Name = "IdFabbisogno" )]
		public Int32 IdFabbisogno
		{
			get { return mIdFabbisogno; }

			set 
            {
                if (mIdFabbisogno != value)
                {
                    RaiseNotifyPropertyChanging("IdFabbisogno");
                    mIdFabbisogno = value;
                    RaiseNotifyPropertyChanged("IdFabbisogno");
                }
            }
		}

        private Int32 mIdProposta;
		[DataMember()]
		[Column( Name = "IdProposta" )]
		public Int32 IdProposta
		{
			get { return mIdProposta; }

			set 
            {
                if (mIdProposta != value)
                {
                    RaiseNotifyPropertyChanging("IdProposta");
                    mIdProposta = value;
                    RaiseNotifyPropertyChanged("IdProposta");
                }
            }
		}

		/// <summary>
		/// Held separately from CodDistinta; setting one never updates the other, so code filling
		/// the row must assign both when both are needed.
		/// </summary>
		private String mCodDistintaReale;
		[DataMember()]
		[Column( Name = "CodDistintaReale" )]
		public String CodDistintaReale
		{
			get { return mCodDistintaReale; }

			set 
            {
                if (mCodDistintaReale != value)
                {
                    RaiseNotifyPropertyChanging("CodDistintaReale");
                    mCodDistintaReale = value;
                    RaiseNotifyPropertyChanged("CodDistintaReale");
                }
            }
		}

		/// <summary>
		/// Independent of CodPadre in the same way CodDistintaReale is independent of CodDistinta.
		/// </summary>
		private String mCodPadreReale;
		[DataMember()]
		[Column( Name = "CodPadreReale" )]
		public String CodPadreReale
		{
			get { return mCodPadreReale; }

			set 
            {
                if (mCodPadreReale != value)
                {
                    RaiseNotifyPropertyChanging("CodPadreReale");
                    mCodPadreReale = value;
                    RaiseNotifyPropertyChanged("CodPadreReale");
                }
            }
		}

		/// <summary>
		/// Last stored property. A new column needs the same shape: private field, DataMember,
		/// Column with the column name, and a setter that checks for a change and raises both
		/// notifications with the exact property name.
		/// </summary>
		private String mCodFiglioReale;
		[DataMember()]
		[Column( Name = "CodFiglioReale" )]
		public String CodFiglioReale
		{
			get { return mCodFiglioReale; }

			set 
            {
                if (mCodFiglioReale != value)
                {
                    RaiseNotifyPropertyChanging("CodFiglioReale");
                    mCodFiglioReale = value;
                    RaiseNotifyPropertyChanged("CodFiglioReale");
                }
            }
		}

        #endregion
	}
}
