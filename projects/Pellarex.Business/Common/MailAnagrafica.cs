using Pellarex.EstroAF;
using Pellarex.Enum;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pellarex.Common
{
  /// <summary>
  /// Unlike the other entities, this DataContract sets no Namespace, so the contract namespace
  /// comes from the CLR namespace. The card item names are plain strings, so a misspelt one is not
  /// caught at compile time.
  /// </summary>
  [DataContract]
  [EDICachable(CardItemNames = new[] { "AnagraficaAgenti",
                                     "AnagraficaClienti",
                                     "AnagraficaFornitori",
                                     "AnagraficaLeads"
                                   })]
  public class MailAnagrafica : EntityDataInfoBase
  {
    #region DataMember
    /// <summary>
    /// Variabile di ragione sociale dell'anagrafica
    /// </summary>
    [DataMember]
    [Column(Name = "RagioneSociale")]
    public string RagioneSociale { get; set; }

    /// <summary>
    /// Nome dell'anagrafica
    /// </summary>
    [DataMember]
    [Column(Name = "Nome")]
    public string Nome { get; set; }

    /// <summary>
    /// Cognome dell'anagrafica
    /// </summary>
    [DataMember]
    [Column(Name = "Cognome")]
    public string Cognome { get; set; }

    #endregion

    /// <summary>
    /// La lista di indirizzi mail
    /// </summary>
    [DataMember]
    [Column(Name = "E_mail")]
    public string MailGenerale { get; set; }

    /// <summary>
    /// La lista di indirizzi mail
    /// </summary>
    [DataMember]
    [Column(Name = "E_mailPec")]
    public string MailGeneralePEC { get; set; }

    // Neither row list is mapped to a column, and both are null until assigned.
    [DataMember]
    public List<RigaMailIndirizzi> RigheMailIndirizzi { get; set; }

    /// <summary>
    /// la lista di tutti gli indirizzi mail
    /// </summary>
    [DataMember]
    public List<RigaMailRiferimenti> RigheMailRiferimenti { get; set; }

  }

  /// <summary>
  /// Classe rappresentativa di una riga del temp table TableMailAnagrafica
  /// </summary>

  public class RigaMailIndirizzi : AbstractUpdatableEntity
        {
            #region Data Member
            [DataMember]
            [Column(Name = "IdIndirizzo")]
            public int IdIndirizzo { get; set; }

            /// <summary>
            /// DataContract serializes enum values by member name, so renaming a TipoIndirizzo
            /// member changes the serialized form.
            /// </summary>
            [DataMember]
            [Column(Name = "TipoIndirizzo")]
            public TipoIndirizzo TipoIndirizzo { get; set; }

            [DataMember]
            [Column(Name = "E_mail")]
            public string Email { get; set; }
        #endregion
    }

    public class RigaMailRiferimenti : AbstractUpdatableEntity
  {
    #region Data Member
    [DataMember]
    [Column(Name = "TipoRiferimento")]
    public string TipoRiferimento { get; set; }

    /// <summary>
    /// This has the same property name as in RigaMailIndirizzi but maps to a different column:
    /// Mail, not E_mail.
    /// </summary>
    [DataMember]
    [Column(Name = "Mail")]
    public string Email { get; set; }
    #endregion
  }
}
