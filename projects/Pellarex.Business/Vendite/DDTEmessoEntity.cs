/*
 * Transport document issued to a customer in the sales cycle. Type, registry type and family are
 * fixed by constant overrides, numbering uses Bollettario, and GeneraScadenze returns false.
 * Validation adds a Bollettario check after the base checks for entities in the Added or None
 * state. SetProprieta and SetControparte copy the bollettario and the customer's billing type when
 * defaults are applied.
 */
using System;
using System.Runtime.Serialization;

using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Vendite
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class DDTEmessoEntity : DocumentoVenditaEntity
    {
    	private string mBollettario;

        #region Impostazioni

        [DataMember(Name="TDE1")]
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


        [DataMember(Name="TDE2")]
        [Column(Name = "TipoDocumento")]
        public override TipologiaDocumento TipoDocumento
        {
            get { return TipologiaDocumento.DDTEmesso; }
        }


        [Column(Name = "TipoAnagrafica")]
        public override TipoAnagrafica TipologiaAnagrafica
        {
            get { return TipoAnagrafica.Cliente; }
        }


        public override TipoFamigliaDocumento TipoFamiglia
        {
            get { return TipoFamigliaDocumento.CicloAttivo; }
        }

        public override string CodiceNumerazione
        {
            get { return Bollettario; }
        }

        /// <summary>
        /// Returns false on every read for this document type.
        /// </summary>
        public override bool GeneraScadenze
        {
            get { return false; }
        }

        #endregion

        #region Validazione
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);

            // Only the Added and None states reach the Bollettario check; any other state returns
            // after the base validation.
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

            if (applicaDefault)
            {
                // The bollettario is replaced from the document properties only when defaults are
                // applied, and is otherwise left as it is.
                Bollettario = proprietaDocumento.Bollettario;
            }
        }

        public override void SetControparte(ControparteResult controparteResult, Boolean applicaDefault)
        {
            base.SetControparte(controparteResult, applicaDefault);

            // The && short-circuits, so the counterpart is cast to ClienteResult only when
            // defaults apply. A null or blank TipologiaFatturazione leaves the current value: ""
            // keeps it and "X" replaces it.
            if (applicaDefault && !string.IsNullOrWhiteSpace(((ClienteResult)controparteResult).TipologiaFatturazione)) { TipologiaFatturazione = ((ClienteResult)controparteResult).TipologiaFatturazione; }
        }



        #endregion

        #region Slave
        [DataMember]
        public ObservableSlave1N<RigaDocumentoDDTEmesso> RigheDocumento { get; set; }
        public override System.Collections.IList GetRigheDocumento()
        {
            return RigheDocumento;
        }
        #endregion
    }
}
