/*
 * Holds a commission category whose rate comes either from one fixed percentage or from a scale of
 * rows, chosen by TipoScalaProvvigione, which the constructor starts at Costante. Scalar setters
 * follow the notify-only-on-change pattern, while the two row collections are plain
 * auto-properties that raise no notifications. OnIsValid looks only at the collection matching the
 * current scale type and appends every problem it finds to the message list rather than stopping
 * at the first.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Agenti
{
    [DataContractAttribute(Namespace = "http://www.pellarex.it/entity")]
    public class CategorieProvvigioniEntity : AbstractCardEntity
    {
        private string mCategoriaProvvigione;
        private string mDescrizione;
        private decimal mPercentualeProvvigione;
        private TipoScalaProvvigione mTipoScalaProvvigione;
        public CategorieProvvigioniEntity()
        {
            // Set through the property, so notifications fire only if Costante is not the enum's
            // default value.
            this.TipoScalaProvvigione = TipoScalaProvvigione.Costante;
        }
        #region tags
        [DataMember]
        [Column(Name = "CodCatProvv")]
        public string CategoriaProvvigione
        {
            get { return mCategoriaProvvigione; }
            set
            {
                if (mCategoriaProvvigione != value)
                {
                    base.RaiseNotifyPropertyChanging("CategoriaProvvigione");
                    mCategoriaProvvigione = value;
                    base.RaiseNotifyPropertyChanged("CategoriaProvvigione");
                }
            }
        }
         
        [DataMember]
        [Column(Name = "Descrizione")]
        [Required(Title = "Descrizione")]
        public string Descrizione
        {
            get { return mDescrizione; }
            set
            {
                if (mDescrizione != value)
                {
                    base.RaiseNotifyPropertyChanging("Descrizione");
                    mDescrizione = value;
                    base.RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }
        [DataMember]
        [Column(Name = "PercProvv")]
        public decimal PercentualeProvvigione
        {
            get { return mPercentualeProvvigione; }
            set
            {
                // Decimal equality ignores scale, so setting 5.00 when 5.0 is stored counts as no
                // change and keeps 5.0.
                if (mPercentualeProvvigione != value)
                {
                    base.RaiseNotifyPropertyChanging("PercentualeProvvigione");
                    mPercentualeProvvigione = value;
                    base.RaiseNotifyPropertyChanged("PercentualeProvvigione");
                }
            }
        }
         
        [DataMember]
        [Column(Name = "TipoScalaProvvigione")]
        public TipoScalaProvvigione TipoScalaProvvigione
        {
            get { return mTipoScalaProvvigione; }
            set
            {
                if (mTipoScalaProvvigione != value)
                {
                    base.RaiseNotifyPropertyChanging("TipoScalaProvvigione");
                    mTipoScalaProvvigione = value;
                    base.RaiseNotifyPropertyChanged("TipoScalaProvvigione");
                }
            }
        }
        
        /// <summary>
        /// Rows of the discount-percentage scale; OnIsValid reads them only when the type is
        /// PercentualeSconto.
        /// </summary>
        [DataMember]
        public ObservableSlave1N<RigaScalaSconti> RigheScalaSconti
        {
            get;
            set;
        }
        
        /// <summary>
        /// Rows of the unit-value scale; OnIsValid reads them only when the type is ValoreUnitario.
        /// </summary>
        [DataMember]
        public ObservableSlave1N<RigaScalaValori> RigheScalaValori
        {
            get;
            set;
        }
        #endregion


        protected override void OnIsValid(MessageList messageList)
        {
            // Upper bound of the previous row, carried across the loop; the first row is never
            // compared with it, and the ValoreUnitario branch reuses it for unit values.
            decimal percentualePrecedente = 0;

            switch (this.TipoScalaProvvigione)
            {
                // A constant rate gets no checks: PercentualeProvvigione and both row collections
                // are left as they are.
                case TipoScalaProvvigione.Costante:
                    break;
                case TipoScalaProvvigione.PercentualeSconto:
                    // With a scale the fixed percentage must stay 0; any other value is reported
                    // against PercentualeProvvigione.
                    if (this.PercentualeProvvigione != 0)
                    {
                        messageList.Add(new MessageItem("Non è possibile impostare una percentuale fissa di provvigione", -1, "PercentualeProvvigione", MessageType.Error));
                    }
                    // An empty scale is reported, and the loop below then does nothing.
                    if (this.RigheScalaSconti.Count == 0)
                        messageList.Add(new MessageItem("Impostare almeno una riga valida", -1, MessageType.Error));

                    foreach (RigaScalaSconti item in this.RigheScalaSconti)
                    {
                        // Each row needs Da strictly below A; a row 5 to 5 or 8 to 3 is reported
                        // with its position, IndexOf plus one.
                        if (item.PercentualeScontoDa >= item.PercentualeScontoA)
                        {
                            messageList.Add(new MessageItem("Intervallo non valido alla riga {0}", -1, "ScalaSconti.1", MessageType.Error, new string[] { (this.RigheScalaSconti.IndexOf(item) + 1).ToString() }));
                        }
                        // Rows must rise without touching: for rows 0-10 then 10-20, the second Da
                        // 10 is not above the previous A 10, so an overlap between rows 2 and 1 is
                        // reported; 0-10 then 11-20 passes.
                        if (item.PercentualeScontoDa <= percentualePrecedente && this.RigheScalaSconti.IndexOf(item) != 0)
                        {
                            messageList.Add(new MessageItem("L'intervallo della riga {0} è sovrapposto all'intervallo della riga {1}\n", -1, MessageType.Error,
                                new string[] {
                                    (this.RigheScalaSconti.IndexOf(item) + 1).ToString(),
                                    (this.RigheScalaSconti.IndexOf(item)).ToString()
                                }));
                        }
                        // The bound is updated even when this row was itself invalid, so the next
                        // row is compared with this row's A whatever its Da was.
                        percentualePrecedente = item.PercentualeScontoA;
                    }
                    break;
                case TipoScalaProvvigione.ValoreUnitario:
                    if (this.PercentualeProvvigione != 0)
                    {
                        messageList.Add(new MessageItem("Non è possibile impostare una percentuale fissa di provvigione", -1, "PercentualeProvvigione", MessageType.Error));
                    }
                    if (this.RigheScalaValori.Count == 0)
                        messageList.Add(new MessageItem("Impostare almeno una riga valida", -1, MessageType.Error));

                    foreach (RigaScalaValori item in this.RigheScalaValori)
                    {
                        if (item.ValoreUnitarioDa >= item.ValoreUnitarioA)
                        {
                            messageList.Add(new MessageItem("Intervallo non valido alla riga {0}\n", -1, MessageType.Error, new string[] { (this.RigheScalaValori.IndexOf(item) + 1).ToString() }));
                        }
                        // Same overlap rule on unit values: a row starting at 100 after one ending
                        // at 100 is reported, since 100 is not above 100.
                        if (item.ValoreUnitarioDa <= percentualePrecedente && this.RigheScalaValori.IndexOf(item ) != 0 )
                        {
                            messageList.Add(new MessageItem("L'intervallo della riga {0} è sovrapposto all'intervallo della riga {1}\n", -1, MessageType.Error, 
                                new string[] { 
                                    (this.RigheScalaValori.IndexOf(item) + 1).ToString(),
                                    (this.RigheScalaValori.IndexOf(item)).ToString()
                                }));
                        }
                        percentualePrecedente = item.ValoreUnitarioA;
                    }
                    break;
            }
        }
    }
}
