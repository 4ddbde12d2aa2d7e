/*
 * Models a request for offer sent to suppliers as a DocumentoAcquistoEntity with a fixed document
 * type, family and registry type. It is numbered by ClasseOfferta and produces no journal entries,
 * due dates or Intrastat data. The offer state lives in CodaOfferta, which must be set before
 * SetProprieta or SetRigaDocumento run, because both dereference it. SetProprieta seeds both
 * classes and the default state. SetRigaDocumento pushes header dates, that state and the
 * multiples flag onto each row before the base step. SetStatoOffertaRighe stamps the state on rows
 * that still have none.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.Collections;
using System.Linq;

namespace Pellarex.Acquisti
{
    using System.Runtime.Serialization;

    [DataContract(Namespace = "http://www.entity-contracts.example/entity")]
    [KnownType(typeof(CodaOffertaRichiestaDiOffertaFornitore))]
    public class RichiestaDiOffertaFornitoreEntity : DocumentoAcquistoEntity
    {
        private string mClasseOfferta;

        private string mClasseOrdine;

        private int mProtocollo;

        public RichiestaDiOffertaFornitoreEntity()
        {
        }

        [DataMember]
        public bool IdStatoOffertaCambiato { get; set; }

        #region Properties

        [Pellarex.EstroAF.Column("CodClasseOfferta")]
        [DataMember(Name = "T89")]
        [Pellarex.EstroAF.Required]
        public string ClasseOfferta
        {
            get { return this.mClasseOfferta; }
            set
            {
                if (this.mClasseOfferta != value)
                {
                    this.RaiseNotifyPropertyChanging("ClasseOfferta");
                    this.mClasseOfferta = value;
                    this.RaiseNotifyPropertyChanged("ClasseOfferta");
                }
            }
        }

        /// <summary>
        /// This maps to the same CodClasse column name that RichiestaDiAcquistoEntity uses for
        /// ClasseRDA. Here it is only stored, while numbering uses ClasseOfferta.
        /// </summary>
        [Pellarex.EstroAF.Column("CodClasse")]
        [DataMember(Name = "T90")]
        public string ClasseOrdine
        {
            get { return this.mClasseOrdine; }
            set
            {
                if (this.mClasseOrdine != value)
                {
                    this.RaiseNotifyPropertyChanging("ClasseOrdine");
                    this.mClasseOrdine = value;
                    this.RaiseNotifyPropertyChanged("ClasseOrdine");
                }
            }
        }

        [DataMember]
        public CodaOffertaRichiestaDiOffertaFornitore CodaOfferta { get; set; }

        [Pellarex.EstroAF.Column("TipoDocumento")]
        public override TipologiaDocumento TipoDocumento
        {
            get { return TipologiaDocumento.EasyRichiestaDiOffertaFornitore; }
        }

        public override string CodiceNumerazione
        {
            get { return this.ClasseOfferta; }
        }

        public override TipoFamigliaDocumento TipoFamiglia
        {
            get { return TipoFamigliaDocumento.Ordine; }
        }

        [Pellarex.EstroAF.Column("TipoAnagrafica")]
        public override TipoAnagrafica TipologiaAnagrafica
        {
            get { return TipoAnagrafica.Fornitore; }
        }

        [DataMember]
        [Pellarex.EstroAF.Column("Protocollo")]
        public override int Protocollo
        {
            get
            {
                return this.mProtocollo;
            }

            set
            {
                if (this.mProtocollo != value)
                {
                    this.RaiseNotifyPropertyChanging("Protocollo");
                    this.mProtocollo = value;
                    this.RaiseNotifyPropertyChanged("Protocollo");
                }
            }
        }

        public override bool GeneraPrimaNota
        {
            get { return false; }
        }

        public override bool GeneraScadenze
        {
            get { return false; }
        }

        public override bool GeneraIntrastat
        {
            get { return false; }
        }

        [DataMember]
        public ObservableSlave1N<RigaDocumentoRichiestaDiOffertaFornitore> RigheDocumento { get; set; }

        #endregion

        public override IList GetRigheDocumento()
        {
            return this.RigheDocumento;
        }

        #region OnIsValid

        /// <summary>
        /// ClasseOfferta is also marked Required. This check adds an error only for added or
        /// modified documents, and only when the class is null, empty or whitespace.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);

            switch (EntityState)
            {
                case CardEntityState.Added:
                case CardEntityState.Modified:
                    if (string.IsNullOrWhiteSpace(this.ClasseOfferta)) messageList.Add(new MessageItem("Impostare la Classe Offerta", -1, "ClasseOfferta", MessageType.Error));
                    break;
            }
        }

        #endregion

        #region SetRigaDocumento

        public override void SetProprieta(ProprietaDocumentoOperativo proprietaDocumento, bool applicaDefault)
        {
            base.SetProprieta(proprietaDocumento, applicaDefault);

            // With applicaDefault set, both classes and the default offer state are replaced from
            // the document properties; without it, the current values stay.
            if (applicaDefault)
            {
                this.ClasseOfferta = proprietaDocumento.ClasseOfferta;
                this.ClasseOrdine = proprietaDocumento.ClasseOrdine;
                this.CodaOfferta.IdStatoOfferta = proprietaDocumento.StatoOffertaEmissione;
            }
        }

        /// <summary>
        /// These header values replace the row's own values: both dates when DBHelper does not see
        /// them as null dates, and the state whenever CodaOfferta holds a nonzero id. Expects a
        /// RigaDocumentoRichiestaDiOffertaFornitore and a RigaDocumentoAcquistoResult; other types
        /// give null variables that throw on use.
        /// </summary>
        public override void SetRigaDocumento(RigaDocumentoBase rigaBase, RigaDocumentoCommonResult rigaDocumentoBaseResult)
        {
            var rigaDocumento = rigaBase as RigaDocumentoRichiestaDiOffertaFornitore;

            if (!DBHelper.IsNullDate(this.DataPresConsConfermata))
                rigaDocumento.DataPresConsegnaConfermata = this.DataPresConsConfermata;

            if (!DBHelper.IsNullDate(this.DataPresConsRichiesta))
                rigaDocumento.DataPresConsegnaRichiesta = this.DataPresConsRichiesta;

            if (this.CodaOfferta.IdStatoOfferta != 0)
                rigaDocumento.IdStatoOfferta = this.CodaOfferta.IdStatoOfferta;

            var result = rigaDocumentoBaseResult as RigaDocumentoAcquistoResult;

            // GestisciMultipli is copied every time, false values included, before the base step
            // runs.
            rigaDocumento.GestisciMultipli = result.GestisciMultipli;

            base.SetRigaDocumento(rigaBase, rigaDocumentoBaseResult);
        }

        public override void SetRigaDocumento(RigaDocumentoBase rigaBase, RigaDocumentoCommonResult rigaDocumentoBaseResult, ref int numeroRigaCorrente)
        {
            base.SetRigaDocumento(rigaBase, rigaDocumentoBaseResult, ref numeroRigaCorrente);
        }

        #endregion

        /// <summary>
        /// Only rows whose state is 0 and that are not full-page comments are changed, so states
        /// already set are kept. Example: with a header state of 5, rows at 0 and at 3 plus a
        /// full-page comment at 0 end up at 5, 3 and 0. RigheDocumento must not be null.
        /// </summary>
        public void SetStatoOffertaRighe(string descrizioneStatoOfferta)
        {
            var righeDocumento =
                this.RigheDocumento.Where(
                    a => a.IdStatoOfferta == 0 && a.TipoRiga != TipoRigaDocumento.RigaCommmentoAPaginaIntera);

            foreach (var riga in righeDocumento)
            {
                riga.IdStatoOfferta = this.CodaOfferta.IdStatoOfferta;
                riga.StatoOfferta = descrizioneStatoOfferta;
            }
        }
    }
}
