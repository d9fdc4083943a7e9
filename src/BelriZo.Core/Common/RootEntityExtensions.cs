/*
 * Reads and updates a per-user hash string in the root entity's Metadata list, under the key
 * "UserHash:" followed by the user identifier. Reading gives null when the list, the key or its
 * value is missing; storing creates the list first if needed.
 */
using System.Collections.Generic;
using System.Linq;
using BelriZo.Core.AutoConnect.Data.Models;

namespace BelriZo.Core.Common
{
    /// <summary>
    /// Keeps the hash of a user's last written data in the database itself, as a Metadata entry.
    /// </summary>
    public static class RootEntityExtensions
    {
        private static string UserHashKey(string userIdentifier) => $"UserHash:{userIdentifier}";

        public static string? GetStoredUserHash(this RootEntity root, string userIdentifier)
        {
            return root.Metadata?.FirstOrDefault(e => e.Key == UserHashKey(userIdentifier))?.Value;
        }

        public static void StoreUserHash(this RootEntity root, string userIdentifier, string hash)
        {
            root.Metadata ??= new List<MetadataElement>();
            var element = root.Metadata.FirstOrDefault(e => e.Key == UserHashKey(userIdentifier));
            // Only the first element with a matching key is updated, and a new element is added
            // only when none matches.
            if (element == null)
            {
                element = new MetadataElement { Key = UserHashKey(userIdentifier) };
                root.Metadata.Add(element);
            }

            element.Value = hash;
        }
    }
}
