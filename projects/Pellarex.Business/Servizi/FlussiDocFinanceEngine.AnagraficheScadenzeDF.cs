/*
 * Declares plain row types for registry, due-date and withholding data, with no behaviour beyond
 * empty constructors. AnagraficheDF and ScadenzeDF tag every property with a Column attribute that
 * names its column. Changing a Name string changes which column a property is tied to, while
 * renaming a property leaves the tie unchanged. RitenutaDF carries no Column attributes. The
 * FlussiDocFinanceEngine partial declared here adds no members.
 */
using System;
using Pellarex;
using Pellarex.Scadenziario;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Enum;

namespace Pellarex.Servizi
{
  public partial class FlussiDocFinanceEngine : ActionViewEngineBase
  {
  }
  /// <summary>
  /// A registry party together with its bank details. Several column names (IdAnagrafica,
  /// IdBancaDitta, IdBancaDefault, RatingDF, RbnDF, GiorniRitardoDF, CodConto, NumeroCc,
  /// CheckDigitIBAN, CodiceCIN) are the same as in ScadenzeDF.
  /// </summary>
  public class AnagraficheDF
  {
    public AnagraficheDF()
    {
    }
    [Column(Name = "IdAnagrafica")]
    public int IdAnagrafica { get; set; }
    [Column(Name = "IdBancaDitta")]
    public int IdBancaDitta { get; set; }
    [Column(Name = "IdBancaDefault")]
    public int IdBancaDefault { get; set; }
    [Column(Name = "RagioneSociale")]
    public string RagioneSociale { get; set; }
    [Column(Name = "Indirizzo")]
    public string Indirizzo { get; set; }
    [Column(Name = "Citta")]
    public string Citta { get; set; }
    [Column(Name = "CAP")]
    public string CAP { get; set; }
    [Column(Name = "Provincia")]
    public string Provincia { get; set; }
    [Column(Name = "IsoNazione")]
    public string IsoNazione { get; set; }
    [Column(Name = "CodiceFiscale")]
    public string CodiceFiscale { get; set; }
    [Column(Name = "E_mail")]
    public string E_mail { get; set; }
    [Column(Name = "PartitaIva")]
    public string PartitaIva { get; set; }
    [Column(Name = "NomeBancaDF")]
    public string NomeBancaDF { get; set; }
    [Column(Name = "RbnDF")]
    public string RbnDF { get; set; }
    [Column(Name = "RatingDF")]
    public string RatingDF { get; set; }
    /// <summary>
    /// Typed as short, so the column value has to fit within -32768 to 32767.
    /// </summary>
    [Column(Name = "GiorniRitardoDF")]
    public short GiorniRitardoDF { get; set; }
    [Column(Name = "NazioneBanca")]
    public string NazioneBanca { get; set; }
    [Column(Name = "Abi")]
    public string Abi { get; set; }
    [Column(Name = "Cab")]
    public string Cab { get; set; }
    [Column(Name = "NumeroCc")]
    public string NumeroCc { get; set; }
    [Column(Name = "CheckDigitIBAN")]
    public string CheckDigitIBAN { get; set; }
    [Column(Name = "Iban")]
    public string Iban { get; set; }
    [Column(Name = "CodiceCIN")]
    public string CodiceCIN { get; set; }
    [Column(Name = "CodConto")]
    public string CodConto { get; set; }
    [Column(Name = "Descrizione")]
    public string Descrizione { get; set; }
    [Column(Name = "VoceFinanziariaDF")]
    public string VoceFinanziariaDF { get; set; }
    [Column(Name = "IsoBanca")]
    public string IsoBanca { get; set; }
  }

  /// <summary>
  /// A due-date row. Several properties here are named differently from their columns, so matching
  /// against a column must use the Name string and not the property name.
  /// </summary>
  public class ScadenzeDF
  {
    public ScadenzeDF() { }
    [Column(Name = "GiorniRitardoDF")]
    public short GiorniRitardoDF { get; set; }
    [Column(Name = "RatingDF")]
    public string RatingDF { get; set; }
    [Column(Name = "SaldoNetto")]
    public decimal SaldoNetto { get; set; }
    [Column(Name = "SaldoNettoVB")]
    public decimal SaldoNettoVB { get; set; }
    /// <summary>
    /// Filled from the IsoNazione column even though the property is called IsoDivisa.
    /// </summary>
    [Column(Name = "IsoNazione")]
    public string IsoDivisa { get; set; }
    [Column(Name = "Fixing")]
    public decimal Fixing { get; set; }
    /// <summary>
    /// Both dates here are non-nullable DateTime, so neither property can hold null.
    /// </summary>
    [Column(Name = "DataScadenza")]
    public System.DateTime DataScadenza { get; set; }
    [Column(Name = "DataRegistrazione")]
    public System.DateTime DataRegistrazione { get; set; }
    [Column(Name = "IdBancaDitta")]
    public int IdBancaDitta { get; set; }
    [Column(Name = "NomeBanca")]
    public string NomeBanca { get; set; }
    [Column(Name = "RbnDF")]
    public string RbnDF { get; set; }
    [Column(Name = "RagioneSociale")]
    public string RagioneSociale { get; set; }
    [Column(Name = "NumeroDocumento")]
    public string NumeroDocumento { get; set; }
    [Column(Name = "Effetto")]
    public bool Effetto { get; set; }
    /// <summary>
    /// The property DataDocumento is tied to the DataDoc column.
    /// </summary>
    [Column(Name = "DataDoc")]
    public System.DateTime DataDocumento { get; set; }
    [Column(Name = "Annotazioni")]
    public string Annotazioni { get; set; }
    [Column(Name = "TipoAnagrafica")]
    public Enum.TipoAnagrafica TipoAnagrafica { get; set; }
    [Column(Name = "TipoDocumento")]
    public short TipoDocumento { get; set; }
    [Column(Name = "IdScadenza")]
    public int IdScadenza { get; set; }
    [Column(Name = "NrRata")]
    public int NrRata { get; set; }
    [Column(Name = "IdAnagrafica")]
    public int IdAnagrafica { get; set; }
    /// <summary>
    /// These have their own column names, distinct from the Abi and Cab columns used by
    /// AnagraficheDF.
    /// </summary>
    [Column(Name = "AbiBancaCF")]
    public string AbiBancaCF { get; set; }
    [Column(Name = "CabBancaCF")]
    public string CabBancaCF { get; set; }
    [Column(Name = "IdBancaDefault")]
    public int IdBancaDefault { get; set; }
    [Column(Name = "CodicePaeseIBAN")]
    public string CodicePaeseIBAN { get; set; }
    /// <summary>
    /// Spelled IBAN here, while AnagraficheDF uses an Iban column; each type names its own column.
    /// </summary>
    [Column(Name = "IBAN")]
    public string IBAN { get; set; }
    [Column(Name = "CheckDigitIBAN")]
    public string CheckDigitIBAN { get; set; }
    [Column(Name = "NumeroCc")]
    public string NumeroCc { get; set; }
    [Column(Name = "CodiceCIN")]
    public string CodiceCIN { get; set; }
    [Column(Name = "VoceFinanziaria")]
    public string VoceFinanziaria { get; set; }
    [Column(Name = "VoceFinanziariaAnagrafica")]
    public string VoceFinanziariaAnagrafica { get; set; }
    [Column(Name = "IdTipologiaPagamento")]
    public short IdTipologiaPagamento { get; set; }
    [Column(Name = "CodConto")]
    public string CodConto { get; set; }
    [Column(Name = "CodiceCig")]
    public string CodiceCig { get; set; }
    [Column(Name = "CodiceCup")]
    public string CodiceCup { get; set; }
    /// <summary>
    /// The property NumeroEffetto is tied to the NrEffetto column.
    /// </summary>
    [Column(Name = "NrEffetto")]
    public int NumeroEffetto { get; set; }
    /// <summary>
    /// The property Intracomunitario is tied to the Intra column.
    /// </summary>
    [Column(Name = "Intra")]
    public bool Intracomunitario { get; set; }
    [Column(Name = "TotImpostaVB")]
    public decimal TotImpostaVB { get; set; }
    [Column(Name = "TotDocumentoVB")]
    public decimal TotDocumentoVB { get; set; }
    /// <summary>
    /// The property TipoRegistroIva is tied to the TipoRegIva column and typed as an enum.
    /// </summary>
    [Column(Name = "TipoRegIva")]
    public Enum.TipoRegistro TipoRegistroIva { get; set; }
    [Column(Name = "SezionaleIva")]
    public string SezionaleIva { get; set; }
    [Column(Name = "TotaleRitenuta")]
    public decimal TotaleRitenuta { get; set; }
    /// <summary>
    /// The property StatoAutorizzazione is tied to the StatoAutorizzScad column.
    /// </summary>
    [Column(Name = "StatoAutorizzScad")]
    public Pellarex.Enum.StatoAutorizzazione StatoAutorizzazione { get; set; }
  }

  /// <summary>
  /// Seven decimal properties with no Column attributes, unlike the other two types in this file.
  /// </summary>
  public class RitenutaDF
  {
    public RitenutaDF() { }
    public decimal EnasarcoPerc { get; set; }
    public decimal EnasarcoAzienda { get; set; }
    public decimal Inps { get; set; }
    public decimal InpsAzienda { get; set; }
    public decimal Inail { get; set; }
    public decimal InailAzienda { get; set; }
    public decimal Irpef { get; set; }
  }
}
