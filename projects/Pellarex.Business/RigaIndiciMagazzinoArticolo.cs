/*
 * Describes one row of per-article warehouse indices, mapped by Column attributes to query columns
 * and serialized by DataContract. It carries the article code, description, minimum stock and
 * depot, then available, on-hand, presumed, sellable, committed and ordered quantities broken down
 * by counterparty, followed by lot, serial, variant and coordinate settings. All members are
 * auto-properties with no change notification, and no value is derived from another here.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

/// <summary>
/// Lives in the global namespace, unlike the entities under Pellarex.Magazzino.
/// </summary>
[DataContract(Namespace = "http://www.pellarex.it/entity")]
public class RigaIndiciMagazzinoArticolo : AbstractUpdatableEntity
{
	/// <summary>
	/// The empty constructor leaves strings null, decimals 0, Int16 values 0 and flags false until
	/// they are filled.
	/// </summary>
	public RigaIndiciMagazzinoArticolo()
	{

	}

	#region Proprieta

	/// <summary>
	/// Maps to column CodArt; the property name differs from the column.
	/// </summary>
	[DataMember]
	[Column(Name = "CodArt")]
	public string Articolo { get; set; }

	[DataMember]
	[Column(Name = "Descrizione")]
	public string Descrizione { get; set; }

	[DataMember]
	[Column(Name = "ScortaMin")]
	public decimal ScortaMin { get; set; }

	/// <summary>
	/// Maps to column CodDep.
	/// </summary>
	[DataMember]
  [Column(Name = "CodDep")] 
  public string Deposito { get; set; }

  [DataMember]
  [Column(Name = "QtaDisponibile")]
  public decimal QtaDisponibile { get; set; }

  [DataMember]
  [Column(Name = "QtaGiacenza")]
  public decimal QtaGiacenza { get; set; }

  [DataMember]
  [Column(Name = "QtaPresuntoDisponibile")]
  public decimal QtaPresuntoDisponibile { get; set; }

  [DataMember]
  [Column(Name = "QtaVendibile")]
  public decimal QtaVendibile { get; set; }

  [DataMember]
  [Column(Name = "QtaImpegnatoCliente")]
  public decimal QtaImpegnatoCliente { get; set; }

  [DataMember]
  [Column(Name = "QtaImpegnatoTerzista")]
  public decimal QtaImpegnatoTerzista { get; set; }

  [DataMember]
  [Column(Name = "QtaImpegnatoProduzione")]
  public decimal QtaImpegnatoProduzione { get; set; }

  [DataMember]
  [Column(Name = "QtaImpegnatoPressoTerzista")]
  public decimal QtaImpegnatoPressoTerzista { get; set; }

  [DataMember]
  [Column(Name = "QtaImpegnatoPressoProduzione")]
  public decimal QtaImpegnatoPressoProduzione { get; set; }

  [DataMember]
  [Column(Name = "QtaOrdinatoFornitore")]
  public decimal QtaOrdinatoFornitore { get; set; }

  [DataMember]
  [Column(Name = "QtaOrdinatoProduzione")]
  public decimal QtaOrdinatoProduzione { get; set; }

  [DataMember]
  [Column(Name = "QtaOrdinatoTerzista")]
  public decimal QtaOrdinatoTerzista { get; set; }

  /// <summary>
  /// QtaImpegnato and QtaOrdinato are read as stored. No code here sums the detailed committed or
  /// ordered quantities into them.
  /// </summary>
  [DataMember]
  [Column(Name = "QtaImpegnato")]
  public decimal QtaImpegnato { get; set; }

  [DataMember]
  [Column(Name = "QtaOrdinato")]
  public decimal QtaOrdinato { get; set; }

  [DataMember]
  [Column(Name = "GestitoLotti")]
  public bool GestitoLotti { get; set; }

  [DataMember]
  [Column(Name = "GestitoMatricole")]
  public bool GestitoMatricole { get; set; }
	
  [DataMember]
  [Column(Name = "MatricolaEsterna")]
  public bool MatricolaEsterna { get; set; }

  /// <summary>
  /// Int16, so the variant count cannot exceed 32767.
  /// </summary>
  [DataMember]
  [Column(Name = "NrVarianti")]
  public Int16 NrVarianti { get; set; }

  /// <summary>
  /// The property name NrCoordinate maps to column NumeroCoordinate, so column lookups must use the
  /// longer name.
  /// </summary>
  [DataMember]
  [Column(Name = "NumeroCoordinate")]
  public Int16 NrCoordinate { get; set; }

  [DataMember]
  [Column(Name = "NumerazionePerAnno")]
  public bool NumerazionePerAnno { get; set; }

  /// <summary>
  /// Mapped like the other columns, so this flag arrives per row, even though nothing here reads
  /// it.
  /// </summary>
  [DataMember]
  [Column(Name = "VisualizzaArticoliAZero")]
  public bool VisualizzaArticoliAZero { get; set; } 
  #endregion
}
