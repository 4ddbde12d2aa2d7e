/*
 * Defines per-row validation rules. RowValidation<T> pairs a predicate with a message builder
 * typed on the row, and casts each untyped IUpdatableEntity it receives to T before calling them.
 * RowValidations collects rules for enumeration.
 */
using System;
using System.Collections.Generic;


namespace Pellarex.EstroAF
{
	public class RowValidation<T> : IRowValidation
		where T : IUpdatableEntity, IFieldAccessor
	{
		public Predicate<T> Predicate { get; set; }

		public Func<T, string, MessageItem> Message { get; set; }

		bool IRowValidation.Evaluate(IUpdatableEntity row)
		{
			return Predicate((T)row);
		}

		MessageItem IRowValidation.GetMessage(IUpdatableEntity row, string position)
		{
			return Message((T)row, position);
		}
	}

	public class RowValidations : IEnumerable<IRowValidation>
	{
		public IEnumerator<IRowValidation> GetEnumerator() { return mList.GetEnumerator(); }

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return mList.GetEnumerator(); }

		internal IList<IRowValidation> List { get { return mList; } }

		public void Add(IRowValidation rule)
		{
			mList.Add(rule);
		}

		private List<IRowValidation> mList = new List<IRowValidation>();
	}
}
