using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using BelriZo.Core.AutoConnect.Data.Models;
using BelriZo.Core.AutoConnect.Data.Retriever;

namespace BelriZo.Core.AutoConnect.Data
{
    /// <summary>
    /// The AutoConnect database of a data source as a RootEntity, and its XML form.
    /// </summary>
    public class AutoConnectDataModel
    {
        private static readonly XmlSerializer Serializer = new XmlSerializer(typeof(RootEntity));
        private readonly IDataSource _dataSource;

        public AutoConnectDataModel(IDataSource dataSource)
        {
            _dataSource = dataSource;
        }

        /// <summary>
        /// Reads and deserializes the database; null when the source holds none yet.
        /// </summary>
        public async Task<RootEntity?> GetValueAsync(CancellationToken cancellationToken)
        {
            var structure = await _dataSource.GetDatabaseStructure();
            if (string.IsNullOrWhiteSpace(structure))
            {
                return null;
            }

            using var reader = new StringReader(structure);
            return (RootEntity?)Serializer.Deserialize(reader);
        }

        /// <summary>
        /// Writes the whole entity, every list included, as indented UTF-8 XML. XmlSerializer
        /// writes the Comment of the Generated base first; in the database it closes each row.
        /// </summary>
        public static string SerializeDeep(RootEntity entity)
        {
            var document = new XDocument();
            using (var writer = document.CreateWriter())
            {
                Serializer.Serialize(writer, entity);
            }

            foreach (var comment in document.Descendants("Comment").Where(e => e.PreviousNode == null).ToList())
            {
                var row = comment.Parent!;
                comment.Remove();
                row.Add(comment);
            }

            using var stream = new MemoryStream();
            using (var writer = XmlWriter.Create(stream, new XmlWriterSettings { Indent = true, Encoding = new UTF8Encoding(false) }))
            {
                document.Save(writer);
            }

            return Encoding.UTF8.GetString(stream.ToArray());
        }

        public static string HashOf(string value)
        {
            return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(value)));
        }
    }
}
