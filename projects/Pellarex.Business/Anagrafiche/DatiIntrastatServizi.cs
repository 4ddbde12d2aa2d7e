/*
 * Holds the Intrastat list data of a service: an article code, a CPA service code, and a flag that
 * excludes the service from Intrastat generation. Each value is mapped to a column and uses the
 * shared notify-on-change setter. AnagraficaServiziEntity validates this object and rejects a CPA
 * code when the exclusion flag is set.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Anagrafiche;

[DataContract(Namespace = "http://www.pellarex.it/entity")]
public class DatiIntrastatServizi : AbstractUpdatableEntity
{
    private string mArticolo;
    private string mServizioCPA;
    private bool mNonGenerareDatiIntrastat;

    [DataMember]
    [Column(Name = "CodArt")]
    public string Articolo
    {
        get => mArticolo;
        set
        {
            if (mArticolo != value)
            {
                this.RaiseNotifyPropertyChanging(nameof(Articolo));
                mArticolo = value;
                this.RaiseNotifyPropertyChanged(nameof(Articolo));
            }
        }
    }
    [DataMember]
    [Column(Name = "CodServizioCPA")]
    public string ServizioCPA
    {
        get => mServizioCPA;
        set
        {
            if (mServizioCPA != value)
            {
                this.RaiseNotifyPropertyChanging(nameof(ServizioCPA));
                mServizioCPA = value;
                this.RaiseNotifyPropertyChanged(nameof(ServizioCPA));
            }
        }
    }
    /// <summary>
    /// When this is true, ServizioCPA must be null or whitespace for the owning service to pass
    /// validation; Articolo is not checked.
    /// </summary>
    [DataMember]
    [Column(Name = nameof(Pellarex.Enum.RecordAnagraficaIntrastatFields.NonGenerareDatiIntrastat))]
    public bool NonGenerareDatiIntrastat
    {
        get => mNonGenerareDatiIntrastat;
        set
        {
            if (mNonGenerareDatiIntrastat != value)
            {
                this.RaiseNotifyPropertyChanging(nameof(NonGenerareDatiIntrastat));
                mNonGenerareDatiIntrastat = value;
                this.RaiseNotifyPropertyChanged(nameof(NonGenerareDatiIntrastat));
            }
        }
    }
}
