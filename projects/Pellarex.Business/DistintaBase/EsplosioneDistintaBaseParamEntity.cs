using Pellarex.Common;
using Pellarex.EstroAF;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pellarex.DistintaBase
{

    /// <summary>
    /// These KnownType entries let DataContractSerializer accept the four document row types where
    /// a member is declared as a base type, such as ParametriResultProdottoFinito. A row type not
    /// listed here fails to deserialize in that position.
    /// </summary>
    [KnownType(typeof(Vendite.RigaDocumentoVenditeParamEntity))]
    [KnownType(typeof(Acquisti.RigaDocumentoAcquistiParamEntity))]
    [KnownType(typeof(Magazzino.RigaMovimentoParamEntity))]
    [KnownType(typeof(Produzione.RigaOrdineProduzioneParamEntity))]
    public class EsplosioneDistintaBaseParamEntity : GenericParamEntity
    {

        /// <summary>
        /// Nothing is initialised. Quantita and ValoreProdottoFinito start at zero, both dates at
        /// DateTime.MinValue, and strings, TempTables and parameter objects at null, so every value
        /// is left to the caller.
        /// </summary>
        public EsplosioneDistintaBaseParamEntity()
        {
        }

        /// <summary>
        /// TipoFamigliaDocumento
        /// </summary>
        public Enum.TipoFamigliaDocumento TipoFamigliaDocumento { get; set; }

        /// <summary>
        /// TipoDocumento
        /// </summary>
        public Enum.TipologiaDocumento TipoDocumento { get; set; }

        /// <summary>
        ///TipoDistintaBase.
        /// </summary>
        public Enum.TipoDistintaBase TipoDistintaBase { get; set; }

        /// <summary>
        /// ProdottoFinito
        /// </summary>
        public string ProdottoFinito { get; set; }

        /// <summary>
        /// IdRevisione
        /// </summary>
        public int IdRevisione { get; set; }

        /// <summary>
        /// IdConfigurazione
        /// </summary>
        public int IdConfigurazione { get; set; }

        /// <summary>
        /// Quantita
        /// </summary>
        public decimal Quantita { get; set; }

        /// <summary>
        /// UnitaMisura
        /// </summary>
        public string UnitaMisura { get; set; }

        /// <summary>
        /// IdRiga
        /// </summary>
        public int IdRiga { get; set; }

        /// <summary>
        /// Proprieta
        /// </summary>
        public string Proprieta { get; set; }

        /// <summary>
        /// DataElaborazione
        /// </summary>
        public DateTime DataElaborazione { get; set; }

        /// <summary>
        /// TipoValorizzazione
        /// </summary>
        public Enum.TipoValorizzazioneProdottoFinitoSemilavoratiReport TipoValorizzazione { get; set; }

        /// <summary>
        /// PrelievoWIP
        /// </summary>
        public bool PrelievoWIP { get; set; }

        /// <summary>
        /// CausaleScaricoMateriePrime
        /// </summary>
        public string CausaleScaricoMateriePrime { get; set; }

        /// <summary>
        /// CausaleCaricoMPPrelievoWIP
        /// </summary>
        public string CausaleCaricoMPPrelievoWIP { get; set; }

        /// <summary>
        /// CausaleScaricoMPPrelievoWIP
        /// </summary>
        public string CausaleScaricoMPPrelievoWIP { get; set; }

        /// <summary>
        /// DepositoWIP
        /// </summary>
        public string DepositoWIP { get; set; }

        /// <summary>
        /// DataPresuntoInizioProduzione
        /// </summary>
        public DateTime DataPresuntoInizioProduzione { get; set; }

        /// <summary>
        /// GestioneRevisioni
        /// </summary>
        public bool GestioneRevisioni { get; set; }

        /// <summary>
        /// ValorizzaProdottoFinito
        /// </summary>
        public bool ValorizzaProdottoFinito { get; set; }

        /// <summary>
        /// RigaNuova
        /// </summary>
        public bool RigaNuova { get; set; }

        /// <summary>
        /// Divisa
        /// </summary>
        public string Divisa { get; set; }

        /// <summary>
        /// Commessa
        /// </summary>
        public string Commessa { get; set; }

        /// <summary>
        /// SottoCommessa
        /// </summary>
        public string SottoCommessa { get; set; }

        /// <summary>
        /// CausaleAnalitica
        /// </summary>
        public string CausaleAnalitica { get; set; }

        /// <summary>
        /// ValoreProdottoFinito
        /// </summary>
        public decimal ValoreProdottoFinito { get; set; }

        /// <summary>
        /// TempTable LegamiDistintaBase
        /// </summary>
        [DataMember]
        public TempTable LegamiDistintaBase { get; set; }

        /// <summary>
        /// FasiDistintaBase
        /// </summary>
        [DataMember]
        public TempTable FasiDistintaBase { get; set; }

        /// <summary>
        /// ParametriEsplosioneDistintaBase
        /// </summary>
        [DataMember]
        public ParametriEsplosioneDistintaBase ParametriEsplosioneDistintaBase { get; set; }

        /// <summary>
        /// ParametriResultProdottoFinito
        /// </summary>
        [DataMember]
        public RigaDocumentoBaseParamEntity ParametriResultProdottoFinito { get; set; }

        /// <summary>
        ///Compatibilità con dle gestione ordini prepagati
        ///</summary>
        public Enum.TipoOrdinePrepagati TipoDocumentoPrepagati { get; set; }

        /// <summary>
        /// NonStampa
        /// </summary>
        [DataMember]
        public bool NonStampa { get; set; }

        /// <summary>
        /// MantieniParametriEsplosioneDistintaBase
        /// </summary>
        [DataMember]
        public bool MantieniParametriEsplosioneDistintaBase { get; set; }

        /// <summary>
        ///TipoGenerazioneAnalitica.
        /// </summary>
        public Enum.TipoGenerazioneMovimentoAna TipoGenerazioneAnalitica { get; set; }
    }

    /// <summary>
    /// Parametro di una Fase
    /// </summary>
    public class FaseCollegataParamEntity : GenericParamEntity
    {

        /// <summary>
        /// RigheLavorazioni starts null, not empty, so the list has to be created before rows are
        /// added.
        /// </summary>
        public FaseCollegataParamEntity()
        {
        }

        /// <summary>
        /// SequenzaFaseLegame
        /// </summary>
        [DataMember]
        public int SequenzaFaseLegame { get; set; }

        /// <summary>
        /// List RigheLavorazioni
        /// </summary>
        [DataMember]
        public List<RigaLavorazione> RigheLavorazioni { get; set; }

    }


    /// <summary>
    /// This class has no DataContract attribute, so DataContractSerializer treats it as a plain
    /// type. It writes every public read-write property under its own name, with no short contract
    /// names.
    /// </summary>
    public class RigaLavorazione
    {

        /// <summary>
        /// Sequenza
        /// </summary>
        public int Sequenza { get; set; }

        /// <summary>
        /// IdRiga
        /// </summary>
        public int IdRiga { get; set; }

        /// <summary>
        /// string codiceFase
        /// </summary>
        public string CodiceFase { get; set; }

        /// <summary>
        /// string Descrizione
        /// </summary>
        public string Descrizione { get; set; }

        /// <summary>
        /// TipoFase
        /// </summary>
        public Enum.TipoFaseProduzione TipoFase { get; set; }

    }
}
