/*
 * Describes one lead row read from an import file. It holds company names, tax codes, address,
 * phone, fax, mail and web fields, an old code, a flag for whether a matching registry entry was
 * found, the import type, and the source spreadsheet row as text. The text properties carry Column
 * names and StringLen bounds. Only TipoImportazioneLeads has a backing field and raises change
 * notifications; the others are plain auto-properties, so setting them notifies nothing.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Common
{
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class RigaLeadImportatoBase : RigaImportataBase
    {
        /// <summary>
        /// Backing field for TipoImportazioneLeads; it starts at the enum's zero value.
        /// </summary>
        private Pellarex.Enum.TipoImportazioneLeads mTipoImportazioneLeads;

        /// <summary>
        /// Adds nothing beyond the base constructor, which creates the message and extra-field
        /// lists.
        /// </summary>
        public RigaLeadImportatoBase():base()
        {

        }

        [DataMember]
        [Column(Name = "IdRigaLeads")]
        public Int32 IdRigaLeads { get; set; }
        [DataMember]
        [Column(Name = "RagioneSociale")]
        [StringLen(80)]
        public String RagioneSociale { get; set; }
        [DataMember]
        [Column(Name = "RagioneSociale2")]
        [StringLen(80)]
        public String RagioneSociale2 { get; set; }
        [DataMember]
        [Column(Name = "CodiceFiscale")]
        [StringLen(16)]
        public String CodiceFiscale { get; set; }
        /// <summary>
        /// PartitaIva is bounded at 11 characters and CodiceFiscale above at 16.
        /// </summary>
        [DataMember]
        [Column(Name = "PartitaIva")]
        [StringLen(11)]
        public String PartitaIva { get; set; }
        [DataMember]
        [Column(Name = "Indirizzo")]
        [StringLen(60)]
        public String Indirizzo { get; set; }
        [DataMember]
        [Column(Name = "Cap")]
        [StringLen(10)]
        public String Cap { get; set; }
        [DataMember]
        [Column(Name = "Citta")]
        [StringLen(60)]
        public String Citta { get; set; }
        [DataMember]
        [Column(Name = "Provincia")]
        [StringLen(3)]
        public String Provincia { get; set; }
        [DataMember]
        [Column(Name = "Telefono")]
        [StringLen(15)]
        public String Telefono { get; set; }
        [DataMember]
        [Column(Name = "Telefono2")]
        [StringLen(15)]
        public String Telefono2 { get; set; }
        [DataMember]
        [Column(Name = "Portatile")]
        [StringLen(15)]
        public String Portatile { get; set; }
        [DataMember]
        [Column(Name = "Fax")]
        [StringLen(15)]
        public String Fax { get; set; }
        [DataMember]
        [Column(Name = "E_Mail")]
        [StringLen(60)]
        public String E_Mail { get; set; }
        [DataMember]
        [Column(Name = "Internet")]
        [StringLen(80)]
        public String Internet { get; set; }
        [DataMember]
        [Column(Name = "VecchioCodice")]
        [StringLen(20)]
        public String VecchioCodice { get; set; }
        /// <summary>
        /// Stays false until set.
        /// </summary>
        [DataMember]
        [Column(Name = "AnagraficaTrovata")]
        public bool AnagraficaTrovata { get; set; }
        [DataMember]
        [Column(Name = "TipoImportazioneLeads")]
        public Pellarex.Enum.TipoImportazioneLeads TipoImportazioneLeads
        {
            get { return mTipoImportazioneLeads; }
            set
            {
                // Notifications fire only on a real change, so assigning the same value does
                // nothing.
                if (mTipoImportazioneLeads != value)
                {
                    RaiseNotifyPropertyChanging("TipoImportazioneLeads");
                    mTipoImportazioneLeads = value;
                    RaiseNotifyPropertyChanged("TipoImportazioneLeads");
                }
            }
        }
        /// <summary>
        /// Holds the raw spreadsheet row as text and has no StringLen bound.
        /// </summary>
        [DataMember]
        [Column(Name = "RigaExcel")]
        public string RigaExcel { get; set; }
    }
}
