/*
 * Runs FwUpdateCmd through its entry point, so that Main's catch blocks and exit codes are part
 * of each run, on a machine file made by the test.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;
using FwUpdateCmd;
using Xunit;

// The runs share Console, the options and the FWUPDATE_MACHINE variable.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FwUpdateCmd.Tests
{
    internal static class FwUpdateCmdTool
    {
        private static readonly Assembly Program = typeof(FUErrorCodes).Assembly;

        public static (int ExitCode, string Output) Run(string machinePath, params string[] args)
        {
            // A process starts with every switch off; these runs share one process.
            foreach (var option in Program.GetType("FwUpdateCMD.FwUpOptions").GetFields())
            {
                option.SetValue(null, false);
            }

            Environment.SetEnvironmentVariable("FWUPDATE_MACHINE", machinePath);
            var console = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try
            {
                return ((int)Program.EntryPoint.Invoke(null, new object[] { args }), output.ToString());
            }
            finally
            {
                Console.SetOut(console);
                Environment.ExitCode = 0;
            }
        }
    }

    /// <summary>
    /// A machine file in a temporary folder, with firmware images beside it.
    /// </summary>
    internal sealed class TestMachine : IDisposable
    {
        public const uint Vendor = 0x7A11;
        public const uint SalomonModel = 0xB0B1;

        private readonly string _folder = Directory.CreateTempSubdirectory("fwupdate").FullName;

        public string Path => System.IO.Path.Combine(_folder, "machine.json");

        public TestMachine(object[] controllers, object[] devices)
        {
            File.WriteAllText(Path, JsonSerializer.Serialize(new { Controllers = controllers, Devices = devices }));
        }

        /// <summary>
        /// Two controllers; on the first, a WD19TB dock with a cable behind it; on the second, a
        /// Torritix dock.
        /// </summary>
        public static TestMachine Standard() => new TestMachine(
            new[] { Controller("C0", "36.1"), Controller("C1", "56.12") },
            new[]
            {
                Device("dock", "WD19TB Thunderbolt Dock", "27.3", "C0", chain: 1),
                Device("cable", "Torritix Thunderbolt Cable", "8.3", "C0", chain: 2, model: 0xB0C0),
                Device("tdock", "Torritix Thunderbolt Dock", "41.12", "C1", port: 1, chain: 1, model: 0xB0B2),
            });

        public static object Controller(string id, string version, bool supported = true) =>
            new { Id = id, NvmVersion = version, Supported = supported, IsInSafeMode = false };

        public static object Device(string uuid, string modelName, string version, string controllerId,
            uint port = 0, uint chain = 1, uint model = SalomonModel, bool updatable = true, bool onTopology = true) =>
            new
            {
                UUID = uuid, VendorId = Vendor, ModelId = model, VendorName = "Torritix", ModelName = modelName,
                ControllerId = controllerId, PortNum = port, PositionInChain = chain, ControllerNum = 1u,
                NumOfControllers = 1u, Updatable = updatable, IsTopologyKnown = onTopology, LinkSpeed = "40 Gbps",
                IsUsb4Device = false, NvmVersion = version,
            };

        public string Image(string version, uint model = SalomonModel)
        {
            var path = System.IO.Path.Combine(_folder, "image-" + version + ".json");
            File.WriteAllText(path, JsonSerializer.Serialize(new { VendorId = Vendor, ModelId = model, NvmVersion = version }));
            return path;
        }

        public JsonNode Device(string uuid) =>
            JsonNode.Parse(File.ReadAllText(Path))["Devices"].AsArray().First(device => (string)device["UUID"] == uuid);

        public (int ExitCode, string Output) Run(params string[] args) => FwUpdateCmdTool.Run(Path, args);

        public void Dispose() => Directory.Delete(_folder, true);
    }
}
