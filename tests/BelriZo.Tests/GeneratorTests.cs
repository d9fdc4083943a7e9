/*
 * Tests AutoConnectDataGenerator.GenerateFrom, which merges one user's cloud printers into a
 * RootEntity, and the database XML round trip through AutoConnectDataModel. Printer builds a
 * printer on the single connector conn-1 with TPUID 42, and gives it capability properties only
 * when a string is passed. Generate puts the printers under that connector for user-1 with the
 * chosen LocalPrinting setting. Most tests pass the previous root back in, or null to start empty,
 * and check what a second run keeps, replaces or drops.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BelriZo.Core;
using BelriZo.Core.AutoConnect.Data;
using BelriZo.Core.AutoConnect.Data.Models;
using BelriZo.Core.AutoConnect.Data.Retriever;
using BelriZo.Core.Dalrotia;
using Newtonsoft.Json;
using Xunit;

namespace BelriZo.Tests
{
    public class GeneratorTests
    {
        private const string User = "user-1";
        private static readonly DalrotiaConnector Connector = new DalrotiaConnector { Id = "conn-1", TPUID = "42" };

        private static DalrotiaPrinter Printer(string name, int tpId, string? capabilities = null) => new DalrotiaPrinter
        {
            Id = name,
            Name = name,
            TpId = tpId,
            ModelName = "Model " + name,
            Connector = Connector,
            Properties = capabilities == null ? null : new DalrotiaPrinterProperties { Options = 6, Count = 6, Capabilities = capabilities }
        };

        private static RootEntity Generate(RootEntity root, bool localPrinting, params DalrotiaPrinter[] printers) =>
            new AutoConnectDataGenerator().GenerateFrom(root, new GeneralSettings { LocalPrinting = localPrinting },
                new Dictionary<DalrotiaConnector, IEnumerable<DalrotiaPrinter>> { [Connector] = printers }, User);

        [Fact]
        public void ReplacesTheUsersRowsAndKeepsOtherOwners()
        {
            // A null root comes back with its lists created, so the test can add another owner's
            // group and map to them.
            var root = Generate(null!, false, Printer("old", 1));
            root.TargetList!.Add(new TargetGroup { OwnerId = "other", Name = "other!group", Targets = new List<Target>() });
            root.MapList!.Add(new MatchingMapAdditionalPrinters { OwnerId = "other", TargetGroupReference = "other!group" });

            root = Generate(root, false, Printer("new", 2));

            // The name joins the model name, the gateway, CS_EFA_ with TPUID 42 and tpId 2, and
            // the printer name. The old printer's group is gone, and the other owner's group
            // follows the user's.
            Assert.Equal(new[] { "Model new||TP Output Gateway!CS_EFA_42_2:!new", "other!group" }, root.TargetList!.Select(e => e.Name));
            // Map entries follow the target groups one for one and are numbered again from 0.
            Assert.Equal(root.TargetList.Select(e => e.Name), root.MapList!.Select(e => e.TargetGroupReference));
            Assert.Equal(new[] { 0, 1 }, root.MapList.Select(e => e.Order));
            Assert.Contains(root.AddressRangeList!, e => e.Name == "%");
        }

        [Fact]
        public void ReusesAnIdenticalCapabilitiesEntryAndDropsOrphans()
        {
            // Both printers send the same capabilities string, so they share one entry. That entry
            // keeps the Id from the first run. The hand-added "blank" entry, which no target
            // references, is removed.
            var root = Generate(null!, false, Printer("a", 1, "caps"));
            var firstId = Assert.Single(root.CapabilitiesList!).Id;
            root.CapabilitiesList!.Add(new CapabilitiesEntry { Id = "blank", CapabilitiesData = "x" });

            root = Generate(root, false, Printer("a", 1, "caps"), Printer("b", 2, "caps"));

            var entry = Assert.Single(root.CapabilitiesList!);
            Assert.Equal(firstId, entry.Id);
            Assert.All(root.TargetList!.SelectMany(e => e.Targets!), t => Assert.Equal(firstId, t.CapabilitiesID));

            // A group of another owner keeps none of this user's entries.
            root.TargetList!.Add(new TargetGroup { OwnerId = "other", Name = "other!group", Targets = new List<Target>() });
            // Printer a now has no capabilities, so no target refers to the old entry any more.
            root = Generate(root, false, Printer("a", 1));
            Assert.Empty(root.CapabilitiesList!);
        }

        [Fact]
        public void PrinterComparersHashWhatTheyCompare()
        {
            var first = Printer("a", 1, "caps");
            var second = Printer("a", 2, "caps");
            second.Id = "b";

            // The two printers differ in Id and tpId but share name and capabilities. Each
            // comparer folds them into one, which it could only do if its hash ignores the fields
            // it does not compare.
            Assert.Single(new[] { first, second }.Distinct(new DalrotiaPrinterComparer(DalrotiaPrinterComparer.ComparableProperty.Name)));
            Assert.Single(new[] { first, second }.Distinct(new DalrotiaPrinterComparer(DalrotiaPrinterComparer.ComparableProperty.Capabilities)));
            first.Id = second.Id = null;
            // With both Ids null, default equality and hashing also put the two printers, tpId 1
            // and 2, in one set slot.
            Assert.Single(new HashSet<DalrotiaPrinter> { first, second });
        }

        [Fact]
        public void LocalPrintingRulesGoFirstAndShiftTheMatrix()
        {
            // Two existing matrix rows at orders 0 and 1; every other list is null.
            var root = new RootEntity
            {
                DpmList = new List<MatchingDynamicPrinterMatrix>
                {
                    new MatchingDynamicPrinterMatrix { Order = 0, TargetString = "TPMG!TPVM:" },
                    new MatchingDynamicPrinterMatrix { Order = 1, TargetString = "TPOG!TPVM:" }
                }
            };

            // No printers are given. Local printing on inserts two rules ahead of the existing
            // rows, which move from orders 0 and 1 to 2 and 3.
            root = Generate(root, true);

            Assert.Equal(new[] { 0, 1, 2, 3 }, root.DpmList!.Select(e => e.Order));
            Assert.Equal(new[] { "%driverName%||TP Output Gateway!CS_EFA_%sessionId%:", "TPPS!CS_EFA_%sessionId%:", "TPMG!TPVM:", "TPOG!TPVM:" },
                root.DpmList.Select(e => e.TargetString));

            root = Generate(root, false);
            // With local printing off the two rules are removed, but the remaining rows keep
            // orders 2 and 3 and are not numbered again.
            Assert.Equal(new[] { 2, 3 }, root.DpmList!.Select(e => e.Order));
        }

        /// <summary>
        /// In-memory IDataSource. The database structure lives in the Structure string; every other
        /// member returns a fixed value.
        /// </summary>
        private class StoredDatabase : IDataSource
        {
            public string Structure = "";
            public Task<string> GetDatabaseStructure() => Task.FromResult(Structure);
            public Task SetDatabaseStructure(string structure) => Task.FromResult(Structure = structure);
            public Task SetPrinterSelfServiceEnabled(bool value) => Task.CompletedTask;
            public Task<(uint, uint)> TriggerDatabaseStructureChanged(int sessionId) => Task.FromResult((0u, 0u));
            public Task<bool> IsInErrorMode() => Task.FromResult(false);
        }

        [Fact]
        public async Task OwnersSurviveTheDatabaseXml()
        {
            var source = new StoredDatabase();
            // Reading the initial empty structure gives a null model.
            Assert.Null(await new AutoConnectDataModel(source).GetValueAsync(default));

            var written = Generate(null!, true, Printer("a", 1, "caps"));
            // A row with no OwnerId and an empty Comment, to see how both are written and read.
            written.DpmList!.Add(new MatchingDynamicPrinterMatrix { Order = 9, TargetString = "TPPS!TPVM:", Comment = "" });
            source.Structure = AutoConnectDataModel.SerializeDeep(written);
            var read = (await new AutoConnectDataModel(source).GetValueAsync(default))!;

            Assert.All(read.TargetList!.Concat<Generated>(read.MapList!).Concat(read.CapabilitiesList!), e => Assert.Equal(User, e.OwnerId));
            Assert.Equal(AutoConnectDataGenerator.GeneratorVersion, read.TargetList![0].GeneratorVersion);
            Assert.Equal(written.CapabilitiesList, read.CapabilitiesList);
            Assert.Null(read.DpmList!.Last().OwnerId);
            Assert.Contains("<Comment />\n    </MatchingDynamicPrinterMatrix>", source.Structure.Replace("\r", ""));
            // This check finds GeneratorVersion serialized as JSON at the end of a target group's
            // Comment element. The check before it finds the ownerless row's empty Comment written
            // as a self-closing element, and that row reads back with a null OwnerId.
            Assert.Contains("\"GeneratorVersion\":1}</Comment>\n    </TargetGroup>", source.Structure.Replace("\r", ""));
        }
    }
}
