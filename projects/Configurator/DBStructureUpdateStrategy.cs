/*
 * Lists structure update strategies with implicit values 0 to 2; None is the default.
 */
using Pellarex.EstroAF;
using System;

namespace Configurator
{
    public enum DBStructureUpdateStrategy
    {
        None,
        Comparison,
        Migration
    }
}
