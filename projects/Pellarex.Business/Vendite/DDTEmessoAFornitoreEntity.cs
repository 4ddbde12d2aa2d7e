/*
 * Sales-cycle transport document issued to a supplier. Document type, family, counterparty and
 * registry type are fixed by overrides that return constants, and documents are numbered by
 * Bollettario. It extends the base validation and the default-filling hooks SetProprieta and
 * SetControparte. RigheDocumento holds the typed rows, and the overridden GetRigheDocumento
 * exposes them as a non-generic IList.
 */
using System;
using System.Runtime.Serialization;

using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Acquisti;

namespace Pellarex.Vendite
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class DDTEmessoAFornitoreEntity : DocumentoVenditaEntity
    {
        private string mBollettario;

        #region Impostazioni

        /// <summary>
        /// Serialized under the data-member name given here rather than as Bollettario. The same
        /// value is returned as CodiceNumerazione, so numbering follows whatever this property
        /// holds.
        /// </summary>
        [DataMember(Name="TDEF1")]
        [Column(Name = "CodBollettario")]
        [Required]
        public string Bollettario
        {
            get { return mBollettario; }
            set
            {
                if (mBollettario != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Bollettario));
                    mBollettario = value;
                    RaiseNotifyPropertyChanged(nameof(Bollettario));
                }
            }
        }

        [Column(Name = "TipoDocumento")]
        public override TipologiaDocumento TipoDocumento
        {
            get { return TipologiaDocumento.DDTEmessoAFornitore; }
        }

        public override string CodiceNumerazione
        {
            get { return Bollettario; }
        }

        public override TipoFamigliaDocumento TipoFamiglia
        {
            get { return TipoFamigliaDocumento.CicloAttivo; }
        }

        /// <summary>
        /// The setter discards the assigned value, so TipologiaControparte reads Fornitore whatever
        /// is assigned.
        /// </summary>
        public override TipoAnagraficaOperativa TipologiaControparte
        {
            get { return TipoAnagraficaOperativa.Fornitore; }

            set { }
        }

        [Column(Name = "TipoAnagrafica")]
        public override TipoAnagrafica TipologiaAnagrafica
        {
            get { return TipoAnagrafica.Fornitore; }
        }
        #endregion
        [DataMember]
        public Boolean Terzista { get; set; }
        #region Validazione
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);

            // Only entities in the Added or None state go on to the Bollettario check; any other
            // state returns right after the base validation.
            switch (this.EntityState)
            {
                case CardEntityState.Added:
                case CardEntityState.None: break;
                default: return;
            }

            if (string.IsNullOrWhiteSpace(Bollettario)) messageList.Add(new MessageItem("Impostare il Bollettario", -1, nameof(Bollettario), EstroAF.MessageType.Error));

        }

        #endregion

        #region Eventi
        public override void SetProprieta(ProprietaDocumentoOperativo proprietaDocumento, Boolean applicaDefault)
        {
            base.SetProprieta(proprietaDocumento, applicaDefault);

            // Bollettario is taken from the document properties only when defaults are applied;
            // otherwise the existing value stays.
            if (applicaDefault)
            {
                Bollettario = proprietaDocumento.Bollettario;
            }
        }

        public override void SetControparte(ControparteResult controparteResult, Boolean applicaDefault)
        {
            base.SetControparte(controparteResult, applicaDefault);

            // Terzista is copied from the counterpart on every call, even when applicaDefault is
            // false, while the goods address is set only when defaults apply.
            var t = controparteResult as FornitoreResult;
            Terzista = t.Terzista;
            if (applicaDefault)
            {
                this.CodaDocumento.IndirizzoMerce = controparteResult.IdIndirizzoMerce;
            }
        }
        #endregion

        #region Slave
        [DataMember]
        public ObservableSlave1N<RigaDocumentoDDTEmessoAFornitore> RigheDocumento { get; set; }
        public override System.Collections.IList GetRigheDocumento()
        {
            return RigheDocumento;
        }
        #endregion
    }
}
