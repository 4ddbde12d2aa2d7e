/*
 * Report parameters for the item registry report. It extends the category report entity with an
 * item code range and a description filter. ArticoloDa and ArticoloA both take their input from
 * the registry's Articolo property. Descrizione maps from its Descrizione property and is also a
 * record selection on MAGAnagraficaArticoli. DmsReportAttachment links the produced report to the
 * item named by the lower bound of the range.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Anagrafiche
{
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class AnagraficaArticoliReportEntity : Pellarex.Common.CategorieArticoliRptEntity
    {
        private string mArticoloDa;
        private string mArticoloA;
        private string mDescrizione;

        /// <summary>
        /// Lower bound of the item range, capped at 50 characters; it also supplies the
        /// attachment's PkLink.
        /// </summary>
        [DataMember]
        [MapInputProperty(SourcePropertyName = nameof(AbstractAnagraficaArticolo.Articolo))]
        [StringLen(50)]
        public string ArticoloDa
        {
            get { return mArticoloDa; }
            set
            {
                // Both events fire only on a real change, and the changing event is raised while
                // the old code is still stored.
                if (mArticoloDa != value)
                {
                    RaiseNotifyPropertyChanging(nameof(ArticoloDa));
                    mArticoloDa = value;
                    RaiseNotifyPropertyChanged(nameof(ArticoloDa));
                }
            }
        }

        /// <summary>
        /// Upper bound of the range, with the same source property and the same 50-character cap as
        /// ArticoloDa.
        /// </summary>
        [DataMember]
        [MapInputProperty(SourcePropertyName = nameof(AbstractAnagraficaArticolo.Articolo))]
        [StringLen(50)]
        public string ArticoloA
        {
            get { return mArticoloA; }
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
        /// Uses Operator.Like instead of Operator.NoOperator, the only selection in this file matched
        /// that way.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "RecordSelections", TableName = "MAGAnagraficaArticoli", FieldName = AbstractAnagraficaArticolo.Descrizione, Operator = Operator.Like, IgnoreIfDefault = true)]
		[MapInputProperty(SourcePropertyName = nameof(AbstractAnagraficaArticolo.Descrizione))]
		[StringLen(1024)]
		public string Descrizione
        {
            get { return mDescrizione; }
            set
            {
                if (mDescrizione != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Descrizione));
                    mDescrizione = value;
                    RaiseNotifyPropertyChanged(nameof(Descrizione));
                }
            }
        }

		/// <summary>
		/// ArticoloA plays no part in the link, and if ArticoloDa was never set, PkLink is null.
		/// Example: ArticoloDa "A001" gives ItemName "AnagraficaArticoli" and PkLink "A001".
		/// </summary>
		public override DmsReportAttachment DmsReportAttachment()
		{
			return new DmsReportAttachment()
			{
				ItemName = "AnagraficaArticoli",
				PkLink = this.ArticoloDa,
			};
		}
	}
}
