/*
 * Holds, for one customer-side record, a set of paged containers and overrides three members of
 * its base chain with constant values. Each document kind gets an AbstractPagedData1N property,
 * and seven of them also get a matching AbstractPagedData "Righe" property.
 * DettaglioEffettiInsoluti and DettaglioSolleciti have no Righe partner. Every setter follows one
 * sequence: compare, raise the changing notification, write the private field, raise the changed
 * notification. Nothing here fills the containers, so they stay null until a caller assigns them.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;

using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Resources;
using System.Linq.Expressions;

namespace Pellarex.CRM
{
  /// <summary>
  /// The contract namespace comes from EntityHelper.NAMESPACE, the same constant every entity in
  /// these files uses. Under DataContract only members marked [DataMember] are serialized.
  /// </summary>
  [DataContract(Namespace = EntityHelper.NAMESPACE)]
  public class CruscottoClienteEntity : CruscottoControparteEntity
  {
    #region Costructor
    /// <summary>
    /// Only chains to the base constructor, so all sixteen paged fields start as null.
    /// </summary>
    public CruscottoClienteEntity() : base()
    {
    }
    #endregion

    #region Properties

    /// <summary>
    /// First of the paired properties: this is the AbstractPagedData1N side, and its partner
    /// DettaglioOfferteVenditaRighe uses the plain AbstractPagedData type. The two have separate
    /// fields, so setting one never touches the other.
    /// </summary>
    [DataMember]
    public AbstractPagedData1N DettaglioOfferteVendita
    {
      get
      {
        return mDettaglioOfferteVendita;
      }
      set
      {
        // The check uses the != operator on the container type, so assigning the instance already
        // stored raises no notification. Assigning null while the field is already null is ignored
        // the same way.
        if (mDettaglioOfferteVendita != value)
        {
          // Changing is raised before the field is written and Changed after it. A changing
          // handler therefore still reads the old container through the getter, and a changed
          // handler reads the new one.
          RaiseNotifyPropertyChanging(nameof(DettaglioOfferteVendita));
          mDettaglioOfferteVendita = value;
          RaiseNotifyPropertyChanged(nameof(DettaglioOfferteVendita));
        }

      }
    }

    /// <summary>
    /// The name is passed with nameof, so renaming the property keeps the notification name in
    /// step.
    /// </summary>
    [DataMember]
    public AbstractPagedData DettaglioOfferteVenditaRighe
    {
      get
      {
        return mDettaglioOfferteVenditaRighe;
      }
      set
      {
        if (mDettaglioOfferteVenditaRighe != value)
        {
          RaiseNotifyPropertyChanging(nameof(DettaglioOfferteVenditaRighe));
          mDettaglioOfferteVenditaRighe = value;
          RaiseNotifyPropertyChanged(nameof(DettaglioOfferteVenditaRighe));
        }

      }
    }
    /// <summary>
    /// Second pair. As with every pair here, the list and its Righe partner are assigned
    /// independently, and nothing in this class keeps their contents consistent.
    /// </summary>
    [DataMember]
    public AbstractPagedData1N DettaglioOrdiniCliente
    {
      get
      {
        return mDettaglioOrdiniCliente;
      }
      set
      {
        if (mDettaglioOrdiniCliente != value)
        {
          RaiseNotifyPropertyChanging(nameof(DettaglioOrdiniCliente));
          mDettaglioOrdiniCliente = value;
          RaiseNotifyPropertyChanged(nameof(DettaglioOrdiniCliente));
        }

      }
    }

    [DataMember]
    public AbstractPagedData DettaglioOrdiniClienteRighe
    {
      get
      {
        return mDettaglioOrdiniClienteRighe;
      }
      set
      {
        if (mDettaglioOrdiniClienteRighe != value)
        {
          RaiseNotifyPropertyChanging(nameof(DettaglioOrdiniClienteRighe));
          mDettaglioOrdiniClienteRighe = value;
          RaiseNotifyPropertyChanged(nameof(DettaglioOrdiniClienteRighe));
        }

      }
    }

    [DataMember]
    public AbstractPagedData1N DettaglioDDTEmessi
    {
      get
      {
        return mDettaglioDDTEmessi;
      }
      set
      {
        if (mDettaglioDDTEmessi != value)
        {
          RaiseNotifyPropertyChanging(nameof(DettaglioDDTEmessi));
          mDettaglioDDTEmessi = value;
          RaiseNotifyPropertyChanged(nameof(DettaglioDDTEmessi));
        }

      }
    }

    [DataMember]
    public AbstractPagedData DettaglioDDTEmessiRighe
    {
      get
      {
        return mDettaglioDDTEmessiRighe;
      }
      set
      {
        if (mDettaglioDDTEmessiRighe != value)
        {
          RaiseNotifyPropertyChanging(nameof(DettaglioDDTEmessiRighe));
          mDettaglioDDTEmessiRighe = value;
          RaiseNotifyPropertyChanged(nameof(DettaglioDDTEmessiRighe));
        }

      }
    }

    /// <summary>
    /// Both DettaglioFattureEmesse and its Righe partner are [DataMember]. A serialized copy
    /// therefore carries both containers, or null for any that was never assigned.
    /// </summary>
    [DataMember]
    public AbstractPagedData1N DettaglioFattureEmesse
    {
      get
      {
        return mDettaglioFattureEmesse;
      }
      set
      {
        if (mDettaglioFattureEmesse != value)
        {
          RaiseNotifyPropertyChanging(nameof(DettaglioFattureEmesse));
          mDettaglioFattureEmesse = value;
          RaiseNotifyPropertyChanged(nameof(DettaglioFattureEmesse));
        }

      }
    }

    [DataMember]
    public AbstractPagedData DettaglioFattureEmesseRighe
    {
      get
      {
        return mDettaglioFattureEmesseRighe;
      }
      set
      {
        if (mDettaglioFattureEmesseRighe != value)
        {
          RaiseNotifyPropertyChanging(nameof(DettaglioFattureEmesseRighe));
          mDettaglioFattureEmesseRighe = value;
          RaiseNotifyPropertyChanged(nameof(DettaglioFattureEmesseRighe));
        }

      }
    }

    [DataMember]
    public AbstractPagedData1N DettaglioNoteCreditoEmesse
    {
      get
      {
        return mDettaglioNoteCreditoEmesse;
      }
      set
      {
        if (mDettaglioNoteCreditoEmesse != value)
        {
          RaiseNotifyPropertyChanging(nameof(DettaglioNoteCreditoEmesse));
          mDettaglioNoteCreditoEmesse = value;
          RaiseNotifyPropertyChanged(nameof(DettaglioNoteCreditoEmesse));
        }

      }
    }

    [DataMember]
    public AbstractPagedData DettaglioNoteCreditoEmesseRighe
    {
      get
      {
        return mDettaglioNoteCreditoEmesseRighe;
      }
      set
      {
        if (mDettaglioNoteCreditoEmesseRighe != value)
        {
          RaiseNotifyPropertyChanging(nameof(DettaglioNoteCreditoEmesseRighe));
          mDettaglioNoteCreditoEmesseRighe = value;
          RaiseNotifyPropertyChanged(nameof(DettaglioNoteCreditoEmesseRighe));
        }

      }
    }
    [DataMember]
    public AbstractPagedData1N DettaglioRicevuteFiscali
    {
      get
      {
        return mDettaglioRicevuteFiscali;
      }
      set
      {
        if (mDettaglioRicevuteFiscali != value)
        {
          RaiseNotifyPropertyChanging(nameof(DettaglioRicevuteFiscali));
          mDettaglioRicevuteFiscali = value;
          RaiseNotifyPropertyChanged(nameof(DettaglioRicevuteFiscali));
        }

      }
    }

    [DataMember]
    public AbstractPagedData DettaglioRicevuteFiscaliRighe
    {
      get
      {
        return mDettaglioRicevuteFiscaliRighe;
      }
      set
      {
        if (mDettaglioRicevuteFiscaliRighe != value)
        {
          RaiseNotifyPropertyChanging(nameof(DettaglioRicevuteFiscaliRighe));
          mDettaglioRicevuteFiscaliRighe = value;
          RaiseNotifyPropertyChanged(nameof(DettaglioRicevuteFiscaliRighe));
        }

      }
    }
    /// <summary>
    /// Last property that has a Righe partner. The two properties after it stand alone.
    /// </summary>
    [DataMember]
    public AbstractPagedData1N DettaglioDDTRicevutiCliente
    {
      get
      {
        return mDettaglioDDTRicevutiCliente;
      }
      set
      {
        if (mDettaglioDDTRicevutiCliente != value)
        {
          RaiseNotifyPropertyChanging(nameof(DettaglioDDTRicevutiCliente));
          mDettaglioDDTRicevutiCliente = value;
          RaiseNotifyPropertyChanged(nameof(DettaglioDDTRicevutiCliente));
        }

      }
    }

    [DataMember]
    public AbstractPagedData DettaglioDDTRicevutiClienteRighe
    {
      get
      {
        return mDettaglioDDTRicevutiClienteRighe;
      }
      set
      {
        if (mDettaglioDDTRicevutiClienteRighe != value)
        {
          RaiseNotifyPropertyChanging(nameof(DettaglioDDTRicevutiClienteRighe));
          mDettaglioDDTRicevutiClienteRighe = value;
          RaiseNotifyPropertyChanged(nameof(DettaglioDDTRicevutiClienteRighe));
        }

      }
    }

    /// <summary>
    /// Has only the AbstractPagedData1N side; there is no DettaglioEffettiInsolutiRighe property or
    /// field.
    /// </summary>
    [DataMember]
    public AbstractPagedData1N DettaglioEffettiInsoluti
    {
      get
      {
        return mDettaglioEffettiInsoluti;
      }
      set
      {
        if (mDettaglioEffettiInsoluti != value)
        {
          RaiseNotifyPropertyChanging(nameof(DettaglioEffettiInsoluti));
          mDettaglioEffettiInsoluti = value;
          RaiseNotifyPropertyChanged(nameof(DettaglioEffettiInsoluti));
        }

      }
    }
    [DataMember]
    public AbstractPagedData1N DettaglioSolleciti
    {
      get
      {
        return mDettaglioSolleciti;
      }
      set
      {
        if (mDettaglioSolleciti != value)
        {
          RaiseNotifyPropertyChanging(nameof(DettaglioSolleciti));
          mDettaglioSolleciti = value;
          RaiseNotifyPropertyChanged(nameof(DettaglioSolleciti));
        }

      }
    }

    #endregion Propriet
      
    #region Members

    /// <summary>
    /// Backing fields, in the same order as the properties. Within this class they are written only
    /// by the setters, so every change goes through the notifications.
    /// </summary>
    private AbstractPagedData1N mDettaglioOfferteVendita;
    private AbstractPagedData mDettaglioOfferteVenditaRighe;
    private AbstractPagedData1N mDettaglioOrdiniCliente;
    private AbstractPagedData mDettaglioOrdiniClienteRighe;

    private AbstractPagedData1N mDettaglioDDTEmessi;
    private AbstractPagedData mDettaglioDDTEmessiRighe;
    private AbstractPagedData1N mDettaglioFattureEmesse;
    private AbstractPagedData mDettaglioFattureEmesseRighe;

    private AbstractPagedData1N mDettaglioNoteCreditoEmesse;
    private AbstractPagedData mDettaglioNoteCreditoEmesseRighe;
    private AbstractPagedData1N mDettaglioRicevuteFiscali;
    private AbstractPagedData mDettaglioRicevuteFiscaliRighe;
    private AbstractPagedData1N mDettaglioDDTRicevutiCliente;
    private AbstractPagedData mDettaglioDDTRicevutiClienteRighe;
    /// <summary>
    /// These last two fields have no AbstractPagedData partner. That gives sixteen fields in all:
    /// nine AbstractPagedData1N lists and seven AbstractPagedData line sets.
    /// </summary>
    private AbstractPagedData1N mDettaglioEffettiInsoluti;
    private AbstractPagedData1N mDettaglioSolleciti;
    #endregion

    #region Override di AbstractEntity

    /// <summary>
    /// Override del metodo <see cref="AbstractEntity.OnIsValid"></see>.
    /// </summary>
    protected override void OnIsValid(MessageList messageList)
    {
      // Adds no rules of its own and only forwards to the base validation. The messages gathered
      // in messageList are therefore exactly those produced by the base chain.
      base.OnIsValid(messageList);
    }
    #endregion

    #region Costants
    /// <summary>
    /// Read-only override that returns TipoAnagrafica.Cliente for every instance. With no setter,
    /// the value cannot vary per record.
    /// </summary>
    [DataMember]
    public override TipoAnagrafica TipoAnagrafica
    {
      get
      {
        return TipoAnagrafica.Cliente;
      }
    }
    /// <summary>
    /// Fixed to TipoRegistro.Vendite, so like TipoAnagrafica it is the same for all instances of
    /// this class.
    /// </summary>
    [DataMember]
    public override TipoRegistro TipoRegistro
    {
      get
      {
        return TipoRegistro.Vendite;
      }
    }
    /// <summary>
    /// Returns the stored procedure name as a fixed literal. Renaming the procedure in the database
    /// must be mirrored here, because nothing checks this string at compile time.
    /// </summary>
    [DataMember]
    public override string StoredProcedureFatturato => "CRMAnalisiFatturatoCliente";
    #endregion
  }
}
