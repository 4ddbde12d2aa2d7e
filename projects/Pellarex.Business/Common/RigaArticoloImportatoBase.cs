/*
 * Describes one article row read from an import file. It extends the base imported row with a
 * code, warehouse, description, unit, quantity, unit value, four discount percentages, two
 * discount amounts, flags for a missing article and requested updates, and the raw line as read. A
 * second group holds the row's detail: lot and serial text with their dates, four coordinates and
 * five variants, each with a numeric id. IsDettaglioFittizio reads those ids and the lot and
 * serial texts to tell whether the row has any real detail.
 */
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Common
{
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class RigaArticoloImportatoBase : RigaImportataBase
    {
        /// <summary>
        /// Adds nothing to the base constructor, which sets up the message list and the extra-field
        /// list.
        /// </summary>
        public RigaArticoloImportatoBase():base()
        {

        }

        [DataMember]
        [Column(Name = "IdRiga")]
        public Int32 IdRiga { get; set; }
        [DataMember]
        [Column(Name = "CodArt")]
        [StringLen(50)]
        public String Codice { get; set; }
        [DataMember]
        [Column(Name = "Deposito")]
        [StringLen(10)]
        public String Deposito { get; set; }
        [DataMember]
        [Column(Name = "Descrizione")]
        [StringLen(1024)]
        public String Descrizione { get; set; }
        [DataMember]
        [Column(Name = "CodUnMis")]
        [StringLen(10)]
        public String UnitaMisura { get; set; }
        /// <summary>
        /// Numeric fields left unset stay at 0.
        /// </summary>
        [DataMember]
        [Column(Name = "Quantita")]
        public Decimal Quantita { get; set; }
        [DataMember]
        [Column(Name = "ValoreUnitario")]
        public Decimal ValoreUnitario { get; set; }
        [DataMember]
        [Column(Name = "PercentualeSconto1")]
        public Decimal Sconto1 { get; set; }
        [DataMember]
        [Column(Name = "PercentualeSconto2")]
        public Decimal Sconto2 { get; set; }
        [DataMember]
        [Column(Name = "PercentualeSconto3")]
        public Decimal Sconto3 { get; set; }
        [DataMember]
        [Column(Name = "PercentualeSconto4")]
        public Decimal Sconto4 { get; set; }
        [DataMember]
        [Column(Name = "ImportoSconto")]
        public Decimal ImportoSconto { get; set; }
        [DataMember]
        [Column(Name = "ScontoAValore")]
        public Decimal ScontoAValore { get; set; }
        /// <summary>
        /// These flags stay false until something sets them.
        /// </summary>
        [DataMember]
        [Column(Name = "ArticoloNonPresente")]
        public bool ArticoloNonPresente { get; set; }
        [DataMember]
        [Column(Name = "AggiungiArticolo")]
        public bool AggiungiArticolo { get; set; }
        [DataMember]
        [Column(Name = "AggiornaDescrizione")]
        public bool AggiornaDescrizione { get; set; }
        /// <summary>
        /// Has no StringLen bound, unlike the other text columns.
        /// </summary>
        [DataMember]
        [Column(Name = "StringaLetturaFile")]
        public string StringaLetturaFile { get; set; }
        //DETTAGLIO = lotto/matricola
		[DataMember]
        [Column(Name = "Lotto")]
        [StringLen(50)]
        public String Lotto { get; set; }
        /// <summary>
        /// DateTime is a value type, so an unset date is DateTime.MinValue rather than null.
        /// </summary>
        [DataMember]
        [Column(Name = "DataScadenzaLotto")]
        public DateTime DataScadenzaLotto { get; set; }
        [DataMember]
        [Column(Name = "DataProduzioneLotto")]
        public DateTime DataProduzioneLotto { get; set; }
        [DataMember]
        [Column(Name = "DataScadenzaMatricola")]
        public DateTime DataScadenzaMatricola { get; set; }
        [DataMember]
        [Column(Name = "DataProduzioneMatricola")]
        public DateTime DataProduzioneMatricola { get; set; }
        [DataMember]
        [Column(Name = "Matricola")]
        [StringLen(50)]
        public String Matricola { get; set; }
        [DataMember]
        [Column(Name = "CoordinataX")]
        [StringLen(50)]
        public String CoordinataX { get; set; }
        [DataMember]
        [Column(Name = "CoordinataY")]
        [StringLen(50)]
        public String CoordinataY { get; set; }
        [DataMember]
        [Column(Name = "CoordinataZ")]
        [StringLen(50)]
        public String CoordinataZ { get; set; }
        [DataMember]
        [Column(Name = "CoordinataW")]
        [StringLen(50)]
        public String CoordinataW { get; set; }
        [DataMember]
        [Column(Name = "Variante1")]
        [StringLen(40)]
        public String Variante1 { get; set; }
        [DataMember]
        [Column(Name = "Variante2")]
        [StringLen(40)]
        public String Variante2 { get; set; }
        [DataMember]
        [Column(Name = "Variante3")]
        [StringLen(40)]
        public String Variante3 { get; set; }
        [DataMember]
        [Column(Name = "Variante4")]
        [StringLen(40)]
        public String Variante4 { get; set; }
        [DataMember]
        [Column(Name = "Variante5")]
        [StringLen(40)]
        public String Variante5 { get; set; }
        /// <summary>
        /// These ids pair with the text fields above, and IsDettaglioFittizio reads zero as "not
        /// set".
        /// </summary>
        [DataMember]
        [Column(Name = "IdLotto")]
        public int IdLotto { get; set; }
        [DataMember]
        [Column(Name = "IdMatricola")]
        public int IdMatricola { get; set; }
        [DataMember]
        [Column(Name = "IdCoordinataX")]
        public int IdCoordinataX { get; set; }
        [DataMember]
        [Column(Name = "IdCoordinataY")]
        public int IdCoordinataY { get; set; }
        [DataMember]
        [Column(Name = "IdCoordinataZ")]
        public int IdCoordinataZ { get; set; }
        [DataMember]
        [Column(Name = "IdCoordinataW")]
        public int IdCoordinataW { get; set; }
        [DataMember]
        [Column(Name = "IdVariante1")]
        [StringLen(10)]
        public int IdVariante1 { get; set; }
        [DataMember]
        [Column(Name = "IdVariante2")]
        [StringLen(10)]
        public int IdVariante2 { get; set; }
        [DataMember]
        [Column(Name = "IdVariante3")]
        [StringLen(10)]
        public int IdVariante3 { get; set; }
        [DataMember]
        [Column(Name = "IdVariante4")]
        [StringLen(10)]
        public int IdVariante4 { get; set; }
        [DataMember]
        [Column(Name = "IdVariante5")]
        [StringLen(10)]
        public int IdVariante5 { get; set; }

        /// <summary>
        /// True only when all eleven ids are zero and both Lotto and Matricola are null, empty or
        /// whitespace. The coordinate and variant texts and the dates are not checked. For example,
        /// all ids 0 with Lotto "A1" gives false, while all ids 0 with Lotto "  " and Matricola
        /// null gives true.
        /// </summary>
        public bool IsDettaglioFittizio
        {
            get
            {
                // One nonzero id, or any non-blank lot or serial text, makes the row count as a
                // real detail.
                if (IdLotto == 0 && IdMatricola == 0 && IdCoordinataW == 0 && IdCoordinataX == 0 && IdCoordinataY == 0 && IdCoordinataZ == 0 && IdVariante1 == 0 && IdVariante2 == 0 && IdVariante3 == 0 && IdVariante4 == 0 && IdVariante5 == 0 && String.IsNullOrWhiteSpace(Lotto) && String.IsNullOrWhiteSpace(Matricola))
                {
                    return true;
                }
                return false;
            }
        }
    }
}
