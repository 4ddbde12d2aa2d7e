/*
 * Describes one row linked to an IdPartecipazione, on an entity that can be updated. It holds row
 * identifiers, causale and account codes with their descriptions, a company, and debit and credit
 * amounts in two pairs (the VB pair and the plain pair). It also holds a Fixing value, a currency
 * code, a comment and the account's NaturaConto. Every property except NaturaConto stores through
 * a backing field and calls RaiseNotifyPropertyChanging and RaiseNotifyPropertyChanged around the
 * assignment, and does so only when the new value differs. The class is declared outside any
 * namespace, unlike the Pellarex.Consolidati types.
 */
using Pellarex.EstroAF;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Pellarex.Enum;


/// <summary>
/// Being in the global namespace, it is reachable by its simple name from any namespace unless
/// another type with the same name is in scope.
/// </summary>
[DataContract(Namespace = EntityHelper.NAMESPACE)]
public class RigaPartecipazioni : AbstractUpdatableEntity
{
    #region Properties

    private int mIdPartecipazione;
    [DataMember]
    [Column(Name = "IdPartecipazione")]
    public int IdPartecipazione
    {
        get => mIdPartecipazione;

        set
        {
            // A new row holds 0 here, so setting IdPartecipazione to 0 raises nothing; any other
            // value raises both notifications once.
            if (mIdPartecipazione != value)
            {
                RaiseNotifyPropertyChanging("IdPartecipazione");
                mIdPartecipazione = value;
                RaiseNotifyPropertyChanged("IdPartecipazione");
            }
        }
    }

    private int mIdRiga;
    [DataMember]
    [Column(Name = "IdRiga")]
    public int IdRiga
    {
        get => mIdRiga;

        set
        {
            // IdRiga and NrRiga are separate ints mapped to separate columns, and nothing in this
            // class keeps them in step.
            if (mIdRiga != value)
            {
                RaiseNotifyPropertyChanging("IdRiga");
                mIdRiga = value;
                RaiseNotifyPropertyChanged("IdRiga");
            }
        }
    }


    private int mNrRiga;
    [DataMember]
    [Column(Name = "NrRiga")]
    public int NrRiga
    {
        get => mNrRiga;

        set
        {
            if (mNrRiga != value)
            {
                RaiseNotifyPropertyChanging("NrRiga");
                mNrRiga = value;
                RaiseNotifyPropertyChanged("NrRiga");
            }
        }
    }


    private string mDescrizioneCausale;
    [DataMember]
    [Column(Name = "DescrizioneCausale")]
    public string DescrizioneCausale
    {
        get => mDescrizioneCausale;

        set
        {
            // Strings compare by value with ordinal, case-sensitive equality, so null and empty
            // are different values and swapping one for the other triggers both notifications.
            if (mDescrizioneCausale != value)
            {
                RaiseNotifyPropertyChanging("DescrizioneCausale");
                mDescrizioneCausale = value;
                RaiseNotifyPropertyChanged("DescrizioneCausale");
            }
        }
    }


    /// <summary>
    /// Several property names differ from their column names: Causale maps to CodCausale, Conto to
    /// CodConto, Azienda to CodAzienda and CodiceDivisa to CodDivisa.
    /// </summary>
    private string mCausale;
    [DataMember]
    [Column(Name = "CodCausale")]
    public string Causale
    {
        get => mCausale;

        set
        {
            if (mCausale != value)
            {
                RaiseNotifyPropertyChanging("Causale");
                mCausale = value;
                RaiseNotifyPropertyChanged("Causale");
            }
        }
    }


    private string mConto;
    [DataMember]
    [Column(Name = "CodConto")]
    public string Conto
    {
        get => mConto;

        set
        {
            if (mConto != value)
            {
                RaiseNotifyPropertyChanging("Conto");
                mConto = value;
                RaiseNotifyPropertyChanged("Conto");
            }
        }
    }


    private string mDescrizioneConto;
    [DataMember]
    [Column(Name = "DescrizioneConto")]
    public string DescrizioneConto
    {
        get => mDescrizioneConto;

        set
        {
            if (mDescrizioneConto != value)
            {
                RaiseNotifyPropertyChanging("DescrizioneConto");
                mDescrizioneConto = value;
                RaiseNotifyPropertyChanged("DescrizioneConto");
            }
        }
    }

    private string mAzienda;
    [DataMember]
    [Column(Name = "CodAzienda")]
    public string Azienda
    {
        get => mAzienda;

        set
        {
            if (mAzienda != value)
            {
                RaiseNotifyPropertyChanging("Azienda");
                mAzienda = value;
                RaiseNotifyPropertyChanged("Azienda");
            }
        }
    }

    private string mDescrizioneAzienda;
    [DataMember]
    [Column(Name = "DescrizioneAzienda")]
    public string DescrizioneAzienda
    {
        get => mDescrizioneAzienda;

        set
        {
            if (mDescrizioneAzienda != value)
            {
                RaiseNotifyPropertyChanging("DescrizioneAzienda");
                mDescrizioneAzienda = value;
                RaiseNotifyPropertyChanged("DescrizioneAzienda");
            }
        }
    }


    private decimal mImportoDareVB;
    [DataMember]
    [Column(Name = "ImportoDareVB")]
    public decimal ImportoDareVB
    {
        get => mImportoDareVB;

        set
        {
            // Decimal comparison ignores trailing zeros: 10.5 and 10.50 are equal, so assigning
            // 10.50 after 10.5 raises nothing and the stored value keeps the scale of 10.5.
            if (mImportoDareVB != value)
            {
                RaiseNotifyPropertyChanging("ImportoDareVB");
                mImportoDareVB = value;
                RaiseNotifyPropertyChanged("ImportoDareVB");
            }
        }
    }


    private decimal mImportoAvereVB;
    [DataMember]
    [Column(Name = "ImportoAvereVB")]
    public decimal ImportoAvereVB
    {
        get => mImportoAvereVB;

        set
        {
            if (mImportoAvereVB != value)
            {
                RaiseNotifyPropertyChanging("ImportoAvereVB");
                mImportoAvereVB = value;
                RaiseNotifyPropertyChanged("ImportoAvereVB");
            }
        }
    }

    private decimal mImportoDare;
    [DataMember]
    [Column(Name = "ImportoDare")]
    public decimal ImportoDare
    {
        get => mImportoDare;

        set
        {
            if (mImportoDare != value)
            {
                RaiseNotifyPropertyChanging("ImportoDare");
                mImportoDare = value;
                RaiseNotifyPropertyChanged("ImportoDare");
            }
        }
    }

    /// <summary>
    /// Fixing is stored on its own; no property in this class derives the VB amounts from it or
    /// from the plain amounts.
    /// </summary>
    private decimal mFixing;
    [DataMember]
    [Column(Name = "Fixing")]
    public decimal Fixing
    {
        get => mFixing;

        set
        {
            if (mFixing != value)
            {
                RaiseNotifyPropertyChanging("Fixing");
                mFixing = value;
                RaiseNotifyPropertyChanged("Fixing");
            }
        }
    }

    private string mCodiceDivisa;
    [DataMember]
    [Column(Name = "CodDivisa")]
    public string CodiceDivisa
    {
        get => mCodiceDivisa;

        set
        {
            if (mCodiceDivisa != value)
            {
                RaiseNotifyPropertyChanging("CodiceDivisa");
                mCodiceDivisa = value;
                RaiseNotifyPropertyChanged("CodiceDivisa");
            }
        }
    }


    private decimal mImportoAvere;
    [DataMember]
    [Column(Name = "ImportoAvere")]
    public decimal ImportoAvere
    {
        get => mImportoAvere;

        set
        {
            if (mImportoAvere != value)
            {
                RaiseNotifyPropertyChanging("ImportoAvere");
                mImportoAvere = value;
                RaiseNotifyPropertyChanged("ImportoAvere");
            }
        }
    }

    /// <summary>
    /// Commento carries no length attribute, unlike the string columns of the imported perimeter
    /// rows.
    /// </summary>
    private string mCommento;
    [DataMember]
    [Column(Name = "Commento")]
    public string Commento
    {
        get => mCommento;

        set
        {
            if (mCommento != value)
            {
                RaiseNotifyPropertyChanging("Commento");
                mCommento = value;
                RaiseNotifyPropertyChanged("Commento");
            }
        }
    }

    /// <summary>
    /// Auto-property: setting it raises no notification. On a new row it holds the enum's zero
    /// value, which need not be a named member.
    /// </summary>
    [DataMember]
    [Column(Name = "NaturaConto")]
    public NaturaContoAggregato NaturaConto { get; set; }

    #endregion
}
