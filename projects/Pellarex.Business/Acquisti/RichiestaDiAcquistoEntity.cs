/*
 * Models a supplier purchase request as a DocumentoAcquistoEntity whose document type, family and
 * registry type are fixed by overrides, and which produces no journal entries, due dates or
 * Intrastat data. Its rows live in RigheDocumento. CalcolaTotali zeroes the four totals through
 * AzzeraImporti and then, only when rows exist, lets SommaRighe add them up. SetProprieta can seed
 * ClasseRDA, which is also the numbering code and which OnIsValid requires. SetRigaDocumento fills
 * empty supplier and provenance data on a row before the base step and copies cost centers after
 * it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Acquisti
{
    using System.Runtime.Serialization;

    [DataContract(Namespace = "http://www.entity-contracts.example/entity")]
    [KnownType(typeof(CodaOffertaRichiestaDiOffertaFornitore))]
    public class RichiestaDiAcquistoEntity : DocumentoAcquistoEntity
    {
        [DataMember] private string mClasseRDA;

        private int mProtocollo;

        public RichiestaDiAcquistoEntity()
        {
        }

        [Pellarex.EstroAF.Column("CodClasse")]
        [DataMember(Name = "T90")]
        public string ClasseRDA
        {
            get { return this.mClasseRDA; }
            set
            {
                if (this.mClasseRDA != value)
                {
                    this.RaiseNotifyPropertyChanging("ClasseRDA");
                    this.mClasseRDA = value;
                    this.RaiseNotifyPropertyChanged("ClasseRDA");
                }
            }
        }

        [Pellarex.EstroAF.Column("TipoDocumento")]
        public override TipologiaDocumento TipoDocumento
        {
            get { return TipologiaDocumento.EasyRichiestaDiAcquisto; }
        }

        /// <summary>
        /// Numbering follows the document class, so an empty ClasseRDA leaves no numbering code,
        /// and OnIsValid reports that case.
        /// </summary>
        public override string CodiceNumerazione
        {
            get { return this.ClasseRDA; }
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

        [Pellarex.EstroAF.Column("Protocollo")]
        [DataMember]
        public override int Protocollo
        {
            get { return this.mProtocollo; }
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

        /// <summary>
        /// Reads and writes go straight to the base property; what this override adds is the Column
        /// mapping to IdAnagrafica.
        /// </summary>
        [Pellarex.EstroAF.Column("IdAnagrafica")]
        public override int IdAnagrafica
        {
            get { return base.IdAnagrafica; }
            set { base.IdAnagrafica = value; }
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
        public ObservableSlave1N<RigaDocumentoRichiestaDiAcquisto> RigheDocumento { get; set; }

        public override IList GetRigheDocumento()
        {
            return this.RigheDocumento;
        }

        /// <summary>
        /// The check flag is passed to AzzeraImporti, which ignores it here. With no rows, the
        /// totals stay at zero and SommaRighe is skipped.
        /// </summary>
        public override void CalcolaTotali(bool check)
        {
            this.AzzeraImporti(check);

            if (this.GetRigheDocumento<RigaDocumentoRichiestaDiAcquisto>().Count()  <= 0)
            {
                return;
            }

            this.SommaRighe();
        }

        /// <summary>
        /// All four totals and their VB counterparts are reset together, so the early return in
        /// CalcolaTotali leaves them all at zero.
        /// </summary>
        protected override void AzzeraImporti(bool check)
        {
            this.TotaleImponibile =
            this.TotaleImponibileVB =
            this.TotaleDocumento =
            this.TotaleDocumentoVB = 0.0M;
        }

        /// <summary>
        /// Note rows and full-page comment rows are left out of the sum whatever their Imponibile.
        /// Example: rows with Imponibile 100 and 50 plus a Nota row of 30 give a TotaleImponibile
        /// of 150.
        /// </summary>
        protected override void SommaRighe()
        {
            // Somma imponibili
            IEnumerable<RigaDocumentoRichiestaDiAcquisto> righeDocumentoCollection =
                this.GetRigheDocumento<RigaDocumentoRichiestaDiAcquisto>()
                    .Cast<RigaDocumentoRichiestaDiAcquisto>()
                    .Where(righeDocumento => righeDocumento.TipoRiga != TipoRigaDocumento.Nota && righeDocumento.TipoRiga != TipoRigaDocumento.RigaCommmentoAPaginaIntera);

            decimal totaleImponibile;
            totaleImponibile = default(decimal);

            foreach (RigaDocumentoRichiestaDiAcquisto r in righeDocumentoCollection.ToList())
            {
                totaleImponibile += r.Imponibile;
            }

            this.TotaleImponibile = totaleImponibile;
            // Each VB total is converted through CambioDocumentoEDI from the total just computed,
            // so it has to be set after that total.
            this.TotaleImponibileVB = this.CambioDocumentoEDI.ControvaloreVB(this.TotaleImponibile);

            // No tax or other charge is added, so the document total equals the taxable total (150
            // in the example above) before its own VB conversion.
            this.TotaleDocumento = this.TotaleImponibile;
            this.TotaleDocumentoVB = this.CambioDocumentoEDI.ControvaloreVB(this.TotaleDocumento);
        }

        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);

            // The class is checked only for added or modified documents; in any other state, no
            // message is added here.
            switch (EntityState)
            {
                case CardEntityState.Added:
                case CardEntityState.Modified:
                    if (string.IsNullOrWhiteSpace(this.ClasseRDA)) messageList.Add(new MessageItem("Impostare la Classe Documento", -1, "ClasseRDA", MessageType.Error));
                    break;
            }
        }

        #region SetRigaDocumento

        public override void SetProprieta(ProprietaDocumentoOperativo proprietaDocumento, bool applicaDefault)
        {
            base.SetProprieta(proprietaDocumento, applicaDefault);

            if (applicaDefault)
            {
                this.ClasseRDA = proprietaDocumento.ClasseOrdine;
            }
        }

        /// <summary>
        /// Expects rigaBase to be a RigaDocumentoRichiestaDiAcquisto and the result to be a
        /// RigaDocumentoAcquistoResult; with other types, the cast gives null and the first use
        /// throws.
        /// </summary>
        public override void SetRigaDocumento(RigaDocumentoBase rigaBase, RigaDocumentoCommonResult rigaDocumentoBaseResult)
        {
            var rigaDocumento = rigaBase as RigaDocumentoRichiestaDiAcquisto;
            var result = rigaDocumentoBaseResult as RigaDocumentoAcquistoResult;

            // The header's requested delivery date replaces the row's date only when DBHelper does
            // not see it as a null date.
            if (!DBHelper.IsNullDate(this.DataPresConsRichiesta))
                rigaDocumento.DataPresConsegnaRichiesta = this.DataPresConsRichiesta;

            // Provenance is filled only on rows that have none, taken from the result first and
            // then from the ProprietaAcquistoEDI defaults. A row that already has a value keeps
            // it.
            if (rigaDocumento.Provenienza == TipoProvenienza.Nessuno)
            {
                rigaDocumento.Provenienza = result.Provenienza;

                if (rigaDocumento.Provenienza == TipoProvenienza.Nessuno)
                    rigaDocumento.Provenienza = ProprietaAcquistoEDI.Provenienza;
            }

            // A supplier id of 0 means no supplier has been chosen. Only then are both the id and
            // the company name taken from the result, so a supplier already chosen is never
            // replaced.
            if (rigaDocumento.IdAnagraficaFornitore == 0)
            {
                rigaDocumento.IdAnagraficaFornitore = result.IdFornitoreAcquisto;
                rigaDocumento.RagioneSociale = result.RagioneSocialeFornitoreAcquisto;
            }

            base.SetRigaDocumento(rigaBase, rigaDocumentoBaseResult);

            // This runs after the base call, so when DettagliCdc is set, the row keeps the header
            // cost center and sub-center even if the base step assigned those properties.
            if (this.DettagliCdc)
            {
                rigaDocumento.CentroDiCosto = this.CentroDiCosto;
                rigaDocumento.Sottocentro = this.SottocentroDiCosto;
            }
        }

        public override void SetRigaDocumento(RigaDocumentoBase rigaBase, RigaDocumentoCommonResult rigaDocumentoBaseResult, ref int numeroRigaCorrente)
        {
            base.SetRigaDocumento(rigaBase, rigaDocumentoBaseResult, ref numeroRigaCorrente);
        }

        #endregion
    }
}
