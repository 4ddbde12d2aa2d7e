/*
 * Represents one editable parcel row, with amounts, accounts, analytic codes, accrual dates and
 * generation flags. Each property reads a private field. Its setter does nothing when the new
 * value equals the stored one. Otherwise it calls RaiseNotifyPropertyChanging with the property's
 * name, stores the value, then calls RaiseNotifyPropertyChanged. Listeners therefore see the old
 * value during the first call and the new one during the second. The name passed is a string
 * literal that must stay equal to the property name, since nothing ties them at compile time.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Common
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaParcellaEntity : AbstractUpdatableEntity
    {
        /// <summary>
        /// These backing fields start at their type defaults: 0 for numbers, null for strings,
        /// DateTime.MinValue for dates, false for flags and the zero value for enums. Assigning a
        /// default to a fresh row therefore raises no notification.
        /// </summary>
        private int mIdParcella;
        private int mIdRiga;
        private int mNumeroRiga;
        private TipoRigaParcella mTipoRiga;
        private decimal mValoreUnitario;
        private decimal mValoreUnitarioVB;
        private string mCodIva;
        private string mCodiceConto;
        private string mDescrizioneConto;
        private string mArticolo;
        private string mDescrizione;
        private decimal mQta;
        private string mCodiceCommessa;        
        private string mCodiceCDC;
        private string mSottocommessa;
        private string mSottocentro;
        private string mCausaleAnalitica;
        private string mContoAnaliticoCOM;
        private string mContoAnaliticoCDC;
        private int mLinkIdRiga;
        private bool mRigaModificata;
        private bool mCodiceContoGestitoCliFor;
        private TipoAnagraficaOperativa mCodiceContoTipoAnagrafica;
        private short mNrGiorniRateiRisconti;
        private DateTime mDataFineRateiRisconti;
        private DateTime mDataInizioRateiRisconti;
        private bool mGeneraRateiRisconti;
        private bool mGeneraMovCommessa;
        private bool mGeneraMovCdc;

        /// <summary>
        /// IdParcella is the only property here marked NoTemplate.
        /// </summary>
        [NoTemplate]
        [DataMember]
        [Column(Name = "IdParcella")]
        public int IdParcella { get { return mIdParcella; } set { if (mIdParcella != value) { RaiseNotifyPropertyChanging("IdParcella"); mIdParcella = value; RaiseNotifyPropertyChanged("IdParcella"); } } }

        [DataMember]
        [Column(Name = "IdRiga")]
        public int IdRiga { get { return mIdRiga; } set { if (mIdRiga != value) { RaiseNotifyPropertyChanging("IdRiga"); mIdRiga = value; RaiseNotifyPropertyChanged("IdRiga"); } } }

        /// <summary>
        /// The column name differs from the property here (NrRiga vs NumeroRiga), and likewise for
        /// CodConto, CodArt, CodSottoCDC and GeneraMovCom. Notifications always use the property
        /// name.
        /// </summary>
        [DataMember]
        [Column(Name = "NrRiga")]
        public int NumeroRiga { get { return mNumeroRiga; } set { if (mNumeroRiga != value) { RaiseNotifyPropertyChanging("NumeroRiga"); mNumeroRiga = value; RaiseNotifyPropertyChanged("NumeroRiga"); } } }

        [DataMember]
        [Column(Name = "TipoRiga")]
        public TipoRigaParcella TipoRiga { get { return mTipoRiga; } set { if (mTipoRiga != value) { RaiseNotifyPropertyChanging("TipoRiga"); mTipoRiga = value; RaiseNotifyPropertyChanged("TipoRiga"); } } }

        /// <summary>
        /// Decimal equality ignores scale, so with 1.0 stored, assigning 1.00 compares equal. It
        /// raises nothing and keeps the old 1.0, including its scale. The same holds for
        /// ValoreUnitarioVB and Qta.
        /// </summary>
        [DataMember]
        [Column(Name = "ValoreUnitario")]
        public decimal ValoreUnitario { get { return mValoreUnitario; } set { if (mValoreUnitario != value) { RaiseNotifyPropertyChanging("ValoreUnitario"); mValoreUnitario = value; RaiseNotifyPropertyChanged("ValoreUnitario"); } } }

        [DataMember]
        [Column(Name = "ValoreUnitarioVB")]
        public decimal ValoreUnitarioVB { get { return mValoreUnitarioVB; } set { if (mValoreUnitarioVB != value) { RaiseNotifyPropertyChanging("ValoreUnitarioVB"); mValoreUnitarioVB = value; RaiseNotifyPropertyChanged("ValoreUnitarioVB"); } } }

        /// <summary>
        /// String != compares content, so assigning an equal but distinct string is silent. Null
        /// and "" differ, though, so changing null to "" does raise both notifications.
        /// </summary>
        [DataMember]
        [Column(Name = "CodIva")]
        public string CodIva { get { return mCodIva; } set { if (mCodIva != value) { RaiseNotifyPropertyChanging("CodIva"); mCodIva = value; RaiseNotifyPropertyChanged("CodIva"); } } }

        [DataMember]
        [Column(Name = "CodConto")]
        public string CodiceConto { get { return mCodiceConto; } set { if (mCodiceConto != value) { RaiseNotifyPropertyChanging("CodiceConto"); mCodiceConto = value; RaiseNotifyPropertyChanged("CodiceConto"); } } }

        [DataMember]
        [Column(Name = "DescrizioneConto")]
        public string DescrizioneConto { get { return mDescrizioneConto; } set { if (mDescrizioneConto != value) { RaiseNotifyPropertyChanging("DescrizioneConto"); mDescrizioneConto = value; RaiseNotifyPropertyChanged("DescrizioneConto"); } } }

        [DataMember]
        [Column(Name = "CodArt")]
        public string Articolo { get { return mArticolo; } set { if (mArticolo != value) { RaiseNotifyPropertyChanging("Articolo"); mArticolo = value; RaiseNotifyPropertyChanged("Articolo"); } } }

        /// <summary>
        /// StringLen(50) is only an attribute: the setter does not check length, so a longer
        /// Descrizione is stored as given.
        /// </summary>
        [DataMember]
        [Column(Name = "Descrizione")]
        [StringLen(50)]
        public string Descrizione { get { return mDescrizione; } set { if (mDescrizione != value) { RaiseNotifyPropertyChanging("Descrizione"); mDescrizione = value; RaiseNotifyPropertyChanged("Descrizione"); } } }

        [DataMember]
        [Column(Name = "Qta")]
        public decimal Qta { get { return mQta; } set { if (mQta != value) { RaiseNotifyPropertyChanging("Qta"); mQta = value; RaiseNotifyPropertyChanged("Qta"); } } }

        [DataMember]
        [Column(Name = "CodCommessa")]
        public string CodiceCommessa { get { return mCodiceCommessa; } set { if (mCodiceCommessa != value) { RaiseNotifyPropertyChanging("CodiceCommessa"); mCodiceCommessa = value; RaiseNotifyPropertyChanged("CodiceCommessa"); } } }

        [DataMember]
        [Column(Name = "CodCDC")]
        public string CodiceCDC { get { return mCodiceCDC; } set { if (mCodiceCDC != value) { RaiseNotifyPropertyChanging("CodiceCDC"); mCodiceCDC = value; RaiseNotifyPropertyChanged("CodiceCDC"); } } }

        [DataMember]
        [Column(Name = "CodSottocommessa")]
        public string Sottocommessa { get { return mSottocommessa; } set { if (mSottocommessa != value) { RaiseNotifyPropertyChanging("Sottocommessa"); mSottocommessa = value; RaiseNotifyPropertyChanged("Sottocommessa"); } } }

        [DataMember]
        [Column(Name = "CodSottoCDC")]
        public string Sottocentro { get { return mSottocentro; } set { if (mSottocentro != value) { RaiseNotifyPropertyChanging("Sottocentro"); mSottocentro = value; RaiseNotifyPropertyChanged("Sottocentro"); } } }

        [DataMember]
        [Column(Name = "CodCausaleAnalitica")]
        public string CausaleAnalitica { get { return mCausaleAnalitica; } set { if (mCausaleAnalitica != value) { RaiseNotifyPropertyChanging("CausaleAnalitica"); mCausaleAnalitica = value; RaiseNotifyPropertyChanged("CausaleAnalitica"); } } }

        [DataMember]
        [Column(Name = "CodContoAnaliticoCOM")]
        public string ContoAnaliticoCOM { get { return mContoAnaliticoCOM; } set { if (mContoAnaliticoCOM != value) { RaiseNotifyPropertyChanging("ContoAnaliticoCOM"); mContoAnaliticoCOM = value; RaiseNotifyPropertyChanged("ContoAnaliticoCOM"); } } }

        [DataMember]
        [Column(Name = "CodContoAnaliticoCDC")]
        public string ContoAnaliticoCDC { get { return mContoAnaliticoCDC; } set { if (mContoAnaliticoCDC != value) { RaiseNotifyPropertyChanging("ContoAnaliticoCDC"); mContoAnaliticoCDC = value; RaiseNotifyPropertyChanged("ContoAnaliticoCDC"); } } }

        /// <summary>
        /// LinkIdRiga is a plain int with default 0. Nothing in this class checks that it matches
        /// another row's IdRiga.
        /// </summary>
        [DataMember]
        [Column(Name = "LinkIdRiga")]
        public int LinkIdRiga { get { return mLinkIdRiga; } set { if (mLinkIdRiga != value) { RaiseNotifyPropertyChanging("LinkIdRiga"); mLinkIdRiga = value; RaiseNotifyPropertyChanged("LinkIdRiga"); } } }

        /// <summary>
        /// No setter in this class changes RigaModificata. It changes only when assigned directly.
        /// </summary>
        [DataMember]
        [Column(Name = "RigaModificata")]
        public bool RigaModificata { get { return mRigaModificata; } set { if (mRigaModificata != value) { RaiseNotifyPropertyChanging("RigaModificata"); mRigaModificata = value; RaiseNotifyPropertyChanged("RigaModificata"); } } }

        [DataMember]
        [Column(Name = "CodiceContoGestitoCliFor")]
        public bool CodiceContoGestitoCliFor { get { return mCodiceContoGestitoCliFor; } set { if (mCodiceContoGestitoCliFor != value) { RaiseNotifyPropertyChanging("CodiceContoGestitoCliFor"); mCodiceContoGestitoCliFor = value; RaiseNotifyPropertyChanged("CodiceContoGestitoCliFor"); } } }

        /// <summary>
        /// Enum values compare by their underlying number, so assigning the same member again is
        /// silent.
        /// </summary>
        [DataMember]
        [Column(Name = "CodiceContoTipoAnagrafica")]
        public TipoAnagraficaOperativa CodiceContoTipoAnagrafica { get { return mCodiceContoTipoAnagrafica; } set { if (mCodiceContoTipoAnagrafica != value) { RaiseNotifyPropertyChanging("CodiceContoTipoAnagrafica"); mCodiceContoTipoAnagrafica = value; RaiseNotifyPropertyChanged("CodiceContoTipoAnagrafica"); } } }

        /// <summary>
        /// NrGiorniRateiRisconti is not derived from the two dates below. Changing either date
        /// leaves the day count as it was, and vice versa.
        /// </summary>
        [DataMember]
        [Column(Name = "NrGiorniRateiRisconti")]
        public short NrGiorniRateiRisconti { get { return mNrGiorniRateiRisconti; } set { if (mNrGiorniRateiRisconti != value) { RaiseNotifyPropertyChanging("NrGiorniRateiRisconti"); mNrGiorniRateiRisconti = value; RaiseNotifyPropertyChanged("NrGiorniRateiRisconti"); } } }

        /// <summary>
        /// DateTime equality compares ticks only and ignores Kind. Assigning the same instant with
        /// a different Kind is therefore silent and keeps the old Kind.
        /// </summary>
        [DataMember]
        [Column(Name = "DataFineRateiRisconti")]
        public DateTime DataFineRateiRisconti { get { return mDataFineRateiRisconti; } set { if (mDataFineRateiRisconti != value) { RaiseNotifyPropertyChanging("DataFineRateiRisconti"); mDataFineRateiRisconti = value; RaiseNotifyPropertyChanged("DataFineRateiRisconti"); } } }

        [DataMember]
        [Column(Name = "DataInizioRateiRisconti")]
        public DateTime DataInizioRateiRisconti { get { return mDataInizioRateiRisconti; } set { if (mDataInizioRateiRisconti != value) { RaiseNotifyPropertyChanging("DataInizioRateiRisconti"); mDataInizioRateiRisconti = value; RaiseNotifyPropertyChanged("DataInizioRateiRisconti"); } } }

        /// <summary>
        /// GeneraRateiRisconti, GeneraMovCommessa and GeneraMovCdc are independent flags. Setting
        /// one does not touch the accrual dates or the commessa and CDC codes.
        /// </summary>
        [DataMember]
        [Column(Name = "GeneraRateiRisconti")]
        public bool GeneraRateiRisconti { get { return mGeneraRateiRisconti; } set { if (mGeneraRateiRisconti != value) { RaiseNotifyPropertyChanging("GeneraRateiRisconti"); mGeneraRateiRisconti = value; RaiseNotifyPropertyChanged("GeneraRateiRisconti"); } } }

        [DataMember]
        [Column(Name = "GeneraMovCom")]
        public bool GeneraMovCommessa { get { return mGeneraMovCommessa; } set { if (mGeneraMovCommessa != value) { RaiseNotifyPropertyChanging("GeneraMovCommessa"); mGeneraMovCommessa = value; RaiseNotifyPropertyChanged("GeneraMovCommessa"); } } }

        [DataMember]
        [Column(Name = "GeneraMovCdc")]
        public bool GeneraMovCdc { get { return mGeneraMovCdc; } set { if (mGeneraMovCdc != value) { RaiseNotifyPropertyChanging("GeneraMovCdc"); mGeneraMovCdc = value; RaiseNotifyPropertyChanged("GeneraMovCdc"); } } }


    }
}
