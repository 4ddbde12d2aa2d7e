/*
 * Represents one row linked to a document by IdDocumento and IdRiga. It carries a registration
 * date, IdAnagrafica, a currency code, two amounts and ServizioPrepagato, all as change-notifying
 * properties marked for data-contract serialization and column storage. ICloneable is met by
 * Clone, which builds a fresh instance and lets EntityMapper.Copy fill it from this one.
 */
using System;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Vendite
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaPrepagati : AbstractUpdatableEntity, ICloneable
    {
        /// <summary>
        /// Unlike RigaDocumentoPackingList.IdDocumento, this one is a DataMember and is serialized;
        /// its column is IdDoc.
        /// </summary>
        private int mIdDocumento;
        [DataMember]
        [Column(Name = "IdDoc")]
        public int IdDocumento
        {
            get => mIdDocumento;
            set
            {
                if (mIdDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("IdDocumento");
                    mIdDocumento = value;
                    this.RaiseNotifyPropertyChanged("IdDocumento");
                }
            }
        }

        private int mIdRiga;
        [DataMember]
        [Column(Name = "IdRiga")]
        public int IdRiga
        {
            get => mIdRiga;
            set
            {
                if (mIdRiga != value)
                {
                    this.RaiseNotifyPropertyChanging("IdRiga");
                    mIdRiga = value;
                    this.RaiseNotifyPropertyChanged("IdRiga");
                }
            }
        }

        /// <summary>
        /// DateTime inequality ignores Kind, so reassigning the same instant with another Kind
        /// raises no events; an unassigned value is DateTime.MinValue.
        /// </summary>
        private DateTime mDataRegistrazione;
        [DataMember]
        [Column(Name = "DataRegistrazione")]
        public DateTime DataRegistrazione
        {
            get => mDataRegistrazione;
            set
            {
                if (mDataRegistrazione != value)
                {
                    this.RaiseNotifyPropertyChanging("DataRegistrazione");
                    mDataRegistrazione = value;
                    this.RaiseNotifyPropertyChanged("DataRegistrazione");
                }
            }
        }

        private int mIdAnagrafica;
        [DataMember]
        [Column(Name = "IdAnagrafica")]
        public int IdAnagrafica
        {
            get => mIdAnagrafica;
            set
            {
                if (mIdAnagrafica != value)
                {
                    this.RaiseNotifyPropertyChanging("IdAnagrafica");
                    mIdAnagrafica = value;
                    this.RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }

        /// <summary>
        /// The property Divisa is stored under the column CodDivisa, so anything that refers to the
        /// column must use that name.
        /// </summary>
        private string mDivisa;
        [DataMember]
        [Column(Name = "CodDivisa")]
        public string Divisa
        {
            get => mDivisa;
            set
            {
                if (mDivisa != value)
                {
                    this.RaiseNotifyPropertyChanging("Divisa");
                    mDivisa = value;
                    this.RaiseNotifyPropertyChanged("Divisa");
                }
            }
        }

        /// <summary>
        /// Importo and ImportoVB are separate stored amounts; nothing here derives one from the
        /// other or checks that they agree. Decimal equality ignores scale, so changing 10.0 to
        /// 10.00 raises no events.
        /// </summary>
        private decimal mImporto;
        [DataMember]
        [Column(Name = "Importo")]
        public decimal Importo
        {
            get => mImporto;
            set
            {
                if (mImporto != value)
                {
                    this.RaiseNotifyPropertyChanging("Importo");
                    mImporto = value;
                    this.RaiseNotifyPropertyChanged("Importo");
                }
            }
        }

        private decimal mImportoVB;
        [DataMember]
        [Column(Name = "ImportoVB")]
        public decimal ImportoVB
        {
            get => mImportoVB;
            set
            {
                if (mImportoVB != value)
                {
                    this.RaiseNotifyPropertyChanging("ImportoVB");
                    mImportoVB = value;
                    this.RaiseNotifyPropertyChanged("ImportoVB");
                }
            }
        }

        /// <summary>
        /// A free string with no validation, and null is accepted.
        /// </summary>
        private string mServizioPrepagato;
        [DataMember]
        [Column(Name = "ServizioPrepagato")]
        public string ServizioPrepagato
        {
            get => mServizioPrepagato;
            set
            {
                if (mServizioPrepagato != value)
                {
                    this.RaiseNotifyPropertyChanging("ServizioPrepagato");
                    mServizioPrepagato = value;
                    this.RaiseNotifyPropertyChanged("ServizioPrepagato");
                }
            }
        }

        /// <summary>
        /// Returns object, as ICloneable requires, so callers cast the result to RigaPrepagati. The
        /// new instance starts with default fields and holds only what EntityMapper.Copy transfers
        /// from this row.
        /// </summary>
        public object Clone()
        {
            RigaPrepagati rigaClone = new RigaPrepagati();
            EntityMapper.Copy(this, rigaClone);
            return rigaClone;
        }
    }
}
