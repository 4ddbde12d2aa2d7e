/*
 * Carries the parameters for a counterparty request: registry id, document type, currency, VAT
 * section, registration and document dates, document family, register type, unit-value type and
 * card state, plus a few option flags. Four constructor overloads fill the same ten values and
 * differ by one extra flag and where it sits in the argument list. Every constructor builds a
 * fresh SchedaDiTrasportoParamEntity, so ParametriSchedaDiTrasporto starts non-null whichever one
 * is used.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.Enum;
using System.Runtime.Serialization;

namespace Pellarex.Operativi
{
    /// <summary>
    /// Marked for both data-contract and classic serialization; only DataMember properties travel
    /// through DataContractSerializer.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    [Serializable]
    public class ControparteParamEntity : GenericParamEntity
    {
        /// <summary>
        /// Used when the values are assigned one by one after construction; every other member
        /// keeps its type's default until then.
        /// </summary>
        public ControparteParamEntity()
        {
            //Inizializzo i parametri della scheda di trasporto per evitare i null pointer durante i giri server\client
            ParametriSchedaDiTrasporto = new SchedaDiTrasportoParamEntity();
        }

        /// <summary>
        /// Sets the ten values shared by all the overloads. No constructor sets Leads or
        /// FromMorphing, which stay false unless assigned afterwards.
        /// </summary>
        public ControparteParamEntity(int anagrafica, TipologiaDocumento tipoDocumento, string divisa, string sezionaleIva,
            DateTime dataRegistrazione, DateTime dataDocumento, TipoFamigliaDocumento tipoFamiglia, TipoRegistro tipoRegistro
            , TipoValoreUnitario tipoValoreUnitario, CardEntityState entityState)
        {
            Anagrafica = anagrafica;
            TipoDocumento = tipoDocumento;
            Divisa = divisa;
            SezionaleIva = sezionaleIva;
            DataRegistrazione = dataRegistrazione;
            DataDocumento = dataDocumento;
            TipoFamiglia = tipoFamiglia;
            TipoRegistro = tipoRegistro;
            TipoValoreUnitario = tipoValoreUnitario;
            EntityState = entityState;

            //Inizializzo i parametri della scheda di trasporto per evitare i null pointer durante i giri server\client
            ParametriSchedaDiTrasporto = new SchedaDiTrasportoParamEntity();
        }

        /// <summary>
        /// Same as the ten-value overload, with warningOff added as the last argument.
        /// </summary>
        public ControparteParamEntity(int anagrafica, TipologiaDocumento tipoDocumento, string divisa, string sezionaleIva,
            DateTime dataRegistrazione, DateTime dataDocumento, TipoFamigliaDocumento tipoFamiglia, TipoRegistro tipoRegistro
            , TipoValoreUnitario tipoValoreUnitario, CardEntityState entityState, bool warningOff)
        {
            Anagrafica = anagrafica;
            TipoDocumento = tipoDocumento;
            Divisa = divisa;
            SezionaleIva = sezionaleIva;
            DataRegistrazione = dataRegistrazione;
            DataDocumento = dataDocumento;
            TipoFamiglia = tipoFamiglia;
            TipoRegistro = tipoRegistro;
            TipoValoreUnitario = tipoValoreUnitario;
            EntityState = entityState;
            WarningOff = warningOff;

            //Inizializzo i parametri della scheda di trasporto per evitare i null pointer durante i giri server\client
            ParametriSchedaDiTrasporto = new SchedaDiTrasportoParamEntity();
        }

        /// <summary>
        /// The only overload with the flag in first position; because the other types line up, the
        /// position of the bool decides which overload the compiler picks.
        /// </summary>
        public ControparteParamEntity(bool onlyBrowsing, int anagrafica, TipologiaDocumento tipoDocumento, string divisa, string sezionaleIva,
            DateTime dataRegistrazione, DateTime dataDocumento, TipoFamigliaDocumento tipoFamiglia, TipoRegistro tipoRegistro
            , TipoValoreUnitario tipoValoreUnitario, CardEntityState entityState)
        {
            Anagrafica = anagrafica;
            TipoDocumento = tipoDocumento;
            Divisa = divisa;
            SezionaleIva = sezionaleIva;
            DataRegistrazione = dataRegistrazione;
            DataDocumento = dataDocumento;
            TipoFamiglia = tipoFamiglia;
            TipoRegistro = tipoRegistro;
            TipoValoreUnitario = tipoValoreUnitario;
            EntityState = entityState;
            OnlyBrowsing = onlyBrowsing;

            //Inizializzo i parametri della scheda di trasporto per evitare i null pointer durante i giri server\client
            ParametriSchedaDiTrasporto = new SchedaDiTrasportoParamEntity();
        }
        /// <summary>
        /// The flag sits before entityState, not after it: a call ending (..., true, state) picks
        /// this overload, while (..., state, true) picks the warningOff one.
        /// </summary>
        public ControparteParamEntity(int anagrafica, TipologiaDocumento tipoDocumento, string divisa, string sezionaleIva,
            DateTime dataRegistrazione, DateTime dataDocumento, TipoFamigliaDocumento tipoFamiglia, TipoRegistro tipoRegistro,
            TipoValoreUnitario tipoValoreUnitario, bool includiClienteFidoBloccante, CardEntityState entityState)
        {
            Anagrafica = anagrafica;
            TipoDocumento = tipoDocumento;
            Divisa = divisa;
            SezionaleIva = sezionaleIva;
            DataRegistrazione = dataRegistrazione;
            DataDocumento = dataDocumento;
            TipoFamiglia = tipoFamiglia;
            TipoRegistro = tipoRegistro;
            TipoValoreUnitario = tipoValoreUnitario;
            EntityState = entityState;
            IncludiClienteFidoBloccante = includiClienteFidoBloccante;

            //Inizializzo i parametri della scheda di trasporto per evitare i null pointer durante i giri server\client
            ParametriSchedaDiTrasporto = new SchedaDiTrasportoParamEntity();
        }

        [DataMember]
        public Boolean Leads { get; set; }
        [DataMember]
        public int Anagrafica { get; set; }
        [DataMember]
        public TipologiaDocumento TipoDocumento { get; set; }
        [DataMember]
        public string Divisa { get; set; }
        [DataMember]
        public string SezionaleIva { get; set; }
        [DataMember]
        public DateTime DataRegistrazione { get; set; }
        [DataMember]
        public DateTime DataDocumento { get; set; }
        [DataMember]
        public TipoFamigliaDocumento TipoFamiglia { get; set; }
        [DataMember]
        public TipoRegistro TipoRegistro { get; set; }
        [DataMember]
        public TipoValoreUnitario TipoValoreUnitario { get; set; }
        [DataMember]
        public CardEntityState EntityState { get; set; }
        [DataMember]
        public bool WarningOff { get; set; }
        [DataMember]
        public bool OnlyBrowsing { get; set; }
        /// <summary>
        /// DataContractSerializer does not run constructors, so after deserialization this holds
        /// whatever value was sent, including null if a caller set it to null before sending.
        /// </summary>
        [DataMember]
        public SchedaDiTrasportoParamEntity ParametriSchedaDiTrasporto { get; set; }
        [DataMember]
        public bool IncludiClienteFidoBloccante { get; set; }
        [DataMember]
        public bool FromMorphing { get; set; }
    }
}
