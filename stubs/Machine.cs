/*
 * Stand-in for the Thunderbolt hardware: the machine file that the environment variable
 * FWUPDATE_MACHINE names, a JSON object {"Controllers": [...], "Devices": [...]}. It is read at
 * each call, and a firmware update writes the image's version back into it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace FwUpdateApiSample
{
    internal static class Machine
    {
        private static string PathOrNull()
        {
            var path = Environment.GetEnvironmentVariable("FWUPDATE_MACHINE");
            return string.IsNullOrEmpty(path) || !File.Exists(path) ? null : path;
        }

        /// <summary>
        /// The entries of one list of the machine file by their keys, in the file's order. A machine
        /// with no such file has no Thunderbolt software: that fails with the given status.
        /// </summary>
        internal static Dictionary<string, T> Read<T>(string list, TbtStatus noSoftware, Func<T, string> key)
        {
            var path = PathOrNull() ?? throw new TbtException(noSoftware);
            var entries = new Dictionary<string, T>();
            foreach (var entry in JsonNode.Parse(File.ReadAllText(path))[list] as JsonArray ?? new JsonArray())
            {
                var value = entry.Deserialize<T>();
                entries.Add(key(value), value);
            }

            return entries;
        }

        /// <summary>
        /// Sets one field of the entry of the list whose key field holds the key, and saves the file.
        /// </summary>
        internal static void Set(string list, string keyField, string key, string field, JsonNode value)
        {
            var path = PathOrNull() ?? throw new TbtException(TbtStatus.TBT_STATUS_NO_DEVICE_FOUND);
            var machine = JsonNode.Parse(File.ReadAllText(path));
            foreach (var entry in machine[list].AsArray())
            {
                if ((string)entry[keyField] == key)
                {
                    entry[field] = value;
                    File.WriteAllText(path, machine.ToJsonString(new JsonSerializerOptions { WriteIndented = true }));
                    return;
                }
            }

            throw new TbtException(TbtStatus.TBT_STATUS_NO_DEVICE_FOUND, "The device " + key + " is no longer connected.");
        }
    }

    /// <summary>
    /// A firmware image of the stand-in: a JSON file {"VendorId", "ModelId", "NvmVersion"}.
    /// </summary>
    internal class FirmwareImage
    {
        public uint VendorId { get; set; }
        public uint ModelId { get; set; }
        public string NvmVersion { get; set; }

        internal static FirmwareImage Read(string path)
        {
            try
            {
                var image = JsonSerializer.Deserialize<FirmwareImage>(File.ReadAllText(path));
                if (image != null && !string.IsNullOrEmpty(image.NvmVersion))
                {
                    return image;
                }
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is JsonException || e is ArgumentException)
            {
            }

            throw new TbtException(TbtStatus.TBT_STATUS_INVALID_PARAMETER, "Cannot read the firmware image " + path + ".");
        }
    }
}
