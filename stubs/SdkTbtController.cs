/*
 * Stand-in for the device SDK's Thunderbolt controller: an entry {"Id", "NvmVersion", "Supported",
 * "IsInSafeMode"} of the machine file's "Controllers".
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace FwUpdateApiSample
{
    public class SdkTbtController : SdkTbtBase
    {
        [JsonInclude]
        internal string Id { get; set; }

        [JsonInclude]
        internal bool Supported { get; set; }

        public bool IsInSafeMode { get; set; }

        /// <summary>
        /// The controllers keyed by ID, in the machine file's order.
        /// </summary>
        public static Dictionary<string, SdkTbtController> GetControllers() =>
            Machine.Read<SdkTbtController>("Controllers", TbtStatus.FwUpdateLibraryNotFound, controller => controller.Id);

        /// <summary>
        /// The machine file names no vendor or model for a controller, so no image is made for one.
        /// </summary>
        internal override bool IsMadeFor(FirmwareImage image) => false;

        internal override void WriteNvmVersion(string version) =>
            Machine.Set("Controllers", "Id", Id, "NvmVersion", version);
    }
}
