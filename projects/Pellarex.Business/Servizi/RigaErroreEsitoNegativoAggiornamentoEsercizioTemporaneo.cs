/*
 * Describes one row of an error result: an exercise number, an error type, an error id and a
 * message text. Each property is a data member mapped by the Column attribute to a column of the
 * same name. Its setter raises changing and changed notifications around the write, and only when
 * the value differs.
 */
using EntityLib = Pellarex.Common;
using FrameworkCore = Pellarex.EstroAF;
using Pellarex.Enum;
using System.Runtime.Serialization;

namespace Pellarex.Servizi
{
	/// <summary>
	/// Entita relativa all'oggetto EsitoNegativo.RigaErroreEsitoNegativoAggiornamentoEsercizioTemporaneo
	/// </summary>
	[DataContractAttribute(Namespace = "http://www.pellarex.it/entity")]
	public class RigaErroreEsitoNegativoAggiornamentoEsercizioTemporaneo : FrameworkCore.AbstractTempTableItem
	{		
		#region Variables
		/// <summary>
		/// The three numeric fields start at 0 and mMessaggio starts at null until set.
		/// </summary>
		short mEsercizio;
		short mTipoErrore;
		int mIdErrore;
		string mMessaggio;
		#endregion
        #region Properties
        /// <summary>
        /// The Column name repeats the property name as a literal. Renaming the property leaves the
        /// mapped column unchanged unless this string is edited too.
        /// </summary>
        [DataMember]
        [FrameworkCore.Column( Name="Esercizio" )]
        public short Esercizio
        {
                get { return mEsercizio;}
                set
                {
                        // An unchanged value skips both notifications and the write.
                        if (mEsercizio != value)
                        {
                                RaiseNotifyPropertyChanging("Esercizio");
                                mEsercizio= value;
                                RaiseNotifyPropertyChanged("Esercizio");
                        }
                }
        }
        /// <summary>
        /// The error type is a short, while IdErrore below is an int. Values outside the short
        /// range cannot be stored here.
        /// </summary>
        [DataMember]
        [FrameworkCore.Column( Name="TipoErrore" )]
        public short TipoErrore
        {
                get { return mTipoErrore;}
                set
                {
                        if (mTipoErrore != value)
                        {
                                RaiseNotifyPropertyChanging("TipoErrore");
                                mTipoErrore= value;
                                RaiseNotifyPropertyChanged("TipoErrore");
                        }
                }
        }
        [DataMember]
        [FrameworkCore.Column( Name="IdErrore" )]
        public int IdErrore
        {
                get { return mIdErrore;}
                set
                {
                        if (mIdErrore != value)
                        {
                                RaiseNotifyPropertyChanging("IdErrore");
                                mIdErrore= value;
                                RaiseNotifyPropertyChanged("IdErrore");
                        }
                }
        }
        [DataMember]
        [FrameworkCore.Column( Name="Messaggio" )]
        public string Messaggio
        {
                get { return mMessaggio;}
                set
                {
                        // String != compares contents, so assigning equal text held in a different
                        // instance raises no notification. Going from null to any text does count
                        // as a change.
                        if (mMessaggio != value)
                        {
                                RaiseNotifyPropertyChanging("Messaggio");
                                mMessaggio= value;
                                RaiseNotifyPropertyChanged("Messaggio");
                        }
                }
        }
        #endregion	
	}
}
