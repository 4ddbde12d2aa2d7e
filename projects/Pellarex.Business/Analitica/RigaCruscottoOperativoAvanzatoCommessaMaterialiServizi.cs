/*
 * Describes one detail row with eleven columns on top of
 * RigaCruscottoOperativoAvanzatoCommessaBase, exchanged as a data contract. Five properties carry
 * a Column name different from the property name (NrRigaDocumento, CodArt, CodMerc, CodUnMis,
 * Qta), while change notifications use the property name, so the two must not be swapped. Each
 * setter raises the changing notification, assigns, and raises the changed notification only when
 * the new value differs from the stored one.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Analitica
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaCruscottoOperativoAvanzatoCommessaMaterialiServizi : RigaCruscottoOperativoAvanzatoCommessaBase
    {

        #region Cost

        /// <summary>
        /// NumeroRiga starts at 0, the strings at null and both quantities at 0m until set.
        /// </summary>
        int mNumeroRiga;
        string mArticolo;
        string mDescrizioneArticolo;
        string mCategoriaMerceologica;
        string mDescrizioneCatMerceologica;
        string mUnitaMisura;
        string mRagioneSociale;
        string mCodContoAnalitico;
        string mDescrizioneContoAnalitico;
        decimal mQtaEvasa;
        decimal mQtaDocumento;


        /// <summary>
        /// The column name is NrRigaDocumento, but the notification name is NumeroRiga. Renaming
        /// the property must update the string literals, which the compiler does not check.
        /// </summary>
        [DataMember]
        [Column(Name = "NrRigaDocumento")]
        public int NumeroRiga
        {
            get
            {
                return mNumeroRiga;
            }
            set
            {
                if (mNumeroRiga != value)
                {
                    RaiseNotifyPropertyChanging("NumeroRiga");
                    mNumeroRiga = value;
                    RaiseNotifyPropertyChanged("NumeroRiga");
                }
            }
        }

        /// <summary>
        /// Articolo reads the column CodArt. DescrizioneArticolo is a separate column and is never
        /// derived from it here.
        /// </summary>
        [DataMember]
        [Column(Name = "CodArt")]
        public string Articolo
        {
            get
            {
                return mArticolo;
            }
            set
            {
                if (mArticolo != value)
                {
                    RaiseNotifyPropertyChanging("Articolo");
                    mArticolo = value;
                    RaiseNotifyPropertyChanged("Articolo");
                }
            }
        }

        [DataMember]
        [Column(Name = "DescrizioneArticolo")]
        public string DescrizioneArticolo
        {
            get
            {
                return mDescrizioneArticolo;
            }
            set
            {
                if (mDescrizioneArticolo != value)
                {
                    RaiseNotifyPropertyChanging("DescrizioneArticolo");
                    mDescrizioneArticolo = value;
                    RaiseNotifyPropertyChanged("DescrizioneArticolo");
                }
            }
        }

        /// <summary>
        /// CategoriaMerceologica reads the column CodMerc, and its description comes from its own
        /// column, DescrizioneCatMerceologica, set independently.
        /// </summary>
        [DataMember]
        [Column(Name = "CodMerc")]
        public string CategoriaMerceologica
        {
            get
            {
                return mCategoriaMerceologica;
            }
            set
            {
                if (mCategoriaMerceologica != value)
                {
                    RaiseNotifyPropertyChanging("CategoriaMerceologica");
                    mCategoriaMerceologica = value;
                    RaiseNotifyPropertyChanged("CategoriaMerceologica");
                }
            }
        }

        [DataMember]
        [Column(Name = "DescrizioneCatMerceologica")]
        public string DescrizioneCatMerceologica
        {
            get
            {
                return mDescrizioneCatMerceologica;
            }
            set
            {
                if (mDescrizioneCatMerceologica != value)
                {
                    RaiseNotifyPropertyChanging("DescrizioneCatMerceologica");
                    mDescrizioneCatMerceologica = value;
                    RaiseNotifyPropertyChanged("DescrizioneCatMerceologica");
                }
            }
        }

        /// <summary>
        /// UnitaMisura reads the column CodUnMis; nothing here links it to either quantity.
        /// </summary>
        [DataMember]
        [Column(Name = "CodUnMis")]
        public string UnitaMisura
        {
            get
            {
                return mUnitaMisura;
            }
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

        /// <summary>
        /// RagioneSociale, CodContoAnalitico and DescrizioneContoAnalitico keep column names equal
        /// to their property names. Each is set on its own, with no cross-check.
        /// </summary>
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
        [Column(Name = "CodContoAnalitico")]
        public string CodContoAnalitico
        {
            get
            {
                return mCodContoAnalitico;
            }
            set
            {
                if (mCodContoAnalitico != value)
                {
                    RaiseNotifyPropertyChanging("CodContoAnalitico");
                    mCodContoAnalitico = value;
                    RaiseNotifyPropertyChanged("CodContoAnalitico");
                }
            }
        }

        [DataMember]
        [Column(Name = "DescrizioneContoAnalitico")]
        public string DescrizioneContoAnalitico
        {
            get
            {
                return mDescrizioneContoAnalitico;
            }
            set
            {
                if (mDescrizioneContoAnalitico != value)
                {
                    RaiseNotifyPropertyChanging("DescrizioneContoAnalitico");
                    mDescrizioneContoAnalitico = value;
                    RaiseNotifyPropertyChanged("DescrizioneContoAnalitico");
                }
            }
        }

        /// <summary>
        /// QtaEvasa reads the column Qta, not a column named QtaEvasa. The two quantities are
        /// independent, and nothing requires QtaEvasa to stay at or below QtaDocumento.
        /// </summary>
        [DataMember]
        [Column(Name = "Qta")]
        public decimal QtaEvasa
        {
            get
            {
                return mQtaEvasa;
            }
            set
            {
                // Decimal != ignores scale. With 1.0m stored, assigning 1.00m counts as no change:
                // no event fires, and the stored value keeps its single decimal digit.
                if (mQtaEvasa != value)
                {
                    RaiseNotifyPropertyChanging("QtaEvasa");
                    mQtaEvasa = value;
                    RaiseNotifyPropertyChanged("QtaEvasa");
                }
            }
        }

        [DataMember]
        [Column(Name = "QtaDocumento")]
        public decimal QtaDocumento
        {
            get
            {
                return mQtaDocumento;
            }
            set
            {
                // The same scale rule applies here: 0m and 0.000m compare equal, so assigning a
                // zero with more digits to an unset quantity raises nothing.
                if (mQtaDocumento != value)
                {
                    RaiseNotifyPropertyChanging("QtaDocumento");
                    mQtaDocumento = value;
                    RaiseNotifyPropertyChanged("QtaDocumento");
                }
            }
        }
        
        #endregion
    }
}
