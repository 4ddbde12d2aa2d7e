/*
 * Holds one line of a return-type document as a serializable, column-mapped entity. It adds two
 * decimal quantities, a string code and eight boolean flags to the fields it inherits from
 * RigaDocumentoResoOperativo. Every property follows the same pattern: the getter returns its
 * backing field, and the setter compares the new value with the stored one. Only when they differ
 * does the setter raise the changing notification, store the value and then raise the changed
 * notification. The Column attributes give each property's column name, and DataMember exposes it
 * to DataContract serialization under the class's contract namespace. No member here reads one
 * property to set another, so any order or pairing among the flags is left to callers.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Vendite;

/// <summary>
/// The namespace given here, together with the class name, forms the contract name that serialized
/// data must match, so changing it stops exchange with peers that still use the old one.
/// </summary>
[DataContract(Namespace = "http://www.pellarex.it/entity")]
public class RigaDocumentoReso : RigaDocumentoResoOperativo
{
    /// <summary>
    /// Backing fields hold the raw state, and writing them directly skips both notifications, so
    /// code inside the class must go through the properties when listeners need to see a change.
    /// </summary>
    private decimal mQtaDaRispedire;
    private decimal mQtaNC;
    private string mCodCausaleRitiro;
    private bool mGeneraDDTRicevutoCliente;
    private bool mGeneraOrdineSostituzione;
    private bool mGeneraNC;
    private bool mGeneraNCProvvisoria;
    private bool mDDTRicevutoClienteGenerato;
    private bool mOrdineSostituzioneGenerato;
    private bool mNCGenerata;
    private bool mNCProvvisoriaGenerata;

    /// <summary>
    /// Decimal equality ignores scale, so setting 1.00 while 1.0 is stored counts as no change:
    /// neither notification fires and the field keeps 1.0.
    /// </summary>
    [DataMember()]
    [Pellarex.EstroAF.Column(Name = "QtaDaRispedire")]
    public decimal QtaDaRispedire
    {
        get
        {
            return mQtaDaRispedire;
        }
        set
        {
            if (mQtaDaRispedire != value)
            {
                // Changing is raised before the assignment, so a handler at that moment still
                // reads the old value through the getter; Changed follows once the new value is
                // stored.
                this.RaiseNotifyPropertyChanging("QtaDaRispedire");
                mQtaDaRispedire = value;
                this.RaiseNotifyPropertyChanged("QtaDaRispedire");
            }
        }
    }

    [DataMember()]
    [Pellarex.EstroAF.Column(Name = "QtaNC")]
    public decimal QtaNC
    {
        get
        {
            return mQtaNC;
        }
        set
        {
            if (mQtaNC != value)
            {
                this.RaiseNotifyPropertyChanging("QtaNC");
                mQtaNC = value;
                this.RaiseNotifyPropertyChanged("QtaNC");
            }
        }
    }

    /// <summary>
    /// String != compares contents ordinally, so null and an empty string count as different and
    /// switching between them raises both notifications.
    /// </summary>
    [DataMember()]
    [Pellarex.EstroAF.Column(Name = "CodCausaleRitiro")]
    public string CodCausaleRitiro
    {
        get
        {
            return mCodCausaleRitiro;
        }
        set
        {
            if (mCodCausaleRitiro != value)
            {
                this.RaiseNotifyPropertyChanging("CodCausaleRitiro");
                mCodCausaleRitiro = value;
                this.RaiseNotifyPropertyChanged("CodCausaleRitiro");
            }
        }
    }

    /// <summary>
    /// The four Genera flags and the four Generato flags are independent fields; nothing here sets
    /// or clears one when its counterpart changes.
    /// </summary>
    [DataMember()]
    [Pellarex.EstroAF.Column(Name = "GeneraDDTRicevutoCliente")]
    public bool GeneraDDTRicevutoCliente
    {
        get
        {
            return mGeneraDDTRicevutoCliente;
        }
        set
        {
            if (mGeneraDDTRicevutoCliente != value)
            {
                this.RaiseNotifyPropertyChanging("GeneraDDTRicevutoCliente");
                mGeneraDDTRicevutoCliente = value;
                this.RaiseNotifyPropertyChanged("GeneraDDTRicevutoCliente");
            }
        }
    }

    [DataMember()]
    [Pellarex.EstroAF.Column(Name = "GeneraOrdineSostituzione")]
    public bool GeneraOrdineSostituzione
    {
        get
        {
            return mGeneraOrdineSostituzione;
        }
        set
        {
            if (mGeneraOrdineSostituzione != value)
            {
                this.RaiseNotifyPropertyChanging("GeneraOrdineSostituzione");
                mGeneraOrdineSostituzione = value;
                this.RaiseNotifyPropertyChanged("GeneraOrdineSostituzione");
            }
        }
    }

    [DataMember()]
    [Pellarex.EstroAF.Column(Name = "GeneraNC")]
    public bool GeneraNC
    {
        get
        {
            return mGeneraNC;
        }
        set
        {
            if (mGeneraNC != value)
            {
                this.RaiseNotifyPropertyChanging("GeneraNC");
                mGeneraNC = value;
                this.RaiseNotifyPropertyChanged("GeneraNC");
            }
        }
    }

    [DataMember()]
    [Pellarex.EstroAF.Column(Name = "GeneraNCProvvisoria")]
    public bool GeneraNCProvvisoria
    {
        get
        {
            return mGeneraNCProvvisoria;
        }
        set
        {
            if (mGeneraNCProvvisoria != value)
            {
                this.RaiseNotifyPropertyChanging("GeneraNCProvvisoria");
                mGeneraNCProvvisoria = value;
                this.RaiseNotifyPropertyChanged("GeneraNCProvvisoria");
            }
        }
    }

    [DataMember()]
    [Pellarex.EstroAF.Column(Name = "DDTRicevutoClienteGenerato")]
    public bool DDTRicevutoClienteGenerato
    {
        get
        {
            return mDDTRicevutoClienteGenerato;
        }
        set
        {
            if (mDDTRicevutoClienteGenerato != value)
            {
                this.RaiseNotifyPropertyChanging("DDTRicevutoClienteGenerato");
                mDDTRicevutoClienteGenerato = value;
                this.RaiseNotifyPropertyChanged("DDTRicevutoClienteGenerato");
            }
        }
    }

    [DataMember()]
    [Pellarex.EstroAF.Column(Name = "OrdineSostituzioneGenerato")]
    public bool OrdineSostituzioneGenerato
    {
        get
        {
            return mOrdineSostituzioneGenerato;
        }
        set
        {
            if (mOrdineSostituzioneGenerato != value)
            {
                this.RaiseNotifyPropertyChanging("OrdineSostituzioneGenerato");
                mOrdineSostituzioneGenerato = value;
                this.RaiseNotifyPropertyChanged("OrdineSostituzioneGenerato");
            }
        }
    }

    [DataMember()]
    [Pellarex.EstroAF.Column(Name = "NCGenerata")]
    public bool NCGenerata
    {
        get
        {
            return mNCGenerata;
        }
        set
        {
            if (mNCGenerata != value)
            {
                this.RaiseNotifyPropertyChanging("NCGenerata");
                mNCGenerata = value;
                this.RaiseNotifyPropertyChanged("NCGenerata");
            }
        }
    }

    [DataMember()]
    [Pellarex.EstroAF.Column(Name = "NCProvvisoriaGenerata")]
    public bool NCProvvisoriaGenerata
    {
        get
        {
            return mNCProvvisoriaGenerata;
        }
        set
        {
            if (mNCProvvisoriaGenerata != value)
            {
                this.RaiseNotifyPropertyChanging("NCProvvisoriaGenerata");
                mNCProvvisoriaGenerata = value;
                this.RaiseNotifyPropertyChanged("NCProvvisoriaGenerata");
            }
        }
    }

    /// <summary>
    /// The empty constructor leaves every field at its default: both quantities 0, CodCausaleRitiro
    /// null and all eight flags false.
    /// </summary>
    public RigaDocumentoReso()
    {
    }
}
