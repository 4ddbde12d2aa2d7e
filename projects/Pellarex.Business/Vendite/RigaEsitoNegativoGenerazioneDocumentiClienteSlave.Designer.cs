using Pellarex.Enum;
using System;

namespace Pellarex.Vendite
{
    public class RigaEsitoNegativoGenerazioneDocumentiClienteSlave : Pellarex.EstroAF.AbstractTempTableItem
    {
        #region campi privati

        private string mIdProgressivo;
        private int mIdDoc;
        private string mTipoDocumento;
        private string mMessaggio;

        #endregion campi privati

        #region Property ORM System.String

        [System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "IdProgressivo")]
        public string IdProgressivo
        {
            get {return mIdProgressivo;}
            set
            {
                if (mIdProgressivo != value) 
                {
                    this.RaiseNotifyPropertyChanging("IdProgressivo");
                    mIdProgressivo = value;
                    this.RaiseNotifyPropertyChanged("IdProgressivo");
                }
            }
        }

        #endregion Property ORM System.String

        #region Property ORM System.Int32

        [System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "IdDoc")]
        public int IdDoc
        {
            get {return mIdDoc;}
            set
            {
                if (mIdDoc != value) 
                {
                    this.RaiseNotifyPropertyChanging("IdDoc");
                    mIdDoc = value;
                    this.RaiseNotifyPropertyChanged("IdDoc");
                }
            }
        }

        #endregion Property ORM System.Int32

        #region Property ORM System.String

        [System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "TipoDocumento")]
        public string TipoDocumento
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

        #endregion Property ORM System.String

        #region Property ORM System.String

        [System.Runtime.Serialization.DataMemberAttribute()]
        [Pellarex.EstroAF.ColumnAttribute(Name = "Messaggio")]
        public string Messaggio
        {
            get {return mMessaggio;}
            set
            {
                if (mMessaggio != value) 
                {
                    this.RaiseNotifyPropertyChanging("Messaggio");
                    mMessaggio = value;
                    this.RaiseNotifyPropertyChanged("Messaggio");
                }
            }
        }

        #endregion Property ORM System.String
    }
}
