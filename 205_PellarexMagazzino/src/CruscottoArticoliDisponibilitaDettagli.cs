using System.Runtime.Serialization;

using Pellarex.EstroAF;
namespace Pellarex.Magazzino
{
	/// <summary>
	/// Detail row of the availability panel: the second table of MAGCruscottoArticoli
	/// (DisponibilitaArticoliDettagli), one row per lot, serial number, coordinates and variants.
	/// It carries the same columns as the summary row, whose members it takes.
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class CruscottoArticoliDisponibilitaDettagli : CruscottoArticoliDisponibilita
	{
	}
}
