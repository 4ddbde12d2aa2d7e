/*
 * Holds two flags and a StatoBonificiLiberi state as a serializable data contract, with change
 * notifications raised by the setters only when a value actually changes.
 */
using System.Runtime.Serialization;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Distinte
{
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class ConfermaBonificiLiberiEntity : AbstractModalEntity
    {
        #region Parameter

        /// <summary>
        /// DataMember sits on the private fields, not on the properties. The serializer therefore
        /// reads and writes these fields directly: deserialization bypasses the setters and raises
        /// no notifications, and each member name follows the field name.
        /// </summary>
        [DataMember]
        private bool mSalvaDocumento;

        [DataMember]
        private bool mRegistraDocumentoDefinitivo;

        [DataMember]
        private StatoBonificiLiberi mStatoBonifici;

        public bool SalvaDocumento
        {
            get => this.mSalvaDocumento;
            set
            {
                if (this.mSalvaDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging(Constants.Fields.SalvaDocumento);
                    this.mSalvaDocumento = value;
                    this.RaiseNotifyPropertyChanged(Constants.Fields.SalvaDocumento);
                }
            }
        }

        public bool RegistraDocumentoDefinitivo
        {
            get => this.mRegistraDocumentoDefinitivo;
            set
            {
                if (this.mRegistraDocumentoDefinitivo != value)
                {
                    this.RaiseNotifyPropertyChanging(Constants.Fields.RegistraDocumentoDefinitivo);
                    this.mRegistraDocumentoDefinitivo = value;
                    this.RaiseNotifyPropertyChanged(Constants.Fields.RegistraDocumentoDefinitivo);
                }
            }
        }

        public StatoBonificiLiberi StatoBonifici
        {
            get => this.mStatoBonifici;
            set
            {
                // Enum values compare by their underlying number, so assigning the state already
                // stored raises nothing.
                if (this.mStatoBonifici != value)
                {
                    this.RaiseNotifyPropertyChanging(Constants.Fields.StatoBonifici);
                    this.mStatoBonifici = value;
                    this.RaiseNotifyPropertyChanged(Constants.Fields.StatoBonifici);
                }
            }
        }
        #endregion
        
    }
}
