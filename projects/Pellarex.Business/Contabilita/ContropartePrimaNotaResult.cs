/*
 * Holds the fields returned for a counterparty as a serializable data contract: identifiers, type,
 * name, account and payment codes, currency, VAT settings and a set of boolean flags. It is a
 * plain property bag. Every member is an auto-property with no logic, and the empty constructor
 * leaves strings and object members null, numbers zero and flags false.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Contabilita
{
  /// <summary>
  /// The contract namespace is part of the serialized form, so changing it breaks any peer that
  /// still exchanges this type under the old namespace. Only members marked DataMember travel.
  /// </summary>
  [DataContract(Namespace = "http://www.pellarex.it/entity")]
  public class ContropartePrimaNotaResult : EntityDataInfoBase
  {
    public ContropartePrimaNotaResult()
    {
    }

    [DataMember]
    public int IdBancaDitta { get; set; }

    [DataMember]
    public int IdBancaCliente { get; set; }

    [DataMember]
    public Int32 IdAnagrafica { get; set; }

    [DataMember]
    public TipoAnagraficaOperativa TipoControparte { get; set; }

    [DataMember]
    public String RagioneSociale { get; set; }

    [DataMember]
    public String Conto { get; set; }

    [DataMember]
    public String Contropartita { get; set; }

    [DataMember]
    public String CondizionePagamento { get; set; }

    [DataMember]
    public String Divisa { get; set; }

    [DataMember]
    public String SezionaleIva { get; set; }

    [DataMember]
    public Boolean EntePubblico { get; set; }

    [DataMember]
    public MessageItem MessaggioBlocco { get; set; }

    [DataMember]
    public Boolean InSospensione { get; set; }

    [DataMember]
    public Boolean FiscalitaAgevolata { get; set; }

    [DataMember]
    public Boolean Intracomunitario { get; set; }

    [DataMember]
    public Boolean ReverseCharge { get; set; }

    [DataMember]
    public Boolean EscludiDaElenco { get; set; }

    [DataMember]
    public AliquotaIva AliquotaIvaEDIDefault { get; set; }

    [DataMember]
    public Boolean ClienteFidoGestito { get; set; }

    [DataMember]
    public Boolean Percipiente { get; set; }

    [DataMember]
    public String CodUnitaBusiness { get; set; }

    [DataMember]
    public bool SoggettoSplitPayment { get; set; }

    [DataMember]
    public String CodiceAzienda { get; set; }

    [DataMember]
    public string AliquotaIvaEsente { get; set; }

    [DataMember]
    public bool SoggettoDichiarazioneIntento { get; set; }

    [DataMember]
    public int IdDichiarazione { get; set; }

    [DataMember]
    public bool SoggettoARitenutaAccontoAttiva { get; set; }

    /// <summary>
    /// This is a plain decimal with no range check, and nothing in this class ties it to
    /// SoggettoARitenutaAccontoAttiva; callers must keep the two consistent.
    /// </summary>
    [DataMember]
    public decimal PercentualeRitenutaAccontoAttiva { get; set; }

    [DataMember]
    public bool GeneraAutofattura { get; set; }

    [DataMember]
    public TipoNazione TipoNazione { get; set; }

    [DataMember]
    public bool EscludiRegistroIvaAlMargine { get; set; }

    [DataMember]
    public string CategoriaControparte { get; set; }
  }
}
