/*
 * Rebuilds one user's share of a printer-routing structure. First it fills in any missing lists
 * and default rows, and drops the target, map and dynamic-matrix entries that this user owns. It
 * then adds, for each printer, a target group and a wildcard map entry, plus a capabilities entry
 * when the printer reports capabilities. When local printing is enabled it also adds two wildcard
 * matrix rows. Finally it sorts every list, renumbers map orders, shifts negative matrix orders to
 * the front and prunes orphaned target groups and capabilities, stamping each new entry with the
 * owner, generator version and assembly version.
 */
using Newtonsoft.Json;
using Serilog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BelriZo.Core.AutoConnect.Data.Models;
using BelriZo.Core.Dalrotia;

namespace BelriZo.Core
{
    public class AutoConnectDataGenerator
    {
        /// <summary>
        /// Written as GeneratorVersion on every entry this class creates, next to the assembly
        /// version string.
        /// </summary>
        public const int GeneratorVersion = 1;

        public static string AssemblyVersion
        {
            get
            {
                // Returns the first 4 parts. This means, we won't detect non-compatible versions
                // with only patch or build changes, but deployment engine is able to detect such
                // changes and will deploy new data
                return Assembly.GetAssembly(typeof(AutoConnectDataGenerator))
                               .GetName().Version.ToString(4);
            }
        }

        /// <summary>
        /// Mutates and returns the given root, or a new one when it is null; settings and printers
        /// are dereferenced without null checks, so both must be non-null. userIdentifier serves
        /// both as OwnerId and as UserOrGroupName of generated rows, so a rerun for the same user
        /// replaces that user's rows.
        /// </summary>
        public RootEntity GenerateFrom(RootEntity globalEntity,
                                       GeneralSettings settings,
                                       IDictionary<DalrotiaConnector, IEnumerable<DalrotiaPrinter>> printers,
                                       string userIdentifier)
        {
            if (globalEntity == null)
            {
                Log.Warning("Database structure is null. Creating new one...");
            }

            var root = globalEntity ?? new RootEntity();
            var assemblyVersion = AssemblyVersion;

            // Must run before the removals and HashSet copies below, which read these lists and
            // would fail on a null one.
            EnsureValidity(root);
            // Only target, map and matrix entries are removed here; this user's old capabilities
            // stay until RemoveOrphaned drops the ones no longer referenced.
            RemoveUsersEntries(root, userIdentifier);

            // Render settings -> root.RemoteConfig.Global.PrinterSelfService
            // Activate 'self-service' printing (so printers can be installed) - 0 = disabled, 1 = enabled
            root.RemoteConfig.Global.PrinterSelfService = settings.SelfService ? 1 : 0;

            // Always use new HashSets for generating the entries
            // this way we make sure no duplicates are in it and
            // if we want to re-use it, we will have a working
            // reference (and not a depleted fresh one with void
            // references in it)

            var mapList = new HashSet<MatchingMapAdditionalPrinters>(root.MapList);
            // Duplicate detection in these sets follows the entry types' own Equals and
            // GetHashCode.
            var dpmList = new HashSet<MatchingDynamicPrinterMatrix>(root.DpmList);
            var capabilitiesList = new HashSet<CapabilitiesEntry>(root.CapabilitiesList);
            var targetList = new HashSet<TargetGroup>(root.TargetList);

            // Generate printers
            foreach (var connPrinters in printers)
            {
                foreach (var p in connPrinters.Value)
                {
                    // Handle capabilities
                    string capsRef = p.Properties?.Capabilities == null ? null : Guid.NewGuid().ToString("D");

                    if (capsRef != null)
                    {
                        var capsEntry = new CapabilitiesEntry()
                        {
                            Id = capsRef,
                            OwnerId = userIdentifier,
                            GeneratorVersion = GeneratorVersion,
                            Version = assemblyVersion,
                            CapabilitiesData = JsonConvert.SerializeObject(p.Properties)
                        };

                        // Add returns false when an equal entry is already in the set; since a set
                        // holds no two equal entries, Single finds exactly that one and its
                        // existing Id is reused.
                        if (!capabilitiesList.Add(capsEntry))
                        {
                            // We have a caps-entry. Maybe even a completely identical one that we want to skip.
                            // Although later on, we would anyway deduplicate, we should use the newly added entries' unique id.
                            // If it is a new entry, use the added one, else we use the one from the pre-populated Hashset
                            // This makes removal of old entries easier!
                            capsRef = capabilitiesList.Single(ce => ce.Equals(capsEntry)).Id;
                        }
                    }

                    // Falls back to the model name when there is no readable driver name, e.g.
                    // model "X" gives "X||TP Output Gateway".
                    var driverString = (p.Driver?.ReadableName ?? p.ModelName) + "||TP Output Gateway";
                    // Example: driver "X||TP Output Gateway", TPUID "u1", TpId 5 and name "P1"
                    // give "X||TP Output Gateway!CS_EFA_u1_5:!P1". This string is both the group
                    // Name and the map's TargetGroupReference, the link that RemoveOrphaned
                    // checks.
                    var targetString = $"{driverString}!{GeneratePortName(p, connPrinters.Key.TPUID)}!{p.Name}";
                    Log.Debug("Using {ModelName} as driver value for printer {PrinterName}", driverString, p.Name);

                    targetList.Add(new TargetGroup()
                    {
                        OwnerId = userIdentifier,
                        GeneratorVersion = GeneratorVersion,
                        Version = assemblyVersion,
                        Name = targetString,
                        Targets = new List<Target>()
                            {
                                new Target()
                                {
                                    SessionPrinterName = p.Name,
                                    PrinterModel = p.ModelName,
                                    TargetString = targetString,
                                    IsDefaultPrinter = 1,
                                    PrinterLocation = p.Location,
                                    CapabilitiesID = capsRef
                                }
                            }
                    });

                    // One map entry per printer, matching any address range, client and MAC, but
                    // only this user.
                    mapList.Add(new MatchingMapAdditionalPrinters()
                    {
                        OwnerId = userIdentifier,
                        GeneratorVersion = GeneratorVersion,
                        Version = assemblyVersion,
                        AddressRangeGroupReference = "%",
                        ClientName = "%",
                        MacAddress = "%",
                        UserOrGroupName = userIdentifier,
                        TargetGroupReference = targetString
                    });
                }
            } // foreach: printers

            // The orders -2 and -1 are negative so that ReorderedDynamicPrinterMatrix moves these
            // two rows ahead of all existing ones.
            if (settings.LocalPrinting)
            {
                dpmList.Add(new MatchingDynamicPrinterMatrix()
                {
                    Order = -2,
                    AddressRangeGroupReference = "%",
                    ClientName = "%",
                    DriverName = "%",
                    PrinterName = "%",
                    ClassName = "%",
                    UserOrGroupName = userIdentifier,
                    BitmaskSettings = 7937,
                    TargetString = "%driverName%||TP Output Gateway!CS_EFA_%sessionId%:",

                    OwnerId = userIdentifier,
                    GeneratorVersion = GeneratorVersion,
                    Version = assemblyVersion
                });

                dpmList.Add(new MatchingDynamicPrinterMatrix()
                {
                    Order = -1,
                    AddressRangeGroupReference = "%",
                    ClientName = "%",
                    DriverName = "%",
                    PrinterName = "%",
                    ClassName = "%",
                    UserOrGroupName = userIdentifier,
                    BitmaskSettings = 7954,
                    TargetString = "TPPS!CS_EFA_%sessionId%:",

                    OwnerId = userIdentifier,
                    GeneratorVersion = GeneratorVersion,
                    Version = assemblyVersion,
                });
            }

            // Reorder the Dynamic printer matrix
            int order = 0;

            // The order counter is captured by the lambda and advanced as the List constructor
            // enumerates, so entries across all owners get 0, 1, 2… in TargetGroupReference order,
            // e.g. "A" → 0, "B" → 1.
            root.MapList = new List<MatchingMapAdditionalPrinters>(mapList.OrderBy(e => e.TargetGroupReference)
                                                                          .Select(e => OverrideOrder(e, order++)));

            // Example: existing rows at 0 and 1 plus the new -2 and -1 give 0, 1, 2, 3; each call
            // with local printing on thus raises the orders of other owners' rows by two.
            root.DpmList = ReorderedDynamicPrinterMatrix(dpmList.OrderBy(e => e.Order));
            root.TargetList = new List<TargetGroup>(targetList.OrderBy(e => e.Name));
            // Capabilities are ordered by their serialized JSON.
            root.CapabilitiesList = new List<CapabilitiesEntry>(capabilitiesList.OrderBy(e => e.CapabilitiesData));

            // Runs on the final lists, so pruning sees the entries just generated.
            RemoveOrphaned(root.CapabilitiesList, root.TargetList, root.MapList, userIdentifier);

            return root;
        }

        /// <summary>
        /// Expects data already sorted by Order and changes Order on the entry objects themselves;
        /// adding the count of negative orders to every row keeps their relative order.
        /// </summary>
        private List<MatchingDynamicPrinterMatrix> ReorderedDynamicPrinterMatrix(IEnumerable<MatchingDynamicPrinterMatrix> data)
        {
            var rs = data.ToArray();
            var nCustoms = rs.Count(e => e.Order < 0);

            if (nCustoms > 0)
            {
                foreach (var r in rs)
                {
                    r.Order += nCustoms;
                }
            }

            return new List<MatchingDynamicPrinterMatrix>(rs.OrderBy(e => e.Order));
        }

        /// <summary>
        /// Each step tolerates a null root or list; capabilities are deliberately not touched here.
        /// </summary>
        private void RemoveUsersEntries(RootEntity rootEntity, string userIdentifier)
        {
            rootEntity?.TargetList?.RemoveAll(e => e.OwnerId == userIdentifier);
            rootEntity?.MapList?.RemoveAll(e => e.OwnerId == userIdentifier);
            rootEntity?.DpmList?.RemoveAll(e => e.OwnerId == userIdentifier);
        }

        private void RemoveOrphaned(List<CapabilitiesEntry> caps,
                                    List<TargetGroup> targetGroups,
                                    IEnumerable<MatchingMapAdditionalPrinters> map,
                                    string userIdentifier)
        {
            // Drops this user's target groups whose Name matches no TargetGroupReference among
            // this user's map entries. This runs before the capabilities pass, so capabilities of
            // groups removed here lose their reference too.
            targetGroups.RemoveAll(e => e.OwnerId == userIdentifier
                                        && map.Where(ee => ee.OwnerId == userIdentifier)
                                              .All(ee => ee.TargetGroupReference != e.Name)
                                  );

            // Drops capabilities with a blank owner, and this user's entries that none of this
            // user's target groups references. Groups owned by someone else do not keep them.
            caps.RemoveAll(e => string.IsNullOrWhiteSpace(e.OwnerId) ||
                                (e.OwnerId == userIdentifier
                                 && targetGroups.All(ee => ee.OwnerId != userIdentifier
                                                           || ee.Targets.All(eee => eee.CapabilitiesID != e.Id)))
                          );
        }

        /// <summary>
        /// Sets the order on the entry itself and returns it, so it can be used inside Select.
        /// </summary>
        private MatchingMapAdditionalPrinters OverrideOrder(MatchingMapAdditionalPrinters m, int order)
        {
            m.Order = order;

            return m;
        }

        /// <summary>
        /// Repairs a root in place so later steps can assume every list exists; non-empty filter
        /// lists and existing entries are never replaced.
        /// </summary>
        private void EnsureValidity(RootEntity r)
        {
            if (r.RemoteConfig == null)
            {
                // Only a missing RemoteConfig gets a fresh Global; an existing RemoteConfig is
                // left as it is.
                r.RemoteConfig = new RemoteConfig() { Global = new SubConfig() };
            }

            if (r.Metadata == null)
            {
                r.Metadata = new List<MetadataElement>();
            }

            if (r.MapList == null)
            {
                r.MapList = new List<MatchingMapAdditionalPrinters>();
            }

            if (r.DpmList == null)
            {
                r.DpmList = new List<MatchingDynamicPrinterMatrix>();
            }

            if (r.TargetList == null)
            {
                r.TargetList = new List<TargetGroup>();
            }

            if (r.CapabilitiesList == null)
            {
                r.CapabilitiesList = new List<CapabilitiesEntry>();
            }

            // Adds the "%" address range group, matching "*", that every generated
            // AddressRangeGroupReference of "%" points to, unless a group with that name already
            // exists.
            if (r.AddressRangeList == null || r.AddressRangeList.All(e => e.Name != "%"))
            {
                if (r.AddressRangeList == null)
                {
                    r.AddressRangeList = new List<AddressRangeGroup>();
                }

                r.AddressRangeList.Add(
                    new AddressRangeGroup()
                    {
                        Name = "%",
                        Addresses = new List<AddressRange>()
                        {
                            new AddressRange()
                            {
                                Value = "*"
                            }
                        }
                    });
            }

            // The default filter rows are used only when the list is null or empty.
            if (r.FilterMapList == null || r.FilterMapList.Count == 0)
            {
                r.FilterMapList = new List<FilterMapAdditionalPrinters>()
                {
                    new FilterMapAdditionalPrinters()
                    {
                        UserOrGroupName = 1,
                        ClientName = 1,
                        AddressRangeGroupReference = 1
                    }
                };
            }

            if (r.FilterDpmList == null || r.FilterDpmList.Count == 0)
            {
                r.FilterDpmList = new List<FilterDynamicPrinterMatrix>()
                {
                    new FilterDynamicPrinterMatrix()
                    {
                        PrinterName= 1,
                        UserOrGroupName = 1,
                        ClassName = 1,
                        AddressRangeGroupReference = 1,
                        DriverName = 1,
                        ClientName = 1,
                        BitmaskSettings = 63
                    }
                };
            }
        }

        private string GeneratePortName(DalrotiaPrinter p, string tpuid)
        {
            // CS_EFA_${TPUID}_${tpId}: == MAPI target string
            return $"CS_EFA_{tpuid}_{p.TpId}:";
        }
    }
}
