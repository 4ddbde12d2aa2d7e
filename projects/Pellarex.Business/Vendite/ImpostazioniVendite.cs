/*
 * Sales settings object derived from Impostazioni and filled by methods that copy values into its
 * properties from company sales parameters, a customer, a VAT register, CRM parameters and
 * production parameters. SetParametriVendite is the main loader: it copies accounts and flags and
 * chooses some of them by document type and by license checks. Each of the other setters
 * overwrites only its own properties, so where two touch the same property, as both
 * SetEsenzioneConaiCliente overloads do with ClienteSoggettoConai, the last call wins.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Schema;

using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Magazzino;
using Pellarex.Common;
using Pellarex.Operativi;

namespace Pellarex.Vendite
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ImpostazioniVendite : Pellarex.Operativi.Impostazioni
    {
        #region PROPERTY


        /// <summary>
        /// DataMember names are fixed codes from IV01 to IV23 with IV06 and IV14 unused; renaming a
        /// code changes the serialized element it is read from.
        /// </summary>
        [DataMember(Name = "IV01")]
        public string ContoIvaOmaggi { get; protected set; }

        [DataMember (Name="IV02")]
        public bool PrecompilaDataTrasporto { get; protected set;}

        [DataMember(Name = "IV03")]
        public string ContoConai { get; protected set; }

        [DataMember(Name="IV04")]
        public bool PercentualeEsenzioneConaiModificabile { get; protected set; }

        [DataMember(Name="IV05")]
        public decimal PercentualeEsenzioneConai { get; protected set; }

        [DataMember(Name="IV07")]
        public bool FidoAbilitato { get; protected set; }

        /// <summary>
        /// IV08 to IV21 have public setters, so these flags can also be changed outside the Set
        /// methods; IV22 and IV23 go back to protected.
        /// </summary>
        [DataMember (Name="IV08")]
        public bool ClienteSoggettoConai { get; set; }

        [DataMember (Name="IV09")]
        public bool IncludiClientiFidoBloccante { get; set; }

        [DataMember (Name="IV10")]
        public bool ClienteFidoGestito { get; set; }

        [DataMember (Name="IV11")]
        public bool IsClientePA { get; set; }

        [DataMember (Name="IV12")]
        public bool IsEntePubblico { get; set; }

        [DataMember(Name="IV13")]
        public string ContoPagamentoAnticipato { get; set; }

        [DataMember(Name="IV15")]
        public bool SoggettoARitenutaAccontoAttiva { get; set; }

        [DataMember(Name="IV16")]
        public decimal PercentualeRitenutaAccontoAttiva { get; set; }

        [DataMember(Name="IV17")]
        public string CodRitenutaAccontoAttivaDaAccertare {get;set;}

        [DataMember(Name="IV18")]
        public bool IsClienteB2B { get; set; }

        [DataMember(Name="IV19")]
        public bool IsClienteSplitPayment { get; set; }

        [DataMember(Name="IV20")]
        public bool IsSezionaleIvaSplitPayment { get; set; }

        [DataMember(Name = "IV21")]
        public bool BloccaModificaRigaOrdineProdotta { get; set; }

        [DataMember(Name="IV22")]
        public bool AbilitaGestioneDestini { get; protected set; }

        [DataMember(Name="IV23")]
        public string ContoAbbuoniSuperBonus { get; protected set; }

        #endregion

        /// <summary>
        /// aziendaVendite must not be null, because the first line dereferences it; every property
        /// assigned here is overwritten on each call, and none of them is also set by the customer,
        /// register, CRM or production methods.
        /// </summary>
        public virtual void SetParametriVendite(Enum.TipologiaDocumento tipoDocumento, ParametriAziendaVendite aziendaVendite)
        {
            AliquotaIvaSpeseBolli = aziendaVendite.AliquotaIvaSpeseBolli;
            AliquotaIvaSpeseIncasso = aziendaVendite.AliquotaIvaSpeseIncasso;
            AliquotaIvaSpedizione = aziendaVendite.AliquotaIvaSpeseSpedizione;
            AliquotaIvaSpeseImballo = aziendaVendite.AliquotaIvaSpeseImballo;
            AliquotaIvaSpeseAccessorie = aziendaVendite.AliquotaIvaSpeseAccessorie;
            AliquotaIvaSpeseVarie = aziendaVendite.AliquotaIvaSpeseVarie;
            ContoSpeseIncasso = aziendaVendite.ContoSpeseIncasso;
            SpeseIncassoGeneraMovAnaCdc = aziendaVendite.SpeseIncassoGeneraMovAnaCdc;
            SpeseIncassoGeneraMovAnaCom = aziendaVendite.SpeseIncassoGeneraMovAnaCom;
            ContoSpeseSpedizione = aziendaVendite.ContoSpeseSpedizione;
            SpeseSpedizioneGeneraMovAnaCdc = aziendaVendite.SpeseSpedizioneGeneraMovAnaCdc;
            SpeseSpedizioneGeneraMovAnaCom = aziendaVendite.SpeseSpedizioneGeneraMovAnaCom;
            ContoSpeseImballo = aziendaVendite.ContoSpeseImballo;
            SpeseImballoGeneraMovAnaCdc = aziendaVendite.SpeseImballoGeneraMovAnaCdc;
            SpeseImballoGeneraMovAnaCom = aziendaVendite.SpeseImballoGeneraMovAnaCom;
            ContoSpeseAccessorie = aziendaVendite.ContoSpeseAccessorie;
            SpeseAccessorieGeneraMovAnaCdc = aziendaVendite.SpeseAccessorieGeneraMovAnaCdc;
            SpeseAccessorieGeneraMovAnaCom = aziendaVendite.SpeseAccessorieGeneraMovAnaCom;
            ContoSpeseVarie = aziendaVendite.ContoSpeseVarie;
            SpeseVarieGeneraMovAnaCdc = aziendaVendite.SpeseVarieGeneraMovAnaCdc;
            SpeseVarieGeneraMovAnaCom = aziendaVendite.SpeseVarieGeneraMovAnaCom;
            // ContoAbbuoni and, two lines below, ContoOmaggi take the Passivo accounts from the
            // parameters.
            ContoAbbuoni = aziendaVendite.ContoAbbuoniPassivo;
            ContoAbbuoniSuperBonus = aziendaVendite.ContoAbbuoniSuperBonus;
            ContoOmaggi = aziendaVendite.ContoOmaggiPassivo;
            ContoIvaOmaggi = aziendaVendite.ContoIvaOmaggi;
            NoScontoSuOmaggio = aziendaVendite.NoScontoSuOmaggio;

            // NumeroSconti comes from the sales-specific NumeroScontiVendita.
            NumeroSconti = aziendaVendite.NumeroScontiVendita;

            PrecompilaDataTrasporto = aziendaVendite.PrecompilaDataTrasporto;

            // Corrispettivo and Scontrini documents post VAT to ContoIvaCorrispettivi; every other
            // type, for example Preventivo, uses ContoIvaDebito.
            if (tipoDocumento == Pellarex.Enum.TipologiaDocumento.Corrispettivo ||
                tipoDocumento == Pellarex.Enum.TipologiaDocumento.Scontrini)
                ContoIva = aziendaVendite.ContoIvaCorrispettivi;
            else
                ContoIva = aziendaVendite.ContoIvaDebito;

            // When UsaCassaValoriBollati is true the stamp account is ContoCassaValoriBollati,
            // otherwise ContoBolliVendite; the two analytic flags after this are copied either
            // way.
            if (aziendaVendite.UsaCassaValoriBollati)
            {
                ContoSpeseBolli = aziendaVendite.ContoCassaValoriBollati;
            }
            else
            {
                ContoSpeseBolli = aziendaVendite.ContoBolliVendite;
            }
            SpeseBolliGeneraMovAnaCdc = aziendaVendite.SpeseBolliGeneraMovAnaCdc;
            SpeseBolliGeneraMovAnaCom = aziendaVendite.SpeseBolliGeneraMovAnaCom;

            ContoConai = aziendaVendite.ContoConai;

            // A zero ratio is replaced by 1, so RapportoKGPeso is never 0 after this call: 0
            // becomes 1, 1000 stays 1000, and negative values pass through unchanged.
            RapportoKGPeso = aziendaVendite.RapportoPesoKG;
            if (RapportoKGPeso == 0)
                RapportoKGPeso = 1;

            ImportaFlagNoStampaNote = aziendaVendite.ImportaFlagNoStampaNoteVendite;

            // SchedaVendita and Preventivo documents always get FidoAbilitato false; other types
            // follow the Fido module license, which is checked on every call.
            if ((tipoDocumento == Pellarex.Enum.TipologiaDocumento.SchedaVendita) ||
                (tipoDocumento == Pellarex.Enum.TipologiaDocumento.Preventivo))
                FidoAbilitato = false;
            else
                FidoAbilitato = LicenseHelper.IsEnabled(ModuliGestionali.Fido);

            ContoPagamentoAnticipato = aziendaVendite.ContoPagamentiAnticipati;

            CodRitenutaAccontoAttivaDaAccertare = aziendaVendite.CodRitenutaAccontoAttivaDaAccertare;

            PromozioniScontoMerce = aziendaVendite.PromozioniScontoMerce;

            // AbilitaGestioneDestini follows the AnagraficheDestini license, not the company
            // parameters.
            AbilitaGestioneDestini = LicenseHelper.IsEnabled(ModuliGestionali.AnagraficheDestini);

            NuovaRigaQtaZero = aziendaVendite.NuovaRigaQtaZeroVendite;
        }

        /// <summary>
        /// Overwrites the three CONAI values from a ClienteResult and leaves ClienteFidoGestito
        /// unchanged, unlike the AnagraficaCliente overload.
        /// </summary>
        public void SetEsenzioneConaiCliente(ClienteResult clienteResult)
        {
            PercentualeEsenzioneConaiModificabile = clienteResult.PercentualeEsenzioneConaiModificabile;
            PercentualeEsenzioneConai = clienteResult.PercentualeEsenzioneConai;
            ClienteSoggettoConai = clienteResult.SoggettoConai;
        }

        public virtual void SetControparte(ClienteResult clienteResult)
        {
            // IsClientePA and IsEntePubblico both come from the same IsEntePubblico flag, so they
            // are equal right after this call.
            IsClientePA = clienteResult.IsEntePubblico;
            IsEntePubblico = clienteResult.IsEntePubblico;
            IsClienteB2B = clienteResult.IsClienteB2B;
            IsClienteSplitPayment = clienteResult.IsClienteSplitPayment;

            SoggettoARitenutaAccontoAttiva = clienteResult.SoggettoARitenutaAccontoAttiva;
            PercentualeRitenutaAccontoAttiva = clienteResult.PercentualeRitenutaAccontoAttiva;
        }

        /// <summary>
        /// Only IsSezionaleIvaSplitPayment is set; nothing here combines it with
        /// IsClienteSplitPayment.
        /// </summary>
        public virtual void SetSezionaleIva(SezionaliIVA sezionale)
        {
            IsSezionaleIvaSplitPayment = sezionale.SplitPayment;
        }

        /// <summary>
        /// Same effect as assigning the public IncludiClientiFidoBloccante property directly.
        /// </summary>
        public void IncludiClienteFidoBloccante(bool includiClienteFidoBloccante)
        {
            IncludiClientiFidoBloccante = includiClienteFidoBloccante;
        }

        /// <summary>
        /// Same copy as the ClienteResult overload, except that ClienteSoggettoConai comes from
        /// FlagSoggettoConai on the customer master record and ClienteFidoGestito is also set.
        /// </summary>
        public void SetEsenzioneConaiCliente(AnagraficaCliente cliente, bool clienteFidoGestito)
        {
            PercentualeEsenzioneConaiModificabile = cliente.PercentualeEsenzioneConaiModificabile;
            PercentualeEsenzioneConai = cliente.PercentualeEsenzioneConai;
            ClienteSoggettoConai = cliente.FlagSoggettoConai;
            ClienteFidoGestito = clienteFidoGestito;
        }

        /// <summary>
        /// The base setup runs first, so the sales-specific GestioneAttivitaDocumenti and
        /// EtichettaDefaultAttivitaDocumento values replace whatever the base may have set.
        /// </summary>
        public override void SetParametriCRM(ParametriCRM parametriCRM)
        {
            base.SetParametriCRM(parametriCRM);
            GestioneAttivitaDocumenti = parametriCRM.GestioneAttivitaDocumentiVendita;
            EtichettaDefaultAttivitaDocumento = parametriCRM.EtichettaDocumentiVendita;
        }

        /// <summary>
        /// BloccaModificaRigaOrdineProdotta is the only value taken from production parameters.
        /// </summary>
        public virtual void SetParametriProduzione(ParametriAziendaProduzione parametriAziendaProduzione)
        {
            BloccaModificaRigaOrdineProdotta = parametriAziendaProduzione.BloccaModificaRigaOrdineProdotta;
        }

    }
}
