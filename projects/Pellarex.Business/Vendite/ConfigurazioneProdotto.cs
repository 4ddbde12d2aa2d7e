/*
 * Stores the header of a product configuration plus its rows; the [Column] attributes map six
 * properties to table columns, with Articolo read from CodArt and ArticoloBaseVariante from
 * CodArtBaseVariante.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Vendite
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ConfigurazioneProdotto : EntityDataInfoBase
    {
        public ConfigurazioneProdotto()
        {
            this.RigheConfigurazioniProdotto = new List<RigaConfigurazioneProdotto>();
        }
         
		[DataMember]
        [Column(Name = "IdConfigurazione")]
        public int IdConfigurazione { get; set; }
        [DataMember]
        [Column(Name = "Descrizione")]
        public string Descrizione { get; set; }
		[DataMember]
        [Column(Name = "DataRegistrazione")]
        public DateTime DataRegistrazione { get; set; }
        [DataMember]
        [Column(Name = "CodArt")]
        public String Articolo { get; set; }
        [DataMember]
        [Column(Name = "CodArtBaseVariante")]
        public String ArticoloBaseVariante { get; set; }
        [DataMember]
        [Column(Name = "IdAnagrafica")]
        public int IdAnagrafica { get; set; }
        /// <summary>
        /// RigheConfigurazioniProdotto has no [Column], so it is not among the mapped columns; a
        /// new instance starts with it empty.
        /// </summary>
        [DataMember]
        public List<RigaConfigurazioneProdotto> RigheConfigurazioniProdotto { get; set; }

    }
}
