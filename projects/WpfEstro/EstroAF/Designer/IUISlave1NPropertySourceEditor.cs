/*
 * Contract for an editor opened with a property source string and exposing PropertySource.
 */
using System;

namespace Pellarex.EstroAF.Designer
{
    public interface IUISlave1NPropertySourceEditor
    {
        String PropertySource { get; }

        void Open(String propertySource);
    }
}
