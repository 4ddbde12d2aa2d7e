/*
 * Maps one budget row, with its id, owning budget id and two level values, to columns by name. The
 * accessors only read and write their fields, with no notifications or checks.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Statistiche
{
	[DataContract(Namespace = EntityHelper.NAMESPACE)]
	public partial class RigaBudget
	{
		public RigaBudget()
		{
		}

		private int mIdRiga;
		[DataMember]
		[Column(Name = "IdRiga")]
		public int IdRiga
		{
			get { return mIdRiga; }
			set { mIdRiga = value; }
		}

		private int mIdBudget;
		[DataMember]
		[Column(Name = "IdBudget")]
		public int IdBudget
		{
			get { return mIdBudget; }
			set { mIdBudget = value; }
		}

		/// <summary>
		/// The property is named PrimoLivello but maps to the column ValorePrimoLivello, and
		/// SecondoLivello likewise maps to ValoreSecondoLivello.
		/// </summary>
		private string mPrimoLivello;
		[DataMember]
		[Column(Name = "ValorePrimoLivello")]
		public string PrimoLivello
		{
			get { return mPrimoLivello; }
			set { mPrimoLivello = value; }
		}

		private string mSecondoLivello;
		[DataMember]
		[Column(Name = "ValoreSecondoLivello")]
		public string SecondoLivello
		{
			get { return mSecondoLivello; }
			set { mSecondoLivello = value; }
		}
	}
}
