/*
 * Gathers the whole configuration tree in one object: remote settings, metadata, and lists of
 * matching rows, server and address groups, targets, profiles, capabilities and filters. Every
 * list may be null, so readers must handle a missing list apart from an empty one.
 */
using System.Collections.Generic;

namespace BelriZo.Core.AutoConnect.Data.Models
{
    public class RootEntity
    {
        public RemoteConfig? RemoteConfig { get; set; }
        public List<MetadataElement>? Metadata { get; set; }
        public List<MatchingMapAdditionalPrinters>? MapList { get; set; }
        public List<MatchingDynamicPrinterMatrix>? DpmList { get; set; }
        public List<ServerAddressGroup>? ServerAddressList { get; set; }
        public List<AddressRangeGroup>? AddressRangeList { get; set; }
        public List<TargetGroup>? TargetList { get; set; }
        public List<ProfileEntry>? ProfileList { get; set; }
        public List<CapabilitiesEntry>? CapabilitiesList { get; set; }
        public List<FilterMapAdditionalPrinters>? FilterMapList { get; set; }
        public List<FilterDynamicPrinterMatrix>? FilterDpmList { get; set; }
    }
}
