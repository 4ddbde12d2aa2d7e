using System;
using System.Runtime.Serialization;
using Pellarex.Enum;

namespace Pellarex.Vendite
{
    [DataContractAttribute(Namespace = "http://www.pellarex.it/entity")]
    public class RigaDettaglioMovimentazioneReso : Pellarex.EstroAF.AbstractTempTableItem
    {
        #region campi privati

        private TipologiaDocumento mTipoDocumento;
        private int mIdDocumento;
        private int mIdRiga;
        private int mNrDettaglio;
        private int mNrRigaDettaglioFiltrato;
        private int mNrDettaglioMovimentazione;
        private int mNrDettaglioMovimentazioneLink;
        private string mArticolo;
        private decimal mQtaGiacenza;
        private decimal mQtaGiacenzaBase;
        private decimal mQtaPresuntoDisponibile;
        private decimal mQtaPresuntoDisponibileBase;
        private decimal mQtaVendibile;
        private decimal mQtaVendibileBase;
        private decimal mQtaDettaglio;
        private decimal mQtaDettaglioBase;
        private decimal mFattoreConversione;
        private int mIdMatricola;
        private string mMatricola;
        private int mIdLotto;
        private string mLotto;
        private string mMatricolaEsterna;
        private int mAnno;
        private int mIdCoordinataX;
        private string mCoordinataX;
        private int mIdCoordinataY;
        private string mCoordinataY;
        private int mIdCoordinataZ;
        private string mCoordinataZ;
        private int mIdCoordinataW;
        private string mCoordinataW;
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
        private Segno mFlagQtaDisponibile;
        private CriterioScarico mCriterioScarico;
        private int mDettaglioSostituzione;
        private int mIdDocDettaglioSostituzione;
        private int mIdRigaDettaglioSostituzione;
        private int mNrDettaglioMovSostituzione;
        #endregion campi privati



        #region Property ORM Pellarex.Enum.TipologiaDocumento

        [DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "TipoDocumento")]
        public TipologiaDocumento TipoDocumento
        {
            get {return mTipoDocumento;}
            set
            {
                if (mTipoDocumento != value) 
                {
                    this.RaiseNotifyPropertyChanging("TipoDocumento");
                    mTipoDocumento = value;
                    this.RaiseNotifyPropertyChanged("TipoDocumento");
                }
            }
        }

        #endregion Property ORM Pellarex.Enum

        #region Property ORM System.Int32

        [DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "IdDoc")]
        public int IdDocumento
        {
            get {return mIdDocumento;}
            set
            {
                if (mIdDocumento != value) 
                {
                    this.RaiseNotifyPropertyChanging("IdDocumento");
                    mIdDocumento = value;
                    this.RaiseNotifyPropertyChanged("IdDocumento");
                }
            }
        }

        #endregion Property ORM System.Int32

        #region Property ORM System.Int32

        [DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "IdRiga")]
        public int IdRiga
        {
            get {return mIdRiga;}
            set
            {
                if (mIdRiga != value) 
                {
                    this.RaiseNotifyPropertyChanging("IdRiga");
                    mIdRiga = value;
                    this.RaiseNotifyPropertyChanged("IdRiga");
                }
            }
        }

        #endregion Property ORM System.Int32

        #region Property ORM System.Int32

        [DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "NrDettaglio")]
        public int NrDettaglio
        {
            get {return mNrDettaglio;}
            set
            {
                if (mNrDettaglio != value) 
                {
                    this.RaiseNotifyPropertyChanging("NrDettaglio");
                    mNrDettaglio = value;
                    this.RaiseNotifyPropertyChanged("NrDettaglio");
                }
            }
        }

        #endregion Property ORM System.Int32

        #region Property ORM System.Int32

        [DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "NrRigaDettaglioFiltrato")]
        public int NrRigaDettaglioFiltrato
        {
            get {return mNrRigaDettaglioFiltrato;}
            set
            {
                if (mNrRigaDettaglioFiltrato != value) 
                {
                    this.RaiseNotifyPropertyChanging("NrRigaDettaglioFiltrato");
                    mNrRigaDettaglioFiltrato = value;
                    this.RaiseNotifyPropertyChanged("NrRigaDettaglioFiltrato");
                }
            }
        }

        #endregion Property ORM System.Int32

        #region Property ORM System.Int32

        [DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "NrDettaglioMov")]
        public int NrDettaglioMovimentazione
        {
            get {return mNrDettaglioMovimentazione;}
            set
            {
                if (mNrDettaglioMovimentazione != value) 
                {
                    this.RaiseNotifyPropertyChanging("NrDettaglioMovimentazione");
                    mNrDettaglioMovimentazione = value;
                    this.RaiseNotifyPropertyChanged("NrDettaglioMovimentazione");
                }
            }
        }

        #endregion Property ORM System.Int32

        #region Property ORM System.Int32

        [DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "NrDettaglioMovLink")]
        public int NrDettaglioMovimentazioneLink
        {
            get {return mNrDettaglioMovimentazioneLink;}
            set
            {
                if (mNrDettaglioMovimentazioneLink != value) 
                {
                    this.RaiseNotifyPropertyChanging("NrDettaglioMovimentazioneLink");
                    mNrDettaglioMovimentazioneLink = value;
                    this.RaiseNotifyPropertyChanged("NrDettaglioMovimentazioneLink");
                }
            }
        }

        #endregion Property ORM System.Int32

        #region Property ORM System.String

        [DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "Articolo")]
        public string Articolo
        {
            get {return mArticolo;}
            set
            {
                if (mArticolo != value) 
                {
                    this.RaiseNotifyPropertyChanging("Articolo");
                    mArticolo = value;
                    this.RaiseNotifyPropertyChanged("Articolo");
                }
            }
        }

        #endregion Property ORM System.String

        #region Property ORM System.Decimal

        [DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "QtaGiacenza")]
        public decimal QtaGiacenza
        {
            get {return mQtaGiacenza;}
            set
            {
                if (mQtaGiacenza != value) 
                {
                    this.RaiseNotifyPropertyChanging("QtaGiacenza");
                    mQtaGiacenza = value;
                    this.RaiseNotifyPropertyChanged("QtaGiacenza");
                }
            }
        }

        #endregion Property ORM System.Decimal

        #region Property ORM System.Decimal

        [DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "QtaGiacenzaBase")]
        public decimal QtaGiacenzaBase
        {
            get {return mQtaGiacenzaBase;}
            set
            {
                if (mQtaGiacenzaBase != value) 
                {
                    this.RaiseNotifyPropertyChanging("QtaGiacenzaBase");
                    mQtaGiacenzaBase = value;
                    this.RaiseNotifyPropertyChanged("QtaGiacenzaBase");
                }
            }
        }

        #endregion Property ORM System.Decimal

        #region Property ORM System.Decimal

        [DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "QtaPresuntoDisponibile")]
        public decimal QtaPresuntoDisponibile
        {
            get {return mQtaPresuntoDisponibile;}
            set
            {
                if (mQtaPresuntoDisponibile != value) 
                {
                    this.RaiseNotifyPropertyChanging("QtaPresuntoDisponibile");
                    mQtaPresuntoDisponibile = value;
                    this.RaiseNotifyPropertyChanged("QtaPresuntoDisponibile");
                }
            }
        }

        #endregion Property ORM System.Decimal

        #region Property ORM System.Decimal

        [DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "QtaPresuntoDisponibileBase")]
        public decimal QtaPresuntoDisponibileBase
        {
            get {return mQtaPresuntoDisponibileBase;}
            set
            {
                if (mQtaPresuntoDisponibileBase != value) 
                {
                    this.RaiseNotifyPropertyChanging("QtaPresuntoDisponibileBase");
                    mQtaPresuntoDisponibileBase = value;
                    this.RaiseNotifyPropertyChanged("QtaPresuntoDisponibileBase");
                }
            }
        }

        #endregion Property ORM System.Decimal

        #region Property ORM System.Decimal

        [DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "QtaVendibile")]
        public decimal QtaVendibile
        {
            get {return mQtaVendibile;}
            set
            {
                if (mQtaVendibile != value) 
                {
                    this.RaiseNotifyPropertyChanging("QtaVendibile");
                    mQtaVendibile = value;
                    this.RaiseNotifyPropertyChanged("QtaVendibile");
                }
            }
        }

        #endregion Property ORM System.Decimal

        #region Property ORM System.Decimal

        [DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "QtaVendibileBase")]
        public decimal QtaVendibileBase
        {
            get {return mQtaVendibileBase;}
            set
            {
                if (mQtaVendibileBase != value) 
                {
                    this.RaiseNotifyPropertyChanging("QtaVendibileBase");
                    mQtaVendibileBase = value;
                    this.RaiseNotifyPropertyChanged("QtaVendibileBase");
                }
            }
        }

        #endregion Property ORM System.Decimal

        #region Property ORM System.Decimal

        [DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "QtaDettaglio")]
        public decimal QtaDettaglio
        {
            get {return mQtaDettaglio;}
            set
            {
                if (mQtaDettaglio != value) 
                {
                    this.RaiseNotifyPropertyChanging("QtaDettaglio");
                    mQtaDettaglio = value;
                    this.RaiseNotifyPropertyChanged("QtaDettaglio");
                }
            }
        }

        #endregion Property ORM System.Decimal

        #region Property ORM System.Decimal

        [DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "QtaDettaglioBase")]
        public decimal QtaDettaglioBase
        {
            get {return mQtaDettaglioBase;}
            set
            {
                if (mQtaDettaglioBase != value) 
                {
                    this.RaiseNotifyPropertyChanging("QtaDettaglioBase");
                    mQtaDettaglioBase = value;
                    this.RaiseNotifyPropertyChanged("QtaDettaglioBase");
                }
            }
        }

        #endregion Property ORM System.Decimal

        #region Property ORM System.Decimal

        [DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "FattoreConversione")]
        public decimal FattoreConversione
        {
            get {return mFattoreConversione;}
            set
            {
                if (mFattoreConversione != value) 
                {
                    this.RaiseNotifyPropertyChanging("FattoreConversione");
                    mFattoreConversione = value;
                    this.RaiseNotifyPropertyChanged("FattoreConversione");
                }
            }
        }

        #endregion Property ORM System.Decimal

        #region Property ORM System.Int32

        [DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "IdMatricola")]
        public int IdMatricola
        {
            get {return mIdMatricola;}
            set
            {
                if (mIdMatricola != value) 
                {
                    this.RaiseNotifyPropertyChanging("IdMatricola");
                    mIdMatricola = value;
                    this.RaiseNotifyPropertyChanged("IdMatricola");
                }
            }
        }

        #endregion Property ORM System.Int32

        #region Property ORM System.String

        [DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "Matricola")]
        public string Matricola
        {
            get { return mMatricola; }
            set
            {
                if (mMatricola != value)
                {
                    this.RaiseNotifyPropertyChanging("Matricola");
                    mMatricola = value;
                    this.RaiseNotifyPropertyChanged("Matricola");
                    this.RaiseNotifyPropertyChanged("MatricolaAuto");
                }
            }
        }

        #endregion Property ORM System.String

        #region Property ORM System.Int32

        [DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "IdLotto")]
        public int IdLotto
        {
            get {return mIdLotto;}
            set
            {
                if (mIdLotto != value) 
                {
                    this.RaiseNotifyPropertyChanging("IdLotto");
                    mIdLotto = value;
                    this.RaiseNotifyPropertyChanged("IdLotto");
                }
            }
        }

        #endregion Property ORM System.Int32

        #region Property ORM System.String

        [DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "Lotto")]
        public string Lotto
        {
            get { return mLotto; }
            set
            {
                if (mLotto != value)
                {
                    this.RaiseNotifyPropertyChanging("Lotto");
                    mLotto = value;
                    this.RaiseNotifyPropertyChanged("Lotto");
                    this.RaiseNotifyPropertyChanged("LottoAuto");
                }
            }
        }

        public string LottoAuto
        {
            get { return mLotto; }
            set
            {
                if (mLotto != value)
                {
                    this.RaiseNotifyPropertyChanging("LottoAuto");
                    mLotto = value;
                    this.RaiseNotifyPropertyChanged("LottoAuto");
                }
            }
        }

        public string MatricolaAuto
        {
            get { return mMatricola; }
            set
            {
                if (mMatricola != value)
                {
                    this.RaiseNotifyPropertyChanging("MatricolaAuto");
                    mMatricola = value;
                    this.RaiseNotifyPropertyChanged("MatricolaAuto");
                }
            }
        }

        #endregion Property ORM System.String

        #region Property ORM System.String

        [DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "CodMatricolaEsterna")]
        public string MatricolaEsterna
        {
            get { return mMatricolaEsterna; }
            set
            {
                if (mMatricolaEsterna != value)
                {
                    this.RaiseNotifyPropertyChanging("MatricolaEsterna");
                    mMatricolaEsterna = value;
                    this.RaiseNotifyPropertyChanged("MatricolaEsterna");
                }
            }
        }

        #endregion Property ORM System.String

        #region Property ORM System.Int32

        [DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "Anno")]
        public int Anno
        {
            get {return mAnno;}
            set
            {
                if (mAnno != value) 
                {
                    this.RaiseNotifyPropertyChanging("Anno");
                    mAnno = value;
                    this.RaiseNotifyPropertyChanged("Anno");
                }
            }
        }

        #endregion Property ORM System.Int32

        #region Property ORM System.String

        [DataMemberAttribute()]
        public string MatricolaEsternaAuto
        {
            get { return mMatricolaEsterna; }
            set
            {
                if (mMatricolaEsterna != value)
                {
                    this.RaiseNotifyPropertyChanging("MatricolaEsternaAuto");
                    mMatricolaEsterna = value;
                    this.RaiseNotifyPropertyChanged("MatricolaEsternaAuto");
                }
            }
        }

        #endregion Property ORM System.String

        #region Property ORM System.Int32

        [DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "IdCoordinataX")]
        public int IdCoordinataX
        {
            get {return mIdCoordinataX;}
            set
            {
                if (mIdCoordinataX != value) 
                {
                    this.RaiseNotifyPropertyChanging("IdCoordinataX");
                    mIdCoordinataX = value;
                    this.RaiseNotifyPropertyChanged("IdCoordinataX");
                }
            }
        }

        #endregion Property ORM System.Int32

        #region Property ORM System.String

        [DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "CoordinataX")]
        public string CoordinataX
        {
            get {return mCoordinataX;}
            set
            {
                if (mCoordinataX != value) 
                {
                    this.RaiseNotifyPropertyChanging("CoordinataX");
                    mCoordinataX = value;
                    this.RaiseNotifyPropertyChanged("CoordinataX");
                }
            }
        }

        #endregion Property ORM System.String

        #region Property ORM System.Int32

        [DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "IdCoordinataY")]
        public int IdCoordinataY
        {
            get {return mIdCoordinataY;}
            set
            {
                if (mIdCoordinataY != value) 
                {
                    this.RaiseNotifyPropertyChanging("IdCoordinataY");
                    mIdCoordinataY = value;
                    this.RaiseNotifyPropertyChanged("IdCoordinataY");
                }
            }
        }

        #endregion Property ORM System.Int32

        #region Property ORM System.String

        [DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "CoordinataY")]
        public string CoordinataY
        {
            get {return mCoordinataY;}
            set
            {
                if (mCoordinataY != value) 
                {
                    this.RaiseNotifyPropertyChanging("CoordinataY");
                    mCoordinataY = value;
                    this.RaiseNotifyPropertyChanged("CoordinataY");
                }
            }
        }

        #endregion Property ORM System.String

        #region Property ORM System.Int32

        [DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "IdCoordinataZ")]
        public int IdCoordinataZ
        {
            get {return mIdCoordinataZ;}
            set
            {
                if (mIdCoordinataZ != value) 
                {
                    this.RaiseNotifyPropertyChanging("IdCoordinataZ");
                    mIdCoordinataZ = value;
                    this.RaiseNotifyPropertyChanged("IdCoordinataZ");
                }
            }
        }

        #endregion Property ORM System.Int32

        #region Property ORM System.String

        [DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "CoordinataZ")]
        public string CoordinataZ
        {
            get {return mCoordinataZ;}
            set
            {
                if (mCoordinataZ != value) 
                {
                    this.RaiseNotifyPropertyChanging("CoordinataZ");
                    mCoordinataZ = value;
                    this.RaiseNotifyPropertyChanged("CoordinataZ");
                }
            }
        }

        #endregion Property ORM System.String

        #region Property ORM System.Int32

        [DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "IdCoordinataW")]
        public int IdCoordinataW
        {
            get {return mIdCoordinataW;}
            set
            {
                if (mIdCoordinataW != value) 
                {
                    this.RaiseNotifyPropertyChanging("IdCoordinataW");
                    mIdCoordinataW = value;
                    this.RaiseNotifyPropertyChanged("IdCoordinataW");
                }
            }
        }

        #endregion Property ORM System.Int32

        #region Property ORM System.String

        [DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "CoordinataW")]
        public string CoordinataW
        {
            get {return mCoordinataW;}
            set
            {
                if (mCoordinataW != value) 
                {
                    this.RaiseNotifyPropertyChanging("CoordinataW");
                    mCoordinataW = value;
                    this.RaiseNotifyPropertyChanged("CoordinataW");
                }
            }
        }

        #endregion Property ORM System.String

        #region Property ORM System.Int32

        [DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "IdVariante1")]
        public int IdVariante1
        {
            get {return mIdVariante1;}
            set
            {
                if (mIdVariante1 != value) 
                {
                    this.RaiseNotifyPropertyChanging("IdVariante1");
                    mIdVariante1 = value;
                    this.RaiseNotifyPropertyChanged("IdVariante1");
                }
            }
        }

        #endregion Property ORM System.Int32

        #region Property ORM System.Int32

        [DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "IdVariante2")]
        public int IdVariante2
        {
            get {return mIdVariante2;}
            set
            {
                if (mIdVariante2 != value) 
                {
                    this.RaiseNotifyPropertyChanging("IdVariante2");
                    mIdVariante2 = value;
                    this.RaiseNotifyPropertyChanged("IdVariante2");
                }
            }
        }

        #endregion Property ORM System.Int32

        #region Property ORM System.Int32

        [DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "IdVariante3")]
        public int IdVariante3
        {
            get {return mIdVariante3;}
            set
            {
                if (mIdVariante3 != value) 
                {
                    this.RaiseNotifyPropertyChanging("IdVariante3");
                    mIdVariante3 = value;
                    this.RaiseNotifyPropertyChanged("IdVariante3");
                }
            }
        }

        #endregion Property ORM System.Int32

        #region Property ORM System.Int32

        [DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "IdVariante4")]
        public int IdVariante4
        {
            get {return mIdVariante4;}
            set
            {
                if (mIdVariante4 != value) 
                {
                    this.RaiseNotifyPropertyChanging("IdVariante4");
                    mIdVariante4 = value;
                    this.RaiseNotifyPropertyChanged("IdVariante4");
                }
            }
        }

        #endregion Property ORM System.Int32

        #region Property ORM System.Int32

        [DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "IdVariante5")]
        public int IdVariante5
        {
            get {return mIdVariante5;}
            set
            {
                if (mIdVariante5 != value) 
                {
                    this.RaiseNotifyPropertyChanging("IdVariante5");
                    mIdVariante5 = value;
                    this.RaiseNotifyPropertyChanged("IdVariante5");
                }
            }
        }

        #endregion Property ORM System.Int32

        #region Property ORM System.String

        [DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "Attributo")]
        public string Attributo
        {
            get {return mAttributo;}
            set
            {
                if (mAttributo != value) 
                {
                    this.RaiseNotifyPropertyChanging("Attributo");
                    mAttributo = value;
                    this.RaiseNotifyPropertyChanged("Attributo");
                }
            }
        }

        #endregion Property ORM System.String

        #region Property ORM System.String

        [DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "CodCommessa")]
        public string Commessa
        {
            get {return mCommessa;}
            set
            {
                if (mCommessa != value) 
                {
                    this.RaiseNotifyPropertyChanging("Commessa");
                    mCommessa = value;
                    this.RaiseNotifyPropertyChanged("Commessa");
                }
            }
        }

        #endregion Property ORM System.String

        #region Property ORM System.String

        [DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "CodSottoCommessa")]
        public string SottoCommessa
        {
            get {return mSottoCommessa;}
            set
            {
                if (mSottoCommessa != value) 
                {
                    this.RaiseNotifyPropertyChanging("SottoCommessa");
                    mSottoCommessa = value;
                    this.RaiseNotifyPropertyChanged("SottoCommessa");
                }
            }
        }

        #endregion Property ORM System.String

        #region Property ORM System.String

        [DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "Variante1")]
        public string Variante1
        {
            get {return mVariante1;}
            set
            {
                if (mVariante1 != value) 
                {
                    this.RaiseNotifyPropertyChanging("Variante1");
                    mVariante1 = value;
                    this.RaiseNotifyPropertyChanged("Variante1");
                }
            }
        }

        #endregion Property ORM System.String

        #region Property ORM System.String

        [DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "Variante2")]
        public string Variante2
        {
            get {return mVariante2;}
            set
            {
                if (mVariante2 != value) 
                {
                    this.RaiseNotifyPropertyChanging("Variante2");
                    mVariante2 = value;
                    this.RaiseNotifyPropertyChanged("Variante2");
                }
            }
        }

        #endregion Property ORM System.String

        #region Property ORM System.String

        [DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "Variante3")]
        public string Variante3
        {
            get {return mVariante3;}
            set
            {
                if (mVariante3 != value) 
                {
                    this.RaiseNotifyPropertyChanging("Variante3");
                    mVariante3 = value;
                    this.RaiseNotifyPropertyChanged("Variante3");
                }
            }
        }

        #endregion Property ORM System.String

        #region Property ORM System.String

        [DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "Variante4")]
        public string Variante4
        {
            get {return mVariante4;}
            set
            {
                if (mVariante4 != value) 
                {
                    this.RaiseNotifyPropertyChanging("Variante4");
                    mVariante4 = value;
                    this.RaiseNotifyPropertyChanged("Variante4");
                }
            }
        }

        #endregion Property ORM System.String

        #region Property ORM System.String

        [DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "Variante5")]
        public string Variante5
        {
            get {return mVariante5;}
            set
            {
                if (mVariante5 != value) 
                {
                    this.RaiseNotifyPropertyChanging("Variante5");
                    mVariante5 = value;
                    this.RaiseNotifyPropertyChanged("Variante5");
                }
            }
        }

        #endregion Property ORM System.String

        #region Property ORM Pellarex.Enum.Segno

        [DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "FlagQtaDisponibile")]
        public Segno FlagQtaDisponibile
        {
            get {return mFlagQtaDisponibile;}
            set
            {
                if (mFlagQtaDisponibile != value) 
                {
                    this.RaiseNotifyPropertyChanging("FlagQtaDisponibile");
                    mFlagQtaDisponibile = value;
                    this.RaiseNotifyPropertyChanged("FlagQtaDisponibile");
                }
            }
        }

        #endregion Property ORM Pellarex.Enum

        #region Property ORM Pellarex.Enum.CriterioScarico

        [DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "CriterioScarico")]
        public CriterioScarico CriterioScarico
        {
            get {return mCriterioScarico;}
            set
            {
                if (mCriterioScarico != value) 
                {
                    this.RaiseNotifyPropertyChanging("CriterioScarico");
                    mCriterioScarico = value;
                    this.RaiseNotifyPropertyChanged("CriterioScarico");
                }
            }
        }

        #endregion Property ORM Pellarex.Enum

        #region Property ORM System.Int32

        [DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "DettaglioSostituzione")]
        public int DettaglioSostituzione
        {
            get {return mDettaglioSostituzione;}
            set
            {
                if (mDettaglioSostituzione != value) 
                {
                    this.RaiseNotifyPropertyChanging("DettaglioSostituzione");
                    mDettaglioSostituzione = value;
                    this.RaiseNotifyPropertyChanged("DettaglioSostituzione");
                }
            }
        }

        #endregion Property ORM System.Int32

        #region Property ORM System.Int32

        [DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "IdDocDettaglioSostituzione")]
        public int IdDocDettaglioSostituzione
        {
            get {return mIdDocDettaglioSostituzione;}
            set
            {
                if (mIdDocDettaglioSostituzione != value) 
                {
                    this.RaiseNotifyPropertyChanging("IdDocDettaglioSostituzione");
                    mIdDocDettaglioSostituzione = value;
                    this.RaiseNotifyPropertyChanged("IdDocDettaglioSostituzione");
                }
            }
        }

        #endregion Property ORM System.Int32

        #region Property ORM System.Int32

        [DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "IdRigaDettaglioSostituzione")]
        public int IdRigaDettaglioSostituzione
        {
            get {return mIdRigaDettaglioSostituzione;}
            set
            {
                if (mIdRigaDettaglioSostituzione != value) 
                {
                    this.RaiseNotifyPropertyChanging("IdRigaDettaglioSostituzione");
                    mIdRigaDettaglioSostituzione = value;
                    this.RaiseNotifyPropertyChanged("IdRigaDettaglioSostituzione");
                }
            }
        }

        #endregion Property ORM System.Int32

        #region Property ORM System.Int32

        [DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "NrDettaglioMovSostituzione")]
        public int NrDettaglioMovSostituzione
        {
            get {return mNrDettaglioMovSostituzione;}
            set
            {
                if (mNrDettaglioMovSostituzione != value) 
                {
                    this.RaiseNotifyPropertyChanging("NrDettaglioMovSostituzione");
                    mNrDettaglioMovSostituzione = value;
                    this.RaiseNotifyPropertyChanged("NrDettaglioMovSostituzione");
                }
            }
        }

        #endregion Property ORM System.Int32

	}
}
