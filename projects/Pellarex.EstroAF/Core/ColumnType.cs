using Pellarex.EstroAF.Core;
using System.Drawing.Design;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Tipo delle colonne
    /// </summary>
    public enum ColumnType
    {
        /// <summary>
        /// Definizione Testo
        /// </summary>
        TextDefinition = 0,

        /// <summary>
        /// Definizione numero intero
        /// </summary>
        IntegerDefinition,

        /// <summary>
        /// Definizione numero decimale
        /// </summary>
        DecimalDefinition,

        /// <summary>
        /// Definizione numero
        /// </summary>
        DoubleDefinition,

        /// <summary>
        /// Definizione boolean
        /// </summary>
        BooleanDefinition,

        /// <summary>
        /// Definizione data
        /// </summary>
        DateDefinition,

        /// <summary>
        /// Definizione per controlli code
        /// </summary>
        CodeDefinition,

        /// <summary>
        /// La colonna viene letta dal valore di una tabella di manutenzione
        /// </summary>
        ComboDefinition,

        /// <summary>
        /// Definizione della colonna come autenticazione utente
        /// </summary>
        ActionDefinition,

        /// <summary>
        /// Definizione della colonna time (estensione di datetime)
        /// </summary>
        TimeDefinition,

        /// <summary>
        /// Definizione della colonna come autocompletamento che legge dalla lista Connessa
        /// </summary>
        AutoCompleteDefinition,

        /// <summary>
        /// Definizione della colonna come selezione di un file e quindi d'importazione in DMS
        /// </summary>
        SelectFileDefinition,

        /// <summary>
        /// Campo modale derivato da quello di consultazione
        /// </summary>
        ModalDefinition,

        /// <summary>
        /// Colonna di selezione (SelectDefinition)
        /// </summary>
        SelectColumn,

        /// <summary>
        /// Combo grafica (GraphicComboDefinition)
        /// </summary>
        GraphComboColumn,
        Empty,

        /// <summary>
        /// Valore di default/non impostato
        /// </summary>
        None = 999,
    }
}
