/*
 * Collects the parameters for generating RAEE document rows: document context values such as type,
 * registry, dates, currency, family, agent and commission types, exchange rate and discount
 * options, plus a list of per-row entries. AddParametroRiga appends each entry as a
 * GenerazioneRaeeDatiRigaParamEntity. The list is created by the constructor so that rows can be
 * added right away.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Enum;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pellarex.Operativi
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    [Serializable]
    public class GenerazioneRigheRaeeParamEntity : GenericParamEntity
    {
        /// <summary>
        /// Creating the list here lets AddParametroRiga append without a null check.
        /// </summary>
        public GenerazioneRigheRaeeParamEntity()
        {
            DatiRighe = new List<GenerazioneRaeeDatiRigaParamEntity>();
        }
        [DataMember]
        public DataParameters CodiciArticolo { get; set; }
        /// <summary>
        /// Publicly settable: replacing it with null makes the next AddParametroRiga throw.
        /// </summary>
        [DataMember]
        public List<GenerazioneRaeeDatiRigaParamEntity> DatiRighe { get; set; }
        [DataMember]
        public TipologiaDocumento TipoDocumento { get; set; }
        [DataMember]
        public TipoAnagrafica TipoAnagrafica { get; set; }
        [DataMember]
        public DateTime DataRegistrazione { get; set; }
        [DataMember]
        public DateTime DataDocumento { get; set; }
        [DataMember]
        public DateTime DataCompetenza { get; set; }

        [DataMember]
        public int IdAnagrafica { get; set; }
        [DataMember]
        public string Categoria { get; set; }
        [DataMember]
        public string Proprieta { get; set; }
        [DataMember]
        public string Divisa { get; set; }
        [DataMember]
        public TipoFamigliaDocumento TipoFamiglia { get; set; }
        [DataMember]
        public bool EsplosioneAutomaticaRAEE { get; set; }
        [DataMember]
        public int Agente { get; set; }
        [DataMember]
        public TipoProvvigioneAgente TipoProvvigioneAgente1 { get; set; }
        [DataMember]
        public TipoProvvigioneAgente TipoProvvigioneAgente2 { get; set; }
        [DataMember]
        public Cambio CambioDocumentoEDI { get; set; }
        [DataMember]
        public bool NoScontoSuOmaggio { get; set; }
        [DataMember]
        public bool QuadraImpostaInValuta { get; set; }
        /// <summary>
        /// A short, so the count is limited to the range of Int16.
        /// </summary>
        [DataMember]
        public short NumeroSconti { get; set; }

        /// <summary>
        /// Appends one row entry in call order, with no duplicate check. The arguments interleave
        /// pairs (causale1, deposito, causale2, deposito2), and deposito ends up in Deposito1 while
        /// idRiga ends up in IdRigaDaCollegare, so swapping neighbouring strings silently misplaces
        /// values.
        /// </summary>
        public void AddParametroRiga(string articolo, string causale1, string deposito, string causale2, string deposito2, 
                                string unitaDiMisura, decimal quantita, TipoRigaDocumento tipoRiga,int idRiga,int idListino, bool generaCom, bool generaCDC)
        {
            DatiRighe.Add(new GenerazioneRaeeDatiRigaParamEntity(articolo, causale1, deposito, causale2, deposito2,
                                                       unitaDiMisura, quantita, tipoRiga, idRiga,idListino,generaCom,generaCDC));
        }
    }

  
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    [Serializable]
    public class GenerazioneRaeeDatiRigaParamEntity
    {
        /// <summary>
        /// There is no parameterless constructor, so all twelve values must be supplied together;
        /// the arguments map one to one onto the properties below.
        /// </summary>
        public GenerazioneRaeeDatiRigaParamEntity(string articolo, string causale1, string deposito, string causale2, string deposito2,
                                string unitaDiMisura, decimal quantita, TipoRigaDocumento tipoRiga, int idRiga, int idListino, bool generaCom, bool generaCDC)
        {
            Articolo = articolo;
            Causale1 = causale1;
            Causale2 = causale2;
            Deposito1 = deposito;
            Deposito2 = deposito2;
            Quantita = quantita;
            TipoRiga = tipoRiga;
            UnitaDiMisura = unitaDiMisura;
            IdRigaDaCollegare = idRiga;
            IdListino = idListino;
            GeneraCom = generaCom;
            GeneraCDC = generaCDC;
        }
        [DataMember]
        public int IdRigaDaCollegare { get; set; }
        [DataMember]
        public string Articolo { get; set; }
        [DataMember]
        public string Causale1 { get; set; }
        [DataMember]
        public string Deposito1 { get; set; }
        [DataMember]
        public string Causale2 { get; set; }
        [DataMember]
        public string Deposito2 { get; set; }
        [DataMember]
        public string UnitaDiMisura { get; set; }
        [DataMember]
        public decimal Quantita { get; set; }
        [DataMember]
        public TipoRigaDocumento TipoRiga { get; set; }
        [DataMember]
        public int IdListino { get; set; }
        [DataMember]
        public bool GeneraCom { get; set; }
        [DataMember]
        public bool GeneraCDC { get; set; }
    }
}
