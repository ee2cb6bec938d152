/*
 * Stand-in for the device SDK's helpers.
 */
using System;

namespace FwUpdateApiSample
{
    public static class Utilities
    {
        /// <summary>
        /// Whether the machine file marks the controller as supported; an unknown ID is not.
        /// </summary>
        public static bool IsSupported(string controllerId)
        {
            SdkTbtController controller;
            return controllerId != null
                && SdkTbtController.GetControllers().TryGetValue(controllerId, out controller)
                && controller.Supported;
        }

        /// <summary>
        /// The version that the call reads, or "Unknown" where reading it fails.
        /// </summary>
        public static string SafeGetVersion(Func<string> getVersion)
        {
            try
            {
                return getVersion();
            }
            catch (TbtException)
            {
                return "Unknown";
            }
        }

        public static string GetImageFullNvmVersion(string path) => FirmwareImage.Read(path).NvmVersion;
    }
}
