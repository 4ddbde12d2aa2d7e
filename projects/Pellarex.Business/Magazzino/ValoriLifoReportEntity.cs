/*
 * Report parameter entity for the LIFO values report, built on CategorieArticoliRptEntity. It
 * holds an article range, a description filter, a warehouse filter and a flag. Every setter raises
 * PropertyChanging, writes the field and raises PropertyChanged only when the value differs. It
 * uses nameof, so the event names follow any property rename. Descrizione and Magazzino carry
 * DataParameter attributes that describe a record-selection condition on a table and field.
 */
using System;
using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Magazzino
{
    [System.Runtime.Serialization.DataContractAttribute(Namespace = "http://www.vendor.example/entity")]
    public class ValoriLifoReportEntity : CategorieArticoliRptEntity
    {
        private string mArticoloDa;
        private string mArticoloA;
        private string mDescrizione;
        private string mMagazzino;
        /// <summary>
        /// This field backs MagazzinoDaAggiornare.
        /// </summary>
        private bool mValoriNonCongruenti;

        /// <summary>
        /// Adds no checks of its own, so validation is whatever the base class does.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);
        }


        /// <summary>
        /// ArticoloDa and ArticoloA are limited to 50 characters and carry no DataParameter
        /// attribute.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [StringLen(50)]
        public string ArticoloDa
        {
            get => mArticoloDa;
            set
            {
                if (mArticoloDa != value)
                {
                    RaiseNotifyPropertyChanging(nameof(ArticoloDa));
                    mArticoloDa = value;
                    RaiseNotifyPropertyChanged(nameof(ArticoloDa));
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        [StringLen(50)]
        public string ArticoloA
        {
            get => mArticoloA;
            set
            {
                if (mArticoloA != value)
                {
                    RaiseNotifyPropertyChanging(nameof(ArticoloA));
                    mArticoloA = value;
                    RaiseNotifyPropertyChanged(nameof(ArticoloA));
                }
            }
        }

        /// <summary>
        /// The attribute names the RecordSelections group, the Descrizione field of
        /// MAGAnagraficaArticoli and a StartsWith operator, with IgnoreIfDefault set for the
        /// default value.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [StringLen(1024)]
        [DataParameter(Group = "RecordSelections", TableName = "MAGAnagraficaArticoli", FieldName = "Descrizione", Operator = Operator.StartsWith, IgnoreIfDefault = true)]
        public string Descrizione
        {
            get => mDescrizione;
            set
            {
                // Setting the same string again raises no events, because string != compares
                // contents.
                if (mDescrizione != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Descrizione));
                    mDescrizione = value;
                    RaiseNotifyPropertyChanged(nameof(Descrizione));
                }
            }
        }


        /// <summary>
        /// Same group as Descrizione, but on MAGMagazzini.CodMag with an Equal operator and a
        /// 10-character limit.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [StringLen(10)]
        [DataParameter(Group = "RecordSelections", TableName = "MAGMagazzini", FieldName="CodMag", Operator =Operator.Equal, IgnoreIfDefault = true)]
        public string Magazzino
        {
            get => mMagazzino;
            set
            {
                if (mMagazzino != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Magazzino));
                    mMagazzino = value;
                    RaiseNotifyPropertyChanged(nameof(Magazzino));
                }
            }
        }

        /// <summary>
        /// NoTemplate marks this flag apart from the filter properties; its value is kept in
        /// mValoriNonCongruenti.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [NoTemplate]
        public bool MagazzinoDaAggiornare
        {
            get => mValoriNonCongruenti;
            set
            {
                // The change check comes before both events, so assigning the current value raises
                // no events.
                if (mValoriNonCongruenti != value)
                {
                    RaiseNotifyPropertyChanging(nameof(MagazzinoDaAggiornare));
                    mValoriNonCongruenti = value;
                    RaiseNotifyPropertyChanged(nameof(MagazzinoDaAggiornare));
                }
            }
        }


    }
}
