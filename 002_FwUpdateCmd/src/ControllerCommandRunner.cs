/*
 * Loads the machine's controllers once, at construction, into a dictionary keyed by controller ID.
 * Commands then list the supported IDs or read a controller's NVM version. Loading turns library,
 * enumeration and empty-result failures into TbtException with a status code. Lookups by ID go
 * through GetController, which throws ControllerNotFound for unknown IDs. The version commands
 * never return normally: they always end by throwing ReportNvmVersionException, which carries the
 * version text and a packed integer, so callers must catch it to read the result.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using FwUpdateApiSample;

namespace FwUpdateCmd
{
    /// <summary>
    /// Base class of commands which need to use controllers.
    /// </summary>
    internal class ControllerCommandRunner : CommandRunner
    {
        /// <summary>
        /// The known controllers.
        /// It contains the mappings between the controller ID and the controller.
        /// </summary>
        private readonly Dictionary<string, SdkTbtController> _controllers;

        /// <summary>
        /// Returns known controllers on this machine.
        /// It contains the mappings between the controller ID and the controller.
        /// </summary>
        internal Dictionary<string, SdkTbtController> GetControllers() => _controllers;

        /// <summary>
        /// Loading is eager, so constructing the runner already fails when no controllers can be
        /// listed.
        /// </summary>
        internal ControllerCommandRunner() => _controllers = LoadControllers();

        protected override SdkTbtBase GetController(string id)
        {
            if (_controllers.ContainsKey(id))
            {
                return _controllers[id];
            }

            throw new TbtException(TbtStatus.ControllerNotFound);
        }

        /// <summary>
        /// Load the controllers.
        /// </summary>
        /// <returns>The controllers.</returns>
        private static Dictionary<string, SdkTbtController> LoadControllers()
        {
            Dictionary<string, SdkTbtController> controllers;
            try
            {
                controllers = SdkTbtController.GetControllers();
            }
            catch (TbtException e)
            {
                // Catch order matters here. This TbtException clause comes before the bare catch,
                // so other TbtException statuses are rethrown unchanged by throw, while every
                // other exception becomes GetControllerError.
                if (e.ErrorCode == TbtStatus.FwUpdateLibraryNotFound)
                {
                    // The driver version is too old to contain fw_update.dll.
                    throw new TbtException(TbtStatus.FwUpdateLibraryNotFound, Resources.SWNotInstalled);
                }

                throw;
            }
            catch
            {
                throw new TbtException(TbtStatus.GetControllerError);
            }

            // An empty result is treated as an error, so the cached dictionary is never empty
            // after construction.
            if (!controllers.Any())
            {
                throw new TbtException(TbtStatus.NoDevice,
                    $"{Resources.NoControllerStringPart0}\n{Resources.NoDeviceStringPart1}\n{Resources.NoDeviceStringPart2CMD}");
            }

            return controllers;
        }
       
        /// <summary>
        /// Enumerate all the controller IDs supported by this machine.
        /// </summary>
        internal void EnumControllers()
        {
            foreach (var controller in _controllers)
            {
                if (Utilities.IsSupported(controller.Key))
                {
                    Console.WriteLine(controller.Key);
                }
            }
        }

        /// <summary>
        /// Reports the second controller ID if it is supported.
        /// </summary>
        internal void EnumControllers2()
        {
            // Enumerate all the controller IDs supported by this machine.
            var controllers = SdkTbtController.GetControllers();

            // Reads a fresh list rather than the cached one, and takes the entry at position 1 in
            // the dictionary's enumeration order; with fewer than two controllers nothing is reported.
            var ControllerID_02 = controllers.ElementAtOrDefault(1).Key;

            if (ControllerID_02 != null && Utilities.IsSupported(ControllerID_02))
            {
                Console.WriteLine(ControllerID_02);
            }
        }

        /// <summary>
        /// Reports the NVM version of the controllers through a ReportNvmVersionException.
        /// </summary>
        internal void ReportSysNvmVersion()
        {
            string nvmVersion = "";

            int DecRet = 0;
            int DecCode = 0;

            // Replaces any existing Trace listeners so that Trace output written during the
            // version reads goes to the console.
            Trace.Listeners.Clear();
            Trace.Listeners.Add(new TextWriterTraceListener(Console.Out));

            // Each pass overwrites nvmVersion, so only the last controller's version is kept.
            foreach (var controller in _controllers)
            {
                nvmVersion = Utilities.SafeGetVersion(() => GetController(controller.Key).GetCurrentFullNvmVersion());
            }

            // An inserted 0 widens a one-digit minor part to two digits. For example, "36.1"
            // becomes "3601", while "36.12" becomes "3612".
            if ((nvmVersion.Split('.')[1]).Length == 1)
                nvmVersion = nvmVersion.Replace(".", "0");
            else
                nvmVersion = nvmVersion.Replace(".", "");


            var e = new ReportNvmVersionException($"NVM Version: {nvmVersion}");

            foreach (char DecValue in nvmVersion)
            {
                // Each digit fills one 4-bit nibble, most significant first. For "3601" the value
                // builds up as 0x3, 0x36, 0x360, then 0x3601.
                DecCode = checked((byte)DecValue - '0');
                DecRet <<= 4;
                DecRet |= DecCode;
            }
            e.Version = DecRet;

            throw e;
        }

        /// <summary>
        /// Reports the NVM version of the first controller through a ReportNvmVersionException.
        /// </summary>
        internal void ReportSysNvmVersion2()
        {
            string nvmVersion = "";

            int DecRet = 0;
            int DecCode = 0;

            Trace.Listeners.Clear();
            Trace.Listeners.Add(new TextWriterTraceListener(Console.Out));

            foreach (var controller in _controllers)
            {
                // Enumerate all the controller IDs supported by this machine.
                var controllers = SdkTbtController.GetControllers();

                // The loop variable is unused. Every pass re-reads the controller list and picks
                // the entry at position 0, so the reported version belongs to the first listed
                // controller.
                var ControllerID_01 = controllers.ElementAt(0).Key;

                nvmVersion = Utilities.SafeGetVersion(() => GetController(ControllerID_01).GetCurrentFullNvmVersion());
            }

            if ((nvmVersion.Split('.')[1]).Length == 1)
                nvmVersion = nvmVersion.Replace(".", "0");
            else
                nvmVersion = nvmVersion.Replace(".", "");


            var e = new ReportNvmVersionException($"NVM Version: {nvmVersion}");

            foreach (char DecValue in nvmVersion)
            {
                // Uses the same nibble packing as ReportSysNvmVersion, so equal version strings
                // give equal Version values.
                DecCode = checked((byte)DecValue - '0');
                DecRet <<= 4;
                DecRet |= DecCode;
            }
            e.Version = DecRet;

            throw e;
        }
    }
}
