using System;
using System.Runtime.ExceptionServices;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF
{
	/// <summary>
	/// Rappresenta uno dei possibili risultati di un Quick Insert
	/// </summary>
	public class QuickInsertResult
	{
		/// <summary>
		/// Chiave primaria del risultato.
		/// </summary>
		public Object PkValue { get; set; }
		/// <summary>
		/// Testo descrittivo del risultato (verrà assegnato al campo in editing).
		/// </summary>
		public String EditValue { get; set; }
		/// <summary>
		/// Testo descrittivo del risultato visibile
		/// </summary>
		public String LabelValue { get; set; }
	}

	/// <summary>
	/// Factory per l'invoker di Quick Insert.
	/// </summary>
	public static class QuickInsertInvokerProvider
	{
		/// <summary>
		/// Riferimento all'invoker per il lato ClientEngine, con un nome completo specificato.
		/// </summary>
		/// <returns></returns>
		public static IQuickInsertInvoker Create(String quickInsertQualifiedName)
		{
			try
			{
				// An instance that does not implement IQuickInsertInvoker comes back as null
				// rather than throwing.
				return TypeHelper.Create(quickInsertQualifiedName) as IQuickInsertInvoker;
			}
			catch (Exception ex)
			{
				// This throws a wrapper that carries the creation failure as its inner exception.
				ExceptionDispatchInfo.Capture(new Exception("Non è possibile creare una istanza di IQuickInsertInvoker", ex)).Throw();
				// This is never reached, since Throw always throws. It only gives this path a
				// return value.
				return null;
			}
		}
	}
}
