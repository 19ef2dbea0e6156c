/*
 * Declares a single Execute step that acts on an EntityMetaData instance.
 */
using Ant.SOA.Core.Entities.MetaData;

namespace Ant.SOA.Core.Entities.Filters.SOAFieldAction
{
    internal interface ISOAFieldAction
    {
        void Execute(EntityMetaData meta);
    }
}
