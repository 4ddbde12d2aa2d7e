/*
 * Extends the budget row with TipoRettifica and its description, IdGestioneStanziamento,
 * IdFornitore with RagioneSociale, IdDocumento with TipoFamiglia, and DescrizioneConto. It adds no
 * behaviour of its own, so totals come from the inherited SetTotale, SommaMesi and MesiVuoti.
 * Every added property uses the base row's guarded pattern: no event on an unchanged value,
 * otherwise Changing, store, Changed.
 */
using Pellarex.Enum;
using System.Data.SqlClient;
using System.Runtime.Serialization;
using Pellarex.EstroAF;


namespace Pellarex.Contabilita
{
    /// <summary>
    /// Concrete, so unlike its base it can be created directly. It does not override SetTotale, so
    /// Totale here only ever reflects the twelve inherited months.
    /// </summary>
    public class RigaBudgetEconomicoBudget : RigaBudgetEconomico
    {
        #region Properties

        private string mTipoRettifica;
        private string mDescrizioneTipoRettifica;
        private int mIdGestioneStanziamento;
        private int mIdFornitore;
        private string mRagioneSociale;
        private int mIdDocumento;
        private TipoFamigliaDocumento mTipoFamiglia;
        private string mDescrizioneConto;

        /// <summary>
        /// The property is named TipoRettifica but its Column name is CodTipoRettifica. The change
        /// events carry the property name, so listeners must match on TipoRettifica while the
        /// column uses the other name.
        /// </summary>
        [DataMember]
        [Column(Name = "CodTipoRettifica")]
        public string TipoRettifica
        {
            get
            {
                return mTipoRettifica;
            }
            set
            {
                // Same string rule as the base row: equal contents raise nothing, while null and
                // an empty string count as different values.
                if (mTipoRettifica != value)
                {
                    RaiseNotifyPropertyChanging("TipoRettifica");
                    mTipoRettifica = value;
                    RaiseNotifyPropertyChanged("TipoRettifica");
                }
            }
        }

        [DataMember]
        [Column(Name = "DescrizioneTipoRettifica")]
        public string DescrizioneTipoRettifica
        {
            get
            {
                return mDescrizioneTipoRettifica;
            }
            set
            {
                if (mDescrizioneTipoRettifica != value)
                {
                    RaiseNotifyPropertyChanging("DescrizioneTipoRettifica");
                    mDescrizioneTipoRettifica = value;
                    RaiseNotifyPropertyChanged("DescrizioneTipoRettifica");
                }
            }
        }

        [DataMember]
        [Column(Name = "IdGestioneStanziamento")]
        public int IdGestioneStanziamento
        {
            get
            {
                return mIdGestioneStanziamento;
            }
            set
            {
                if (mIdGestioneStanziamento != value)
                {
                    RaiseNotifyPropertyChanging("IdGestioneStanziamento");
                    mIdGestioneStanziamento = value;
                    RaiseNotifyPropertyChanged("IdGestioneStanziamento");
                }
            }
        }

        /// <summary>
        /// Id properties are plain ints that start at 0 on a new row. No setter rejects 0 or
        /// negative values, so a missing reference is just 0.
        /// </summary>
        [DataMember]
        [Column(Name = "IdFornitore")]
        public int IdFornitore
        {
            get
            {
                return mIdFornitore;
            }
            set
            {
                if (mIdFornitore != value)
                {
                    RaiseNotifyPropertyChanging("IdFornitore");
                    mIdFornitore = value;
                    RaiseNotifyPropertyChanged("IdFornitore");
                }
            }
        }
        
        [DataMember]
        [Column(Name = "RagioneSociale")]
        public string RagioneSociale
        {
            get
            {
                return mRagioneSociale;
            }
            set
            {
                if (mRagioneSociale != value)
                {
                    RaiseNotifyPropertyChanging("RagioneSociale");
                    mRagioneSociale = value;
                    RaiseNotifyPropertyChanged("RagioneSociale");
                }
            }
        }

        [DataMember]
        [Column(Name = "IdDocumento")]
        public int IdDocumento
        {
            get
            {
                return mIdDocumento;
            }
            set
            {
                if (mIdDocumento != value)
                {
                    RaiseNotifyPropertyChanging("IdDocumento");
                    mIdDocumento = value;
                    RaiseNotifyPropertyChanged("IdDocumento");
                }
            }
        }

        /// <summary>
        /// TipoFamiglia starts at the enum's zero value and changes only by assignment. Nothing
        /// here ties it to IdDocumento.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoFamiglia")]
        public TipoFamigliaDocumento TipoFamiglia
        {
            get
            {
                return mTipoFamiglia;
            }
            set
            {
                if (mTipoFamiglia != value)
                {
                    RaiseNotifyPropertyChanging("TipoFamiglia");
                    mTipoFamiglia = value;
                    RaiseNotifyPropertyChanged("TipoFamiglia");
                }
            }
        }
        
        /// <summary>
        /// DescrizioneConto is separate from the inherited Descrizione. Each is stored and notified
        /// on its own, and nothing here copies one into the other.
        /// </summary>
        [DataMember]
        [Column(Name = "DescrizioneConto")]
        public string DescrizioneConto
        {
            get
            {
                return mDescrizioneConto;
            }
            set
            {
                if (mDescrizioneConto != value)
                {
                    RaiseNotifyPropertyChanging("DescrizioneConto");
                    mDescrizioneConto = value;
                    RaiseNotifyPropertyChanged("DescrizioneConto");
                }
            }
        }
        #endregion
    }
}
