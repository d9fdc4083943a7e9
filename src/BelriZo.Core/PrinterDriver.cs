using System;

namespace BelriZo.Core
{
    /// <summary>
    /// Struct with information about a Driver.
    /// </summary>
    [Serializable]
    public struct PrinterDriver
    {
        /// <summary>
        /// Name of the Driver.
        /// </summary>
        public string Name;

        /// <summary>
        /// Version of the Driver.
        /// </summary>
        public int Version;
    }
}
