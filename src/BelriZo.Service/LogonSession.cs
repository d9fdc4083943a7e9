/*
 * Describes one Windows account built from a WMI property map, with identity defined by SID alone.
 * Equals(object) also requires the exact same runtime type, and the hash code is taken from SID
 * only, so two entries with equal SIDs, or with both SIDs null, count as one.
 */
using System;
using System.Collections.Generic;

namespace BelriZo.Service
{
    
    public class LogonSession : IEquatable<LogonSession>
    {
        /// <summary>
        /// All four keys must be present, and the SIDType value must be non-null with text that
        /// parses as an integer.
        /// </summary>
        public LogonSession(IDictionary<string, object> init)
        {
            this.Name = init["Name"] as string;
            this.Domain = init["Domain"] as string;
            this.SID = init["SID"] as string;
            this.SIDType = Convert.ToInt32(init["SIDType"].ToString());
        }
        
        public bool Equals(LogonSession other)
        {
            if (other is null) return false;
            if (ReferenceEquals(this, other)) return true;
            
            return this.SID == other.SID;
        }

        public override bool Equals(object obj)
        {
            if (obj is null) return false;
            if (ReferenceEquals(this, obj)) return true;
            return obj.GetType() == GetType() && Equals((LogonSession) obj);
        }

        public override int GetHashCode()
        {
            return this.SID?.GetHashCode() ?? 0;
        }

        public override string ToString()
        {
            return $"LogonSession: Name = {this.Name}, Domain = {this.Domain}, SID = {this.SID}, SIDType = {this.SIDType}";
        }

        public string Name { get; set; }
        public string Domain { get; set; }
        public string SID { get; set; }
        public int SIDType { get; set; }
    }
}
