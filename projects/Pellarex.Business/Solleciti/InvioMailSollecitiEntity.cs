/*
 * Defines the mail-sending entity for payment reminders. The constructor fixes the document kind
 * to reminder and the registry kind to customer. The class adds reminder-type, agent and
 * default-layout settings plus a dictionary of edited mail texts. Each setter raises the changing
 * and changed notifications around the assignment only when the new value differs.
 */
using System;
using System.Collections.Generic;
using Pellarex.EstroAF;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Solleciti
{
    [DataContract(Namespace = "http://www.gestionale.example/entity")]
    public class InvioMailSollecitiEntity : InvioMailEntity
    {
        public InvioMailSollecitiEntity()
        {
            // Set here so every new instance starts as a customer reminder; a caller can still
            // overwrite either value afterwards.
            this.TipoDocumento = TipologiaDocumento.Sollecito;
            this.TipoAnagrafica = TipoAnagrafica.Cliente;
            // Starts empty so entries can be added without a null check. Keys compare through
            // KeyMailModificateSolleciti.Equals, so entries that differ only in reminder type or
            // currency stay separate.
            this.MailModificateSolleciti = new Dictionary<KeyMailModificateSolleciti, string>();
        }

        /// <summary>
        /// Serialized under the explicit member name "F01" rather than the property name, unlike
        /// Agente below.
        /// </summary>
        [DataMember(Name = "F01")]
        [DataParameter(Group = "Filtri", Name = "TipoSollecito")]
        public int TipoSollecito
        {
            get { return this.mTipoSollecito; }
            set
            {
                if (this.mTipoSollecito != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoSollecito");
                    this.mTipoSollecito = value;
                    this.RaiseNotifyPropertyChanged("TipoSollecito");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "Filtri", Name = "Agente")]
        public int Agente
        {
            get { return this.mAgente; }
            set
            {
                if (this.mAgente != value)
                {
                    this.RaiseNotifyPropertyChanging("Agente");
                    this.mAgente = value;
                    this.RaiseNotifyPropertyChanged("Agente");
                }
            }
        }

        [DataMember]
        public string FincatoDefault
        {
            get { return this.mFincatoDefault; }
            set
            {
                if (this.mFincatoDefault != value)
                {
                    this.RaiseNotifyPropertyChanging("FincatoDefault");
                    this.mFincatoDefault = value;
                    this.RaiseNotifyPropertyChanged("FincatoDefault");
                }
            }
        }

        [DataMember]
        public Dictionary<KeyMailModificateSolleciti, String> MailModificateSolleciti { get; set; }

        /// <summary>
        /// Returns a fixed report name whatever the property values are.
        /// </summary>
        public override string ItemNameReport()
        {
            return "RptLetteraSollecito";
        }

        #region Variabili Membro
        private Int32 mTipoSollecito;
        private Int32 mAgente;
        private String mFincatoDefault;
        #endregion
    }
}
