/*
 * Describes one financial-analysis temp-table row: a dated Importo with its Partita,
 * TipologiaPagamento, BancaDitta, LineaCredito, instalment and document references, plus
 * Castelletto figures. Each property binds through a Column attribute, and several column names
 * differ from the property names. Every setter compares with the stored value and skips equal
 * values. Otherwise it raises a changing notification, assigns, then raises a changed notification
 * named after the property. The bank columns IdBanca, NomeBanca, Castelletto,
 * ImpegnoCastellettoEffetti and ImpegnoCastellettoAnticipi share their names with those of
 * RigaInfoBanca.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;
using System;
using System.Runtime.Serialization;

[DataContract(Namespace = "http://www.pellarex.it/entity")]
public class RigaDatiAnalisiFinanziaria : AbstractTempTableItem
{
    /// <summary>
    /// Field names follow the column ids in places (mIdLineaCredito) and the property names in
    /// others (mBancaDitta), so a field name does not show which column it maps to.
    /// </summary>
    private DateTime mDataOperazione;
    private decimal mImporto;
    private string mPartita;
    private int mTipologiaPagamento;
    private int mBancaDitta;
    private string mNomeBanca;
    private int mIdLineaCredito;
    private int mIdScadenza;
    private int mNrRata;
    private decimal mCastelletto;
    private decimal mImpegnoCastellettoEffetti;
    private decimal mImpegnoCastellettoAnticipi;
    private string mDescrizione;
    private TipoScadenzaAnalisiFinanziaria mTipoScadenza;
    private int mTipoDocumento;
    private int mIdDoc;
    private short mEffetto;
    private int mIdAnagrafica;

    /// <summary>
    /// DataOperazione reads the DataScadenza column. Anything addressing it by column name must use
    /// DataScadenza, while change notifications carry DataOperazione.
    /// </summary>
    [DataMember]
    [Column(Name = "DataScadenza")]
    public DateTime DataOperazione
    {
        get { return this.mDataOperazione; }
        set
        {
            if (this.mDataOperazione != value)
            {
                this.RaiseNotifyPropertyChanging("DataOperazione");
                this.mDataOperazione = value;
                this.RaiseNotifyPropertyChanged("DataOperazione");
            }
        }
    }

    /// <summary>
    /// Importo is stored as given; its sign is not set or checked in this class.
    /// </summary>
    [DataMember]
    [Column(Name = "Importo")]
    public decimal Importo
    {
        get { return this.mImporto; }
        set
        {
            if (this.mImporto != value)
            {
                this.RaiseNotifyPropertyChanging("Importo");
                this.mImporto = value;
                this.RaiseNotifyPropertyChanged("Importo");
            }
        }
    }

    [DataMember]
    [Column(Name = "Partita")]
    public string Partita
    {
        get { return this.mPartita; }
        set
        {
            // Comparing strings by value means an equal string in a new instance raises nothing,
            // while null versus empty counts as a change.
            if (this.mPartita != value)
            {
                this.RaiseNotifyPropertyChanging("Partita");
                this.mPartita = value;
                this.RaiseNotifyPropertyChanged("Partita");
            }
        }
    }

    /// <summary>
    /// TipologiaPagamento holds the raw int id from column IdTipologiaPagamento, not an enum or
    /// object.
    /// </summary>
    [DataMember]
    [Column(Name = "IdTipologiaPagamento")]
    public int TipologiaPagamento
    {
        get { return this.mTipologiaPagamento; }
        set
        {
            if (this.mTipologiaPagamento != value)
            {
                this.RaiseNotifyPropertyChanging("TipologiaPagamento");
                this.mTipologiaPagamento = value;
                this.RaiseNotifyPropertyChanged("TipologiaPagamento");
            }
        }
    }

    /// <summary>
    /// BancaDitta is the int from column IdBanca; NomeBanca travels alongside it and is not looked
    /// up from it here.
    /// </summary>
    [DataMember]
    [Column(Name = "IdBanca")]
    public int BancaDitta
    {
        get { return this.mBancaDitta; }
        set
        {
            if (this.mBancaDitta != value)
            {
                this.RaiseNotifyPropertyChanging("BancaDitta");
                this.mBancaDitta = value;
                this.RaiseNotifyPropertyChanged("BancaDitta");
            }
        }
    }

    [DataMember]
    [Column(Name = "NomeBanca")]
    public string NomeBanca
    {
        get { return this.mNomeBanca; }
        set
        {
            if (this.mNomeBanca != value)
            {
                this.RaiseNotifyPropertyChanging("NomeBanca");
                this.mNomeBanca = value;
                this.RaiseNotifyPropertyChanged("NomeBanca");
            }
        }
    }

    /// <summary>
    /// The property LineaCredito maps to column IdLineaCredito, and its field is mIdLineaCredito.
    /// The notification names LineaCredito, so listeners keyed on IdLineaCredito hear nothing.
    /// </summary>
    [DataMember]
    [Column(Name = "IdLineaCredito")]
    public int LineaCredito
    {
        get { return this.mIdLineaCredito; }
        set
        {
            if (this.mIdLineaCredito != value)
            {
                this.RaiseNotifyPropertyChanging("LineaCredito");
                this.mIdLineaCredito = value;
                this.RaiseNotifyPropertyChanged("LineaCredito");
            }
        }
    }

    [DataMember]
    [Column(Name = "IdScadenza")]
    public int IdScadenza
    {
        get { return this.mIdScadenza; }
        set
        {
            if (this.mIdScadenza != value)
            {
                this.RaiseNotifyPropertyChanging("IdScadenza");
                this.mIdScadenza = value;
                this.RaiseNotifyPropertyChanged("IdScadenza");
            }
        }
    }

    /// <summary>
    /// IdScadenza and NrRata are independent ints with the same column names as in
    /// RigaScadenzaDaAutorizzare, where NrRata backs NumeroRata.
    /// </summary>
    [DataMember]
    [Column(Name = "NrRata")]
    public int NrRata
    {
        get { return this.mNrRata; }
        set
        {
            if (this.mNrRata != value)
            {
                this.RaiseNotifyPropertyChanging("NrRata");
                this.mNrRata = value;
                this.RaiseNotifyPropertyChanged("NrRata");
            }
        }
    }

    /// <summary>
    /// Castelletto and the two ImpegnoCastelletto amounts are stored independently; no available or
    /// residual amount is computed from them in this class.
    /// </summary>
    [DataMember]
    [Column(Name = "Castelletto")]
    public decimal Castelletto
    {
        get { return this.mCastelletto; }
        set
        {
            if (this.mCastelletto != value)
            {
                this.RaiseNotifyPropertyChanging("Castelletto");
                this.mCastelletto = value;
                this.RaiseNotifyPropertyChanged("Castelletto");
            }
        }
    }

    [DataMember]
    [Column(Name = "ImpegnoCastellettoEffetti")]
    public decimal ImpegnoCastellettoEffetti
    {
        get { return this.mImpegnoCastellettoEffetti; }
        set
        {
            if (this.mImpegnoCastellettoEffetti != value)
            {
                this.RaiseNotifyPropertyChanging("ImpegnoCastellettoEffetti");
                this.mImpegnoCastellettoEffetti = value;
                this.RaiseNotifyPropertyChanged("ImpegnoCastellettoEffetti");
            }
        }
    }

    [DataMember]
    [Column(Name = "ImpegnoCastellettoAnticipi")]
    public decimal ImpegnoCastellettoAnticipi
    {
        get { return this.mImpegnoCastellettoAnticipi; }
        set
        {
            if (this.mImpegnoCastellettoAnticipi != value)
            {
                this.RaiseNotifyPropertyChanging("ImpegnoCastellettoAnticipi");
                this.mImpegnoCastellettoAnticipi = value;
                this.RaiseNotifyPropertyChanged("ImpegnoCastellettoAnticipi");
            }
        }
    }

    [DataMember]
    [Column(Name = "Descrizione")]
    public string Descrizione
    {
        get { return this.mDescrizione; }
        set
        {
            if (this.mDescrizione != value)
            {
                this.RaiseNotifyPropertyChanging("Descrizione");
                this.mDescrizione = value;
                this.RaiseNotifyPropertyChanged("Descrizione");
            }
        }
    }

    /// <summary>
    /// Enums are compared with !=, so any distinct TipoScadenzaAnalisiFinanziaria value, including
    /// one not named in the enum, counts as a change.
    /// </summary>
    [DataMember]
    [Column(Name = "TipoScadenza")]
    public TipoScadenzaAnalisiFinanziaria TipoScadenza
    {
        get { return this.mTipoScadenza; }
        set
        {
            if (this.mTipoScadenza != value)
            {
                this.RaiseNotifyPropertyChanging("TipoScadenza");
                this.mTipoScadenza = value;
                this.RaiseNotifyPropertyChanged("TipoScadenza");
            }
        }
    }

    /// <summary>
    /// An int here, whereas RigaScadenzaDaAutorizzare maps its TipoDocumento column to the
    /// TipologiaDocumento enum.
    /// </summary>
    [DataMember]
    [Column(Name = "TipoDocumento")]
    public int TipoDocumento
    {
        get { return this.mTipoDocumento; }
        set
        {
            if (this.mTipoDocumento != value)
            {
                this.RaiseNotifyPropertyChanging("TipoDocumento");
                this.mTipoDocumento = value;
                this.RaiseNotifyPropertyChanged("TipoDocumento");
            }
        }
    }

    [DataMember]
    [Column(Name = "IdDoc")]
    public int IdDoc
    {
        get { return this.mIdDoc; }
        set
        {
            if (this.mIdDoc != value)
            {
                this.RaiseNotifyPropertyChanging("IdDoc");
                this.mIdDoc = value;
                this.RaiseNotifyPropertyChanged("IdDoc");
            }
        }
    }

    /// <summary>
    /// Effetto is a short read from column Effetto; its values are not interpreted here.
    /// </summary>
    [DataMember]
    [Column(Name = "Effetto")]
    public short Effetto
    {
        get { return this.mEffetto; }
        set
        {
            if (this.mEffetto != value)
            {
                this.RaiseNotifyPropertyChanging("Effetto");
                this.mEffetto = value;
                this.RaiseNotifyPropertyChanged("Effetto");
            }
        }
    }

    /// <summary>
    /// IdAnagrafica is a plain int id; zero is stored like any other value.
    /// </summary>
    [DataMember]
    [Column(Name = "IdAnagrafica")]
    public int IdAnagrafica
    {
        get { return this.mIdAnagrafica; }
        set
        {
            if (this.mIdAnagrafica != value)
            {
                this.RaiseNotifyPropertyChanging("IdAnagrafica");
                this.mIdAnagrafica = value;
                this.RaiseNotifyPropertyChanged("IdAnagrafica");
            }
        }
    }
}
