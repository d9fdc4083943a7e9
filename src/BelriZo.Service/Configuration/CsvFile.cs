/*
 * Reads and rewrites a comma-separated config file whose fields are matched to names by position,
 * with the name order fixed by the constructor. GetFromFile parses the whole file and looks up one
 * name. Persist parses the file again, replaces one field and writes every named field back. When
 * the file is missing, both methods log an error and leave it alone, and neither ever creates it.
 */
using Serilog;
using System;
using System.Linq;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using System.Collections.Specialized;
using System.Threading.Tasks;

namespace BelriZo.Service.Configuration
{
    public class CsvFile : IFileSource
    {
        private readonly string _fileName;
        private readonly string[] _valueNames;

        public CsvFile(string fileName, params string[] valueNames)
        {
            _fileName = fileName;
            _valueNames = valueNames;
        }

        public async Task<T> GetFromFile<T>(string valueName, T defaultValue, CancellationToken cancellationToken)
            where T : class
        {
            if (!File.Exists(_fileName))
            {
                Log.Error("Csv config file {FileName} does not exist. Returning default value for {ValueName} (-> {DefaultValue})", _fileName, valueName, defaultValue);
                return defaultValue;
            }

            await using var sourceFile = File.OpenRead(_fileName);
            var content = await new StreamReader(sourceFile).ReadToEndAsync();
            // Captures each field without its optional quotes; a field can't itself hold a comma,
            // quote or line break. The pattern can also match empty text, so extra empty values
            // may follow the real ones.
            var regex = new Regex("\"?([^,\"\r\n]*)\"?,?");
            var values = regex
                .Matches(content)
                .Select(e => e.Groups[1].Value)
                .ToArray();

            var namedValues = new OrderedDictionary();
            // Fields pair with names by position, and only up to the shorter list. For example,
            // names (Host, Port) and the text "a","b" give the matches a, b and a trailing empty
            // one, so Host=a and Port=b. A name repeated in the constructor makes Add throw.
            for (var i = 0; i < Math.Min(_valueNames.Length, values.Length); i++)
            {
                namedValues.Add(_valueNames[i], values[i]);
            }

            // Returns the default when the name is unknown or lies beyond the parsed fields, and
            // also when the stored string can't be cast to T.
            return (namedValues.Contains(valueName) ? namedValues[valueName] : null) as T ?? defaultValue;
        }

        public async Task Persist<T>(string valueName, T value, CancellationToken cancellationToken)
            where T : class
        {
            if (!File.Exists(_fileName))
            {
                Log.Error(
                    "Csv config file {FileName} does not exist. Cannot persist value for {ValueName} (-> {Value})",
                    _fileName, valueName, value);
                return;
            }

            string content;
            // The read stream is closed here, before File.Create below truncates the same file and
            // reopens it.
            await using (var sourceFile = File.OpenRead(_fileName))
            {
                content = await new StreamReader(sourceFile).ReadToEndAsync();
            }

            var regex = new Regex("\"?([^,\"\r\n]*)\"?,?");
            var values = regex
                .Matches(content)
                .Select(e => e.Groups[1].Value)
                .ToArray();

            await using var targetFile = File.Create(_fileName);
            await using var writer = new StreamWriter(targetFile);
            var count = Math.Min(_valueNames.Length, values.Length);
            for (var i = 0; i < count; i++)
            {
                var name = _valueNames[i];
                var val = values[i];

                // Each field is written in quotes, with commas between fields and no trailing line
                // break. Fields past the named ones are dropped, and a null value becomes an empty
                // field.
                await writer.WriteAsync($"\"{(name == valueName ? Convert.ToString(value) : val)}\"");
                if (i + 1 < count)
                {
                    await writer.WriteAsync(",");
                }
            }

            await writer.FlushAsync();
        }
    }
}
