/*
 * Sales-offer document entity that adds an offer class, an order class, a selectable counterpart
 * kind and a CodaOfferta record carrying the offer state. SetProprieta fills these from
 * ProprietaDocumentoVendita defaults, including the initial state written into CodaOfferta.
 * SetRigaDocumento and SetStatoOffertaRighe then push that state, the header priority and the
 * delivery dates onto each RigaDocumentoOfferteDiVendita. CodaOfferta must be assigned before any
 * of these runs, because each dereferences it without a check. Validation requires an offer class,
 * which also serves as the numbering code.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.Collections;
using System.Linq;

namespace Pellarex.Vendite
{
    [global::System.Runtime.Serialization.DataContractAttribute(Namespace = "http://www.pellarex.it/entity")]
    [global::System.Runtime.Serialization.KnownTypeAttribute(typeof(CodaOffertaOfferteDiVendita))]
    public class OffertaDiVenditaEntity : DocumentoVenditaEntity
    {
        private string mClasseOfferta;
        private string mClasseOrdine;
        /// <summary>
        /// Unlike OrdineDaClienteEntity, which always reports Cliente, an offer stores its
        /// counterpart kind, so it may be either Cliente or Lead.
        /// </summary>
        private TipoAnagrafica mTipologiaAnagrafica;
        
        public OffertaDiVenditaEntity()
            : base()
        {
        }

        [System.Runtime.Serialization.DataMemberAttribute]
        public bool IdStatoOffertaCambiato { get; set; }

        [ColumnAttribute(Name = "CodClasseOfferta")]
        [System.Runtime.Serialization.DataMemberAttribute(Name = "TOF2")]
        [RequiredAttribute]
        public string ClasseOfferta
        {
            get
            {
                return this.mClasseOfferta;
            }
            set
            {
                if ((this.mClasseOfferta != value))
                {
                    this.RaiseNotifyPropertyChanging(nameof(ClasseOfferta));
                    this.mClasseOfferta = value;
                    this.RaiseNotifyPropertyChanged(nameof(ClasseOfferta));
                }
            }
        }

        [ColumnAttribute(Name = "CodClasse")]
        [System.Runtime.Serialization.DataMemberAttribute(Name = "TOF3")]
        public string ClasseOrdine
        {
            get
            {
                return this.mClasseOrdine;
            }
            set
            {
                if ((this.mClasseOrdine != value))
                {
                    this.RaiseNotifyPropertyChanging(nameof(ClasseOrdine));
                    this.mClasseOrdine = value;
                    this.RaiseNotifyPropertyChanged(nameof(ClasseOrdine));
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute]
        public CodaOffertaOfferteDiVendita CodaOfferta { get; set; }

        [ColumnAttribute(Name = "TipoDocumento")]
        public override TipologiaDocumento TipoDocumento => TipologiaDocumento.OffertaDiVendita;

        /// <summary>
        /// Offers are numbered by their offer class, so a blank class leaves no numbering code;
        /// OnIsValid reports that case.
        /// </summary>
        public override string CodiceNumerazione => ClasseOfferta;

        public override TipoFamigliaDocumento TipoFamiglia => TipoFamigliaDocumento.CicloAttivo;

        [ColumnAttribute(Name = "TipoAnagrafica")]
        [System.Runtime.Serialization.DataMemberAttribute(Name = "TOF1")]
        public override TipoAnagrafica TipologiaAnagrafica
        {
            get
            {
                return this.mTipologiaAnagrafica;
            }
            set
            {
                if ((this.mTipologiaAnagrafica != value))
                {
                    this.RaiseNotifyPropertyChanging(nameof(TipologiaAnagrafica));
                    this.mTipologiaAnagrafica = value;
                    this.RaiseNotifyPropertyChanged(nameof(TipologiaAnagrafica));
                }
            }
        }
        
        public override void SetProprieta(ProprietaDocumentoOperativo proprietaDocumento, bool applicaDefault)
        {
            base.SetProprieta(proprietaDocumento, applicaDefault);
            if (applicaDefault)
            {
                // Defaults apply only when applicaDefault is true. In that case proprietaDocumento
                // must be a ProprietaDocumentoVendita, or the cast throws InvalidCastException.
                this.ClasseOfferta = ((ProprietaDocumentoVendita)proprietaDocumento).ClasseOfferta;
                this.ClasseOrdine = ((ProprietaDocumentoVendita)proprietaDocumento).ClasseOrdine;
                // Writes the emission state into CodaOfferta, which must already exist; this is
                // the id that SetRigaDocumento and SetStatoOffertaRighe later copy to rows.
                this.CodaOfferta.IdStatoOfferta = ((ProprietaDocumentoVendita)proprietaDocumento).StatoOffertaEmissione;
                // ClienteDefaultInOfferta selects Cliente, otherwise Lead; this choice decides
                // whether SetControparte later applies customer defaults.
                this.TipologiaAnagrafica = ((ProprietaDocumentoVendita)proprietaDocumento).ClienteDefaultInOfferta ? TipoAnagrafica.Cliente : TipoAnagrafica.Lead;
            }
        }

        public override void SetRigaDocumento(RigaDocumentoBase rigaBase, 
            RigaDocumentoCommonResult rigaDocumentoBaseResult)
        {
            // The row is cast with as but used at once, so rigaBase must be a
            // RigaDocumentoOfferteDiVendita. The header values are written here, before the base
            // row setup runs.
            RigaDocumentoOfferteDiVendita rigaOfferta = rigaBase as RigaDocumentoOfferteDiVendita;

            rigaOfferta.Priorita = this.Priorita;
            // Header dates that DBHelper.IsNullDate reports as null are skipped, so the row keeps
            // its own delivery dates.
            if (!DBHelper.IsNullDate(this.DataPresConsConfermata))
            {
                rigaOfferta.DataPresConsegnaConfermata = this.DataPresConsConfermata;
            }
            if (!DBHelper.IsNullDate(this.DataPresConsRichiesta))
            {
                rigaOfferta.DataPresConsegnaRichiesta = this.DataPresConsRichiesta;
            }
            // Zero stands for "no state", so a header without a state leaves the row's own
            // IdStatoOfferta untouched.
            if (this.CodaOfferta.IdStatoOfferta != 0) 
            {
                rigaOfferta.IdStatoOfferta = this.CodaOfferta.IdStatoOfferta;
            }
            RigaDocumentoVenditaResult rigaDocVenditaResult = rigaDocumentoBaseResult as RigaDocumentoVenditaResult;
            // A sales row result overrides the header priority unconditionally, even with zero.
            // Without such a result, the header priority set above stays.
            if (rigaDocVenditaResult != null)
            {
                rigaOfferta.GestisciMultipli = rigaDocVenditaResult.GestisciMultipli;
                rigaOfferta.Priorita = rigaDocVenditaResult.Priorita;
            }
            base.SetRigaDocumento(rigaBase, rigaDocumentoBaseResult);
        }

        public override void SetRigaDocumento(RigaDocumentoBase rigaBase,
            RigaDocumentoCommonResult rigaDocumentoBaseResult, ref int numeroRigaCorrente)
        {
            base.SetRigaDocumento(rigaBase, rigaDocumentoBaseResult, ref numeroRigaCorrente);
        }

        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);
            // The class check runs only for Added and Modified entities; entities in other states
            // get just the base validation.
            switch (this.EntityState)
            {
                case CardEntityState.Added:
                case CardEntityState.Modified:
                    if (string.IsNullOrWhiteSpace(this.ClasseOfferta))
                    {
                        messageList.Add(new MessageItem("Impostare la Classe Offerta"
                            , -1, nameof(ClasseOfferta), MessageType.Error));
                    }
                    break;
            }
        }

        public override void SetControparte(ControparteResult controparteResult, bool applicaDefault)
        {
            base.SetControparte(controparteResult, applicaDefault);
            // Customer defaults apply only to Cliente offers, so the ClienteResult cast is never
            // attempted for a Lead counterpart. A blank customer billing type keeps the current
            // value.
            if (applicaDefault && this.TipologiaAnagrafica == TipoAnagrafica.Cliente)
            {
                ClienteResult cliente = (ClienteResult)controparteResult;
                if (!string.IsNullOrWhiteSpace(cliente.TipologiaFatturazione))
                {
                    this.TipologiaFatturazione = cliente.TipologiaFatturazione;
                }
            }
        }

        public void SetStatoOffertaRighe(string descrizioneStatoOfferta)
        {
            // Only rows still without a state (IdStatoOfferta 0) that are not Nota rows are
            // updated, so rows with an explicit state keep it. Example: for rows with state 3,
            // state 0, and state 0 of Nota type, only the second gets the header id and
            // descrizioneStatoOfferta.
            foreach (RigaDocumentoOfferteDiVendita rigaDoc in this.RigheDocumento.Where(a => a.IdStatoOfferta == 0 && a.TipoRiga != TipoRigaDocumento.Nota))
            {
                rigaDoc.IdStatoOfferta = this.CodaOfferta.IdStatoOfferta;
                rigaDoc.StatoOfferta = descrizioneStatoOfferta;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute]
        public ObservableSlave1N<RigaDocumentoOfferteDiVendita> RigheDocumento { get; set; }

        public override IList GetRigheDocumento()
        {
            return this.RigheDocumento;
        }

    }
}
