/*
 * Defines a non-generic list contract that also exposes an underlying collection as an object.
 */
namespace Newtonsoft.Json.Utilities
{
    using System.Collections;
    using System.Collections.Generic;

    internal interface IWrappedCollection : ICollection, IEnumerable, IList
    {
        object UnderlyingCollection { get; }
    }
}
