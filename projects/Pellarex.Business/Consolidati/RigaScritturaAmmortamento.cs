/*
 * Describes one detail line of a depreciation entry as an AbstractTempTableItem. It holds codes
 * with their descriptions for the causale, the account (Conto) and the company (Azienda), plus
 * debit and credit amounts in the VB columns and a comment. Each setter compares the new value
 * with the stored one and, only when they differ, raises the changing notification, assigns the
 * value and raises the changed notification.
 */
using System.Data.SqlClient;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Consolidati
{
    /// <summary>
    /// Its properties are independent of one another. Codes and their descriptions are set one at a
    /// time, so a row can hold a code whose description was never filled in.
    /// </summary>
    public class RigaScritturaAmmortamento : AbstractTempTableItem
    {
        #region Variabili
        private int mIdCespite;
        private int mIdRiga;
        private int mNrRiga;
        private string mDescrizioneCausale;
        private string mCausale;
        private string mConto;
        private string mDescrizioneConto;
        private string mAzienda;
        private string mDescrizioneAzienda;
        private decimal mImportoDareVB;
        private decimal mImportoAvereVB;
        private string mCommento;
        #endregion

        #region Proprietà

        /// <summary>
        /// Mapped to the IdScrittura column, and its notifications are raised under the name
        /// IdScrittura. IdRiga and NrRiga are separate values alongside it.
        /// </summary>
        [DataMember]
        [Column(Name = "IdScrittura")]
        public int IdScrittura
        {
            get { return mIdCespite; }
            set
            {
                if (mIdCespite != value)
                {
                    RaiseNotifyPropertyChanging("IdScrittura");
                    mIdCespite = value;
                    RaiseNotifyPropertyChanged("IdScrittura");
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
                if (mIdRiga != value)
                {
                    RaiseNotifyPropertyChanging("IdRiga");
                    mIdRiga = value;
                    RaiseNotifyPropertyChanged("IdRiga");
                }
            }
        }

        [DataMember]
        [Column(Name = "NrRiga")]
        public int NrRiga
        {
            get { return mNrRiga; }
            set
            {
                if (mNrRiga != value)
                {
                    RaiseNotifyPropertyChanging("NrRiga");
                    mNrRiga = value;
                    RaiseNotifyPropertyChanged("NrRiga");
                }
            }
        }

        [DataMember]
        [Column(Name = "DescrizioneCausale")]
        public string DescrizioneCausale
        {
            get { return mDescrizioneCausale; }
            set
            {
                if (mDescrizioneCausale != value)
                {
                    RaiseNotifyPropertyChanging("DescrizioneCausale");
                    mDescrizioneCausale = value;
                    RaiseNotifyPropertyChanged("DescrizioneCausale");
                }
            }
        }

        /// <summary>
        /// Maps to CodCausale. The same Cod prefix appears on CodConto and CodAzienda, so the
        /// property names do not match their column names.
        /// </summary>
        [DataMember]
        [Column(Name = "CodCausale")]
        public string Causale
        {
            get { return mCausale; }
            set
            {
                if (mCausale != value)
                {
                    RaiseNotifyPropertyChanging("Causale");
                    mCausale = value;
                    RaiseNotifyPropertyChanged("Causale");
                }
            }
        }

        [DataMember]
        [Column(Name = "CodConto")]
        public string Conto
        {
            get { return mConto; }
            set
            {
                if (mConto != value)
                {
                    RaiseNotifyPropertyChanging("Conto");
                    mConto = value;
                    RaiseNotifyPropertyChanged("Conto");
                }
            }
        }

        [DataMember]
        [Column(Name = "DescrizioneConto")]
        public string DescrizioneConto
        {
            get { return mDescrizioneConto; }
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

        [DataMember]
        [Column(Name = "CodAzienda")]
        public string Azienda
        {
            get { return mAzienda; }
            set
            {
                if (mAzienda != value)
                {
                    RaiseNotifyPropertyChanging("Azienda");
                    mAzienda = value;
                    RaiseNotifyPropertyChanged("Azienda");
                }
            }
        }

        [DataMember]
        [Column(Name = "DescrizioneAzienda")]
        public string DescrizioneAzienda
        {
            get { return mDescrizioneAzienda; }
            set
            {
                if (mDescrizioneAzienda != value)
                {
                    RaiseNotifyPropertyChanging("DescrizioneAzienda");
                    mDescrizioneAzienda = value;
                    RaiseNotifyPropertyChanged("DescrizioneAzienda");
                }
            }
        }

        /// <summary>
        /// Decimal comparison ignores trailing zeros: replacing 50.0m with 50.00m raises no
        /// notification and keeps 50.0m.
        /// </summary>
        [DataMember]
        [Column(Name = "ImportoDareVB")]
        public decimal ImportoDareVB
        {
            get { return mImportoDareVB; }
            set
            {
                if (mImportoDareVB != value)
                {
                    RaiseNotifyPropertyChanging("ImportoDareVB");
                    mImportoDareVB = value;
                    RaiseNotifyPropertyChanged("ImportoDareVB");
                }
            }
        }

        /// <summary>
        /// Stored on its own. Nothing in this class checks whether the row has a debit amount, a
        /// credit amount or both.
        /// </summary>
        [DataMember]
        [Column(Name = "ImportoAvereVB")]
        public decimal ImportoAvereVB
        {
            get { return mImportoAvereVB; }
            set
            {
                if (mImportoAvereVB != value)
                {
                    RaiseNotifyPropertyChanging("ImportoAvereVB");
                    mImportoAvereVB = value;
                    RaiseNotifyPropertyChanged("ImportoAvereVB");
                }
            }
        }


        [DataMember]
        [Column(Name = "Commento")]
        public string Commento
        {
            get { return mCommento; }
            set
            {
                if (mCommento != value)
                {
                    RaiseNotifyPropertyChanging("Commento");
                    mCommento = value;
                    RaiseNotifyPropertyChanged("Commento");
                }
            }
        }

        #endregion

        #region Costruttori
        /// <summary>
        /// All amounts start at zero, the ids at zero and the strings at null.
        /// </summary>
        public RigaScritturaAmmortamento()
        {
        }
        #endregion
    }
}
