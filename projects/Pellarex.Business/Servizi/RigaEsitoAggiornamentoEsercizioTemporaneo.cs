/*
 * One row of a result listing, holding an exercise number and a description, each mapped by a
 * Column attribute to a column named like the property. Each setter raises a changing
 * notification, writes the value and raises a changed notification, and skips all three when the
 * value is unchanged.
 */
using EntityLib = Pellarex.Common;
using FrameworkCore = Pellarex.EstroAF;
using Pellarex.Enum;
using System.Runtime.Serialization;

namespace Pellarex.Servizi
{
	/// <summary>
	/// Entita relativa all'oggetto Esito.RigaEsitoAggiornamentoEsercizioTemporaneo
	/// </summary>
	[DataContractAttribute(Namespace = "http://www.pellarex.it/entity")]
	public class RigaEsitoAggiornamentoEsercizioTemporaneo : FrameworkCore.AbstractTempTableItem
	{		
		#region Variables
		/// <summary>
		/// mEsercizio starts at 0 and mDescrizione at null, so a row built without setting them
		/// carries those values.
		/// </summary>
		short mEsercizio;
		string mDescrizione;
		#endregion
        #region Properties
        /// <summary>
        /// The column name is a separate literal from the property name and must be kept in step by
        /// hand.
        /// </summary>
        [DataMember]
        [FrameworkCore.Column( Name="Esercizio" )]
        public short Esercizio
        {
                get { return mEsercizio;}
                set
                {
                        if (mEsercizio != value)
                        {
                                RaiseNotifyPropertyChanging("Esercizio");
                                mEsercizio= value;
                                RaiseNotifyPropertyChanged("Esercizio");
                        }
                }
        }
        [DataMember]
        [FrameworkCore.Column( Name="Descrizione" )]
        public string Descrizione
        {
                get { return mDescrizione;}
                set
                {
                        // This is a value comparison on the string. Setting equal text again
                        // raises nothing, while going from null to any text counts as a change.
                        if (mDescrizione != value)
                        {
                                RaiseNotifyPropertyChanging("Descrizione");
                                mDescrizione= value;
                                RaiseNotifyPropertyChanged("Descrizione");
                        }
                }
        }
        #endregion	
	}
}
