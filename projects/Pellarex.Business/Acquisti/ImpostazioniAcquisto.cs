/*
 * Holds the purchase-side settings on top of the shared Impostazioni. The flags are serialized
 * under short fixed names such as IA01, so renaming a property leaves the wire format unchanged,
 * but changing a Name breaks stored or exchanged data. The values are filled in by separate
 * setters, one per source: company purchase parameters, the supplier, asset parameters, the fiscal
 * year and CRM parameters. A caller must invoke each setter it needs, because no setter calls
 * another. Flags with protected setters can be changed only by these methods or by subclasses.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.Common;
using System.Runtime.Serialization;
using Pellarex.Cespiti;

namespace Pellarex.Acquisti
{
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class ImpostazioniAcquisto: Pellarex.Operativi.Impostazioni
    {
        [DataMember(Name = "IA01")]
        public bool AggiornaValoriMagazzinoDaFatturaRicevuta { get; protected set; }

        [DataMember(Name = "IA02")]
        public bool IsPercipiente { get; set; }

        [DataMember(Name = "IA04")]
        public bool AmmortamentoEffettuato { get; protected set; }

        [DataMember(Name = "IA05")]
        public bool DataAcquisizioneCespiteDaDocumento { get; protected set; }

        [DataMember(Name = "IA06")]
        public bool GestioneAttivitaSeparate { get; set; }

        [DataMember(Name = "IA07")]
        public bool IsSoggettoSplitPayment { get; set; }

        /// <summary>
        /// Copies each purchase parameter into the inherited settings; a null argument throws on
        /// the first assignment.
        /// </summary>
        public void SetParametriAcquisti(ParametriAziendaAcquisti aziendaAcquisti)
        {
            this.AliquotaIvaSpeseBolli = aziendaAcquisti.AliquotaIvaSpeseBolli;
            this.AliquotaIvaSpeseIncasso = aziendaAcquisti.AliquotaIvaSpeseIncasso;
            // The source name carries Spese but the target does not.
            this.AliquotaIvaSpedizione = aziendaAcquisti.AliquotaIvaSpeseSpedizione;
            this.AliquotaIvaSpeseImballo = aziendaAcquisti.AliquotaIvaSpeseImballo;
            this.AliquotaIvaSpeseAccessorie = aziendaAcquisti.AliquotaIvaSpeseAccessorie;
            this.AliquotaIvaSpeseVarie = aziendaAcquisti.AliquotaIvaSpeseVarie;
            this.ContoSpeseIncasso = aziendaAcquisti.ContoSpeseIncasso;
            this.SpeseIncassoGeneraMovAnaCdc = aziendaAcquisti.SpeseIncassoGeneraMovAnaCdc;
            this.SpeseIncassoGeneraMovAnaCom = aziendaAcquisti.SpeseIncassoGeneraMovAnaCom;
            this.ContoSpeseSpedizione = aziendaAcquisti.ContoSpeseSpedizione;
            this.SpeseSpedizioneGeneraMovAnaCdc = aziendaAcquisti.SpeseSpedizioneGeneraMovAnaCdc;
            this.SpeseSpedizioneGeneraMovAnaCom = aziendaAcquisti.SpeseSpedizioneGeneraMovAnaCom;
            this.ContoSpeseImballo = aziendaAcquisti.ContoSpeseImballo;
            this.SpeseImballoGeneraMovAnaCdc = aziendaAcquisti.SpeseImballoGeneraMovAnaCdc;
            this.SpeseImballoGeneraMovAnaCom = aziendaAcquisti.SpeseImballoGeneraMovAnaCom;
            this.ContoSpeseAccessorie = aziendaAcquisti.ContoSpeseAccessorie;
            this.SpeseAccessorieGeneraMovAnaCdc = aziendaAcquisti.SpeseAccessorieGeneraMovAnaCdc;
            this.SpeseAccessorieGeneraMovAnaCom = aziendaAcquisti.SpeseAccessorieGeneraMovAnaCom;
            this.ContoSpeseVarie = aziendaAcquisti.ContoSpeseVarie;
            this.SpeseVarieGeneraMovAnaCdc = aziendaAcquisti.SpeseVarieGeneraMovAnaCdc;
            this.SpeseVarieGeneraMovAnaCom = aziendaAcquisti.SpeseVarieGeneraMovAnaCom;
            // The ledger accounts use the purchase-side variants: the Attivo accounts for
            // discounts and free goods, and ContoIvaCredito for VAT.
            this.ContoAbbuoni = aziendaAcquisti.ContoAbbuoniAttivo;
            this.ContoOmaggi = aziendaAcquisti.ContoOmaggiAttivo;
            this.ContoSpeseBolli = aziendaAcquisti.ContoBolliAcquisti;
            this.SpeseBolliGeneraMovAnaCdc = aziendaAcquisti.SpeseBolliGeneraMovAnaCdc;
            this.SpeseBolliGeneraMovAnaCom = aziendaAcquisti.SpeseBolliGeneraMovAnaCom;
            this.NoScontoSuOmaggio = aziendaAcquisti.NoScontoSuOmaggioAcquisti;
            this.NumeroSconti = aziendaAcquisti.NumeroScontiAcquisto;
            this.ContoIva = aziendaAcquisti.ContoIvaCredito;
            this.ImportaFlagNoStampaNote = aziendaAcquisti.ImportaFlagNoStampaNoteAcquisti;
            AggiornaValoriMagazzinoDaFatturaRicevuta = aziendaAcquisti.AggiornaValoriMagazzinoDaFatturaRicevuta;
            // The flag comes from AttivitaSeparate and replaces any value set before.
            GestioneAttivitaSeparate = aziendaAcquisti.AttivitaSeparate;
            PromozioniScontoMerce = aziendaAcquisti.PromozioniScontoMerce;
            NuovaRigaQtaZero = aziendaAcquisti.NuovaRigaQtaZeroAcquisti;
        }

        /// <summary>
        /// The counterpart must be a FornitoreResult; any other type makes the as cast return null,
        /// and reading IsPercipiente then throws NullReferenceException.
        /// </summary>
        public void SetPercipiente(ControparteResult controparteResult)
        {
            var fornitoreResult = controparteResult as FornitoreResult;
            IsPercipiente = fornitoreResult.IsPercipiente;
        }

        public void SetParametriCespiti(ParametriAziendaCespiti aziendaCespiti)
        {
            // Only this one asset flag is taken from the asset parameters.
            DataAcquisizioneCespiteDaDocumento = aziendaCespiti.DataAcquisizioneCespiteDaDocumento;
        }

        public void SetEsercizio(Esercizio esercizio)
        {
            // Records whether depreciation has already been run for the given fiscal year.
            this.AmmortamentoEffettuato = esercizio.AmmortamentoEffettuato;
        }

        /// <summary>
        /// These two values are assigned after the base call, so whatever the base sets, they end
        /// up with the purchase-specific CRM values.
        /// </summary>
        public override void SetParametriCRM(ParametriCRM parametriCRM)
        {
            base.SetParametriCRM(parametriCRM);

            this.GestioneAttivitaDocumenti = parametriCRM.GestioneAttivitaDocumentiAcquisto;
            this.EtichettaDefaultAttivitaDocumento = parametriCRM.EtichettaDocumentiAcquisto;
        }
    }
}
