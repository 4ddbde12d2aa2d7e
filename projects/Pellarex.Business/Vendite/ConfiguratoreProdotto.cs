/*
 * Holds one product configuration as a data contract: header fields, five parameter slots with
 * their separators, and five row lists. It has no behaviour beyond making sure each list exists
 * when the object is built with new, so callers can add rows without a null check. Every property
 * is marked [DataMember], so all of them are serialized under the shared entity namespace.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Vendite
{

    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ConfiguratoreProdotto : EntityDataInfoBase
    {
        public ConfiguratoreProdotto()
            : base()
        {
            // The lists are created here because DataContractSerializer does not run constructors
            // when it deserializes, so a received instance has only the lists present in the
            // payload and a missing one stays null.
            this.RigheVariantiOpzioniList = new List<RigaVariantiOpzioni>();
            this.RigheValoriVarianteOpzioneList = new List<RigaValoriVarianteOpzione>();
            // RigheValoriVarianteOpzioneList and this list hold the same row type in two separate
            // collections; nothing in this class copies rows between them.
            this.RigheValoriTotaliVariantiOpzioniList = new List<RigaValoriVarianteOpzione>();
            this.RigheRegoleConfigurazioneList = new List<RigaRegoleConfigurazione>();
            this.RigheConfigurazioniProdotto = new List<RigaConfigurazioneProdotto>();
        }
        [DataMember]
        public int IdConfigurazione { get; set; }
        [DataMember]
        public string Descrizione { get; set; }
        [DataMember]
        public DateTime DataRegistrazione { get; set; }
        [DataMember]
        public string Articolo { get; set; }
        [DataMember]
        public string ArticoloBaseVariante { get; set; }
        [DataMember]
        public int IdAnagrafica { get; set; }
        /// <summary>
        /// Slots 1 to 5 each come as a separator, a short Parametro value and a
        /// CodVarianteParametro string; Separatore6 has no parameter after it, so there are six
        /// separators for five parameters.
        /// </summary>
        [DataMember]
        public string Separatore1 { get; set; }
        [DataMember]
        public short Parametro1 { get; set; }
        [DataMember]
        public string CodVarianteParametro1 { get; set; }
        [DataMember]
        public string Separatore2 { get; set; }
        [DataMember]
        public short Parametro2 { get; set; }
        [DataMember]
        public string CodVarianteParametro2 { get; set; }
        [DataMember]
        public string Separatore3 { get; set; }
        [DataMember]
        public short Parametro3 { get; set; }
        [DataMember]
        public string CodVarianteParametro3 { get; set; }
        [DataMember]
        public string Separatore4 { get; set; }
        [DataMember]
        public short Parametro4 { get; set; }
        [DataMember]
        public string CodVarianteParametro4 { get; set; }
        [DataMember]
        public string Separatore5 { get; set; }
        [DataMember]
        public short Parametro5 { get; set; }
        [DataMember]
        public string CodVarianteParametro5 { get; set; }
        [DataMember]
        public string Separatore6 { get; set; }
        [DataMember]
        public bool ConfigurazioneMovimentata { get; set; }
        [DataMember]
        public CardEntityState DocumentoEntityState { get; set; }
        [DataMember]
        public List<RigaVariantiOpzioni> RigheVariantiOpzioniList { get; set; }
        [DataMember]
        public List<RigaValoriVarianteOpzione> RigheValoriVarianteOpzioneList { get; set; }
        [DataMember]
        public List<RigaValoriVarianteOpzione> RigheValoriTotaliVariantiOpzioniList { get; set; }
        [DataMember]
        public List<RigaRegoleConfigurazione> RigheRegoleConfigurazioneList { get; set; }
        [DataMember]
        public List<RigaConfigurazioneProdotto> RigheConfigurazioniProdotto { get; set; }
    }
}
