using Pellarex.Enum;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Common
{
  /// <summary>
  /// Defaults for one cost-center movement row, carried between services as a flat set of header
  /// and row values. The wire names DCdc01 to DCdc28 are fixed by DataMember Name, so the
  /// properties can be renamed without breaking the contract, but those names and their numbering
  /// cannot change. No member here is mapped to a column.
  /// </summary>
  [DataContract(Namespace = "http://www.pellarex.it/entity")]
  public class ParametriDefaultRigaPerCDC
  {
    /// <summary>
    /// Only TipoSpesa gets a starting value: IdRigheDoc stays null and DataCompetenza stays
    /// DateTime.MinValue until set. DataContractSerializer does not run this constructor, so a
    /// deserialised instance takes TipoSpesa from the payload, or the enum's zero value when the
    /// member is absent.
    /// </summary>
    public ParametriDefaultRigaPerCDC()
    {
      TipoSpesa = TipoSpesa.Nessuna;
    }

    #region Campi
    /// <summary>
    /// su  MovimentoCDC I
    /// </summary>
    [DataMember(Name = "DCdc01")]
    public int IdMovCDC { get; set; }

    /// <summary>
    /// su  RigaMovimentoCDC I?
    /// </summary>
    [DataMember(Name = "DCdc02")]
    public int IdRiga { get; set; }

    /// <summary>
    /// su  RigaMovimentoCDC I
    /// </summary>
    [DataMember(Name = "DCdc03")]
    public int NrRiga { get; set; }

    /// <summary>
    /// su  RigaMovimentoCDC I
    /// </summary>
    [DataMember(Name = "DCdc04")]
    public string CodConto { get; set; }

    /// <summary>
    /// su  RigaMovimentoCDC I
    /// </summary>
    [DataMember(Name = "DCdc05")]
    public decimal Importo { get; set; }

    /// <summary>
    /// su  RigaMovimentoCDC I
    /// </summary>
    [DataMember(Name = "DCdc06")]
    public string ModelloRiparto { get; set; }

    /// <summary>
    /// su  RigaMovimentoCDC I
    /// </summary>
    [DataMember(Name = "DCdc07")]
    public SezioneBilancio SezioneBilancio { get; set; }

    /// <summary>
    /// su  RigaMovimentoCDC I
    /// </summary>
    [DataMember(Name = "DCdc08")]
    public string LineaProdotto { get; set; }

    /// <summary>
    /// su  TestaMovimentoCDC I
    /// </summary>
    [DataMember(Name = "DCdc09")]
    public string UnitaBusiness { get; set; }

    /// <summary>
    /// su  RigaMovimentoCDC I
    /// </summary>
    [DataMember(Name = "DCdc10")]
    public List<int> IdRigheDoc { get; set; }

    /// <summary>
    /// su  RigaMovimentoCDC I
    /// </summary>
    [DataMember(Name = "DCdc11")]
    public string CentroDiCosto { get; set; }

    /// <summary>
    /// su  RigaMovimentoCDC I
    /// </summary>
    [DataMember(Name = "DCdc12")]
    public string SottoCentroDiCosto { get; set; }

    /// <summary>
    /// su  RigaMovimentoCDC I
    /// </summary>
    [DataMember(Name = "DCdc13")]
    public TipoSpesa TipoSpesa { get; set; }

    /// <summary>
    /// su  RigaMovimentoCDC NI
    /// </summary>
    [DataMember(Name = "DCdc14")]
    public string ContoAnaliticoCdc { get; set; }

    /// <summary>
    /// su  RigaMovimentoCDC I
    /// </summary>
    [DataMember(Name = "DCdc15")]
    public string DescrizioneContoAnaliticoCdc { get; set; }

    /// <summary>
    /// su  RigaMovimentoCDC I
    /// </summary>
    [DataMember(Name = "DCdc16")]
    public string CategoriaMerceologica { get; set; }

    /// <summary>
    /// su  RigaMovimentoCDC I
    /// </summary>
    [DataMember(Name = "DCdc17")]
    public TipoArticolo TipoArticolo { get; set; }

    /// <summary>
    /// su  RigaMovimentoCDC I
    /// </summary>
    [DataMember(Name = "DCdc18")]
    public string Articolo { get; set; }

    /// <summary>
    /// su  RigaMovimentoCDC I
    /// </summary>
    [DataMember(Name = "DCdc19")]
    public string UnitaMisura { get; set; }

    /// <summary>
    /// su  RigaMovimentoCDC I
    /// </summary>
    [DataMember(Name = "DCdc20")]
    public decimal ValoreUnitario { get; set; }

    /// <summary>
    /// su  RigaMovimentoCDC I
    /// </summary>
    [DataMember(Name = "DCdc21")]
    public decimal Quantita { get; set; }

    /// <summary>
    /// su  RigaMovimentoCDC I
    /// </summary>
    [DataMember(Name = "DCdc22")]
    public decimal Indetraibile { get; set; }

    /// <summary>
    /// su  RigaMovimentoCDC I
    /// </summary>
    [DataMember(Name = "DCdc23")]
    public decimal Saldo { get; set; }

    /// <summary>
    /// su  RigaMovimentoCDC I
    /// </summary>
    [DataMember(Name = "DCdc24")]
    public DateTime DataCompetenza { get; set; }

    /// <summary>
    /// su  RigaMovimentoCDC NI
    /// </summary>
    [DataMember(Name = "DCdc25")]
    public string CodCausaleAnalitica { get; set; }

    /// <summary>
    /// su  RigaMovimentoCDC I
    /// </summary>
    [DataMember(Name = "DCdc26")]
    public Segno SegnoCausaleAnaliticaRiga { get; set; }

    /// <summary>
    /// su  TestaMovimentoCDC I
    /// </summary>
    [DataMember(Name = "DCdc27")]
    public TipoAnagraficaOperativa TipoAnagrafica { get; set; }

    /// <summary>
    /// su  TestaMovimentoCDC I
    /// </summary>
    [DataMember(Name = "DCdc28")]
    public bool GeneraScadenze { get; set; }

    #endregion    
  }
}
