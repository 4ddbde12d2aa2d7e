/*
 * Holds a numbering record keyed by Esercizio, with Prefisso, Suffisso, and the last date and
 * number issued. OnIsValid reports errors into the caller's list and also rewrites Prefisso and
 * Suffisso in place. Running validation can therefore modify the entity and raise property
 * notifications before the length check reads the rewritten values. Setters notify only on an
 * actual change.
 */
namespace Pellarex.Magazzino;

using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

[DataContract(Namespace = "http://www.pellarex.it/entity")]
public class NumerazioniInventariEntity : AbstractCardEntity
{
    protected override void OnIsValid(MessageList messageList)
    {
        // Zero, which is also the value of an unset short, and negative values are both rejected.
        if (Esercizio <= 0)
        {
            messageList.Add(new MessageItem("Inserire l'Esercizio", -1, "CodEsercizio", MessageType.Error));
        }

      // The match is case-insensitive because of ToUpper, so {aa} also qualifies. RemoveBraces
      // gets the trimmed text with its original case, and the assignment goes through the setter,
      // which raises notifications.
      if (Prefisso != null && (Prefisso.ToUpper().Trim().Contains("{AAAA}") || Prefisso.ToUpper().Trim().Contains("{AA}")))
        {
            Prefisso = Common.UtilityGestionale.RemoveBraces(Prefisso.Trim());
        }

        if (Suffisso != null && (Suffisso.ToUpper().Trim().Contains("{AAAA}") || Suffisso.ToUpper().Trim().Contains("{AA}")))
        {
            Suffisso = Common.UtilityGestionale.RemoveBraces(Suffisso.Trim());
        }

        // Null, empty or whitespace-only parts count as 0; other parts count at full untrimmed
        // length, measured after the brace removal above. Example: Prefisso "MAG" (3) plus
        // Suffisso "INV01" (5) gives 8 > 6, so an error is added, while 3 + 3 passes.
        if ((string.IsNullOrWhiteSpace(Prefisso) ? 0 : Prefisso.Length) + (string.IsNullOrWhiteSpace(Suffisso) ? 0 : Suffisso.Length) > 6)
        {
            // The limit 6 appears twice, in the test above and as the format argument for {0}, so
            // both must change together.
            messageList.Add(new MessageItem("Impostare la lunghezza prefisso + suffisso non superiore a {0} caratteri", -1, MessageType.Error, [ 6.ToString() ]));
        }
    }

	
/// \<summary>
///     Campo CodEsercizio
///     <para>Tipo:int16 Campo obbligatorio | Lunghezza:0</para>
/// \</summary>
[DataMember(), Column(Name = "CodEsercizio"), Required]
   public short Esercizio
    {
        get => mEsercizio;

        set
        {
            if ((mEsercizio != value))
            {
                RaiseNotifyPropertyChanging("Esercizio");
                mEsercizio = value;
                RaiseNotifyPropertyChanged("Esercizio");
            }
        }
    }
private short mEsercizio;


		[DataMember(), Column(Name = "Prefisso")]
   public string Prefisso
    {
        get => mPrefisso;
        set
        {
            if ((mPrefisso != value))
            {
                RaiseNotifyPropertyChanging("Prefisso");
                mPrefisso = value;
                RaiseNotifyPropertyChanged("Prefisso");
            }
        }
    }
private string mPrefisso;


		[DataMember(), Column(Name = "Suffisso")]
   public string Suffisso
    {
        get => mSuffisso;
        set
        {
            if ((mSuffisso != value))
            {
                RaiseNotifyPropertyChanging("Suffisso");
                mSuffisso = value;
                RaiseNotifyPropertyChanged("Suffisso");
            }
        }
    }
private string mSuffisso;


		[DataMember(), Column(Name = "UltimaData")]
   public DateTime UltimaData
    {
        get => mUltimaData;
        set
        {
            if ((mUltimaData != value))
            {
                RaiseNotifyPropertyChanging("UltimaData");
                mUltimaData = value;
                RaiseNotifyPropertyChanged("UltimaData");
            }
        }
    }
private DateTime mUltimaData;


		[DataMember(), Column(Name = "UltimoNumero")]
   public int UltimoNumero
    {
        get => mUltimoNumero;
        set
        {
            if ((mUltimoNumero != value))
            {
                RaiseNotifyPropertyChanging("UltimoNumero");
                mUltimoNumero = value;
                RaiseNotifyPropertyChanged("UltimoNumero");
            }
        }
    }
private int mUltimoNumero;



}
