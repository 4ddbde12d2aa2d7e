/*
 * Declares two contracts for entities holding an ExtensionsStorage: one set up from
 * FieldColumnInfo definitions, the other pairing the storage with settable DataParameters.
 */
using System.Collections.Generic;

namespace Pellarex.EstroAF.Core
{
    public interface IEntityExtensions
    {
        void Create(List<FieldColumnInfo> definitions);

        ExtensionsStorage Extensions { get; }

        IList<FieldColumnInfo> Definitions { get; }

        bool IsExtended { get; }
    }

    public interface IAutoBindableEntity
    {
        ExtensionsStorage Extensions { get; }

        DataParameters EngineParameters { get; set; }
    }
}
