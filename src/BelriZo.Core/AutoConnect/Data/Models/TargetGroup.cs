/*
 * Names a group of targets and gives it equality over its name, its target list and the inherited
 * OwnerId, leaving Id out.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace BelriZo.Core.AutoConnect.Data.Models
{
    public class TargetGroup : Generated, IEquatable<TargetGroup>
    {
        [XmlElement("ID")]
        public string? Id { get; set; }
        public string? Name { get; set; }
        public List<Target>? Targets { get; set; }

        public bool Equals(TargetGroup? other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // object.Equals on the lists falls back to List reference equality, so two groups are
            // equal only when they share one list instance or both lists are null; equal Target
            // items in separate lists do not count.
            return Name == other.Name && object.Equals(Targets, other.Targets) && OwnerId == other.OwnerId;
        }

        public override bool Equals(object? obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            if (obj.GetType() != GetType())
            {
                return false;
            }

            return Equals((TargetGroup)obj);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(Name, Targets, OwnerId);
        }
    }
}
