/*
 * Sales document row for interventions. It extends RigaDocumentoVendita with a service type and a
 * linked ticket id, both using guarded change notifications.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Pellarex.Enum;

namespace Pellarex.Vendite
{
    [DataContract(Namespace = EntityHelper.MODELLO_DATI_VELROVIK)]    
    public sealed class RigaDocumentoIntervento : RigaDocumentoVendita
    {
        public RigaDocumentoIntervento()
        {
        }
        /// <summary>
        /// Holds the enum member with value zero until set.
        /// </summary>
        TipoServizio mTipoServizio;      
        [DataMember(Name = PropertyDataMember.RVI01)]
        [Column(Name=PropertyName.TIPOSERVIZIO)]        
        public TipoServizio TipoServizio
        {
            get { return this.mTipoServizio; }
            set
            {             
                if (this.mTipoServizio != value)
                {
                    this.RaiseNotifyPropertyChanging(PropertyName.TIPOSERVIZIO);
                    this.mTipoServizio = value;
                    this.RaiseNotifyPropertyChanged(PropertyName.TIPOSERVIZIO);
                }
            }
        }

        /// <summary>
        /// Stays 0 until linked, since int fields default to zero. It is kept out of templates and
        /// serialized as RVI03.
        /// </summary>
        int mLinkIdTicket;
        [NoTemplate]
        [DataMember(Name = PropertyDataMember.RVI03)]
        [Column(Name=PropertyName.LINKIDTICKET)]
        public int LinkIdTicket
        {
            get { return mLinkIdTicket; }
            set
            {
                if (mLinkIdTicket != value)
                {
                    this.RaiseNotifyPropertyChanging(PropertyName.LINKIDTICKET);
                    mLinkIdTicket = value;
                    this.RaiseNotifyPropertyChanged(PropertyName.LINKIDTICKET);
                }
            }
        }
    }
}
