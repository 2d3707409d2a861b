/*
 * Generic list response pairing a meta object of type T with a list of U items.
 */
using System.Collections.Generic;

namespace Dorribex.Services.Core.Model
{
    public class ResponseList<T, U>
    {
        public T meta { get; set; }
        public List<U> objects { get; set; }
    }
}
