/*
 * Stand-in for the device SDK's common base of controllers and devices: the NVM version read
 * from the machine file, image validation and the firmware update that writes the image's version
 * back into it.
 */
using System.Text.Json.Serialization;

namespace FwUpdateApiSample
{
    public abstract class SdkTbtBase
    {
        [JsonInclude]
        internal string NvmVersion { get; set; }

        /// <summary>
        /// Whether the image was made for this controller or device.
        /// </summary>
        internal abstract bool IsMadeFor(FirmwareImage image);

        /// <summary>
        /// Writes the image's version into this entry of the machine file.
        /// </summary>
        internal abstract void WriteNvmVersion(string version);

        /// <summary>
        /// "major.minor", e.g. "36.1".
        /// </summary>
        public string GetCurrentFullNvmVersion()
        {
            if (string.IsNullOrEmpty(NvmVersion))
            {
                throw new TbtException(TbtStatus.TBT_STATUS_UNKNOWN, "The NVM version cannot be read.");
            }

            return NvmVersion;
        }

        /// <summary>
        /// One decimal digit per 4-bit nibble, the minor part two digits wide: "36.1" gives 0x3601.
        /// </summary>
        public uint GetCurrentNvmVersion()
        {
            var parts = GetCurrentFullNvmVersion().Split('.');
            uint packed = 0;
            foreach (char digit in parts[0] + parts[1].PadLeft(2, '0'))
            {
                packed = (packed << 4) | (uint)(digit - '0');
            }

            return packed;
        }

        public void ValidateImage(string path)
        {
            if (!IsMadeFor(FirmwareImage.Read(path)))
            {
                throw new TbtException(TbtStatus.TBT_STATUS_INVALID_PARAMETER, "The image " + path + " is not made for this device.");
            }
        }

        public void UpdateFirmwareFromFile(string path)
        {
            ValidateImage(path);
            var version = FirmwareImage.Read(path).NvmVersion;
            WriteNvmVersion(version);
            NvmVersion = version;
        }
    }
}
