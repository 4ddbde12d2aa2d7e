/*
 * Extension methods that create, add and remove rows on a phase-row collection by casting it to
 * IObservableSlave1N or non-generic IList.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pellarex.Common;
using Pellarex.EstroAF ;

namespace Pellarex.Produzione 
{
	public static class RigheFasiExt
	{
		public static object CreateRow(this IEnumerable<RigaFaseOrdineProduzione> istance)
		{
			return (istance as IObservableSlave1N).CreateRow();
		}

		public static void Add(this IEnumerable<RigaFaseOrdineProduzione> istance, object row)
		{
			(istance as System.Collections.IList).Add(row);
		}
		
		public static void Add(this IEnumerable<RigaFaseOrdineProduzione> istance, object row, int numeroRiga)
		{
			// A position past the current count appends: with 3 rows, numeroRiga 4 goes through
			// the IList overload. Otherwise, insertion at numeroRiga is left to
			// IObservableSlave1N.
			if (numeroRiga > istance.Count())
			{
				istance.Add(row);
			}
			else
			{
				(istance as IObservableSlave1N).Add(row, numeroRiga);
			}
		}

		public static void Remove(this IEnumerable<RigaFaseOrdineProduzione> istance, object row)
		{
			(istance as System.Collections.IList).Remove(row);
		}
	}

}
