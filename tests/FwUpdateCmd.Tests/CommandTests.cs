using System;
using FwUpdateApiSample;
using Xunit;
using static FwUpdateCmd.Tests.TestMachine;

namespace FwUpdateCmd.Tests
{
    public class CommandTests
    {
        private static string[] Lines(string output) =>
            output.Split('\n', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);

        [Fact]
        public void EnumControllers_ListsTheSupportedControllers()
        {
            using var machine = new TestMachine(
                new[] { Controller("C0", "36.1"), Controller("C1", "36.1", supported: false), Controller("C2", "36.1") },
                new object[0]);

            var (exitCode, output) = machine.Run("EnumControllers");

            Assert.Equal(0, exitCode);
            Assert.Equal(new[] { "C0", "C2" }, Lines(output));
        }

        [Fact]
        public void EnumControllers2_ListsTheSecondController()
        {
            using var machine = Standard();

            Assert.Equal(new[] { "C1" }, Lines(machine.Run("EnumControllers2").Output));

            using var single = new TestMachine(new[] { Controller("C0", "36.1") }, new object[0]);
            Assert.Equal((0, ""), single.Run("EnumControllers2"));
        }

        [Fact]
        public void ReportSysNvmVersion_ReportsTheLastControllerPackedAsExitCode()
        {
            using var machine = Standard();

            var (exitCode, output) = machine.Run("ReportSysNvmVersion");

            Assert.Contains("NVM Version: 5612", output);
            Assert.Equal(0x5612, exitCode);
        }

        [Fact]
        public void ReportSysNvmVersion2_ReportsTheFirstControllerWithItsMinorWidened()
        {
            using var machine = Standard();

            var (exitCode, output) = machine.Run("ReportSysNvmVersion2");

            Assert.Contains("NVM Version: 3601", output);
            Assert.Equal(0x3601, exitCode);
        }

        [Fact]
        public void EnumUpdatableDevices_ListsOnlyUpdatableDevices()
        {
            using var machine = new TestMachine(
                new[] { Controller("C0", "36.1") },
                new[]
                {
                    Device("dock", "WD19TB Thunderbolt Dock", "27.3", "C0"),
                    Device("fixed", "Torritix Thunderbolt Cable", "8.3", "C0", chain: 2, updatable: false),
                });

            var (exitCode, output) = machine.Run("EnumUpdatableDevices");

            Assert.Equal(0, exitCode);
            Assert.Equal(new[] { "dock\t7A11\tB0B1\t1/1" }, Lines(output));
        }

        [Fact]
        public void GetTopology_ListsEachControllerItsPortsAndDevices()
        {
            using var machine = Standard();

            var (exitCode, output) = machine.Run("GetTopology");

            Assert.Equal(0, exitCode);
            Assert.Equal(new[]
            {
                "C0\t36.1",
                "Port #1:",
                "1\tdock\tTorritix\tWD19TB Thunderbolt Dock\t1/1\tTrue\t27.3\t40 Gbps\tFalse",
                "2\tcable\tTorritix\tTorritix Thunderbolt Cable\t1/1\tTrue\t8.3\t40 Gbps\tFalse",
                "C1\t56.12",
                "Port #2:",
                "1\ttdock\tTorritix\tTorritix Thunderbolt Dock\t1/1\tTrue\t41.12\t40 Gbps\tFalse",
            }, Lines(output));
        }

        [Theory]
        [InlineData("ReportCableNvmVersion", "8.3", 0x803)]
        [InlineData("ReportDockNvmVersion", "41.12", 0x4112)]
        [InlineData("ReportSalomonNvmVersion", "27.3", 0x2703)]
        public void ReportSpecificNvmVersion_ReportsTheNamedProduct(string command, string version, int exitCode)
        {
            using var machine = Standard();

            var run = machine.Run(command);

            Assert.Equal("NVM Version: " + version, run.Output.Trim());
            Assert.Equal(exitCode, run.ExitCode);
        }

        [Fact]
        public void GetNthUpdateableDeviceUUID_PrintsTheDeviceAtThatChainPosition()
        {
            using var machine = Standard();

            Assert.Equal(new[] { "cable" }, Lines(machine.Run("GetNthUpdateableDeviceUUID", "2").Output));
        }

        [Fact]
        public void FWUpdateSalomon_FlashesTheDockFirstInItsChain()
        {
            using var machine = Standard();

            var (exitCode, output) = machine.Run("FWUpdateSalomon", machine.Image("28.1"));

            Assert.Equal(0, exitCode);
            Assert.Contains("The firmware was updated successfully.", output);
            Assert.Equal("NVM Version: 28.1", machine.Run("ReportSalomonNvmVersion").Output.Trim());
        }

        [Fact]
        public void FWUpdateSalomon_RefusesAnImageThatIsNotNewerUnlessForced()
        {
            using var machine = Standard();
            var image = machine.Image("27.2");

            Assert.Equal((int)FUErrorCodes.UpdateFirmwareSameVersionExceptionCode, machine.Run("FWUpdateSalomon", image).ExitCode);
            Assert.Equal("27.3", (string)machine.Device("dock")["NvmVersion"]);

            Assert.Equal(0, machine.Run("FWUpdateSalomon", image, "/f").ExitCode);
            Assert.Equal("27.2", (string)machine.Device("dock")["NvmVersion"]);
        }

        [Fact]
        public void FWUpdateSalomon_WithPassiveDisconnect_UpdatesOnDisconnect()
        {
            using var machine = Standard();

            Assert.Equal(0, machine.Run("/psvdiscnct", "FWUpdateSalomon", machine.Image("28.1")).ExitCode);

            Assert.Equal("28.1", (string)machine.Device("dock")["NvmVersion"]);
            Assert.True((bool)machine.Device("dock")["UpdatedOnDisconnect"]);
        }

        [Fact]
        public void FWUpdateSalomon_FindsADockConnectedOverUsbByItsModelName()
        {
            using var machine = new TestMachine(
                new[] { Controller("C0", "36.1") },
                new[]
                {
                    Device("hub", "USB Hub", "1.0", null, model: 0x0001, onTopology: false),
                    Device("usbdock", "WD22TB4 Thunderbolt Dock", "1.5", null, onTopology: false),
                });

            Assert.Equal(0, machine.Run("FWUpdateSalomon", machine.Image("2.0")).ExitCode);

            Assert.Equal("2.0", (string)machine.Device("usbdock")["NvmVersion"]);
            Assert.Equal("1.0", (string)machine.Device("hub")["NvmVersion"]);
        }

        [Fact]
        public void FWUpdateSalomon_WithNoDockToUpdate_FailsWithInvalidParameter()
        {
            using var machine = new TestMachine(
                new[] { Controller("C0", "36.1") },
                new[] { Device("tdock", "Torritix Thunderbolt Dock", "41.12", "C0", model: 0xB0B2) });

            Assert.Equal((int)TbtStatus.TBT_STATUS_INVALID_PARAMETER, machine.Run("FWUpdateSalomon", machine.Image("42.0", 0xB0B2)).ExitCode);
            Assert.Equal("41.12", (string)machine.Device("tdock")["NvmVersion"]);
        }

        [Theory]
        [InlineData("EnumControllers", TbtStatus.FwUpdateLibraryNotFound)]
        [InlineData("GetTopology", TbtStatus.TBT_STATUS_ACCESS_DENIED)]
        public void WithoutTheMachineFile_ReportsTheSoftwareNotInstalled(string command, TbtStatus status)
        {
            var (exitCode, output) = FwUpdateCmdTool.Run("/nonexistent/machine.json", command);

            Assert.Equal((int)status, exitCode);
            Assert.Contains("Thunderbolt software is not installed", string.Join(" ", Lines(output)));
        }

        [Theory]
        [InlineData("EnumControllers", TbtStatus.NoDevice, "No Thunderbolt controller was found.")]
        [InlineData("GetTopology", TbtStatus.TBT_STATUS_NO_DEVICE_FOUND, "No Thunderbolt device was found.")]
        public void WithNothingConnected_ReportsWhatIsMissing(string command, TbtStatus status, string message)
        {
            using var machine = new TestMachine(new object[0], new object[0]);

            var (exitCode, output) = machine.Run(command);

            Assert.Equal((int)status, exitCode);
            Assert.Contains(message, string.Join(" ", Lines(output)));
        }

        [Theory]
        [InlineData("")]
        [InlineData("Unknown")]
        [InlineData("FWUpdateSalomon")]
        [InlineData("GetNthUpdateableDeviceUUID first")]
        public void AMissingOrWrongArgument_ListsTheCommands(string commandLine)
        {
            using var machine = Standard();

            var (exitCode, output) = machine.Run(commandLine.Split(' ', StringSplitOptions.RemoveEmptyEntries));

            Assert.Equal((int)FUErrorCodes.FUArgumentExceptionCode, exitCode);
            Assert.Contains("GetTopology", output);
            Assert.Contains("FWUpdateSalomon <image file>", output);
        }
    }
}
