/*
 * Adds two DateTime auto-properties with column names to DocumentMorphingDatiModificabili; unlike
 * the notifying properties elsewhere, setting them raises no change events.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using System;

namespace Pellarex.Acquisti
{
  public class RiordinoDatiModificabili : DocumentMorphingDatiModificabili
  {
    [Pellarex.EstroAF.ColumnAttribute(Name = "DataPresuntaConsegnaRichiesta")]
    public System.DateTime DataPresuntaConsegnaRichiesta
    {
      get;
      set;
    }

    [Pellarex.EstroAF.ColumnAttribute(Name = "DataPresuntaConsegnaConfermata")]
    public System.DateTime DataPresuntaConsegnaConfermata
    {
      get;
      set;
    }
  }
}
