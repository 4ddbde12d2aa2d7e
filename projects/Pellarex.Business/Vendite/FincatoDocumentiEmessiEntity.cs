/*
 * Abstract base for issued sales documents; the fattura, nota di credito and ricevuta fiscale
 * selections derive from it. Its constructor sets StatoRegistrazione and StatoMagazzino to 2 and
 * the type to DocumentoVendita. Each subclass replaces the type after this constructor runs.
 */
using System.Runtime.Serialization;

using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Enum;


namespace Pellarex.Vendite
{
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public abstract class FincatoDocumentiEmessiEntity : FincatoDocumentiVenditaEntity
    {
        #region Member Variables
        private int mStatoMagazzino;
        #endregion   

        #region Constructor
        public FincatoDocumentiEmessiEntity()
        {
            StatoRegistrazione = 2;
            StatoMagazzino = 2;
            TipoDocumento = TipologiaDocumento.DocumentoVendita;
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Sent to the report as a location parameter, and raises notifications only when the value
        /// changes.
        /// </summary>
        [DataMember]
        [DataParameter(Name = "StatoMagazzino", Group = "LocationParameters")]
        public int StatoMagazzino
        {
            get { return mStatoMagazzino; }
            set
            {
                if (mStatoMagazzino != value)
                {
                    RaiseNotifyPropertyChanging("StatoMagazzino");
                    mStatoMagazzino = value;
                    RaiseNotifyPropertyChanged("StatoMagazzino");
                }
            }
        }
        #endregion
    }
}
