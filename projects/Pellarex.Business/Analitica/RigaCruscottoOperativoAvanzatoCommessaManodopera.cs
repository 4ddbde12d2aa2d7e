/*
 * Extends the base row with twenty more properties. Nineteen are new, and the twentieth redeclares
 * RagioneSociale. All of them bind to named columns and use the same compare, changing, store,
 * changed setter pattern as the base class. The data covers a document line number, product, unit,
 * analytic account, quantity, phase, internal and external work, work centre, worker, role,
 * machine, and three integer time or hour values. The inherited properties still apply, so an
 * instance carries all thirty-six property declarations.
 */
using Pellarex.EstroAF;
using System.Linq.Expressions;
using Pellarex.Enum;
using System.Runtime.Serialization;

namespace Pellarex.Analitica
{
	/// <summary>
	/// A type that derives from a DataContract type must itself be marked DataContract to be
	/// serialized. This class uses the same namespace as its base.
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class RigaCruscottoOperativoAvanzatoCommessaManodopera : RigaCruscottoOperativoAvanzatoCommessaBase
    {
        /// <summary>
        /// These fields start at their language defaults, so a setter call that passes a default on
        /// a new row raises no notification.
        /// </summary>
        private int mNumeroRiga;
        private string mProdottoFinito;
        private string mDescrizionePF;
        private string mUnitaMisura;
        private string mRagioneSociale;
        private string mCodContoAnalitico;
        private string mDescrizioneContoAnalitico;
        private decimal mQta;
        private string mFase;
        private string mDescrizioneFase;
        private string mLavorazioneInterna;
        private string mLavorazioneEsterna;
        private string mAnagraficaLavorazioni;
        private string mCentroLavoro;
        private string mOperaio;
        private string mRuolo;
        private string mMacchina;
        private int mOrePreventivo;
        private int mTempoManodoperaPreventivo;
        private int mTempoManodoperaConsuntivo;

        /// <summary>
        /// NumeroRiga binds to the column NrRigaDocumento.
        /// </summary>
        [DataMember]
        [Column(Name = "NrRigaDocumento")]
        public int NumeroRiga
        {
            get { return this.mNumeroRiga; }
            set
            {
                if (this.mNumeroRiga != value)
                {
                    this.RaiseNotifyPropertyChanging("NumeroRiga");
                    this.mNumeroRiga = value;
                    this.RaiseNotifyPropertyChanged("NumeroRiga");
                }
            }

        }

        [DataMember]
        [Column(Name = "ProdottoFinito")]
        public string ProdottoFinito
		{
			get { return this.mProdottoFinito; }
			set
			{
				if (this.mProdottoFinito != value)
				{
					this.RaiseNotifyPropertyChanging("ProdottoFinito");
					this.mProdottoFinito = value;
					this.RaiseNotifyPropertyChanged("ProdottoFinito");
				}
			}

		}

        [DataMember]
        [Column(Name = "DescrizionePF")]
        public string DescrizionePF
        {
            get { return this.mDescrizionePF; }
            set
            {
                if (this.mDescrizionePF != value)
                {
                    this.RaiseNotifyPropertyChanging("DescrizionePF");
                    this.mDescrizionePF = value;
                    this.RaiseNotifyPropertyChanged("DescrizionePF");
                }
            }

        }

        /// <summary>
        /// UnitaMisura binds to the column CodUnMis. Several properties in this class drop the Cod
        /// prefix that their columns carry, including Fase, LavorazioneInterna, Operaio and
        /// Macchina.
        /// </summary>
        [DataMember]
        [Column(Name = "CodUnMis")]
        public string UnitaMisura
        {
            get { return this.mUnitaMisura; }
            set
            {
                if (this.mUnitaMisura != value)
                {
                    this.RaiseNotifyPropertyChanging("UnitaMisura");
                    this.mUnitaMisura = value;
                    this.RaiseNotifyPropertyChanged("UnitaMisura");
                }
            }

        }

        /// <summary>
        /// This declaration hides the inherited RagioneSociale and keeps its own field,
        /// mRagioneSociale, separate from the base field. A value set through a reference typed as
        /// the base class is read back only through the base property, and the reverse also holds.
        /// Both declarations bind to the column RagioneSociale.
        /// </summary>
        [DataMember]
        [Column(Name = "RagioneSociale")]
        public string RagioneSociale
        {
            get { return this.mRagioneSociale; }
            set
            {
                // The string comparison is ordinal and null-aware, as in the base class.
                if (this.mRagioneSociale != value)
                {
                    this.RaiseNotifyPropertyChanging("RagioneSociale");
                    this.mRagioneSociale = value;
                    this.RaiseNotifyPropertyChanged("RagioneSociale");
                }
            }

        }

        [DataMember]
        [Column(Name = "CodContoAnalitico")]
        public string CodContoAnalitico
        {
            get { return this.mCodContoAnalitico; }
            set
            {
                if (this.mCodContoAnalitico != value)
                {
                    this.RaiseNotifyPropertyChanging("CodContoAnalitico");
                    this.mCodContoAnalitico = value;
                    this.RaiseNotifyPropertyChanged("CodContoAnalitico");
                }
            }

        }

        [DataMember]
        [Column(Name = "DescrizioneContoAnalitico")]
        public string DescrizioneContoAnalitico
        {
            get { return this.mDescrizioneContoAnalitico; }
            set
            {
                if (this.mDescrizioneContoAnalitico != value)
                {
                    this.RaiseNotifyPropertyChanging("DescrizioneContoAnalitico");
                    this.mDescrizioneContoAnalitico = value;
                    this.RaiseNotifyPropertyChanged("DescrizioneContoAnalitico");
                }
            }

        }

        /// <summary>
        /// Qta is a decimal, so it keeps fractions. The three time and hour properties below are
        /// int and can hold only whole numbers.
        /// </summary>
        [DataMember]
        [Column(Name = "Qta")]
        public decimal Qta
        {
            get { return this.mQta; }
            set
            {
                // Decimal equality is numeric. A new value that differs only in scale, such as
                // 2.50 over 2.5, is ignored.
                if (this.mQta != value)
                {
                    this.RaiseNotifyPropertyChanging("Qta");
                    this.mQta = value;
                    this.RaiseNotifyPropertyChanged("Qta");
                }
            }

        }

        /// <summary>
        /// Fase binds to the column CodFase, and DescrizioneFase binds to a column with its own
        /// name.
        /// </summary>
        [DataMember]
        [Column(Name = "CodFase")]
        public string Fase
        {
            get { return this.mFase; }
            set
            {
                if (this.mFase != value)
                {
                    this.RaiseNotifyPropertyChanging("Fase");
                    this.mFase = value;
                    this.RaiseNotifyPropertyChanged("Fase");
                }
            }

        }

        [DataMember]
        [Column(Name = "DescrizioneFase")]
        public string DescrizioneFase
        {
            get { return this.mDescrizioneFase; }
            set
            {
                if (this.mDescrizioneFase != value)
                {
                    this.RaiseNotifyPropertyChanging("DescrizioneFase");
                    this.mDescrizioneFase = value;
                    this.RaiseNotifyPropertyChanged("DescrizioneFase");
                }
            }
        }

        /// <summary>
        /// The internal-work and external-work codes are two separate string properties bound to
        /// separate columns. Setting one leaves the other untouched.
        /// </summary>
        [DataMember]
        [Column(Name = "CodLavInterna")]
        public string LavorazioneInterna
        {
            get { return this.mLavorazioneInterna; }
            set
            {
                if (this.mLavorazioneInterna != value)
                {
                    this.RaiseNotifyPropertyChanging("LavorazioneInterna");
                    this.mLavorazioneInterna = value;
                    this.RaiseNotifyPropertyChanged("LavorazioneInterna");
                }
            }

        }

        [DataMember]
        [Column(Name = "CodLavEsterna")]
        public string LavorazioneEsterna
        {
            get { return this.mLavorazioneEsterna; }
            set
            {
                if (this.mLavorazioneEsterna != value)
                {
                    this.RaiseNotifyPropertyChanging("LavorazioneEsterna");
                    this.mLavorazioneEsterna = value;
                    this.RaiseNotifyPropertyChanged("LavorazioneEsterna");
                }
            }

        }

        /// <summary>
        /// AnagraficaLavorazioni binds to the column CodAnagLavorazioni.
        /// </summary>
        [DataMember]
        [Column(Name = "CodAnagLavorazioni")]
        public string AnagraficaLavorazioni
        {
            get { return this.mAnagraficaLavorazioni; }
            set
            {
                if (this.mAnagraficaLavorazioni != value)
                {
                    this.RaiseNotifyPropertyChanging("AnagraficaLavorazioni");
                    this.mAnagraficaLavorazioni = value;
                    this.RaiseNotifyPropertyChanged("AnagraficaLavorazioni");
                }
            }

        }

        [DataMember]
        [Column(Name = "CodCentroLavoro")]
        public string CentroLavoro
        {
            get { return this.mCentroLavoro; }
            set
            {
                if (this.mCentroLavoro != value)
                {
                    this.RaiseNotifyPropertyChanging("CentroLavoro");
                    this.mCentroLavoro = value;
                    this.RaiseNotifyPropertyChanged("CentroLavoro");
                }
            }

        }

        /// <summary>
        /// The worker, role and machine codes are stored as strings bound to CodOperaio, CodRuolo
        /// and CodMacchina.
        /// </summary>
        [DataMember]
        [Column(Name = "CodOperaio")]
        public string Operaio
        {
            get { return this.mOperaio; }
            set
            {
                if (this.mOperaio != value)
                {
                    this.RaiseNotifyPropertyChanging("Operaio");
                    this.mOperaio = value;
                    this.RaiseNotifyPropertyChanged("Operaio");
                }
            }

        }

        [DataMember]
        [Column(Name = "CodRuolo")]
        public string Ruolo
        {
            get { return this.mRuolo; }
            set
            {
                if (this.mRuolo != value)
                {
                    this.RaiseNotifyPropertyChanging("Ruolo");
                    this.mRuolo = value;
                    this.RaiseNotifyPropertyChanged("Ruolo");
                }
            }

        }

        [DataMember]
        [Column(Name = "CodMacchina")]
        public string Macchina
        {
            get { return this.mMacchina; }
            set
            {
                if (this.mMacchina != value)
                {
                    this.RaiseNotifyPropertyChanging("Macchina");
                    this.mMacchina = value;
                    this.RaiseNotifyPropertyChanged("Macchina");
                }
            }

        }

        /// <summary>
        /// OrePreventivo binds to a column of the same name. Unlike the two time properties that
        /// follow, its column name is not abbreviated.
        /// </summary>
        [DataMember]
        [Column(Name = "OrePreventivo")]
        public int OrePreventivo
        {
            get { return this.mOrePreventivo; }
            set
            {
                if (this.mOrePreventivo != value)
                {
                    this.RaiseNotifyPropertyChanging("OrePreventivo");
                    this.mOrePreventivo = value;
                    this.RaiseNotifyPropertyChanged("OrePreventivo");
                }
            }

        }

        /// <summary>
        /// TempoManodoperaPreventivo binds to the abbreviated column TempoManPrev. Notifications
        /// still use the full property name.
        /// </summary>
        [DataMember]
        [Column(Name = "TempoManPrev")]
        public int TempoManodoperaPreventivo
        {
            get { return this.mTempoManodoperaPreventivo; }
            set
            {
                if (this.mTempoManodoperaPreventivo != value)
                {
                    this.RaiseNotifyPropertyChanging("TempoManodoperaPreventivo");
                    this.mTempoManodoperaPreventivo = value;
                    this.RaiseNotifyPropertyChanged("TempoManodoperaPreventivo");
                }
            }

        }

        /// <summary>
        /// TempoManodoperaConsuntivo binds to TempoManCons. It pairs with TempoManodoperaPreventivo
        /// as two independent integers, and no property in this class derives one from the other.
        /// </summary>
        [DataMember]
        [Column(Name = "TempoManCons")]
        public int TempoManodoperaConsuntivo
        {
            get { return this.mTempoManodoperaConsuntivo; }
            set
            {
                // This last setter repeats the guard and notification order. Skipping the equality
                // check would raise both notifications on every assignment, even when the value is
                // the same.
                if (this.mTempoManodoperaConsuntivo != value)
                {
                    this.RaiseNotifyPropertyChanging("TempoManodoperaConsuntivo");
                    this.mTempoManodoperaConsuntivo = value;
                    this.RaiseNotifyPropertyChanged("TempoManodoperaConsuntivo");
                }
            }

        }
    }
}
