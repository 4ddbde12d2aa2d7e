/*
 * Supplies a list of card item entities through one parameterless Read call.
 */
using System.Collections.Generic;

namespace Pellarex.EstroAF.Designer
{
    public interface ISelectCardService
    {
        List<CardItemEntity> Read();
    }
}
