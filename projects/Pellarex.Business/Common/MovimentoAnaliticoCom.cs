/*
 * Serializable entity that pairs a header with an observable list of lines, raises change
 * notifications when either is replaced by a different instance, and derives header totals from
 * the lines. CalcoloTotaleMovimento overwrites MovimentoVB and ScostamentoVB, so call it after the
 * lines change.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Common
{
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class MovimentoAnaliticoCom : AbstractUpdatableEntity
    {
        #region Campi

        private TestaMovimentoAnaliticoComCollegatoEntity mTesta;
        private ObservableList<RigaMovimentoAnaliticoComCollegatoEntity> mRighe;

        #endregion

        #region Costruttori

        public MovimentoAnaliticoCom()
        {
            // Both members start non-null, so the total calculation works on a new instance.
            this.Testa = new TestaMovimentoAnaliticoComCollegatoEntity();
            this.Righe = new ObservableList<RigaMovimentoAnaliticoComCollegatoEntity>();
        }
        #endregion

        #region Proprietà

        [DataMember(Name = "MACom01")]
        public TestaMovimentoAnaliticoComCollegatoEntity Testa
        {
            get { return this.mTesta; }
            set
            {
                // The object casts force a reference comparison, so only assigning another
                // instance notifies; editing the current header raises nothing here.
                if ((object)this.mTesta != (object)value)
                {
                    this.RaiseNotifyPropertyChanging("Testa");
                    this.mTesta = value;
                    this.RaiseNotifyPropertyChanged("Testa");
                }
            }
        }

        [DataMember(Name = "MACom02")]
        public ObservableList<RigaMovimentoAnaliticoComCollegatoEntity> Righe
        {
            get { return this.mRighe; }
            set
            {
                if ((object)this.mRighe != (object)value)
                {
                    this.RaiseNotifyPropertyChanging("Righe");
                    this.mRighe = value;
                    this.RaiseNotifyPropertyChanged("Righe");
                }
            }
        }

        #endregion

        /// <summary>
        /// Calcolare totale movimento
        /// </summary>
        public void CalcoloTotaleMovimento()
        {
            // Negative totals become positive, e.g. -100 becomes 100.
            Testa.TotaleImportoVB = Math.Abs(Testa.TotaleImportoVB);

            // Empty Righe gives 0. Example: lines summing to -80 give ScostamentoVB = 100 - 80 =
            // 20.
            Testa.MovimentoVB = Righe.Sum(r => r.CostoVB + r.RicavoVB);
            Testa.ScostamentoVB = Testa.TotaleImportoVB - Math.Abs(Testa.MovimentoVB);
        }

    }
}
