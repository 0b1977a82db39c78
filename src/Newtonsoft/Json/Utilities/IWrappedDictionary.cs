/*
 * Defines a non-generic dictionary contract that also exposes an underlying dictionary as an
 * object.
 */
namespace Newtonsoft.Json.Utilities
{
    using System.Collections;
    using System.Collections.Generic;

    internal interface IWrappedDictionary : ICollection, IEnumerable, IDictionary
    {
        object UnderlyingDictionary { get; }
    }
}
