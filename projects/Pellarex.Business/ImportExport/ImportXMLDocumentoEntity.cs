/*
 * Base for the document imports, adding TipoDocumento, an OperazioniDocumento value and four
 * serialized boolean flags. Callers hand an OperazioniDocumenti to SetOperazioniDocumenti, which
 * stores it and pushes each flag through its notifying setter. The flags can later be set one by
 * one, and those edits never reach the stored OperazioniDocumento.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using Pellarex.ImportExport;
using Pellarex.Common;

namespace Pellarex.ImportExport
{
    [DataContract(Namespace = "http://www.vendor.example/entity")]
    public class ImportXMLDocumentoEntity : ImportXMLEntity
    {
        /// <summary>
        /// Backing fields for the four flags. Each starts false until SetOperazioniDocumenti or its
        /// own setter changes it.
        /// </summary>
        private bool _numeraDocumento;
        private bool _registraDocumento;
        private bool _registraMagazzino;
        private bool _aggiornaValoriMagazzino;

        /// <summary>
        /// Outside subclasses, only SetOperazioniDocumenti writes this, and it keeps the argument
        /// as given.
        /// </summary>
        [DataMember()]
        public OperazioniDocumenti OperazioniDocumento { get; protected set; }

        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);
        }

        /// <summary>
        /// Stores the argument first, then copies the flags in this order: AggiornaValoriMagazzino,
        /// NumeraDocumento, RegistraDocumento, RegistraMagazzino. Each flag goes through its
        /// setter, so only changed flags raise notifications. For example, if all four are false
        /// and only NumeraDocumento is true in the argument, just one changing/changed pair fires.
        /// </summary>
        public void SetOperazioniDocumenti(OperazioniDocumenti operazioniDocumento)
        {
            OperazioniDocumento = operazioniDocumento;
            AggiornaValoriMagazzino = operazioniDocumento.AggiornaValoriMagazzino;
            NumeraDocumento = operazioniDocumento.NumeraDocumento;
            RegistraDocumento = operazioniDocumento.RegistraDocumento;
            RegistraMagazzino = operazioniDocumento.RegistraMagazzino;
        }

        [DataMember()]
        public TipologiaDocumento TipoDocumento { get; protected set; }
        /// <summary>
        /// Each flag setter ignores an assignment equal to the current value. Otherwise it raises
        /// the changing notification, writes the field, and then raises the changed notification.
        /// </summary>
        [DataMember()]
        public bool NumeraDocumento
        {
            get
            {
                return _numeraDocumento;
            }
            set
            {
                if (_numeraDocumento != value)
                {
                    RaiseNotifyPropertyChanging(nameof(NumeraDocumento));
                    _numeraDocumento = value;
                    RaiseNotifyPropertyChanged(nameof(NumeraDocumento));
                }
            }
        }
        [DataMember()]
        public bool RegistraDocumento
        {
            get
            {
                return _registraDocumento;
            }
            set
            {
                if (_registraDocumento != value)
                {
                    RaiseNotifyPropertyChanging(nameof(RegistraDocumento));
                    _registraDocumento = value;
                    RaiseNotifyPropertyChanged(nameof(RegistraDocumento));
                }
            }
        }
        [DataMember()]
        public bool RegistraMagazzino
        {
            get
            {
                return _registraMagazzino;
            }
            set
            {
                if (_registraMagazzino != value)
                {
                    RaiseNotifyPropertyChanging(nameof(RegistraMagazzino));
                    _registraMagazzino = value;
                    RaiseNotifyPropertyChanged(nameof(RegistraMagazzino));
                }
            }
        }
        [DataMember()]
        public bool AggiornaValoriMagazzino
        {
            get
            {
                return _aggiornaValoriMagazzino;
            }
            set
            {
                if (_aggiornaValoriMagazzino != value)
                {
                    RaiseNotifyPropertyChanging(nameof(AggiornaValoriMagazzino));
                    _aggiornaValoriMagazzino = value;
                    RaiseNotifyPropertyChanged(nameof(AggiornaValoriMagazzino));
                }
            }
        }
    }
}
