/*
 * Runs the PPDGen tool in this process through its entry point, passing a JSON input path and a
 * PPD output path. It checks the PPD text written and the exit codes for bad input.
 * Capabilities.Json builds the input from six capability lists, in which a leading star marks a
 * list's default entry. xUnit makes a new instance for each test, so each test gets its own
 * temporary folder, and Dispose deletes that folder with its contents. One test round-trips
 * Compressed, the helper that Capabilities.Json uses.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using BelriZo.Core.AutoConnect.Data.Retriever;
using Xunit;

namespace BelriZo.Tests
{
    public class PPDGenTests : IDisposable
    {
        private readonly string _dir = Directory.CreateTempSubdirectory("ppdgen").FullName;

        public void Dispose() => Directory.Delete(_dir, true);

        private int Run(string json, out string ppdPath)
        {
            var jsonPath = Path.Combine(_dir, "printer.json");
            ppdPath = Path.Combine(_dir, "out.ppd");
            // With null json no file is written, so the tool gets a path that does not exist.
            if (json != null)
                File.WriteAllText(jsonPath, json);
            return (int)Assembly.Load("PPDGen").EntryPoint!.Invoke(null, new object[] { new[] { jsonPath, ppdPath } })!;
        }

        [Fact]
        public void WritesEveryListedFeatureFromTheCapabilities()
        {
            // Options 6 with the sample lists. The starred entries *15, *9 (A4) and *0600 become
            // the tray, paper and resolution defaults checked below.
            Assert.Equal(0, Run(Capabilities.Json(6, Capabilities.Sample), out var ppdPath));

            var ppd = File.ReadAllText(ppdPath);
            Assert.StartsWith("*PPD-Adobe: \"4.3\"", ppd);
            Assert.Contains("*ColorDevice: True", ppd);
            Assert.Contains("*DefaultColorSpace: RGB", ppd);
            Assert.Contains("*OpenUI *ColorMode", ppd);
            Assert.Contains("*DefaultDuplex: None", ppd);
            Assert.Contains("*Duplex None/off: \"<</Duplex false>>setpagedevice\"", ppd);
            Assert.Contains("*Duplex DuplexTumble/Short Edge (Flip): \"<</Duplex true /Tumble true>>setpagedevice\"", ppd);
            // The line must end in CR LF for this check to match.
            Assert.Contains("*OrderDependency: 10 AnySetup *PageSize\r\n", ppd);
            Assert.Contains("*DefaultPageSize: 9", ppd);
            Assert.Contains("*PageSize 1/Letter", ppd);
            Assert.Contains("*DefaultPageRegion: 9", ppd);
            Assert.Contains("*DefaultImageableArea: 9", ppd);
            // Margins and printable size, all in points: 42 tenths of a millimetre are 12.
            Assert.Contains("*ImageableArea 9/A4:\t\"12 12 583 818\"", ppd);
            Assert.Contains("*DefaultPaperDimension: 9", ppd);
            Assert.Contains("*DefaultResolution: 600dpi", ppd);
            Assert.Contains("*Resolution 600dpi/600 DPI: \"<</HWResolution[600 600] >> setpagedevice\"", ppd);
            // The default slot is the number before the comma in "*15,Automatic".
            Assert.Contains("*DefaultInputSlot: 15", ppd);
            Assert.Contains("*DefaultRIPunch: 1", ppd);
            Assert.Contains("*DefaultStapleLocation: 1", ppd);
            Assert.DoesNotContain("*OpenUI *Nup", ppd);
            Assert.Contains("*Font Courier: Standard", ppd);
            Assert.EndsWith("*%", ppd.TrimEnd());

            // A second run replaces the file.
            Assert.Equal(0, Run(Capabilities.Json(6, Capabilities.Sample), out _));
            // The text is identical, so the second run overwrote the file rather than appending to
            // it.
            Assert.Equal(ppd, File.ReadAllText(ppdPath));
        }

        [Fact]
        public void DefaultsAndStapleFlagsFollowTheCapabilities()
        {
            // Clone copies only the outer array. Replacing whole lists leaves Sample untouched,
            // but changing elements of its inner arrays would change them for other tests.
            var lists = (string[][])Capabilities.Sample.Clone();
            // The star moves to Letter, so its key 1 becomes the default for page size, region,
            // imageable area and paper dimension.
            lists[1] = new[] { "9,2100,2970,A4¶42,42,2058,2886", "*1,2159,2794,Letter¶42,42,2075,2710" };
            // Top right, bottom right and saddle stitch.
            lists[5] = new[] { "32,10A" };

            Assert.Equal(0, Run(Capabilities.Json(0, lists), out var ppdPath));

            var ppd = File.ReadAllText(ppdPath);
            Assert.Contains("*DefaultDuplex: None", ppd);
            Assert.Contains("*DefaultPageSize: 1", ppd);
            Assert.Contains("*DefaultPageRegion: 1", ppd);
            Assert.Contains("*DefaultImageableArea: 1", ppd);
            Assert.Contains("*DefaultPaperDimension: 1", ppd);
            Assert.Contains("*StapleLocation 8/Bottom right", ppd);
            Assert.Contains("*StapleLocation 100/Saddle Stitch", ppd);
            Assert.DoesNotContain("Dual left", ppd);
        }

        [Fact]
        public void CompressedDataReadsBackAsWritten()
        {
            Assert.Equal("A4¶", Compressed.FromUncompressed("A4¶").ToString());

            // The using block closes the ZLibStream before ToArray, which flushes the zlib
            // trailer. MemoryStream.ToArray still works after the stream is closed.
            var zlib = new MemoryStream();
            using (var stream = new ZLibStream(zlib, CompressionLevel.Optimal))
                stream.Write(Compressed.GetBytes("A4¶"));
            Assert.Equal("A4¶", Compressed.FromCompressed(zlib.ToArray(), Compressed.DecompressType.Zlib).ToString());
        }

        [Fact]
        public void ReportsUnreadableInputAndMissingPapers()
        {
            // 129 for input that cannot be read: a missing file, or capabilities that are not
            // base64.
            Assert.Equal(129, Run(null, out _));
            Assert.Equal(129, Run("{\"options\":0,\"count\":6,\"capabilities\":\"not base64\"}", out _));

            var noPapers = (string[][])Capabilities.Sample.Clone();
            // An empty list travels as its terminating double zero.
            noPapers[1] = new[] { "" };
            // 132 for an empty paper list, and no output file is written.
            Assert.Equal(132, Run(Capabilities.Json(6, noPapers), out var ppdPath));
            Assert.False(File.Exists(ppdPath));

            // Six lists with nothing in them.
            var nothing = new[] { new[] { "" }, new[] { "" }, new[] { "" }, new[] { "" }, new[] { "" }, new[] { "" } };
            // 130 here rather than 132, although the paper list is empty too, so the all-empty
            // check comes first.
            Assert.Equal(130, Run(Capabilities.Json(6, nothing), out ppdPath));

            noPapers[1] = new[] { "A4 without size" };
            // 135 for a paper entry that lacks the comma-separated size fields.
            Assert.Equal(135, Run(Capabilities.Json(6, noPapers), out ppdPath));
            Assert.False(File.Exists(ppdPath));
        }
    }
}
