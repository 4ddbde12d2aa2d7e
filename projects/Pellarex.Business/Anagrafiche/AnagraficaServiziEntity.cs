/*
 * Describes a service item on top of the operative product entity, adding travel and
 * RAEE-contribution flags, the fee-line type, a service category code and the Intrastat data for
 * services. OnIsValid extends the inherited validation: it lets the base class add its messages
 * first, then appends errors to the same list for RAEE consistency, prepaid-service fields and
 * Intrastat exclusions. Validation only adds messages and never changes the entity.
 */
using System.Runtime.Serialization;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Anagrafiche;

/// <summary>
/// KnownType registers DatiIntrastatServizi with the data contract serializer alongside this type.
/// </summary>
[DataContract(Namespace = "http://www.pellarex.it/entity")]
[KnownType(typeof(DatiIntrastatServizi))]
public class AnagraficaServiziEntity : AnagraficaProdottiOperativiEntity
{
    private bool mServizioTrasferta;
    private bool mContributoRAEE;
    private TipoRigaParcella mTipoRigaParcella;
    private string mCategoriaServizio;

    [Column(Name = nameof(RecordAnagraficaFields.ServizioTrasferta))]
    [DataMember]
    public bool ServizioTrasferta
    {
        get => mServizioTrasferta;
        set
        {
            if (mServizioTrasferta != value)
            {
                this.RaiseNotifyPropertyChanging(nameof(ServizioTrasferta));
                mServizioTrasferta = value;
                this.RaiseNotifyPropertyChanged(nameof(ServizioTrasferta));
            }
        }
    }
    [Column(Name = nameof(RecordAnagraficaFields.ContributoRAEE))]
    [DataMember]
    public bool ContributoRAEE
    {
        get => mContributoRAEE;
        set
        {
            if (mContributoRAEE != value)
            {
                this.RaiseNotifyPropertyChanging(nameof(ContributoRAEE));
                mContributoRAEE = value;
                this.RaiseNotifyPropertyChanged(nameof(ContributoRAEE));
            }
        }
    }
    [Column(Name = "TipoRigaParcella")]
    [DataMember]
    public TipoRigaParcella TipoRigaParcella
    {
        get => mTipoRigaParcella;
        set
        {
            if (mTipoRigaParcella != value)
            {
                this.RaiseNotifyPropertyChanging(nameof(TipoRigaParcella));
                mTipoRigaParcella = value;
                this.RaiseNotifyPropertyChanged(nameof(TipoRigaParcella));
            }
        }
    }
    [Column(Name = "CodCatServizi")]
    [DataMember]
    public string CategoriaServizio
    {
        get => mCategoriaServizio;
        set
        {
            if (mCategoriaServizio != value)
            {
                this.RaiseNotifyPropertyChanging(nameof(CategoriaServizio));
                mCategoriaServizio = value;
                this.RaiseNotifyPropertyChanged(nameof(CategoriaServizio));
            }
        }
    }

    protected override void OnIsValid(MessageList messageList)
    {
        // The base checks run first, so their messages come before the ones added here in the
        // list.
        base.OnIsValid(messageList);
        
        // The RAEE rules apply only when this flag is set. With it cleared, none of the price,
        // category or discount checks below run.
        if (ContributoRAEE)
        {
            // The two price checks are chained, so at most one of them is reported. With
            // CostoAcquisto 10, PrezzoVendita 12 and CostoStandard 15, only the first message
            // appears. With 10, 10 and 15, the second one does. With all three equal, neither
            // appears.
            if (CostoAcquisto != PrezzoVendita)
            {
                messageList.Add(new MessageItem("Nel caso di contributo RAEE, il costo d'acquisto non può differire dal prezzo di vendita", -1, MessageType.Error));
            }
            else if (CostoAcquisto != CostoStandard)
            {
                messageList.Add(new MessageItem("Nel caso di contributo RAEE, il prezzo d'acquisto non può differire dal costo standard", -1, MessageType.Error));
            }
            
            // Category codes that are null, empty or whitespace only count as unspecified and
            // pass.
            if (!string.IsNullOrWhiteSpace(CategoriaScontoCliente))
            {
                messageList.Add(new MessageItem("Nel caso di contributo RAEE, non è possibile specificare una Categoria Sconto Clienti", -1, MessageType.Error));
            }
            if (!string.IsNullOrWhiteSpace(CategoriaScontoFornitore))
            {
                messageList.Add(new MessageItem("Nel caso di contributo RAEE, non è possibile specificare una Categoria Sconto Fornitore", -1, MessageType.Error));
            }
            
            // Any one of the four percentages being nonzero adds a single message for that side;
            // purchase and sale discounts are reported separately.
            if (PercentualeScontoAcquisti1 != 0 || PercentualeScontoAcquisti2 != 0 || PercentualeScontoAcquisti3 != 0 || PercentualeScontoAcquisti4 != 0)
            {
                messageList.Add(new MessageItem("Nel caso di contributo RAEE, non è possibile specificare una percentuale di sconto di acquisto", -1, MessageType.Error));
            }
            if (PercentualeScontoVendite1 != 0 || PercentualeScontoVendite2 != 0 || PercentualeScontoVendite3 != 0 || PercentualeScontoVendite4 != 0)
            {
                messageList.Add(new MessageItem("Nel caso di contributo RAEE, non è possibile specificare una percentuale di sconto di vendita", -1, MessageType.Error));
            }
        }
        // Any prepaid type other than Nessuno needs a currency. A Detratto type can fail both this
        // check and the next one in the same pass.
        if (TipoServizioPrepagato != TipoServizioPrepagato.Nessuno &&
            string.IsNullOrWhiteSpace(CodDivisa))
        {
            messageList.Add(new MessageItem("Compilare la Divisa del Servizio, nella sezione Prepagati", -1, nameof(CodDivisa), MessageType.Error));
        }
        if (TipoServizioPrepagato == TipoServizioPrepagato.Detratto &&
            string.IsNullOrWhiteSpace(ServizioDetratto))
        {
            messageList.Add(new MessageItem("Compilare il Servizio di Detratto, nella sezione Prepagati", -1, nameof(ServizioDetratto), MessageType.Error));
        }
        
        // DatiIntrastatServizi is read without a null check, so it must be assigned before
        // validation runs.
        if (DatiIntrastatServizi.NonGenerareDatiIntrastat && !string.IsNullOrWhiteSpace(DatiIntrastatServizi.ServizioCPA))
        {
            messageList.Add(new MessageItem("E' stato impostato il flag Non Generare dati Intrastat, non risulta possibile impostare uno dei seguenti valori: Codice Servizio CPA", -1, nameof(DatiIntrastatServizi.NonGenerareDatiIntrastat), MessageType.Error));
        }
    }

    #region relazioni
    /// <summary>
    /// Nucleo Elenchi intrastat per i servizi.
    /// </summary>
    [DataMember]
    public DatiIntrastatServizi DatiIntrastatServizi { get; set; }

    #endregion

}
