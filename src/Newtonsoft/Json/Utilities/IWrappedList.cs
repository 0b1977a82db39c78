/*
 * Defines a non-generic list contract with an untyped underlying list property.
 */
namespace Newtonsoft.Json.Utilities
{
    using System.Collections;
    using System.Collections.Generic;

    internal interface IWrappedList : ICollection, IEnumerable, IList
    {
        object UnderlyingList { get; }
    }
}
