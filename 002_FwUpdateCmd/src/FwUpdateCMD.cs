/*
 * Runs the command that the first argument names; each command is named after the runner method
 * it calls. No command, an unknown one, or a missing or malformed argument lists the commands and
 * ends in FUArgumentException.
 */
using System;
using FwUpdateCmd;

namespace FwUpdateCMD
{
    internal static class FwUpdateCMD
    {
        /// <summary>
        /// The commands and what each does, as the command list shows them.
        /// </summary>
        private static readonly string[,] Commands =
        {
            { "EnumControllers", "Lists the IDs of the supported Thunderbolt controllers." },
            { "EnumControllers2", "Lists the ID of the second controller if it is supported." },
            { "ReportSysNvmVersion", "Reports the NVM version of the last controller; the exit code is the packed version." },
            { "ReportSysNvmVersion2", "Reports the NVM version of the first controller; the exit code is the packed version." },
            { "EnumUpdatableDevices", "Lists the updatable devices: UUID, vendor ID, model ID, controller number." },
            { "GetTopology", "Lists the controllers, their ports and the devices connected to each." },
            { "ReportCableNvmVersion", "Reports the NVM version of the Thunderbolt cable." },
            { "ReportDockNvmVersion", "Reports the NVM version of the Thunderbolt dock." },
            { "ReportSalomonNvmVersion", "Reports the NVM version of the WD19TB dock." },
            { "FWUpdateSalomon <image file>", "Updates the dock's firmware from the image file." },
            { "GetNthUpdateableDeviceUUID <N>", "Prints the UUID of the updatable device at position N in its chain." },
        };

        public static void Start(string[] args)
        {
            if (args.Length == 0)
            {
                throw UsageError("No command given.");
            }

            switch (args[0])
            {
                case "EnumControllers":
                    new ControllerCommandRunner().EnumControllers();
                    break;
                case "EnumControllers2":
                    new ControllerCommandRunner().EnumControllers2();
                    break;
                case "ReportSysNvmVersion":
                    new ControllerCommandRunner().ReportSysNvmVersion();
                    break;
                case "ReportSysNvmVersion2":
                    new ControllerCommandRunner().ReportSysNvmVersion2();
                    break;
                case "EnumUpdatableDevices":
                    new DeviceCommandRunner().EnumUpdatableDevices();
                    break;
                case "GetTopology":
                    new DeviceCommandRunner().GetTopology();
                    break;
                case "ReportCableNvmVersion":
                case "ReportDockNvmVersion":
                case "ReportSalomonNvmVersion":
                    new DeviceCommandRunner().ReportSpecificNvmVersion(args);
                    break;
                case "FWUpdateSalomon":
                    if (args.Length < 2)
                    {
                        throw UsageError("FWUpdateSalomon needs the image file.", 1);
                    }
                    new DeviceCommandRunner().FWUpdateSalomon(args);
                    break;
                case "GetNthUpdateableDeviceUUID":
                    uint n;
                    if (args.Length < 2 || !uint.TryParse(args[1], out n))
                    {
                        throw UsageError("GetNthUpdateableDeviceUUID needs the position N as a whole number.", 1);
                    }
                    Console.WriteLine(new DeviceCommandRunner().GetNthUpdateableDeviceUUID(n));
                    break;
                default:
                    throw UsageError("Unknown command: " + args[0]);
            }
        }

        /// <summary>
        /// Lists the commands and returns the exception that ends the run.
        /// </summary>
        private static FUArgumentException UsageError(string message, uint argNo = 0)
        {
            int keyFieldWidth = 0;
            for (int i = 0; i < Commands.GetLength(0); i++)
            {
                keyFieldWidth = Math.Max(keyFieldWidth, Commands[i, 0].Length + 1);
            }

            Console.WriteLine("Commands:");
            for (int i = 0; i < Commands.GetLength(0); i++)
            {
                CmdUtilities.WriteDescription(Commands[i, 0], Commands[i, 1], keyFieldWidth);
            }

            return new FUArgumentException(message, argNo);
        }
    }
}
