/*
 * Carries one result row of parameters for a document line: article, unit and quantity,
 * stock-figure pairs, lot and serial data, four coordinates, five variants, dates, reference and
 * quality state. Each property is both a serialized data member and bound by a Column attribute to
 * a named result column, and several column names differ from the property names. The class holds
 * no logic, and unassigned numeric or date members keep their type defaults.
 */
using System.Runtime.Serialization;

using System;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Common
{
	/// <summary>
	/// DataContractSerializer puts this namespace into the serialized element names, so changing it
	/// breaks peers built against the current contract.
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class RigaParametriResult : AbstractUpdatableEntity
	{

        #region Properties

        [DataMember]
        [Column(Name = "TipoRiga")]
        public Pellarex.Enum.TipoRigaDocumento TipoRiga { get; set; }

        /// <summary>
        /// The column is CodArt but the property is Articolo; because DataMember sets no Name,
        /// renaming the property changes the serialized member name, while the column binding stays
        /// with the attribute.
        /// </summary>
        [DataMember]
        [Column(Name = "CodArt")]
        public string Articolo { get; set; }

        [DataMember]
        [Column(Name = "CodUnMis")]
        public string UnitaMisura { get; set; }

        [DataMember]
        [Column(Name = "Qta")]
        public decimal Quantita { get; set; }

        /// <summary>
        /// Each stock figure comes as a plain and Base column pair, and nothing in this class
        /// converts or checks one against the other.
        /// </summary>
        [DataMember]
        [Column(Name = "Disponibile")]
        public decimal Disponibile { get; set; }

        [DataMember]
        [Column(Name = "DisponibileBase")]
        public decimal DisponibileBase { get; set; }

        [DataMember]
        [Column(Name = "PresuntoDisponibile")]
        public decimal PresuntoDisponibile { get; set; }

        [DataMember]
        [Column(Name = "PresuntoDisponibileBase")]
        public decimal PresuntoDisponibileBase { get; set; }

        [DataMember]
        [Column(Name = "Vendibile")]
        public decimal Vendibile { get; set; }

        [DataMember]
        [Column(Name = "VendibileBase")]
        public decimal VendibileBase { get; set; }
		
        /// <summary>
        /// Lots, serials, coordinates and variants each pair an int Id column with a Cod string
        /// column; an unset Id reads as 0.
        /// </summary>
        [DataMember]
        [Column(Name = "IdLotto")]
        public int IdLotto { get; set; }
         
        [DataMember]
        [Column(Name = "CodLotto")]
        public string Lotto { get; set; }

        [DataMember]
        [Column(Name = "IdMatricola")]
        public int IdMatricola { get; set; }
         
        [DataMember]
        [Column(Name = "CodMatricola")]
        public string Matricola { get; set; }

        [DataMember]
        [Column(Name = "MatricolaEsterna")]
        public string MatricolaEsterna { get; set; }

        [DataMember]
        [Column(Name = "Anno")]
        public int Anno { get; set; }

        /// <summary>
        /// The four coordinates X, Y, Z and W repeat the same Id and Cod pattern, each bound to its
        /// own columns.
        /// </summary>
        [DataMember]
        [Column(Name = "IdCoordinataX")]
        public int IdCoordinataX { get; set; }
         
        [DataMember]
        [Column(Name = "CodCoordinataX")]
        public string CoordinataX { get; set; }

        [DataMember]
        [Column(Name = "IdCoordinataY")]
        public int IdCoordinataY { get; set; }
         
        [DataMember]
        [Column(Name = "CodCoordinataY")]
        public string CoordinataY { get; set; }

        [DataMember]
        [Column(Name = "IdCoordinataZ")]
        public int IdCoordinataZ { get; set; }
         
        [DataMember]
        [Column(Name = "CodCoordinataZ")]
        public string CoordinataZ { get; set; }

        [DataMember]
        [Column(Name = "IdCoordinataW")]
        public int IdCoordinataW { get; set; }
         
        [DataMember]
        [Column(Name = "CodCoordinataW")]
        public string CoordinataW { get; set; }

        /// <summary>
        /// The five variant Ids are declared first and their five codes follow from CodVariante1 to
        /// CodVariante5, matched by number.
        /// </summary>
        [DataMember]
        [Column(Name = "IdVariante1")]
        public int IdVariante1 { get; set; }
         
        [DataMember]
        [Column(Name = "IdVariante2")]
        public int IdVariante2 { get; set; }

        [DataMember]
        [Column(Name = "IdVariante3")]
        public int IdVariante3 { get; set; }
         
        [DataMember]
        [Column(Name = "IdVariante4")]
        public int IdVariante4 { get; set; }

        [DataMember]
        [Column(Name = "IdVariante5")]
        public int IdVariante5 { get; set; }
         
        [DataMember]
        [Column(Name = "CodVariante1")]
        public string Variante1 { get; set; }

        [DataMember]
        [Column(Name = "CodVariante2")]
        public string Variante2 { get; set; }

        [DataMember]
        [Column(Name = "CodVariante3")]
        public string Variante3 { get; set; }
         
        [DataMember]
        [Column(Name = "CodVariante4")]
        public string Variante4 { get; set; }

        [DataMember]
        [Column(Name = "CodVariante5")]
        public string Variante5 { get; set; }

        [DataMember]
        [Column(Name = "DescrizioneDettaglio")]
        public string DescrizioneLottoMatricola { get; set; }

        /// <summary>
        /// The IdAnagrafica column feeds a property named for the lot or serial supplier, so search
        /// by column name when tracing the mapping.
        /// </summary>
        [DataMember]
        [Column(Name = "IdAnagrafica")]
        public int IdFornitoreLottoMatricola { get; set; }

        /// <summary>
        /// These dates are non-nullable, so a row without a value holds DateTime.MinValue instead
        /// of null.
        /// </summary>
        [DataMember]
        [Column(Name = "DataProduzione")]
        public DateTime DataProduzione { get; set; }

        [DataMember]
        [Column(Name = "DataCarico")]
        public DateTime DataCarico { get; set; }

        [DataMember]
        [Column(Name = "DataScadenza")]
        public DateTime DataScadenza { get; set; }

        [DataMember]
        [Column(Name = "Riferimento")]
        public string Riferimento { get; set; }

        /// <summary>
        /// Enum here binds to the Pellarex.Enum namespace, which is found before System.Enum, so
        /// StatoQualita is that namespace's type. Unless assigned, it holds the enum's zero value.
        /// </summary>
        [DataMember]
        [Column(Name = "StatoQualita")]
        public Enum.StatoQualita StatoQualita { get; set; }

        #endregion

    }    

}
