/*
 * Stores the last registration number and last date for an Esercizio, mapped to the columns
 * UltimoNrReg and UltimaData. Validation adds no messages. Each setter fires changing and changed
 * notifications only when the value really changes.
 */
namespace Pellarex.Magazzino;

using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;


[DataContract(Namespace = "http://www.pellarex.it/entity")]
public class NumerazioniMovMagEntity : AbstractCardEntity
{
    protected override void OnIsValid(MessageList messageList)
    {
    }

    [DataMember(), Column(Name = "CodEsercizio")]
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


		/// <summary>
		/// The two counter properties carry NoTemplate, while Esercizio does not.
		/// </summary>
		[NoTemplate, DataMember(), Column(Name = "UltimoNrReg")]
   public int UltimoNumeroRegistrazione
    {
        get => mUltimoNumeroRegistrazione;
        set
        {
            if ((mUltimoNumeroRegistrazione != value))
            {
                RaiseNotifyPropertyChanging("UltimoNumeroRegistrazione");
                mUltimoNumeroRegistrazione = value;
                RaiseNotifyPropertyChanged("UltimoNumeroRegistrazione");
            }
        }
    }
private int mUltimoNumeroRegistrazione;


		[NoTemplate, DataMember(), Column(Name = "UltimaData")]
   public DateTime UltimaData
    {
        get => mUltimaData;
        set
        {
            // DateTime equality compares ticks only and ignores Kind, so assigning the same
            // instant with a different Kind raises no notification.
            if ((mUltimaData != value))
            {
                RaiseNotifyPropertyChanging("UltimaData");
                mUltimaData = value;
                RaiseNotifyPropertyChanged("UltimaData");
            }
        }
    }
private DateTime mUltimaData;



}
