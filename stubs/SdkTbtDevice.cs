/*
 * Stand-in for the device SDK's Thunderbolt device: an entry of the machine file's "Devices"
 * with these members by the same names, plus "NvmVersion".
 */
using System.Collections.Generic;

namespace FwUpdateApiSample
{
    public class SdkTbtDevice : SdkTbtBase
    {
        public string UUID { get; set; }
        public uint VendorId { get; set; }
        public uint ModelId { get; set; }
        public string VendorName { get; set; }
        public string ModelName { get; set; }
        public string ControllerId { get; set; }
        public uint PortNum { get; set; }
        public uint PositionInChain { get; set; }
        public uint ControllerNum { get; set; }
        public uint NumOfControllers { get; set; }
        public bool Updatable { get; set; }
        public bool IsTopologyKnown { get; set; }
        public string LinkSpeed { get; set; }
        public bool IsUsb4Device { get; set; }

        /// <summary>
        /// The devices keyed by UUID, in the machine file's order.
        /// </summary>
        public static Dictionary<string, SdkTbtDevice> GetDevices() =>
            Machine.Read<SdkTbtDevice>("Devices", TbtStatus.TBT_STATUS_ACCESS_DENIED, device => device.UUID);

        internal override bool IsMadeFor(FirmwareImage image) =>
            image.VendorId == VendorId && image.ModelId == ModelId;

        internal override void WriteNvmVersion(string version) =>
            Machine.Set("Devices", "UUID", UUID, "NvmVersion", version);

        /// <summary>
        /// The update that takes effect once the device is disconnected: the machine file records
        /// it as such.
        /// </summary>
        public void UpdateFirmwareFromFileWithUod(string path)
        {
            UpdateFirmwareFromFile(path);
            Machine.Set("Devices", "UUID", UUID, "UpdatedOnDisconnect", true);
        }
    }
}
