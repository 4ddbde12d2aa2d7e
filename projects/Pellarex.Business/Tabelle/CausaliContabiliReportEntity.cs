/*
 * Holds the selection inputs of a report entity: a from/to code range, a register type, two flags,
 * a movement-type id and two more flags. Each is a data member whose setter fires the changing
 * notice, stores the value and fires the changed notice, and only does so when the value differs.
 * TipoRegistroIVA, RegistrazioneLibera and TipiMovimenti also carry DataParameter attributes.
 * These name the COGCausaliContabili table, a field, the Equal operator, the RecordSelections
 * group and IgnoreIfDefault. The code range and the DocumentoStorno and VariazioneSoloIva flags
 * carry none.
 */
using System.Runtime.Serialization;

using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Tabelle
{
    /// <summary>
    /// Under DataContract serialization only DataMember properties are written. With no Name given,
    /// each property name plus this namespace forms the wire contract, so renaming either breaks
    /// peers built on the current names.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class CausaliContabiliReportEntity : InvioMailBaseReportEntity
    {
        #region "Campi privati"
        private string mCodiceDa;
        private string mCodiceA;
        /// <summary>
        /// Holds default(TipoRegistro) until assigned, which is the default that the
        /// IgnoreIfDefault flag on TipoRegistroIVA refers to.
        /// </summary>
        private TipoRegistro mTipoRegistroIVA;
        /// <summary>
        /// Starts as false, the bool default that IgnoreIfDefault on RegistrazioneLibera refers to.
        /// </summary>
        private bool mRegistrazioneLibera;
        private bool mDocumentoStorno;
        private bool mVariazioneSoloIva;
        /// <summary>
        /// Starts as 0. The property's DataParameter maps it to IdTipoMovimento with
        /// IgnoreIfDefault, so 0 is the value that flag names.
        /// </summary>
        private int mTipiMovimenti;
        #endregion

        #region "Proprietà"
        /// <summary>
        /// "Dal codice" causale contabile
        /// </summary>
        [DataMember]
        [MapInputProperty(SourcePropertyName = "Causale")]
        [StringLen(10)]
        public string CodiceDa
        {
            get
            {
                return mCodiceDa;
            }

            set
            {
                // Content comparison means re-assigning the same code raises no notifications.
                // Only a real change fires the pair.
                if (mCodiceDa != value)
                {
                    // Changing is raised while the old value is still in the field, and Changed
                    // only after the store. A handler reading CodiceDa therefore sees the old
                    // value first and the new one second.
                    RaiseNotifyPropertyChanging("CodiceDa");
                    mCodiceDa = value;
                    RaiseNotifyPropertyChanged("CodiceDa");
                }
            }
        }

        /// <summary>
        /// "Al codice" causale contabile
        /// </summary>
        [DataMember]
        [MapInputProperty(SourcePropertyName = "Causale")]
        [StringLen(10)]
        public string CodiceA
        {
            get
            {
                return mCodiceA;
            }

            set
            {
                if (mCodiceA != value)
                {
                    RaiseNotifyPropertyChanging("CodiceA");
                    mCodiceA = value;
                    RaiseNotifyPropertyChanged("CodiceA");
                }
            }
        }

        /// <summary>
        /// Tipo registro Iva
        /// </summary>
        [DataMember]
        [MapInputProperty(SourcePropertyName = "TipoRegistroIVA")]
        [DataParameter(Group = "RecordSelections", FieldName = "TipoRegIVA", TableName = "COGCausaliContabili", Operator = Operator.Equal, IgnoreIfDefault = true)]
        public TipoRegistro TipoRegistroIVA
        {
            get
            {
                return mTipoRegistroIVA;
            }

            set
            {
                // The inequality check stops a repeated assignment of the same register type from
                // raising notifications.
                if (mTipoRegistroIVA != value)
                {
                    RaiseNotifyPropertyChanging("TipoRegistroIVA");
                    mTipoRegistroIVA = value;
                    RaiseNotifyPropertyChanged("TipoRegistroIVA");
                }
            }
        }

        /// <summary>
        /// Registrazione libera
        /// </summary>
        [DataMember]
        [MapInputProperty(SourcePropertyName = "RegistrazioneLibera")]
        [DataParameter(Group = "RecordSelections", FieldName = "RegistrazioneLibera", TableName = "COGCausaliContabili", Operator = Operator.Equal, IgnoreIfDefault = true)]
        public bool RegistrazioneLibera
        {
            get
            {
                return mRegistrazioneLibera;
            }

            set
            {
                if (mRegistrazioneLibera != value)
                {
                    RaiseNotifyPropertyChanging("RegistrazioneLibera");
                    mRegistrazioneLibera = value;
                    RaiseNotifyPropertyChanged("RegistrazioneLibera");
                }
            }
        }

        /// <summary>
        /// Documento di storno clienti / fornitori
        /// </summary>
        [DataMember]
        [MapInputProperty(SourcePropertyName = "DocumentoStorno")]
        public bool DocumentoStorno
        {
            // This flag has no DataParameter attribute, unlike RegistrazioneLibera,
            // TipoRegistroIVA and TipiMovimenti; it has only DataMember and MapInputProperty.
            get
            {
                return mDocumentoStorno;
            }

            set
            {
                if (mDocumentoStorno != value)
                {
                    RaiseNotifyPropertyChanging("DocumentoStorno");
                    mDocumentoStorno = value;
                    RaiseNotifyPropertyChanged("DocumentoStorno");
                }
            }
        }

        /// <summary>
        /// Variazione solo IVA
        /// </summary>
        [DataMember]
        [MapInputProperty(SourcePropertyName = "VariazioneSoloIva")]
        public bool VariazioneSoloIva
        {
            // Like DocumentoStorno, this flag carries no DataParameter attribute.
            get
            {
                return mVariazioneSoloIva;
            }

            set
            {
                if (mVariazioneSoloIva != value)
                {
                    RaiseNotifyPropertyChanging("VariazioneSoloIva");
                    mVariazioneSoloIva = value;
                    RaiseNotifyPropertyChanged("VariazioneSoloIva");
                }
            }
        }

        /// <summary>
        /// Tipi movimento
        /// </summary>
        [DataMember]
        [MapInputProperty(SourcePropertyName = "TipoMovimento")]
        [DataParameter(Group = "RecordSelections", FieldName = "IdTipoMovimento", TableName = "COGCausaliContabili", Operator = Operator.Equal, IgnoreIfDefault = true)]
        public int TipiMovimenti
        {
            get
            {
                return mTipiMovimenti;
            }

            set
            {
                // Setting 0 when the field is already 0 raises nothing. Setting 5 from 0 raises
                // Changing, stores 5, then raises Changed.
                if (mTipiMovimenti != value)
                {
                    RaiseNotifyPropertyChanging("TipiMovimenti");
                    mTipiMovimenti = value;
                    RaiseNotifyPropertyChanged("TipiMovimenti");
                }
            }
        }
        #endregion
    }
}
