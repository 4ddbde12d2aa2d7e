/*
 * One row of reminder detail held in a temp table: the reminder type, its description and the
 * amount reminded. Each property maps to a column through the Column attribute, whose Name is
 * spelled out. A renamed property therefore keeps its column, while a changed Name points it at
 * another one.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Solleciti
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaDettaglioSolleciti : AbstractTempTableItem
    {
        /// <summary>
        /// TipoSollecito is an int in this row, while CancellazioneSollecitiEntity holds its filter
        /// of the same name as a short.
        /// </summary>
        private int mTipoSollecito;
        private string mDescrizioneSollecito;
        private decimal mImportoSollecitato;

        #region Public Properties

        ///<summary>
        /// Tipo Sollecito
        ///</summary>
        [DataMember]
        [Column(Name = "TipoSollecito")]
		public int TipoSollecito
		{
			get
			{
				return this.mTipoSollecito;
			}
			set
			{
				if (this.mTipoSollecito != value)
				{
					this.RaiseNotifyPropertyChanging("TipoSollecito");
					this.mTipoSollecito = value;
					this.RaiseNotifyPropertyChanged("TipoSollecito");
				}
			}
		}
          ///<summary>
        /// Descrizione Sollecito
        ///</summary>
        [DataMember]
        [Column(Name = "DescrizioneSollecito")]
		public string DescrizioneSollecito
		{
			get
			{
				return this.mDescrizioneSollecito;
			}
			set
			{
				if (this.mDescrizioneSollecito != value)
				{
					this.RaiseNotifyPropertyChanging("DescrizioneSollecito");
					this.mDescrizioneSollecito = value;
					this.RaiseNotifyPropertyChanged("DescrizioneSollecito");
				}
			}
		}
          ///<summary>
        /// Importo Sollecitato
        ///</summary>
        [DataMember]
        [Column(Name = "ImportoSollecitato")]
		public decimal ImportoSollecitato
		{
			get
			{
				return this.mImportoSollecitato;
			}
			set
			{
				// Decimal comparison ignores trailing zeros, so assigning 5.50 over 5.5 raises no
				// notification and is not stored.
				if (this.mImportoSollecitato != value)
				{
					this.RaiseNotifyPropertyChanging("ImportoSollecitato");
					this.mImportoSollecitato = value;
					this.RaiseNotifyPropertyChanged("ImportoSollecitato");
				}
			}
		}
          #endregion
    }
}
