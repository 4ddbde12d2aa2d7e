/*
 * Holds a card record with nature code, description and class, each mapped to a column and
 * serialized as a data member. Every setter raises a changing notification before the assignment
 * and a changed one after it, and does both only when the value differs. Assigning the same string
 * again therefore fires nothing.
 */
namespace Pellarex.Magazzino;

using System.Runtime.Serialization;
using Pellarex.EstroAF;

[DataContract(Namespace = "http://www.pellarex.it/entity")]
public class NaturaArticoliEntity : AbstractCardEntity
{
    /// <summary>
    /// Adds no messages of its own; the only declared constraint is the Required attribute on
    /// Descrizione.
    /// </summary>
    protected override void OnIsValid(MessageList messageList)
    {
    }

    [DataMember(), Column(Name = "CodNatura")]
   public string Natura
    {
        get => mNatura;
        set
        {
            // String inequality compares values, so going from null to an empty string counts as a
            // change and notifies.
            if ((mNatura != value))
            {
                RaiseNotifyPropertyChanging("Natura");
                mNatura = value;
                RaiseNotifyPropertyChanged("Natura");
            }
        }
    }
private string mNatura;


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


		[DataMember(), Column(Name = "CodClasse")]
   public string Classe
    {
        get => mClasse;
        set
        {
            if ((mClasse != value))
            {
                RaiseNotifyPropertyChanging("Classe");
                mClasse = value;
                RaiseNotifyPropertyChanged("Classe");
            }
        }
    }
private string mClasse;



}
