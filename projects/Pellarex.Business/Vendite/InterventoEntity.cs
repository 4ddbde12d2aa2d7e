/*
 * Keeps a customer sales document whose type, family and counterparty kind are fixed, together
 * with its ticket rows, its document rows and a CodaInterventi record of travel and duration data.
 * Choosing the counterparty with defaults clears agent and accessory expenses, applies the
 * customer's supply condition and inserts service rows for call-out fee and intervention duration.
 * Each service row replaces the rows that already carry the same TipoServizio: the old rows are
 * gathered first, the new row is priced and added, then the old ones are removed and document
 * totals are recalculated. Further methods turn start and end dates and times into billable
 * seconds or ticket hours.
 */
using System.Runtime.Serialization;
using System.Collections.Generic;
using Pellarex.Common;
using Pellarex.Operativi;
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.Linq;
using System;

namespace Pellarex.Vendite
{
    /// <summary>
    /// KnownType entries let the data contract serializer handle the CodaInterventi and
    /// ImpostazioniIntervento instances carried by this entity.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    [KnownType(typeof(CodaInterventi))]
    [KnownType(typeof(ImpostazioniIntervento))]
    public class InterventoEntity : DocumentoVenditaEntity
    {
        public InterventoEntity()
        {
            // Impostazioni must exist before SetProprieta, SetDefaultPagamento or the row methods
            // run, since they all read it without a null check.
            Impostazioni = new ImpostazioniIntervento();
        }
        [Required]
        public override string CodiceNumerazione
        {
            // Read-only and taken from CodaIntervento, so CodaIntervento must be assigned before
            // this is read; SetProprieta with defaults fills ClasseIntervento.
            get { return CodaIntervento.ClasseIntervento; }
        }
        [Column(Name = "TipoDocumento")]
        public override Enum.TipologiaDocumento TipoDocumento
        {
            get { return Enum.TipologiaDocumento.RapportoIntervento; }
        }
        public override TipoFamigliaDocumento TipoFamiglia
        {
            get { return TipoFamigliaDocumento.Intervento; }
        }
        [Column(Name = "TipoAnagrafica")]
        public override Enum.TipoAnagrafica TipologiaAnagrafica
        {
            get { return Enum.TipoAnagrafica.Cliente; }
        }
        /// <summary>
        /// Backing field for IdDocContratto; the setter raises the changing and changed
        /// notifications only when the value actually differs.
        /// </summary>
        private int mIdDocContratto;
        [DataMember]
        [Column(Name = "IdDocContratto")]
        public int IdDocContratto
        {
            get
            {
                return mIdDocContratto;
            }
            set
            {

                if (mIdDocContratto != value)
                {
                    RaiseNotifyPropertyChanging("IdDocContratto");
                    mIdDocContratto = value;
                    RaiseNotifyPropertyChanged("IdDocContratto");
                }
            }
        }
        [DataMember]
        public CodaInterventi CodaIntervento { get; set; }

        [DataMember]
        [NoTemplate]
        public ObservableSlave1N<RigaInterventiTicket> RigheInterventoTicket { get; set; }

        [DataMember]
        public ObservableSlave1N<RigaDocumentoIntervento> RigheDocumento { get; set; }

        /// <summary>
        /// Exposes RigheDocumento as a non-generic list for code working on the base document type.
        /// </summary>
        public override System.Collections.IList GetRigheDocumento()
        {
            return RigheDocumento;
        }

        public ImpostazioniIntervento Impostazioni
        {
            get
            {
                // The settings live in the base field mImpostazioni; the as cast yields null if
                // that field holds an object of another type.
                return mImpostazioni as ImpostazioniIntervento;
            }

            private set
            {
                mImpostazioni = value;
            }
        }

        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);
        }

        /// <summary>
        /// The commessa causal clearing below runs whether or not defaults are applied, but only
        /// for newly added documents without analytic intervention management.
        /// </summary>
        public override void SetProprieta(ProprietaDocumentoOperativo proprietaDocumento, bool applicaDefault)
        {
            base.SetProprieta(proprietaDocumento, applicaDefault);
            if (EntityState == CardEntityState.Added && !Impostazioni.GestioneAnaliticaInterventi)
                CodCausaleCommessa = string.Empty;


            if (!applicaDefault)
                return;

            // Casts to ProprietaDocumentoVendita, so any other properties type throws
            // InvalidCastException once defaults are requested.
            CodaIntervento.ClasseIntervento = ((ProprietaDocumentoVendita)proprietaDocumento).ClasseIntervento;
            TipoDocumentoPrepagati = ProprietaVenditaEDI.TipoDocumentoPrepagati;
        }

        /// <summary>
        /// Does nothing unless both the payment condition and the document currency exist and are
        /// valid.
        /// </summary>
        public override void SetDefaultPagamento(CondizionePagamento condizioniPagamento)
        {
            if (condizioniPagamento == null || !condizioniPagamento.IsValid || ValutaDocumento == null || !ValutaDocumento.IsValid)
                return;

            Impostazioni.SetDefaultPagamento(this, condizioniPagamento);

            // When due dates are not manual, any existing opening due dates are dropped in favour
            // of an empty list.
            if (!ScadenzeManuali && ScadenzeApertura.Count() != 0)
                ScadenzeApertura = new List<Scadenziario.RigaScadenza>();
        }

        /// <summary>
        /// Everything after the base call happens only when defaults are applied.
        /// </summary>
        public override void SetControparte(ControparteResult controparteResult, bool applicaDefault)
        {
            base.SetControparte(controparteResult, applicaDefault);
            if (!applicaDefault)
                return;

            Agente = 0;
            // Each expense is kept as a pair, document value and VB value, and both halves of all
            // six pairs are zeroed.
            CodaDocumento.SpeseAccessorie = Decimal.Zero;
            CodaDocumento.SpeseAccessorieVB = Decimal.Zero;
            CodaDocumento.SpeseBolli = Decimal.Zero;
            CodaDocumento.SpeseBolliVB = Decimal.Zero;
            CodaDocumento.SpeseImballo = Decimal.Zero;
            CodaDocumento.SpeseImballoVB = Decimal.Zero;
            CodaDocumento.SpeseIncasso = Decimal.Zero;
            CodaDocumento.SpeseIncassoVB = Decimal.Zero;
            CodaDocumento.SpeseSpedizione = Decimal.Zero;
            CodaDocumento.SpeseSpedizioneVB = Decimal.Zero;
            CodaDocumento.SpeseVarie = Decimal.Zero;
            CodaDocumento.SpeseVarieVB = Decimal.Zero;

            // A blank billing type on the customer leaves the current TipologiaFatturazione
            // unchanged.
            if (!String.IsNullOrWhiteSpace(((ClienteInterventoResult)controparteResult).TipologiaFatturazione))
                TipologiaFatturazione = ((ClienteInterventoResult)controparteResult).TipologiaFatturazione;

            // Without a supply condition no code is stored and neither service row is inserted.
            if (((ClienteInterventoResult)controparteResult).CondizioneGeneraleFornitura != null)
            {
                CodaIntervento.CondizioneGeneraleFornitura = ((ClienteInterventoResult)controparteResult).CondizioneGeneraleFornitura.CodCondizioneGeneraleFornitura;
                SetCondizioneGeneraleFornitura(((ClienteInterventoResult)controparteResult).CondizioneGeneraleFornitura, applicaDefault);

                if (((ClienteInterventoResult)controparteResult).RigaDirittoChiamataResult != null)
                    InserisciRigaViaggioDirittoChiamata(((ClienteInterventoResult)controparteResult).RigaDirittoChiamataResult, TipoServizio.DirittoChiamata);

                // The duration row is skipped when the settings charge an hourly service cost
                // instead.
                if (((ClienteInterventoResult)controparteResult).RigaDurataInterventoResult != null && !Impostazioni.AddebitaCostoOrarioServizioIntervento)
                    InserisciRigaDurataIntervento(((ClienteInterventoResult)controparteResult).RigaDurataInterventoResult, TipoServizio.DurataIntervento);
            }
        }

        /// <summary>
        /// Adds the supply condition code to the row parameters the base class has already filled.
        /// </summary>
        protected override void CompilaRigaParamEntity(RigaDocumentoBase rigaDocumentoBase, RigaDocumentoCommonParamEntity rigaParamEntity)
        {
            base.CompilaRigaParamEntity(rigaDocumentoBase, rigaParamEntity);
            ((RigaDocumentoOperativoParamEntity)rigaParamEntity).CodFornitura = CodaIntervento.CondizioneGeneraleFornitura;
        }

        /// <summary>
        /// Base handling runs first; then intervention-specific fields are copied only when the
        /// result is a RigaDocumentoVenditaResult.
        /// </summary>
        public override void SetRigaDocumento(RigaDocumentoBase rigaBase, RigaDocumentoCommonResult rigaDocumentoBaseResult)
        {
            base.SetRigaDocumento(rigaBase, rigaDocumentoBaseResult);

            RigaDocumentoIntervento rigaDocumentoIntervento = rigaBase as RigaDocumentoIntervento;
            RigaDocumentoVenditaResult rigaDocumentoVenditaResult = rigaDocumentoBaseResult as RigaDocumentoVenditaResult;

            if (rigaDocumentoVenditaResult != null)
            {
                rigaDocumentoIntervento.Gratuita = rigaDocumentoVenditaResult.Gratuita;
                rigaDocumentoIntervento.LinkIdTicket = rigaDocumentoVenditaResult.LinkIdTicket;
            }

            // The prepaid flag is copied only for the two prepaid service document types.
            if (TipoDocumentoPrepagati == TipoOrdinePrepagati.ServiziPrepagati || TipoDocumentoPrepagati == TipoOrdinePrepagati.ServiziPrepagatiNonServiti)
                rigaDocumentoIntervento.ServizioPrepagato = rigaDocumentoVenditaResult.ServizioPrepagato;
        }

        /// <summary>
        /// Delegates only to the base, so Gratuita, LinkIdTicket and ServizioPrepagato are not
        /// copied by this overload.
        /// </summary>
        public override void SetRigaDocumento(RigaDocumentoBase rigaBase, RigaDocumentoCommonResult rigaDocumentoBaseResult, ref int numeroRigaCorrente)
        {
            base.SetRigaDocumento(rigaBase, rigaDocumentoBaseResult, ref numeroRigaCorrente);
        }

        /// <summary>
        /// Copies ticket data into the row and derives start and end times and the ticket hours.
        /// </summary>
        public void SetRigaIntervento(RigaInterventiTicket rigaTicket, RigaAssociazioneTicket rigaAssociazioneTicket)
        {
            rigaTicket.IdTicket = rigaAssociazioneTicket.IdTicket;
            rigaTicket.GruppoCRM = rigaAssociazioneTicket.GruppoCRM;
            rigaTicket.Operatore = rigaAssociazioneTicket.Operatore;
            rigaTicket.DataInserimento = rigaAssociazioneTicket.DataInserimento;
            rigaTicket.StatoTicket = rigaAssociazioneTicket.StatoTicket;
            rigaTicket.TipologiaTicket = rigaAssociazioneTicket.TipologiaTicket;
            rigaTicket.Titolo = rigaAssociazioneTicket.Titolo;
            rigaTicket.StartDate = rigaAssociazioneTicket.StartDate;
            rigaTicket.EndDate = rigaAssociazioneTicket.EndDate;
            // Seconds since midnight, ignoring seconds: a start at 09:30 gives 9*3600 + 30*60 =
            // 34200.
            rigaTicket.StartHour = (rigaTicket.StartDate.Hour * 3600) + (rigaTicket.StartDate.Minute * 60);
            rigaTicket.EndHour = (rigaTicket.EndDate.Hour * 3600) + (rigaTicket.EndDate.Minute * 60);

            // A null end date yields zero hours instead of a difference from an unset date.
            if (!DBHelper.IsNullDate(rigaTicket.EndDate))
            {
                TimeSpan dataDiff = rigaTicket.EndDate - rigaTicket.StartDate;
                // Convert.ToInt32 rounds the seconds to an integer and throws OverflowException
                // outside the int range.
                decimal totalHours = (decimal)(Convert.ToInt32(dataDiff.TotalSeconds));
                // Example: 09:30 to 11:15 gives 6300 seconds, 6300 / 3600 = 1.75 hours, then
                // rounded to the quantity precision in the settings.
                rigaTicket.OreTicket = Math.Round(Convert.ToDecimal(totalHours / 3600), (int)Impostazioni.PrecisioneQuantita);
            }
            else
                rigaTicket.OreTicket = 0;
        }

        /// <summary>
        /// Removes every row linked to the ticket, clears its movement details and, for rows not of
        /// type Intervento, also removes linked Intervento rows by the row's IdRiga.
        /// </summary>
        public void EliminaRigheServizioCollegateTicket(int idTicket)
        {
            // ToList takes a snapshot so rows can be removed from the collection inside the loop.
            foreach (RigaDocumentoIntervento rigaDocumento in
                     GetRigheDocumento<RigaDocumentoIntervento>().Cast<RigaDocumentoIntervento>().Where(rigaDocumento => rigaDocumento.LinkIdTicket == idTicket).ToList())
            {
                GetRigheDocumento<RigaDocumentoOperativo>().Remove(rigaDocumento);
                CancellaDettagliMovimentazione(rigaDocumento);

                if (rigaDocumento.TipoRiga != TipoRigaDocumento.Intervento)
                    EliminaRigheCollegate(rigaDocumento.IdRiga, TipoRigaDocumento.Intervento);
            }
        }

        public bool EsistonoRigheProdotto()
        {
            // True when at least one row has a nonzero RigaCollegata.
            if (GetRigheDocumento<RigaDocumentoIntervento>().Cast<RigaDocumentoIntervento>().Count(rigaDocumento => rigaDocumento.RigaCollegata != 0) > 0)
                return true;
            else
                return false;
        }

        public bool EsistonoRigheTicket()
        {
            // Counts ticket rows that compare equal to themselves and returns true when there is
            // at least one.
            if (RigheInterventoTicket.Count(rigaticket => rigaticket ==  rigaticket) > 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Replaces the row of the given service type with one built from rigaResult.
        /// </summary>
        public void InserisciRigaViaggioDirittoChiamata(RigaDocumentoVenditaResult rigaResult, TipoServizio tipoServizio)
        {
            // Collected before the new row is added, so the new row is not among those deleted
            // below.
            List<RigaDocumentoIntervento> righeViaggioDirittoChiamata = LeggiRigaViaggioDirittoChiamataDaEliminare(tipoServizio);
            RigaDocumentoIntervento rigaViaggioDirittoChiamata = (RigaDocumentoIntervento)GetRigheDocumento<RigaDocumentoIntervento>().CreateRow();

            // The service type is set before SetRigaDocumento so the row is already typed when the
            // base fills it.
            rigaViaggioDirittoChiamata.TipoServizio = tipoServizio;
            SetRigaDocumento(rigaViaggioDirittoChiamata, rigaResult);

            CalcolaTotaliRiga(
                rigaViaggioDirittoChiamata,
                this.CambioDocumentoEDI,
                Impostazioni.NoScontoSuOmaggio,
                this.TipoDocumento,
                this.CastellettoIvaEDI.LeggiAliquotaIva(rigaViaggioDirittoChiamata.Iva),
                this.ValoreUnitarioIvato,
                this.QuadraImpostaInValuta,
                this.DettaglioAgentiEDI,
                Impostazioni.TipoScontoListino,
                Impostazioni.ScontoAValoreUnitario
            );

            // Add first, then remove the old rows, then recompute document totals once both
            // changes are in place.
            GetRigheDocumento<RigaDocumentoIntervento>().Add(rigaViaggioDirittoChiamata);
            EliminaRighe(righeViaggioDirittoChiamata);
            CalcolaTotali(false);
        }

        /// <summary>
        /// Same replacement sequence as the call-out row, using the same lookup by service type.
        /// </summary>
        public void InserisciRigaDurataIntervento(RigaDocumentoVenditaResult rigaResult, TipoServizio tipoServizio)
        {
            List<RigaDocumentoIntervento> righeDurataIntervento = LeggiRigaViaggioDirittoChiamataDaEliminare(tipoServizio);
            RigaDocumentoIntervento rigaDurataIntervento = (RigaDocumentoIntervento)GetRigheDocumento<RigaDocumentoIntervento>().CreateRow();

            rigaDurataIntervento.TipoServizio = tipoServizio;
            SetRigaDocumento(rigaDurataIntervento, rigaResult);

            CalcolaTotaliRiga(
                rigaDurataIntervento,
                this.CambioDocumentoEDI,
                Impostazioni.NoScontoSuOmaggio,
                this.TipoDocumento,
                this.CastellettoIvaEDI.LeggiAliquotaIva(rigaDurataIntervento.Iva),
                this.ValoreUnitarioIvato,
                this.QuadraImpostaInValuta,
                this.DettaglioAgentiEDI,
                Impostazioni.TipoScontoListino,
                Impostazioni.ScontoAValoreUnitario
            );

            GetRigheDocumento<RigaDocumentoIntervento>().Add(rigaDurataIntervento);
            EliminaRighe(righeDurataIntervento);
            CalcolaTotali(false);
        }

        /// <summary>
        /// Removes every row with the given service type and recalculates document totals.
        /// </summary>
        public void EliminaRigaViaggioDirittoChiamata(TipoServizio tipoServizio)
        {
            IEnumerable<RigaDocumentoIntervento> righeViaggioDirittoChiamata =
                GetRigheDocumento<RigaDocumentoIntervento>()
                .Cast<RigaDocumentoIntervento>()
                .Where(rigaDocumento => rigaDocumento.TipoServizio == tipoServizio);

            // EliminaRighe snapshots the lazy query before removing, so filtering the same
            // collection is safe.
            EliminaRighe(righeViaggioDirittoChiamata);
            CalcolaTotali(false);
        }

        /// <summary>
        /// Stores billable seconds for the outbound or return trip as end minus start, each built
        /// from its date part and its stored time.
        /// </summary>
        public void AssegnaOraDaFatturare(bool isAndata)
        {
            DateTime data;
            TimeSpan secondiTotali;
            if (isAndata)
            {
                data = CodaIntervento.DataInizioAndata.Date;
                // Only the date part of the stored date is kept, and AssegnaOrario adds the time,
                // so any time already held on the date is discarded.
                data = UtilityGestionale.AssegnaOrario(data, CodaIntervento.OraInizioAndata);

                secondiTotali = UtilityGestionale.AssegnaOrario(CodaIntervento.DataFineAndata.Date, CodaIntervento.OraFineAndata) - data;
                // Example: if the combined end is 1 h 45 m after the start, 6300 is stored; a span
                // above Int32.MaxValue seconds stores 0, and a negative span stays negative.
                CodaIntervento.OreAndataDaFatturare = (secondiTotali.TotalSeconds <= Int32.MaxValue) ? Convert.ToInt32(secondiTotali.TotalSeconds) : 0;
            }
            else
            {
                data = CodaIntervento.DataInizioRitorno.Date;
                data = UtilityGestionale.AssegnaOrario(data, CodaIntervento.OraInizioRitorno);

                secondiTotali = UtilityGestionale.AssegnaOrario(CodaIntervento.DataFineRitorno.Date, CodaIntervento.OraFineRitorno) - data;
                CodaIntervento.OreRitornoDaFatturare = (secondiTotali.TotalSeconds <= Int32.MaxValue) ? Convert.ToInt32(secondiTotali.TotalSeconds) : 0;
            }
        }

        /// <summary>
        /// Same calculation as AssegnaOraDaFatturare, applied to the intervention duration fields.
        /// </summary>
        public void AssegnaOraDaFatturareDurataIntervento()
        {
            DateTime data = CodaIntervento.DataInizioDurataIntervento.Date;
            data = UtilityGestionale.AssegnaOrario(data, CodaIntervento.OraInizioDurataIntervento);

            TimeSpan secondiTotali = UtilityGestionale.AssegnaOrario(CodaIntervento.DataFineDurataIntervento.Date, CodaIntervento.OraFineDurataIntervento) - data;
            CodaIntervento.OreDurataInterventoDaFatturare = (secondiTotali.TotalSeconds <= Int32.MaxValue) ? Convert.ToInt32(secondiTotali.TotalSeconds) : 0;
        }

        /// <summary>
        /// Resets kilometres, times and billable seconds for both trip legs; the trip dates are
        /// left unchanged.
        /// </summary>
        public void AzzeraOreKmViaggioDaFatturare()
        {
            CodaIntervento.KMAndataDaFatturare = 0;
            CodaIntervento.KMRitornoDaFatturare = 0;

            CodaIntervento.OraInizioAndata = 0;
            CodaIntervento.OraFineAndata = 0;
            CodaIntervento.OreAndataDaFatturare = 0;

            CodaIntervento.OraInizioRitorno = 0;
            CodaIntervento.OraFineRitorno = 0;
            CodaIntervento.OreRitornoDaFatturare = 0;
        }

        /// <summary>
        /// Turns the row into a zero-value row with no discounts, then recomputes the row and the
        /// document totals.
        /// </summary>
        public void AzzeraImportiScontiRigaGratuita(RigaDocumentoIntervento riga)
        {
            riga.ValoreUnitario = 0;

            riga.Sconto1 = 0;
            riga.Sconto2 = 0;
            riga.Sconto3 = 0;
            riga.Sconto4 = 0;
            riga.ScontoAValore = 0;
            riga.ImportoSconto = 0;

            CalcolaTotaliRiga(riga,
                this.CambioDocumentoEDI,
                Impostazioni.NoScontoSuOmaggio,
                this.TipoDocumento,
                this.CastellettoIvaEDI.LeggiAliquotaIva(riga.Iva),
                this.ValoreUnitarioIvato,
                this.QuadraImpostaInValuta,
                this.DettaglioAgentiEDI,
                Impostazioni.TipoScontoListino,
                Impostazioni.ScontoAValoreUnitario
                );

            CalcolaTotali(false);
        }

        public override string ImpostaProprietaDefault()
        {
            // Returns a fixed code string.
            return "PINT";
        }

        public void SetCondizioneGeneraleFornitura(Common.CondizioneGeneraleFornitura condizioneGeneraleFornitura, bool applicaDefault)
        {
            // The unit travel cost is always taken from the supply condition; the remaining fields
            // below are copied only with defaults.
            CodaIntervento.CostoUnitarioSpeseViaggio = condizioneGeneraleFornitura.CostoUnitarioSpeseViaggio;

            if (applicaDefault)
            {
                CodaIntervento.TipoSpeseViaggio = condizioneGeneraleFornitura.TipoSpeseViaggio;
                CodaIntervento.DirittoChiamata = condizioneGeneraleFornitura.DirittoChiamata;
                CodaIntervento.DurataIntervento = condizioneGeneraleFornitura.DurataIntervento;
            }
        }

        /// <summary>
        /// Removes each row and clears its movement details.
        /// </summary>
        private void EliminaRighe(IEnumerable<RigaDocumentoIntervento> rigaDirittoChiamata)
        {
            // ToList takes a snapshot, since the argument may be a lazy query over the same
            // collection being modified.
            foreach (RigaDocumentoIntervento rigaDocumento in rigaDirittoChiamata.ToList())
            {
                GetRigheDocumento<RigaDocumentoIntervento>().Remove(rigaDocumento);
                CancellaDettagliMovimentazione(rigaDocumento);
            }
        }

        /// <summary>
        /// Materialised with ToList, so rows added afterwards are not included in the returned
        /// list.
        /// </summary>
        private List<RigaDocumentoIntervento> LeggiRigaViaggioDirittoChiamataDaEliminare(TipoServizio tipoServizio)
        {
            return GetRigheDocumento<RigaDocumentoIntervento>()
                .Cast<RigaDocumentoIntervento>()
                .Where(rigaDocumento => rigaDocumento.TipoServizio == tipoServizio)
                .ToList();
        }
    }
}
