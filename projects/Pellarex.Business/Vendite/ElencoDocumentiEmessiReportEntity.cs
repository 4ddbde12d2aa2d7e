/*
 * An abstract base for the issued-document list reports. It fixes the header, row, property and
 * registry table names and the document family as constants, and it holds the filter values that
 * every subclass shares. Each subclass shown only sets TipoDocumento in its constructor and adds
 * its own state filters; the DDT one also swaps the registry table. Every filter except the last
 * uses a backing field with change hooks raised around each real change.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Operativi;
using System.Runtime.Serialization;

namespace Pellarex.Vendite
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public abstract class ElencoDocumentiEmessiReportEntity : ElencoDocumentoOperativoReportEntity
    {
        #region fields
        /// <summary>
        /// The backing fields start at 0 or null, and this class gives no meaning to those
        /// defaults.
        /// </summary>
        private string mCategoria;
        private int mStatoEmissione;
        private int mIdAgente;
        private int mIdAgente2;
        private int mIdCapoArea1;
        private int mIdCapoArea2;
        private string mCausaleAnalitica;
        private string mCommessa;
        private string mSottocommessa;
        #endregion
        #region costructor
        public ElencoDocumentiEmessiReportEntity()
        {
      
        }
        #endregion


        #region properties

        /// <summary>
        /// The table-name properties return fixed literals and carry no DataMember, so the data
        /// contract does not serialize them. They give the same value on every read.
        /// </summary>
        [EstroJsonIgnore()]
        public override string TableName
        {
            get { return "ATTDocTeste"; }
        }

        /// <summary>
        /// Unlike the other table names, this one is neither virtual nor an override, so no
        /// subclass can change the row table.
        /// </summary>
        [EstroJsonIgnore()]
        public string TableNameRighe
        {
            get { return "ATTDocRighe"; }
        }

        [EstroJsonIgnore()]
        public override string ProprietaTableName
        {
            get { return "ATTProprieta"; }
        }

        /// <summary>
        /// A subclass may override this again; ElencoDDTEmessoFornitoreReportEntity does so to
        /// point at the supplier table.
        /// </summary>
        [EstroJsonIgnore()]
        public override string AnagraficaTableName
        {
            get { return "STDAnagraficaClienti"; }
        }

        /// <summary>
        /// This property is read-only and the same for every subclass, so no report in this
        /// hierarchy can select another document family.
        /// </summary>
        public override TipoFamigliaDocumento TipoFamiglia
        {
            get
            {
                return TipoFamigliaDocumento.CicloAttivo;
            }
        }

        /// <summary>
        /// This is the only filter here that carries a length attribute, which limits it to 10.
        /// </summary>
        [DataMember, StringLen(10)]
        public string Categoria
        {
            get { return mCategoria; }
            set
            {
                // An equal value raises no hooks. A new value raises Changing before it is stored
                // and Changed after, both under the literal property name, which must be kept in
                // step with any rename.
                if (mCategoria != value)
                {
                    this.RaiseNotifyPropertyChanging("Categoria");
                    mCategoria = value;
                    this.RaiseNotifyPropertyChanged("Categoria");
                }
            }
        }

        [DataMember]
        public int StatoEmissione
        {
            get { return mStatoEmissione; }
            set
            {
                if (mStatoEmissione != value)
                {
                    this.RaiseNotifyPropertyChanging("StatoEmissione");
                    mStatoEmissione = value;
                    this.RaiseNotifyPropertyChanged("StatoEmissione");
                }
            }
        }

        /// <summary>
        /// The MapInputProperty source names drop the Id prefix used on this side, as with Agente
        /// for IdAgente. The string filters further down map from source names identical to their
        /// own.
        /// </summary>
        [DataMember, MapInputProperty(SourcePropertyName = "Agente")]
        public int IdAgente
        {
            get { return mIdAgente; }
            set
            {
                if (mIdAgente != value)
                {
                    this.RaiseNotifyPropertyChanging("IdAgente");
                    mIdAgente = value;
                    this.RaiseNotifyPropertyChanged("IdAgente");
                }
            }
        }

        [DataMember, MapInputProperty(SourcePropertyName = "Agente2")]
        public int IdAgente2
        {
            get { return mIdAgente2; }
            set
            {
                if (mIdAgente2 != value)
                {
                    this.RaiseNotifyPropertyChanging("IdAgente2");
                    mIdAgente2 = value;
                    this.RaiseNotifyPropertyChanged("IdAgente2");
                }
            }
        }

        [DataMember, MapInputProperty(SourcePropertyName = "CapoArea1")]
        public int IdCapoArea1
        {
            get { return mIdCapoArea1; }
            set
            {
                if (mIdCapoArea1 != value)
                {
                    this.RaiseNotifyPropertyChanging("IdCapoArea1");
                    mIdCapoArea1 = value;
                    this.RaiseNotifyPropertyChanged("IdCapoArea1");
                }
            }
        }

        /// <summary>
        /// The two area IDs are separate filters with their own source names, just like the two
        /// agent IDs above.
        /// </summary>
        [DataMember, MapInputProperty(SourcePropertyName = "CapoArea2")]
        public int IdCapoArea2
        {
            get { return mIdCapoArea2; }
            set
            {
                if (mIdCapoArea2 != value)
                {
                    this.RaiseNotifyPropertyChanging("IdCapoArea2");
                    mIdCapoArea2 = value;
                    this.RaiseNotifyPropertyChanged("IdCapoArea2");
                }
            }
        }

        [DataMember, MapInputProperty(SourcePropertyName = "CausaleAnalitica")]
        public string CausaleAnalitica
        {
            get { return mCausaleAnalitica; }
            set
            {
                if (mCausaleAnalitica != value)
                {
                    this.RaiseNotifyPropertyChanging("CausaleAnalitica");
                    mCausaleAnalitica = value;
                    this.RaiseNotifyPropertyChanged("CausaleAnalitica");
                }
            }
        }

        [DataMember, MapInputProperty(SourcePropertyName = "Commessa")]
        public string Commessa
        {
            get { return mCommessa; }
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

        [DataMember, MapInputProperty(SourcePropertyName = "Sottocommessa")]
        public string Sottocommessa
        {
            get { return mSottocommessa; }
            set
            {
                if (mSottocommessa != value)
                {
                    this.RaiseNotifyPropertyChanging("Sottocommessa");
                    mSottocommessa = value;
                    this.RaiseNotifyPropertyChanged("Sottocommessa");
                }
            }
        }

        /// <summary>
        /// This is an auto-property, so unlike the other filters it raises no change hooks when it
        /// is set.
        /// </summary>
        [DataMember]
        public bool GestioneAgentiinTesta { get; set; }
        #endregion
    }
}
