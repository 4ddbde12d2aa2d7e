/*
 * Holds one row of detail data as an item that can be bound and serialized. Each property wraps
 * one private field, and most are marked as data members and given a column name. Every setter
 * follows the same guarded pattern: compare with the stored value, and only when it differs raise
 * the changing notification, assign, then raise the changed notification. Reassigning an equal
 * value is therefore silent. Three Auto properties reuse the fields behind Matricola, Lotto and
 * MatricolaEsterna, so one value is reachable under two names. Nothing here validates, converts or
 * derives values; each one is stored exactly as given.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Qualita
{
    /// <summary>
    /// The contract namespace becomes part of the serialized XML names, so both ends of an exchange
    /// must use the same string. Only members marked DataMember are written, because DataContract
    /// serialization is opt-in. The private fields and the two unmarked Auto properties are not
    /// serialized.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaDettaglioMovimentazioneGenerazioneRapportoCollaudo : AbstractTempTableItem
    {
        //************   Variabili di appoggio   ******************
        #region Colonne

        private bool mEseguiCollaudo;
		/// <summary>
		/// Until a setter runs, the fields keep the language defaults: false, 0 and 0m for the
		/// value types, and null for strings. A fresh row therefore reports zero quantities and
		/// null descriptions rather than empty strings.
		/// </summary>
		private decimal mNumeroCampioni;
		/// <summary>
		/// An enum field starts at the member whose underlying value is 0, or at plain 0 if the
		/// enum declares no such member.
		/// </summary>
		private Pellarex.Enum.TipologiaDocumento mTipoDocumento;
		private int mIdDocumento;
		private int mIdRiga;
		private int mNrDettaglio;
        private int mNrRigaDettaglioFiltrato;
		private int mNrDettaglioMovimentazione;
		private int mNrDettaglioMovimentazioneLink;
		private string mArticolo;
		/// <summary>
		/// Each quantity has a paired Base field. The two are independent storage: nothing in this
		/// class computes one from the other.
		/// </summary>
		private decimal mQtaGiacenza;
		private decimal mQtaGiacenzaBase;
		private decimal mQtaPresuntoDisponibile;
		private decimal mQtaPresuntoDisponibileBase;
		private decimal mQtaVendibile;
		private decimal mQtaVendibileBase;
		private decimal mQtaDettaglio;
		private decimal mQtaDettaglioBase;
        /// <summary>
        /// This value is stored only. No property here multiplies or divides by it, so callers must
        /// keep the Qta and Base pairs consistent with it themselves.
        /// </summary>
        private decimal mFattoreConversione;
		/// <summary>
		/// Ids and their matching strings are separate fields. Setting an id never fills or clears
		/// the text beside it, and the reverse is also true.
		/// </summary>
		private int mIdMatricola;
		private string mMatricola;
		private int mIdLotto;
		private string mLotto;
        private string mMatricolaEsterna;
        private int mAnno;
		/// <summary>
		/// The four coordinate axes follow the same id-plus-text pairing as matricola and lotto.
		/// </summary>
		private int mIdCoordinataX;
		private string mCoordinataX;
		private int mIdCoordinataY;
		private string mCoordinataY;
		private int mIdCoordinataZ;
		private string mCoordinataZ;
		private int mIdCoordinataW;
		private string mCoordinataW;
		/// <summary>
		/// Variant ids 1 to 5 sit apart from the Variante1 to Variante5 strings declared further
		/// down. Matching a number to its string is up to the caller.
		/// </summary>
		private int mIdVariante1;
		private int mIdVariante2;
		private int mIdVariante3;
		private int mIdVariante4;
		private int mIdVariante5;
		private string mAttributo;
		private string mCommessa;
		private string mSottoCommessa;
		private string mVariante1;
		private string mVariante2;
		private string mVariante3;
		private string mVariante4;
		private string mVariante5;
        /// <summary>
        /// Both enum fields are compared with != in their setters, so only a change of member
        /// raises notifications.
        /// </summary>
        private Pellarex.Enum.Segno mFlagQtaDisponibile;
        private Pellarex.Enum.CriterioScarico mCriterioScarico;
        /// <summary>
        /// These four ints are stored independently of the main document, row and detail numbers.
        /// Nothing in the class links them.
        /// </summary>
        private int mDettaglioSostituzione;
        private int mIdDocDettaglioSostituzione;
        private int mIdRigaDettaglioSostituzione;
        private int mNrDettaglioMovSostituzione;
        #endregion

        //************   Attributi   ******************

        #region Attributi	

		[DataMember]
        [Column(Name = "EseguiCollaudo")]
        public bool EseguiCollaudo
		{
            get { return mEseguiCollaudo; }
			set
			{
                // The equality guard means assigning the current value raises neither
                // notification. For example, with the field at false, setting false does nothing,
                // while setting true raises both.
                if (mEseguiCollaudo != value)
				{
                    // Changing is raised before the assignment, so a handler reading the getter
                    // still sees the old value. Changed comes after, when the getter returns the
                    // new one.
                    RaiseNotifyPropertyChanging("EseguiCollaudo");
                    mEseguiCollaudo = value;
                    RaiseNotifyPropertyChanged("EseguiCollaudo");
				}
			}
		}
		[DataMember]
		[Column(Name = "NumeroCampioni")]
		public decimal NumeroCampioni
		{
			get { return mNumeroCampioni; }
			set
			{
				// Decimal != compares numeric value, not scale. With the field at 1.0m, setting
				// 1.00m counts as equal, so the field keeps 1.0m and no notification is raised.
				if(mNumeroCampioni != value)
				{
					RaiseNotifyPropertyChanging("NumeroCampioni");
					mNumeroCampioni = value;
					RaiseNotifyPropertyChanged("NumeroCampioni");
				}
			}
		}
		[DataMember]
		[Column(Name = "TipoDocumento")]
		public Pellarex.Enum.TipologiaDocumento TipoDocumento
		{
			get { return mTipoDocumento; }
			set
			{
				// Notification strings here and in every setter are property names, not the Column
				// names. A handler keyed on a column name such as IdDoc would never match.
				if(mTipoDocumento != value)
				{
					RaiseNotifyPropertyChanging("TipoDocumento");
					mTipoDocumento = value;
					RaiseNotifyPropertyChanged("TipoDocumento");
				}
			}
		}
		/// <summary>
		/// The property name and its column name differ. Renaming the property changes only the
		/// notification string, not the mapped column.
		/// </summary>
		[DataMember]
		[Column(Name = "IdDoc")]
		public int IdDocumento
		{
			get { return mIdDocumento; }
			set
			{
				if(mIdDocumento != value)
				{
					RaiseNotifyPropertyChanging("IdDocumento");
					mIdDocumento = value;
					RaiseNotifyPropertyChanged("IdDocumento");
				}
			}
		}
		[DataMember]
		[Column(Name = "IdRiga")]
		public int IdRiga
		{
			get { return mIdRiga; }
			set
			{
				if(mIdRiga != value)
				{
					RaiseNotifyPropertyChanging("IdRiga");
					mIdRiga = value;
					RaiseNotifyPropertyChanged("IdRiga");
				}
			}
		}
		[DataMember]
		[Column(Name = "NrDettaglio")]
		public int NrDettaglio
		{
			get { return mNrDettaglio; }
			set
			{
				if(mNrDettaglio != value)
				{
					RaiseNotifyPropertyChanging("NrDettaglio");
					mNrDettaglio = value;
					RaiseNotifyPropertyChanged("NrDettaglio");
				}
			}
		}
        [DataMember]
        [Column(Name = "NrRigaDettaglioFiltrato")]
        public int NrRigaDettaglioFiltrato
        {
            get { return mNrRigaDettaglioFiltrato; }
            set
            {
                if (mNrRigaDettaglioFiltrato != value)
                {
                    RaiseNotifyPropertyChanging("NrRigaDettaglioFiltrato");
                    mNrRigaDettaglioFiltrato = value;
                    RaiseNotifyPropertyChanged("NrRigaDettaglioFiltrato");
                }
            }
        }
        /// <summary>
        /// Mapped to the shorter column NrDettaglioMov. Any lookup by column must use that name,
        /// not the property name.
        /// </summary>
        [DataMember]
		[Column(Name = "NrDettaglioMov")]
		public int NrDettaglioMovimentazione
		{
			get { return mNrDettaglioMovimentazione; }
			set
			{
				if(mNrDettaglioMovimentazione != value)
				{
					RaiseNotifyPropertyChanging("NrDettaglioMovimentazione");
					mNrDettaglioMovimentazione = value;
					RaiseNotifyPropertyChanged("NrDettaglioMovimentazione");
				}
			}
		}
		/// <summary>
		/// Same pattern as above: the column is NrDettaglioMovLink, while notifications use the
		/// property name.
		/// </summary>
		[DataMember]
		[Column(Name = "NrDettaglioMovLink")]
		public int NrDettaglioMovimentazioneLink
		{
			get { return mNrDettaglioMovimentazioneLink; }
			set
			{
				if(mNrDettaglioMovimentazioneLink != value)
				{
					RaiseNotifyPropertyChanging("NrDettaglioMovimentazioneLink");
					mNrDettaglioMovimentazioneLink = value;
					RaiseNotifyPropertyChanged("NrDettaglioMovimentazioneLink");
				}
			}
		}
		[DataMember]
		[Column(Name = "Articolo")]
		public string Articolo
		{
			get { return mArticolo; }
			set
			{
				// String != compares by value and ordinally, so case differs ("a" vs "A"). Null
				// and the empty string also count as different, so switching between them raises
				// notifications.
				if(mArticolo != value)
				{
					RaiseNotifyPropertyChanging("Articolo");
					mArticolo = value;
					RaiseNotifyPropertyChanged("Articolo");
				}
			}
		}
		/// <summary>
		/// Setting QtaGiacenza leaves QtaGiacenzaBase untouched. Each is guarded and notified on
		/// its own.
		/// </summary>
		[DataMember]
		[Column(Name = "QtaGiacenza")]
		public decimal QtaGiacenza
		{
			get { return mQtaGiacenza; }
			set
			{
				if(mQtaGiacenza != value)
				{
					RaiseNotifyPropertyChanging("QtaGiacenza");
					mQtaGiacenza = value;
					RaiseNotifyPropertyChanged("QtaGiacenza");
				}
			}
		}
		[DataMember]
		[Column(Name = "QtaGiacenzaBase")]
		public decimal QtaGiacenzaBase
		{
			get { return mQtaGiacenzaBase; }
			set
			{
				if(mQtaGiacenzaBase != value)
				{
					RaiseNotifyPropertyChanging("QtaGiacenzaBase");
					mQtaGiacenzaBase = value;
					RaiseNotifyPropertyChanged("QtaGiacenzaBase");
				}
			}
		}
		[DataMember]
		[Column(Name = "QtaPresuntoDisponibile")]
		public decimal QtaPresuntoDisponibile
		{
			get { return mQtaPresuntoDisponibile; }
			set
			{
				if(mQtaPresuntoDisponibile != value)
				{
					RaiseNotifyPropertyChanging("QtaPresuntoDisponibile");
					mQtaPresuntoDisponibile = value;
					RaiseNotifyPropertyChanged("QtaPresuntoDisponibile");
				}
			}
		}
		[DataMember]
		[Column(Name = "QtaPresuntoDisponibileBase")]
		public decimal QtaPresuntoDisponibileBase
		{
			get { return mQtaPresuntoDisponibileBase; }
			set
			{
				if(mQtaPresuntoDisponibileBase != value)
				{
					RaiseNotifyPropertyChanging("QtaPresuntoDisponibileBase");
					mQtaPresuntoDisponibileBase = value;
					RaiseNotifyPropertyChanged("QtaPresuntoDisponibileBase");
				}
			}
		}
		[DataMember]
		[Column(Name = "QtaVendibile")]
		public decimal QtaVendibile
		{
			get { return mQtaVendibile; }
			set
			{
				if(mQtaVendibile != value)
				{
					RaiseNotifyPropertyChanging("QtaVendibile");
					mQtaVendibile = value;
					RaiseNotifyPropertyChanged("QtaVendibile");
				}
			}
		}
		[DataMember]
		[Column(Name = "QtaVendibileBase")]
		public decimal QtaVendibileBase
		{
			get { return mQtaVendibileBase; }
			set
			{
				if(mQtaVendibileBase != value)
				{
					RaiseNotifyPropertyChanging("QtaVendibileBase");
					mQtaVendibileBase = value;
					RaiseNotifyPropertyChanged("QtaVendibileBase");
				}
			}
		}
		/// <summary>
		/// QtaDettaglio and QtaDettaglioBase are likewise unlinked. A caller changing one must set
		/// the other explicitly if both are to agree.
		/// </summary>
		[DataMember]
		[Column(Name = "QtaDettaglio")]
		public decimal QtaDettaglio
		{
			get { return mQtaDettaglio; }
			set
			{
				if(mQtaDettaglio != value)
				{
					RaiseNotifyPropertyChanging("QtaDettaglio");
					mQtaDettaglio = value;
					RaiseNotifyPropertyChanged("QtaDettaglio");
				}
			}
		}
		[DataMember]
		[Column(Name = "QtaDettaglioBase")]
		public decimal QtaDettaglioBase
		{
			get { return mQtaDettaglioBase; }
			set
			{
				if(mQtaDettaglioBase != value)
				{
					RaiseNotifyPropertyChanging("QtaDettaglioBase");
					mQtaDettaglioBase = value;
					RaiseNotifyPropertyChanged("QtaDettaglioBase");
				}
			}
		}
        /// <summary>
        /// Zero is accepted like any other value, because no setter here divides by it.
        /// </summary>
        [DataMember]
        [Column(Name = "FattoreConversione")]
        public decimal FattoreConversione
        {
            get { return mFattoreConversione; }
            set
            {
                if (mFattoreConversione != value)
                {
                    RaiseNotifyPropertyChanging("FattoreConversione");
                    mFattoreConversione = value;
                    RaiseNotifyPropertyChanged("FattoreConversione");
                }
            }
        }
        /// <summary>
        /// The numeric id and the Matricola text must be set separately. Changing one never updates
        /// the other.
        /// </summary>
        [DataMember]
		[Column(Name = "IdMatricola")]
		public int IdMatricola
		{
			get { return mIdMatricola; }
			set
			{
				if(mIdMatricola != value)
				{
					RaiseNotifyPropertyChanging("IdMatricola");
					mIdMatricola = value;
					RaiseNotifyPropertyChanged("IdMatricola");
				}
			}
		}
		[DataMember]
		[Column(Name = "Matricola")]
		public string Matricola
		{
			get { return mMatricola; }
			set
			{
				if(mMatricola != value)
				{
					RaiseNotifyPropertyChanging("Matricola");
					mMatricola = value;
					RaiseNotifyPropertyChanged("Matricola");
                    // A second changed notification is raised under the name MatricolaAuto,
                    // because that property returns the same field. The changing notification,
                    // though, is raised only for Matricola.
                    RaiseNotifyPropertyChanged("MatricolaAuto");
                }
			}
		}
		[DataMember]
		[Column(Name = "IdLotto")]
		public int IdLotto
		{
			get { return mIdLotto; }
			set
			{
				if(mIdLotto != value)
				{
					RaiseNotifyPropertyChanging("IdLotto");
					mIdLotto = value;
					RaiseNotifyPropertyChanged("IdLotto");
				}
			}
		}
		[DataMember]
		[Column(Name = "Lotto")]
		public string Lotto
		{
			get { return mLotto; }
			set
			{
				if(mLotto != value)
				{
					RaiseNotifyPropertyChanging("Lotto");
					mLotto = value;
					RaiseNotifyPropertyChanged("Lotto");
                    // As with Matricola, listeners of LottoAuto are also told, because both
                    // properties read mLotto.
                    RaiseNotifyPropertyChanged("LottoAuto");
                }
			}
		}
        /// <summary>
        /// This property has neither DataMember nor Column, so it is not serialized or mapped. It
        /// is a second accessor for the value that Lotto stores.
        /// </summary>
        public string LottoAuto
        {
            get { return mLotto; }
            set
            {
                if (mLotto != value)
                {
                    // Notifications here use only the name LottoAuto. A listener on Lotto is not
                    // signalled when the value is changed through this setter, though its getter
                    // returns the new value.
                    RaiseNotifyPropertyChanging("LottoAuto");
                    mLotto = value;
                    RaiseNotifyPropertyChanged("LottoAuto");
                }
            }
        }
        /// <summary>
        /// Same shape as LottoAuto. It reads and writes mMatricola, carries no DataMember or
        /// Column, and raises only MatricolaAuto notifications.
        /// </summary>
        public string MatricolaAuto
        {
            get { return mMatricola; }
            set
            {
                if (mMatricola != value)
                {
                    RaiseNotifyPropertyChanging("MatricolaAuto");
                    mMatricola = value;
                    RaiseNotifyPropertyChanged("MatricolaAuto");
                }
            }
        }
        /// <summary>
        /// Mapped to the column CodMatricolaEsterna. Unlike Matricola and Lotto, this setter raises
        /// nothing under the MatricolaEsternaAuto name.
        /// </summary>
        [DataMember]
        [Column(Name = "CodMatricolaEsterna")]
        public string MatricolaEsterna
        {
            get { return mMatricolaEsterna; }
            set
            {
                if (mMatricolaEsterna != value)
                {
                    RaiseNotifyPropertyChanging("MatricolaEsterna");
                    mMatricolaEsterna = value;
                    RaiseNotifyPropertyChanged("MatricolaEsterna");
                }
            }
        }
        /// <summary>
        /// The year is a plain int with no range check. A value of 0 stays 0 until it is set.
        /// </summary>
        [DataMember]
        [Column(Name = "Anno")]
        public int Anno
        {
            get { return mAnno; }
            set
            {
                if (mAnno != value)
                {
                    RaiseNotifyPropertyChanging("Anno");
                    mAnno = value;
                    RaiseNotifyPropertyChanged("Anno");
                }
            }
        }
        /// <summary>
        /// This one is a data member but has no Column. The contract therefore carries
        /// mMatricolaEsterna twice, under two member names. On deserialization both setters write
        /// the same field, and the member read later decides the final value.
        /// </summary>
        [DataMember]
        public string MatricolaEsternaAuto
        {
            get { return mMatricolaEsterna; }
            set
            {
                // The guard compares against the shared field. If MatricolaEsterna already set the
                // same value, this assignment is silent.
                if (mMatricolaEsterna != value)
                {
                    RaiseNotifyPropertyChanging("MatricolaEsternaAuto");
                    mMatricolaEsterna = value;
                    RaiseNotifyPropertyChanged("MatricolaEsternaAuto");
                }
            }
        }               
        /// <summary>
        /// Each axis repeats the id-plus-text pairing. The setters are independent, so a caller
        /// that changes an id must also update its text.
        /// </summary>
        [DataMember]
		[Column(Name = "IdCoordinataX")]
		public int IdCoordinataX
		{
			get { return mIdCoordinataX; }
			set
			{
				if(mIdCoordinataX != value)
				{
					RaiseNotifyPropertyChanging("IdCoordinataX");
					mIdCoordinataX = value;
					RaiseNotifyPropertyChanged("IdCoordinataX");
				}
			}
		}
		[DataMember]
		[Column(Name = "CoordinataX")]
		public string CoordinataX
		{
			get { return mCoordinataX; }
			set
			{
				if(mCoordinataX != value)
				{
					RaiseNotifyPropertyChanging("CoordinataX");
					mCoordinataX = value;
					RaiseNotifyPropertyChanged("CoordinataX");
				}
			}
		}
		[DataMember]
		[Column(Name = "IdCoordinataY")]
		public int IdCoordinataY
		{
			get { return mIdCoordinataY; }
			set
			{
				if(mIdCoordinataY != value)
				{
					RaiseNotifyPropertyChanging("IdCoordinataY");
					mIdCoordinataY = value;
					RaiseNotifyPropertyChanged("IdCoordinataY");
				}
			}
		}
		[DataMember]
		[Column(Name = "CoordinataY")]
		public string CoordinataY
		{
			get { return mCoordinataY; }
			set
			{
				if(mCoordinataY != value)
				{
					RaiseNotifyPropertyChanging("CoordinataY");
					mCoordinataY = value;
					RaiseNotifyPropertyChanged("CoordinataY");
				}
			}
		}
		[DataMember]
		[Column(Name = "IdCoordinataZ")]
		public int IdCoordinataZ
		{
			get { return mIdCoordinataZ; }
			set
			{
				if(mIdCoordinataZ != value)
				{
					RaiseNotifyPropertyChanging("IdCoordinataZ");
					mIdCoordinataZ = value;
					RaiseNotifyPropertyChanged("IdCoordinataZ");
				}
			}
		}
		[DataMember]
		[Column(Name = "CoordinataZ")]
		public string CoordinataZ
		{
			get { return mCoordinataZ; }
			set
			{
				if(mCoordinataZ != value)
				{
					RaiseNotifyPropertyChanging("CoordinataZ");
					mCoordinataZ = value;
					RaiseNotifyPropertyChanged("CoordinataZ");
				}
			}
		}
		[DataMember]
		[Column(Name = "IdCoordinataW")]
		public int IdCoordinataW
		{
			get { return mIdCoordinataW; }
			set
			{
				if(mIdCoordinataW != value)
				{
					RaiseNotifyPropertyChanging("IdCoordinataW");
					mIdCoordinataW = value;
					RaiseNotifyPropertyChanged("IdCoordinataW");
				}
			}
		}
		[DataMember]
		[Column(Name = "CoordinataW")]
		public string CoordinataW
		{
			get { return mCoordinataW; }
			set
			{
				if(mCoordinataW != value)
				{
					RaiseNotifyPropertyChanging("CoordinataW");
					mCoordinataW = value;
					RaiseNotifyPropertyChanged("CoordinataW");
				}
			}
		}
		/// <summary>
		/// The five variant ids use identical guarded setters. A value of 0 is indistinguishable
		/// from a variant id that was never set.
		/// </summary>
		[DataMember]
		[Column(Name = "IdVariante1")]
		public int IdVariante1
		{
			get { return mIdVariante1; }
			set
			{
				if(mIdVariante1 != value)
				{
					RaiseNotifyPropertyChanging("IdVariante1");
					mIdVariante1 = value;
					RaiseNotifyPropertyChanged("IdVariante1");
				}
			}
		}
		[DataMember]
		[Column(Name = "IdVariante2")]
		public int IdVariante2
		{
			get { return mIdVariante2; }
			set
			{
				if(mIdVariante2 != value)
				{
					RaiseNotifyPropertyChanging("IdVariante2");
					mIdVariante2 = value;
					RaiseNotifyPropertyChanged("IdVariante2");
				}
			}
		}
		[DataMember]
		[Column(Name = "IdVariante3")]
		public int IdVariante3
		{
			get { return mIdVariante3; }
			set
			{
				if(mIdVariante3 != value)
				{
					RaiseNotifyPropertyChanging("IdVariante3");
					mIdVariante3 = value;
					RaiseNotifyPropertyChanged("IdVariante3");
				}
			}
		}
		[DataMember]
		[Column(Name = "IdVariante4")]
		public int IdVariante4
		{
			get { return mIdVariante4; }
			set
			{
				if(mIdVariante4 != value)
				{
					RaiseNotifyPropertyChanging("IdVariante4");
					mIdVariante4 = value;
					RaiseNotifyPropertyChanged("IdVariante4");
				}
			}
		}
		[DataMember]
		[Column(Name = "IdVariante5")]
		public int IdVariante5
		{
			get { return mIdVariante5; }
			set
			{
				if(mIdVariante5 != value)
				{
					RaiseNotifyPropertyChanging("IdVariante5");
					mIdVariante5 = value;
					RaiseNotifyPropertyChanged("IdVariante5");
				}
			}
		}
		[DataMember]
		[Column(Name = "Attributo")]
		public string Attributo
		{
			get { return mAttributo; }
			set
			{
				if(mAttributo != value)
				{
					RaiseNotifyPropertyChanging("Attributo");
					mAttributo = value;
					RaiseNotifyPropertyChanged("Attributo");
				}
			}
		}
		/// <summary>
		/// Mapped to the column CodCommessa. Along with CodSottoCommessa below, this is one of the
		/// places where the Column name adds a prefix to the property name.
		/// </summary>
		[DataMember]
		[Column(Name = "CodCommessa")]
		public string Commessa
		{
			get { return mCommessa; }
			set
			{
				if(mCommessa != value)
				{
					RaiseNotifyPropertyChanging("Commessa");
					mCommessa = value;
					RaiseNotifyPropertyChanged("Commessa");
				}
			}
		}
		[DataMember]
		[Column(Name = "CodSottoCommessa")]
		public string SottoCommessa
		{
			get { return mSottoCommessa; }
			set
			{
				if(mSottoCommessa != value)
				{
					RaiseNotifyPropertyChanging("SottoCommessa");
					mSottoCommessa = value;
					RaiseNotifyPropertyChanged("SottoCommessa");
				}
			}
		}
		/// <summary>
		/// The variant text is stored apart from IdVariante1, with the usual ordinal string
		/// comparison deciding whether notifications fire.
		/// </summary>
		[DataMember]
		[Column(Name = "Variante1")]
		public string Variante1
		{
			get { return mVariante1; }
			set
			{
				if(mVariante1 != value)
				{
					RaiseNotifyPropertyChanging("Variante1");
					mVariante1 = value;
					RaiseNotifyPropertyChanged("Variante1");
				}
			}
		}
		[DataMember]
		[Column(Name = "Variante2")]
		public string Variante2
		{
			get { return mVariante2; }
			set
			{
				if(mVariante2 != value)
				{
					RaiseNotifyPropertyChanging("Variante2");
					mVariante2 = value;
					RaiseNotifyPropertyChanged("Variante2");
				}
			}
		}
		[DataMember]
		[Column(Name = "Variante3")]
		public string Variante3
		{
			get { return mVariante3; }
			set
			{
				if(mVariante3 != value)
				{
					RaiseNotifyPropertyChanging("Variante3");
					mVariante3 = value;
					RaiseNotifyPropertyChanged("Variante3");
				}
			}
		}
		[DataMember]
		[Column(Name = "Variante4")]
		public string Variante4
		{
			get { return mVariante4; }
			set
			{
				if(mVariante4 != value)
				{
					RaiseNotifyPropertyChanging("Variante4");
					mVariante4 = value;
					RaiseNotifyPropertyChanged("Variante4");
				}
			}
		}
		[DataMember]
		[Column(Name = "Variante5")]
		public string Variante5
		{
			get { return mVariante5; }
			set
			{
				if(mVariante5 != value)
				{
					RaiseNotifyPropertyChanging("Variante5");
					mVariante5 = value;
					RaiseNotifyPropertyChanged("Variante5");
				}
			}
		}
        /// <summary>
        /// This enum is stored as given. No quantity in this class is adjusted by it.
        /// </summary>
        [DataMember]
        [Column(Name = "FlagQtaDisponibile")]
        public Pellarex.Enum.Segno FlagQtaDisponibile
        {
            get { return mFlagQtaDisponibile; }
            set
            {
                if (mFlagQtaDisponibile != value)
                {
                    RaiseNotifyPropertyChanging("FlagQtaDisponibile");
                    mFlagQtaDisponibile = value;
                    RaiseNotifyPropertyChanged("FlagQtaDisponibile");
                }
            }
        }
        /// <summary>
        /// Again stored only. Nothing here changes other fields when the value changes.
        /// </summary>
        [DataMember]
        [Column(Name = "CriterioScarico")]
        public Pellarex.Enum.CriterioScarico CriterioScarico
        {
            get { return mCriterioScarico; }
            set
            {
                if (mCriterioScarico != value)
                {
                    RaiseNotifyPropertyChanging("CriterioScarico");
                    mCriterioScarico = value;
                    RaiseNotifyPropertyChanged("CriterioScarico");
                }
            }
        }
        /// <summary>
        /// A plain int like the three that follow. Zero is the default and is treated as an
        /// ordinary value by the guard.
        /// </summary>
        [DataMember]
        [Column(Name = "DettaglioSostituzione")]
        public int DettaglioSostituzione
        {
            get { return mDettaglioSostituzione; }
            set
            {
                if (mDettaglioSostituzione != value)
                {
                    RaiseNotifyPropertyChanging("DettaglioSostituzione");
                    mDettaglioSostituzione = value;
                    RaiseNotifyPropertyChanged("DettaglioSostituzione");
                }
            }
        }
        [DataMember]
        [Column(Name = "IdDocDettaglioSostituzione")]
        public int IdDocDettaglioSostituzione
        {
            get { return mIdDocDettaglioSostituzione; }
            set
            {
                if (mIdDocDettaglioSostituzione != value)
                {
                    RaiseNotifyPropertyChanging("IdDocDettaglioSostituzione");
                    mIdDocDettaglioSostituzione = value;
                    RaiseNotifyPropertyChanged("IdDocDettaglioSostituzione");
                }
            }
        }
        [DataMember]
        [Column(Name = "IdRigaDettaglioSostituzione")]
        public int IdRigaDettaglioSostituzione
        {
            get { return mIdRigaDettaglioSostituzione; }
            set
            {
                if (mIdRigaDettaglioSostituzione != value)
                {
                    RaiseNotifyPropertyChanging("IdRigaDettaglioSostituzione");
                    mIdRigaDettaglioSostituzione = value;
                    RaiseNotifyPropertyChanged("IdRigaDettaglioSostituzione");
                }
            }
        }
        /// <summary>
        /// This is the last of the substitution fields, with the same guarded setter and no link to
        /// NrDettaglioMovimentazione.
        /// </summary>
        [DataMember]
        [Column(Name = "NrDettaglioMovSostituzione")]
        public int NrDettaglioMovSostituzione
        {
            get { return mNrDettaglioMovSostituzione; }
            set
            {
                if (mNrDettaglioMovSostituzione != value)
                {
                    RaiseNotifyPropertyChanging("NrDettaglioMovSostituzione");
                    mNrDettaglioMovSostituzione = value;
                    RaiseNotifyPropertyChanged("NrDettaglioMovSostituzione");
                }
            }
        }
        #endregion
    }
}
