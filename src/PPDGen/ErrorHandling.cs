/*
 * Numbered error codes for the PPD generator, each paired with user-facing text in a [Description]
 * attribute that can be read at run time through reflection. Success is 0, and the failure codes
 * run from 129 upward.
 */
using System.Reflection;
using Serilog;
using System.ComponentModel;

namespace PPDGen
{
    internal static class ErrorHandling
    {

        internal enum ErrCodes : uint
        {
            [Description("Error 0: Success!")]
            PPDGEN_ERROR_SUCCESS = 0,

            [Description("Error 129: Failed to read JSON file.")]
            PPDGEN_ERROR_READ_JSON = 129,

            [Description("Error 130: An empty JSON file.")]
            PPDGEN_ERROR_EMPTY_JSON = 130,

            [Description("Error 131: Failed to deserialize JSON file.")]
            PPDGEN_ERROR_JSON_DESERIALIZER = 131,

            [Description("Error 132: Missing Paper Sizes. PPD does not generated.")]
            PPDGEN_ERROR_PAPERSIZE_MISSING = 132,

            /// <summary>
            /// This member has no explicit value, so C# gives it the previous member plus one: 132
            /// + 1 = 133.
            /// </summary>
            [Description("Error 133: Duplicate ID")]
            PPDGEN_ERROR_DIPLICATE_ID,

            [Description("Error 134: The Resolution value is invlid.")]
            PPDGEN_ERROR_INVALID_RESOLUTION = 134,

            [Description("Error 135: Some data is missing.")]
            PPDGEN_ERROR_MISSING_DATA = 135,

            [Description("Error 136: Reserver error message 1.")]
            PPDGEN_ERROR_RESERVED_1 = 136,

            [Description("Error 137: Reserver error message 2.")]
            PPDGEN_ERROR_RESERVED_2 = 137,

            [Description("Error 138: Unknown Error!")]
            PPDGEN_ERROR_UNKNOWN = 144

        }
    }
}
