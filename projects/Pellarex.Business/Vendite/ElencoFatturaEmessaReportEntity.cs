/*
 * The issued-invoice list report. It inherits the tables and shared filters of
 * ElencoDocumentiEmessiReportEntity, fixes the document type to FatturaEmessa when constructed,
 * and adds registration and warehouse state filters. Both filters are stored as ints with change
 * hooks.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;
using System.Runtime.Serialization;

namespace Pellarex.Vendite
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ElencoFatturaEmessaReportEntity : ElencoDocumentiEmessiReportEntity
    {
        #region fields
        private int mStatoRegistrazione;
        private int mStatoMagazzino;
        #endregion
        #region constructor


        /// <summary>
        /// This body runs after the base constructors, so every new instance starts with
        /// FatturaEmessa as its document type.
        /// </summary>
        public ElencoFatturaEmessaReportEntity()
        {
            TipoDocumento = TipologiaDocumento.FatturaEmessa;
        }
        #endregion


        #region properties

        [DataMember]
        public int StatoRegistrazione
        {
            get { return mStatoRegistrazione; }
            set
            {
                // The hooks fire only on an actual change. The state starts at 0, and nothing here
                // defines which numbers are allowed.
                if (mStatoRegistrazione != value)
                {
                    this.RaiseNotifyPropertyChanging("StatoRegistrazione");
                    mStatoRegistrazione = value;
                    this.RaiseNotifyPropertyChanged("StatoRegistrazione");
                }
            }
        }

        [DataMember]
        public int StatoMagazzino
        {
            get { return mStatoMagazzino; }
            set
            {
                // This mirrors StatoRegistrazione: one int with its own literal name in both hook
                // calls.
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
