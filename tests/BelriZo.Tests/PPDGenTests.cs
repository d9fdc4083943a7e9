using System;
using System.IO;
using System.Reflection;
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
            if (json != null)
                File.WriteAllText(jsonPath, json);
            return (int)Assembly.Load("PPDGen").EntryPoint!.Invoke(null, new object[] { new[] { jsonPath, ppdPath } })!;
        }

        [Fact]
        public void WritesEveryListedFeatureFromTheCapabilities()
        {
            Assert.Equal(0, Run(Capabilities.Json(6, Capabilities.Sample), out var ppdPath));

            var ppd = File.ReadAllText(ppdPath);
            Assert.StartsWith("*PPD-Adobe: \"4.3\"", ppd);
            Assert.Contains("*ColorDevice: True", ppd);
            Assert.Contains("*DefaultColorSpace: RGB", ppd);
            Assert.Contains("*OpenUI *ColorMode", ppd);
            Assert.Contains("*DefaultDuplex: None", ppd);
            Assert.Contains("*DefaultPageSize: 9", ppd);
            Assert.Contains("*PageSize 1/Letter", ppd);
            Assert.Contains("*DefaultPageRegion: 9", ppd);
            Assert.Contains("*DefaultImageableArea: 9", ppd);
            Assert.Contains("*DefaultPaperDimension: 9", ppd);
            Assert.Contains("*DefaultResolution: 600dpi", ppd);
            Assert.Contains("*DefaultInputSlot: 15", ppd);
            Assert.Contains("*DefaultRIPunch: 1", ppd);
            Assert.Contains("*DefaultStapleLocation: 1", ppd);
            Assert.DoesNotContain("*OpenUI *Nup", ppd);
            Assert.Contains("*Font Courier: Standard", ppd);
            Assert.EndsWith("*%", ppd.TrimEnd());
        }

        [Fact]
        public void ReportsUnreadableInputAndMissingPapers()
        {
            Assert.Equal(129, Run(null, out _));
            Assert.Equal(129, Run("{\"options\":0,\"count\":6,\"capabilities\":\"not base64\"}", out _));

            var noPapers = (string[][])Capabilities.Sample.Clone();
            // An empty list travels as its terminating double zero.
            noPapers[1] = new[] { "" };
            Assert.Equal(132, Run(Capabilities.Json(6, noPapers), out var ppdPath));
            Assert.False(File.Exists(ppdPath));

            noPapers[1] = new[] { "A4 without size" };
            Assert.Equal(135, Run(Capabilities.Json(6, noPapers), out ppdPath));
            Assert.False(File.Exists(ppdPath));
        }
    }
}
