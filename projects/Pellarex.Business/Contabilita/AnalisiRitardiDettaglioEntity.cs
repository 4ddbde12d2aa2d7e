/*
 * Carries a set of integers, a string and a TempTable reference across a data contract, with no
 * logic beyond its setters. Each notifying setter returns early when the new value equals the
 * stored field. Otherwise it calls RaiseNotifyPropertyChanging, writes the field, then calls
 * RaiseNotifyPropertyChanged, in that order. Two trailing members are plain auto-properties and
 * bypass this pattern.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Contabilita
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class AnalisiRitardiDettaglioEntity : AbstractModalEntity
    {
        private int mIdAnagrafica;
        private int mMese;
        private int mAnno;
        private string mDettaglioTableName;
        private TempTable mDettaglioRitardi;

        [DataMember]
        public int IdAnagrafica
        {
            get { return mIdAnagrafica; }
            set
            {
                // Equal values return early, so reassigning the current value, such as 0 on a
                // fresh instance, raises neither call.
                if (this.mIdAnagrafica != value)
                {
                    this.RaiseNotifyPropertyChanging(nameof(IdAnagrafica));
                    this.mIdAnagrafica = value;
                    this.RaiseNotifyPropertyChanged(nameof(IdAnagrafica));
                }
            }
        }

        [DataMember]
        public int Mese
        {
            get { return mMese; }
            set
            {
                if (this.mMese != value)
                {
                    this.RaiseNotifyPropertyChanging(nameof(Mese));
                    this.mMese = value;
                    this.RaiseNotifyPropertyChanged(nameof(Mese));
                }
            }
        }

        [DataMember]
        public int Anno
        {
            get { return mAnno; }
            set
            {
                if (this.mAnno != value)
                {
                    this.RaiseNotifyPropertyChanging(nameof(Anno));
                    this.mAnno = value;
                    this.RaiseNotifyPropertyChanged(nameof(Anno));
                }
            }
        }

        [DataMember]
        public string DettaglioTableName
        {
            get { return mDettaglioTableName; }
            set
            {
                // String != compares contents ordinally, so an equal string built elsewhere is
                // ignored, while null and the empty string count as different and are stored.
                if (this.mDettaglioTableName != value)
                {
                    this.RaiseNotifyPropertyChanging(nameof(DettaglioTableName));
                    this.mDettaglioTableName = value;
                    this.RaiseNotifyPropertyChanged(nameof(DettaglioTableName));
                }
            }
        }
        [DataMember]
        public TempTable DettaglioRitardi
        {
            get { return mDettaglioRitardi; }
            set
            {
                if (this.mDettaglioRitardi != value)
                {
                    this.RaiseNotifyPropertyChanging(nameof(DettaglioRitardi));
                    this.mDettaglioRitardi = value;
                    this.RaiseNotifyPropertyChanged(nameof(DettaglioRitardi));
                }
            }
        }
        /// <summary>
        /// PercentualeTassoPassivo and TipoAnalisi are auto-properties: assigning them writes
        /// straight to the backing field and raises neither notification call, unlike every member
        /// above.
        /// </summary>
        [DataMember]
        public decimal PercentualeTassoPassivo { get; set; }
        [DataMember]
        public TipoAnalisiRitardo TipoAnalisi { get; set; }

        /// <summary>
        /// Adds no messages to messageList; none of this class's fields is checked here.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {

        }

        
    }
}
