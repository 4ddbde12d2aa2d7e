/*
 * The supplier-side DDT list report. It reuses every table and filter of
 * ElencoDocumentiEmessiReportEntity, but replaces the registry table with the supplier one and
 * fixes the document type to DDTAdAltraParte. It adds a single warehouse state filter.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;
using System.Runtime.Serialization;

namespace Pellarex.Vendite
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ElencoDDTEmessoFornitoreReportEntity : ElencoDocumentiEmessiReportEntity
    {
        #region fields
        private int mStatoMagazzino;

        #endregion
        #region constructor

        /// <summary>
        /// Overrides the customer table set in the base with the supplier table; this is the only
        /// table name this subclass changes.
        /// </summary>
        public override string AnagraficaTableName
        {
            get { return "STDAnagraficaFornitori"; }
        }

        /// <summary>
        /// Base constructors run before this body, so this assignment overrides any document type
        /// they set.
        /// </summary>
        public ElencoDDTEmessoFornitoreReportEntity()
        {
            TipoDocumento = TipologiaDocumento.DDTAdAltraParte;
        }
        #endregion


        #region properties

        [DataMember]
        public int StatoMagazzino
        {
            get { return mStatoMagazzino; }
            set
            {
                // The hooks fire only on a real change. The int starts at 0, and this class does
                // not define which numbers are valid.
                if (mStatoMagazzino != value)
                {
                    this.RaiseNotifyPropertyChanging("StatoMagazzino");
                    mStatoMagazzino = value;
                    this.RaiseNotifyPropertyChanged("StatoMagazzino");
                }
            }
        }
        #endregion
    }
}
