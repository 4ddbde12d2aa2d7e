using System;
using Pellarex.EstroAF;

namespace Pellarex.Servizi
{
   /// <summary>
   /// Parametri Connettore Esterno
   /// </summary>
   public class ParametriConnettoreTilby
   {
      /// <summary>
      /// Token Bearer
      /// </summary>
      public String Bearer { get; set; }
      /// <summary>
      /// Uri da Configuratore
      /// </summary>
      public String UriDaConfiguratore { get; set; }
      /// <summary>
      /// Identificativo Riga di Configurazione
      /// </summary>
      public Int32 IdRigaConfigurazione { get; set; }
      /// <summary>
      /// Tipo Sincronizzazione
      /// </summary>
      public Pellarex.Enum.TipoSincronizzazioneConnettoreTilby TipoSincronizzazione { get; set; }
      /// <summary>
      /// Ordinamento Esecuzione di Configurazione
      /// </summary>
      public Int32 OrdinamentoEsecuzione { get; set; }
      /// <summary>
      /// Frequenza di Configurazione
      /// </summary>
      public Enum.FrequenzaConnettoreTilby Frequency { get; set; }
   }
}
