/*
 * Carries one commission instalment row. It links IdScadenza, IdRiga, IdAnagrafica and IdDocumento
 * with a TipoDocumento, a percentage and two amounts. Each property stores into its own field and
 * wraps the store in RaiseNotifyPropertyChanging and RaiseNotifyPropertyChanged, only when the
 * value differs. Data members are serialized under the short names A1 to A9, not the property
 * names, while Column keeps the long names. Clone creates a new instance and fills it through
 * EntityMapper.Copy.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Common
{    
    /// <summary>
    ///  Oggetto per il recupero, su intervalli temporali a piacere, dei dati relativi alle provvigioni
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaScadenzaProvvigione : AbstractUpdatableEntity, ICloneable
    {
        /// <summary>
        /// The parameterless constructor sets nothing; Clone uses it to create the copy target
        /// before mapping values in.
        /// </summary>
        public RigaScadenzaProvvigione()
        {

        }

        #region Private member

        /// <summary>
        /// All ids start at 0 on a new instance. Assigning 0 to a fresh row therefore calls no
        /// notification, because the value does not differ.
        /// </summary>
        private int mIdScadenza;
        /// <summary>
        /// NumeroRata is Int16, so an instalment number has to fit within -32768 to 32767.
        /// </summary>
        private Int16 mNumeroRata;
        private Int32 mIdRiga;
        private Int32 mIdAnagrafica;
        /// <summary>
        /// The percentage and both amounts are decimals compared by value. 5.0 and 5.00 count as
        /// equal, so assigning one over the other calls no notification.
        /// </summary>
        private decimal mPercentualeIncidenza;
        private decimal mImportoProvvigione;
        private decimal mImportoProvvigioneVB;
        private TipologiaDocumento mTipoDocumento;
        private int mIdDocumento;
        #endregion

        #region Properties

        /// <summary>
        /// A1
        /// </summary>
        [DataMember(Name = "A1")]
        [Column(Name = "IdScadenza")]
        public int IdScadenza { get { return mIdScadenza; } set { if (mIdScadenza != value) { RaiseNotifyPropertyChanging("IdScadenza"); mIdScadenza = value; RaiseNotifyPropertyChanged("IdScadenza"); } } }

        /// <summary>
        /// A2
        /// </summary>
        [DataMember(Name = "A2")]
        [Column(Name = "NrRata")]
        public Int16 NumeroRata { get { return mNumeroRata; } set { if (mNumeroRata != value) { RaiseNotifyPropertyChanging("NumeroRata"); mNumeroRata = value; RaiseNotifyPropertyChanged("NumeroRata"); } } }

        /// <summary>
        /// A3
        /// </summary>
        [DataMember(Name = "A3")]
        [Column(Name = "IdRiga")]
        public Int32 IdRiga { get { return mIdRiga; } set { if (mIdRiga != value) { RaiseNotifyPropertyChanging("IdRiga"); mIdRiga = value; RaiseNotifyPropertyChanged("IdRiga"); } } }

        /// <summary>
        /// A4
        /// </summary>
        [DataMember(Name = "A4")]
        [Column(Name = "IdAnagrafica")]
        public Int32 IdAnagrafica { get { return mIdAnagrafica; } set { if (mIdAnagrafica != value) { RaiseNotifyPropertyChanging("IdAnagrafica"); mIdAnagrafica = value; RaiseNotifyPropertyChanged("IdAnagrafica"); } } }


        /// <summary>
        /// A5
        /// </summary>
        [DataMember(Name = "A5")]
        [Column(Name = "PercentualeIncidenza")]
        public decimal PercentualeIncidenza { get { return mPercentualeIncidenza; } set { if (mPercentualeIncidenza != value) { RaiseNotifyPropertyChanging("PercentualeIncidenza"); mPercentualeIncidenza = value; RaiseNotifyPropertyChanged("PercentualeIncidenza"); } } }

        /// <summary>
        /// A6
        /// </summary>
        [DataMember(Name = "A6")]
        [Column(Name = "ImportoProvvigione")]
        public decimal ImportoProvvigione { get { return mImportoProvvigione; } set { if (mImportoProvvigione != value) { RaiseNotifyPropertyChanging("ImportoProvvigione"); mImportoProvvigione = value; RaiseNotifyPropertyChanged("ImportoProvvigione"); } } }

        /// <summary>
        /// A7
        /// </summary>
        [DataMember(Name = "A7")]
        [Column(Name = "ImportoProvvigioneVB")]
        public decimal ImportoProvvigioneVB { get { return mImportoProvvigioneVB; } set { if (mImportoProvvigioneVB != value) { RaiseNotifyPropertyChanging("ImportoProvvigioneVB"); mImportoProvvigioneVB = value; RaiseNotifyPropertyChanged("ImportoProvvigioneVB"); } } }

        /// <summary>
        /// A8
        /// </summary>
        [DataMember(Name = "A8")]
        [Column(Name = "TipoDocumento")]
        public TipologiaDocumento TipoDocumento { get { return mTipoDocumento; } set { if (mTipoDocumento != value) { RaiseNotifyPropertyChanging("TipoDocumento"); mTipoDocumento = value; RaiseNotifyPropertyChanged("TipoDocumento"); } } }

        /// <summary>
        /// A9
        /// </summary>
        [DataMember(Name = "A9")]
        [Column(Name = "IdDoc")]
        public int IdDocumento { get { return mIdDocumento; } set { if (mIdDocumento != value) { RaiseNotifyPropertyChanging("IdDocumento"); mIdDocumento = value; RaiseNotifyPropertyChanged("IdDocumento"); } } }
        #endregion

        /// <summary>
        /// Returns a new RigaScadenzaProvvigione that EntityMapper.Copy fills from this one. The
        /// result is typed as object, so callers must cast it back.
        /// </summary>
        public object Clone()
        {
            var copia = new RigaScadenzaProvvigione();
            EntityMapper.Copy(this, copia);
            return copia;
        }
    }
}
