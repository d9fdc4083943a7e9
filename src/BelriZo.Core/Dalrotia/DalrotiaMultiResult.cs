/*
 * Wraps list responses whose items sit under the JSON "results" key.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace BelriZo.Core.Dalrotia
{
    [Serializable]
    class DalrotiaMultiResult<T>
    {
        [JsonProperty(PropertyName = "results")]
        public IEnumerable<T> Results { get; set; }
    }
}
