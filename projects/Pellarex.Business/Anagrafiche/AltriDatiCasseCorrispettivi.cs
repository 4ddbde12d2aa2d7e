/*
 * Holds the detail record of a cash register for receipts: account and counter-account codes, an
 * end-of-validity date, a registry id and three flags, each mapped to a named column and exposed
 * as a data contract member. Every persisted property uses the same setter. When the new value
 * differs from the stored one, the setter raises the changing notification, stores the value, then
 * raises the changed notification, so assigning an equal value raises nothing.
 * GestisciPrimeNoteInfragruppo is the exception: it is serialized but has no column mapping and
 * raises no notifications.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Anagrafiche;

[DataContract(Namespace = "http://www.pellarex.it/entity")]
public class AltriDatiCasseCorrispettivi : AbstractUpdatableEntity
{
    private string mConto;
    private string mContropartita;
    private DateTime mFineValidita;
    private int mIdAnagrafica;
    private bool mCassaCorrispettivi;
    private bool mConsumatoreFinale;
    private bool mInfragruppo;

    /// <summary>
    /// Defaults are assigned through the public setters rather than the fields. Both flags start as
    /// false, so the changing and changed notifications for CassaCorrispettivi and
    /// ConsumatoreFinale are raised during construction; Infragruppo keeps its false default.
    /// </summary>
    public AltriDatiCasseCorrispettivi()
    {
        CassaCorrispettivi = true;
        ConsumatoreFinale = true;
    }

    /// <summary>
    /// Conto di riferimento della Cassa corrispettiva 
    /// </summary>
    [DataMember]
    [Column(Name = "CodConto")]
    [Required(Title = "Codice Conto")]
    public string Conto
    {
        get => mConto;
        set
        {
            // Strings compare by value here, so reassigning equal text, or null over null, skips
            // both notifications.
            if (mConto != value)
            {
                this.RaiseNotifyPropertyChanging(nameof(Conto));
                mConto = value;
                this.RaiseNotifyPropertyChanged(nameof(Conto));
            }
        }
    }
    /// <summary>
    /// Codice Contropartita
    /// </summary>
    [DataMember]
    [Column(Name = "CodContropartita")]
    public string Contropartita
    {
        get => mContropartita;
        set
        {
            if (mContropartita != value)
            {
                this.RaiseNotifyPropertyChanging(nameof(Contropartita));
                mContropartita = value;
                this.RaiseNotifyPropertyChanged(nameof(Contropartita));
            }
        }
    }
    /// <summary>
    /// Data di fine validità della Cassa Corrispettivi
    /// </summary>
    [DataMember]
    [Column(Name = nameof(Pellarex.Enum.AnagraficaDatiFields.FineValidita))]
    public DateTime FineValidita
    {
        get => mFineValidita;
        set
        {
            // An unassigned date is DateTime.MinValue. The comparison is exact to the tick, so a
            // value that differs only in time of day still counts as a change and notifies.
            if (mFineValidita != value)
            {
                this.RaiseNotifyPropertyChanging(nameof(FineValidita));
                mFineValidita = value;
                this.RaiseNotifyPropertyChanged(nameof(FineValidita));
            }
        }
    }
    /// <summary>
    /// Id Anagrafico della Cassa Corrispettivi
    /// </summary>
    [DataMember]
    [Column(Name = "IdAnagrafica")]
    public int IdAnagrafica
    {
        get => mIdAnagrafica;
        set
        {
            // Zero is the int default and is what an instance carries until an id is assigned.
            if (mIdAnagrafica != value)
            {
                this.RaiseNotifyPropertyChanging(nameof(IdAnagrafica));
                mIdAnagrafica = value;
                this.RaiseNotifyPropertyChanged(nameof(IdAnagrafica));
            }
        }
    }
    /// <summary>
    /// The constructor sets this to true, so a new detail record is marked as a receipt register
    /// unless a caller clears it.
    /// </summary>
    [DataMember]
    [Column(Name = nameof(Pellarex.Enum.AnagraficaDatiFields.CassaCorrispettivi))]
    public bool CassaCorrispettivi
    {
        get => mCassaCorrispettivi;
        set
        {
            if (mCassaCorrispettivi != value)
            {
                this.RaiseNotifyPropertyChanging(nameof(CassaCorrispettivi));
                mCassaCorrispettivi = value;
                this.RaiseNotifyPropertyChanged(nameof(CassaCorrispettivi));
            }
        }
    }
    [DataMember]
    [Column(Name = nameof(Pellarex.Enum.AnagraficaDatiFields.ConsumatoreFinale))]
    public bool ConsumatoreFinale
    {
        get => mConsumatoreFinale;
        set
        {
            if (mConsumatoreFinale != value)
            {
                this.RaiseNotifyPropertyChanging(nameof(ConsumatoreFinale));
                mConsumatoreFinale = value;
                this.RaiseNotifyPropertyChanged(nameof(ConsumatoreFinale));
            }
        }
    }
    [DataMember]
    [Column(Name = nameof(Pellarex.Enum.AnagraficaDatiFields.Infragruppo))]
    public bool Infragruppo
    {
        get => mInfragruppo;
        set
        {
            if (mInfragruppo != value)
            {
                this.RaiseNotifyPropertyChanging(nameof(Infragruppo));
                mInfragruppo = value;
                this.RaiseNotifyPropertyChanged(nameof(Infragruppo));
            }
        }
    }
    /// <summary>
    /// Proprietà calcolata non persistente, che ci viene mandata da FE per sapere se 
    /// RE abbia o meno la parametrizzazione GestisciPrimeNoteInfragruppo attiva
    /// </summary>    
    [DataMember]
    public bool GestisciPrimeNoteInfragruppo { get; set; }
}
