/*
 * Represents the header of a cash register for receipts as a card entity: registry id,
 * description, currency and two flags, plus the AltriDati detail record that holds the account and
 * related data. Persisted properties share the same notify-on-change setter as the detail record,
 * and OnIsValid checks required fields across both objects. IdAnagraficaManuale, Movimentata and
 * AltriDati are plain auto properties that are serialized but have no column mapping and raise no
 * notifications.
 */
using System.Runtime.Serialization;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Anagrafiche;

[DataContract(Namespace = "http://www.pellarex.it/entity")]
[KnownType(typeof(AltriDatiCasseCorrispettivi))]
public class CasseCorrispettiviEntity : AbstractCardEntity
{
    private int mIdAnagrafica;
    private string mRagioneSociale;
    private string mDivisa;
    private bool mIsCliente;
    private bool mIsCassaCorrispettivi;

    /// <summary>
    /// Both flags are assigned through their setters, so a new instance raises change notifications
    /// for them and starts as both a customer and a receipt register.
    /// </summary>
    public CasseCorrispettiviEntity()
    {
        IsCliente = true;
        IsCassaCorrispettivi = true;
    }

    /// <summary>
    /// Indica se l'utente ha inserito un Id Anagrafico manualmente
    /// </summary>
    [DataMember]
    public bool IdAnagraficaManuale { get; set; }
    
    /// <summary>
    /// Adds one error for each missing required value and nothing else. The two checks are
    /// independent, so a record that lacks both gets two messages.
    /// </summary>
    protected override void OnIsValid(MessageList messageList)
    {
        // AltriDati is dereferenced here without a null check, so it must be assigned before
        // validation. The error is keyed to CodConto, the column name of AltriDati.Conto, because
        // the value lives on the detail record and not on this class.
        if(string.IsNullOrWhiteSpace(AltriDati.Conto))
            messageList.Add(new MessageItem("Inserire il conto di appartenenza", -1, "CodConto", MessageType.Error));
        // Null, empty and whitespace-only descriptions all count as missing.
        if(string.IsNullOrWhiteSpace(RagioneSociale))
            messageList.Add(new MessageItem("Inserire una descrizione per la Cassa Corrispettivi", -1, nameof(RagioneSociale), MessageType.Error));
    }

    /// <summary>
    /// Id Anagrafico della Cassa Corrispettivi 
    /// </summary>
    [Column(Name = "IdAnagrafica")]
    [DataMember]
    public int IdAnagrafica
    {
        get => mIdAnagrafica;
        set
        {
            if (mIdAnagrafica != value)
            {
                this.RaiseNotifyPropertyChanging(nameof(IdAnagrafica));
                mIdAnagrafica = value;
                this.RaiseNotifyPropertyChanged(nameof(IdAnagrafica));
            }
        }
    }
    /// <summary>
    /// Descrizione Cassa Corrispettivi
    /// </summary>
    [Required(Title = "Ragione Sociale")]
    [Column(Name = nameof(RecordAnagraficaFields.RagioneSociale))]
    [DataMember]
    public string RagioneSociale
    {
        get => mRagioneSociale;
        set
        {
            if (mRagioneSociale != value)
            {
                this.RaiseNotifyPropertyChanging(nameof(RagioneSociale));
                mRagioneSociale = value;
                this.RaiseNotifyPropertyChanged(nameof(RagioneSociale));
            }
        }
    }
    /// <summary>
    /// Codice Divisa
    /// </summary>
    [Required(Title = "Codice Divisa")]
    [Column(Name = nameof(RecordAnagraficaFields.CodDivisa))]
    [DataMember]
    public string Divisa
    {
        get => mDivisa;
        set
        {
            if (mDivisa != value)
            {
                this.RaiseNotifyPropertyChanging(nameof(Divisa));
                mDivisa = value;
                this.RaiseNotifyPropertyChanged(nameof(Divisa));
            }
        }
    }
    /// <summary>
    /// True nel caso in cui la Cassa Corrispettivi possa essere utilizzata anche nella sezione Clienti
    /// </summary>
    [Column(Name = nameof(RecordAnagraficaFields.Cliente))]
    [DataMember]
    public bool IsCliente
    {
        get => mIsCliente;
        set
        {
            if (mIsCliente != value)
            {
                this.RaiseNotifyPropertyChanging(nameof(IsCliente));
                mIsCliente = value;
                this.RaiseNotifyPropertyChanged(nameof(IsCliente));
            }
        }
    }
    /// <summary>
    /// The constructor sets this to true, so a new header is flagged as a receipt register unless a
    /// caller clears it.
    /// </summary>
    [Column(Name = nameof(RecordAnagraficaFields.CassaCorrispettivi))]
    [DataMember]
    public bool IsCassaCorrispettivi
    {
        get => mIsCassaCorrispettivi;
        set
        {
            if (mIsCassaCorrispettivi != value)
            {
                this.RaiseNotifyPropertyChanging(nameof(IsCassaCorrispettivi));
                mIsCassaCorrispettivi = value;
                this.RaiseNotifyPropertyChanged(nameof(IsCassaCorrispettivi));
            }
        }
    }
    /// <summary>
    /// Proprietà calcolata obbligatoria per passaggio modifica tabelle su IdAnagrafica 
    /// </summary>    
    [DataMember]
    [NoTemplate]
    public bool Movimentata { get; set; }
    /// <summary>
    /// Dati di dettaglio della Cassa Corrispettivi
    /// </summary>
    [DataMember]
    public AltriDatiCasseCorrispettivi AltriDati { get; set; }
}
