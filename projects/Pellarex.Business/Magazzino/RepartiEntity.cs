/*
 * Describes a Reparto card with a code, a required description, an Iva code, a FlagTilby switch
 * and an IdTilby value. Each of these is column-mapped and notifies changing and changed listeners
 * only on a real change. AbilitaDataFineValidita is an auto-property with no column and no
 * notifications, so bound views are not told when it is set.
 */
namespace Pellarex.Magazzino;

using System.Runtime.Serialization;
using Pellarex.EstroAF;

[DataContract(Namespace = "http://www.pellarex.it/entity")]
public class RepartiEntity : AbstractCardEntity 
{
    /// <summary>
    /// Adds no messages; Required on Descrizione is the only declared constraint here.
    /// </summary>
    protected override void OnIsValid(MessageList messageList) { }

  [DataMember(), Column(Name = "CodReparto")]
   public string Reparto
    {
        get => mReparto;
        set
        {
            if ((mReparto != value))
            {
                RaiseNotifyPropertyChanging("Reparto");
                mReparto = value;
                RaiseNotifyPropertyChanged("Reparto");
            }
        }
    }
private string mReparto;


		[DataMember(), Column(Name = "Descrizione"), Required(Title = "Descrizione")]
   public string Descrizione
    {
        get => mDescrizione;
        set
        {
            if ((mDescrizione != value))
            {
                RaiseNotifyPropertyChanging("Descrizione");
                mDescrizione = value;
                RaiseNotifyPropertyChanged("Descrizione");
            }
        }
    }
private string mDescrizione;


		[DataMember(), Column(Name = "CodIva")]
   public string Iva
    {
        get => mIva;
        set
        {
            if ((mIva != value))
            {
                RaiseNotifyPropertyChanging("Iva");
                mIva = value;
                RaiseNotifyPropertyChanged("Iva");
            }
        }
    }
private string mIva;


		[DataMember(), Column(Name = "FlagTilby")]
   public bool FlagTilby
    {
        get => mFlagTilby;
        set
        {
            if ((mFlagTilby != value))
            {
                RaiseNotifyPropertyChanging("FlagTilby");
                mFlagTilby = value;
                RaiseNotifyPropertyChanged("FlagTilby");
            }
        }
    }
private bool mFlagTilby;


		/// <summary>
		/// As an int, IdTilby reads 0 until set. Unlike FlagTilby it carries NoTemplate.
		/// </summary>
		[DataMember(), NoTemplate, Column(Name = "IdTilby")]
   public int IdTilby
    {
        get => mIdTilby;
        set
        {
            if ((mIdTilby != value))
            {
                RaiseNotifyPropertyChanging("IdTilby");
                mIdTilby = value;
                RaiseNotifyPropertyChanged("IdTilby");
            }
        }
    }
private int mIdTilby;

  /// <summary>
  /// Serialized as a data member but, unlike every other member here, has no Column mapping.
  /// </summary>
  [DataMember()]
   public bool AbilitaDataFineValidita { get; set; }
}
