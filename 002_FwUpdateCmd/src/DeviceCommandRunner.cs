/*
 * Implements the device-facing console commands of the firmware update tool over a dictionary of
 * Thunderbolt devices that the constructor loads once and every command reads. Listing commands
 * filter or group that dictionary and print tab-separated rows. ReportSpecificNvmVersion hands its
 * result back by throwing ReportNvmVersionException. FWUpdateSalomon picks one target device by
 * matching model-name substrings, along one of two routes depending on whether any device lacks
 * topology data. It then validates the image, compares major and minor NVM versions, and flashes
 * the device unless the image is not newer and forcing is off.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Management;

using FwUpdateApiSample;


namespace FwUpdateCmd
{
    /// <summary>
    /// Resolves controller ids against the loaded device dictionary, so the base class's command
    /// handling acts on SdkTbtDevice objects from that dictionary.
    /// </summary>
    class DeviceCommandRunner : CommandRunner
    {
        /// <summary>
        /// Model-name substrings that FWUpdateSalomon tests with case-sensitive Contains. Both
        /// capitalisations of the two generic words are listed because an ordinal match would
        /// otherwise miss one of them.
        /// </summary>
        public static readonly string TorritixStrSalomonMLK = "WD22TB4";
        public static readonly string TorritixStrSalomon = "WD19TB";
        public static readonly string TorritixStrK2Tbt4 = "SD25TB4";
        public static readonly string TorritixStrK2Tbt5 = "SD25TB5";
        public static readonly string TorritixStrK2Tmp = "K2";
        public static readonly string TorritixStrTorritix = "Torritix";
        public static readonly string TorritixStrThunderbolt01 = "Thunderbolt";
        public static readonly string TorritixStrThunderbolt02 = "thunderbolt";
        public static readonly string TorritixStrDock01 = "Dock";
        public static readonly string TorritixStrDock02 = "dock";

        /// <summary>
        /// Chain positions compared with PositionInChain. Only the First value is read in this
        /// class, and it limits the topology route of FWUpdateSalomon to the device at position 1.
        /// </summary>
        public const uint FwcmTbtControllerChain_First = 1u;
        public const uint FwcmTbtControllerChain_Second = 2u;

        /// <summary>
        /// Filled once by the constructor and never changed afterwards. GetController looks ids up
        /// here, and FWUpdateSalomon passes a device's UUID as that id.
        /// </summary>
        private readonly Dictionary<string, SdkTbtDevice> _devices;

        /// <summary>
        /// Enumeration runs eagerly, so constructing the runner throws if the SDK fails or finds no
        /// device.
        /// </summary>
        internal DeviceCommandRunner()
        {
            _devices = LoadDevices();
        }

        /// <summary>
        /// Only ids present in the loaded dictionary resolve. An unknown id, including an empty
        /// string that is not a key, throws TbtException with TBT_STATUS_INVALID_PARAMETER.
        /// </summary>
        protected override SdkTbtBase GetController(string id)
        {
            if (_devices.ContainsKey(id))
            {
                return _devices[id];
            }

            throw new TbtException(TbtStatus.TBT_STATUS_INVALID_PARAMETER);
        }


        /// <summary>
        /// Wraps SdkTbtDevice.GetDevices and normalises its failures into TbtException. The caller
        /// always receives a non-empty dictionary or an exception.
        /// </summary>
        private static Dictionary<string, SdkTbtDevice> LoadDevices()
        {
            Dictionary<string, SdkTbtDevice> devices = null;

            try
            {
                devices = SdkTbtDevice.GetDevices();
            }
            catch (TbtException exception)
            {
                // An access-denied status is re-raised with the message from
                // Resources.SWNotInstalled, so the user sees a readable cause instead of a bare
                // code.
                if (exception.ErrorCode == TbtStatus.TBT_STATUS_ACCESS_DENIED)
                {
                    throw new TbtException(TbtStatus.TBT_STATUS_ACCESS_DENIED, Resources.SWNotInstalled);
                }

                // Any other TbtException passes through with its original error code.
                throw exception;
            }
            catch
            {
                throw new TbtException(TbtStatus.TBT_STATUS_UNKNOWN);
            }

            // An empty result counts as an error. The three resource strings are joined with
            // newlines into one message.
            if (!devices.Keys.Any())
            {
                throw new TbtException(TbtStatus.TBT_STATUS_NO_DEVICE_FOUND, Resources.NoEPStringPart0 + "\n" + Resources.NoDeviceStringPart1 + "\n" + Resources.NoDeviceStringPart2CMD);
            }

            return devices;
        }


        /// <summary>
        /// Returns the UUID of an updatable, supported device whose PositionInChain equals N, or ""
        /// if none matches. The loop does not stop at the first hit, so when several devices share
        /// position N the last one enumerated wins.
        /// </summary>
        internal string GetNthUpdateableDeviceUUID(uint N)
        {
            string MyUUID = "";

            // Unlike EnumUpdatableDevices, this filter passes ControllerId straight to
            // Utilities.IsSupported without a null check.
            var updateableDevices = from device in _devices
                                    where device.Value.Updatable && Utilities.IsSupported(device.Value.ControllerId)
                                    select device.Value;


            foreach (var device in updateableDevices)
            {
                if (device.PositionInChain == N)
                {
                    MyUUID = device.UUID;
                }
            }

            return MyUUID;
        }




        /// <summary>
        /// Prints one line per updatable device whose ControllerId is null or supported. Each line
        /// holds UUID, vendor and model ids in uppercase hex without a prefix (26 prints as "1A"),
        /// and ControllerNum/NumOfControllers, all separated by tabs.
        /// </summary>
        internal void EnumUpdatableDevices()
        {
            var updateableDevices = from device in _devices
                                    where device.Value.Updatable && (device.Value.ControllerId == null || Utilities.IsSupported(device.Value.ControllerId))
                                    select device.Value;

            foreach (var device in updateableDevices)
            {
                Console.WriteLine(device.UUID + "\t" + device.VendorId.ToString("X") + "\t" + device.ModelId.ToString("X") + "\t" + device.ControllerNum.ToString() + "/" + device.NumOfControllers.ToString());
            }
        }


        /// <summary>
        /// Prints the device tree grouped first by controller and then by port, followed by a flat
        /// list of devices whose topology is unknown.
        /// </summary>
        internal void GetTopology()
        {
            var devicesNotOnTopology = _devices.Where(device => !device.Value.IsTopologyKnown).ToList();

            // Nested grouping: inner groups share the pair (ControllerId, PortNum), and outer
            // groups collect those by ControllerId. Each outer group therefore yields one
            // controller line followed by its port blocks.
            var controllersGrouped = from device in _devices
                                     where device.Value.IsTopologyKnown
                                     group device by new
                                     {
                                         device.Value.ControllerId,
                                         device.Value.PortNum
                                     }
                                         into port
                                     group port by port.Key.ControllerId;

            Dictionary<string, SdkTbtController> controllers = null;

            // Controller enumeration errors are rethrown, except access-denied when devices with
            // unknown topology exist. In that case controllers stays null and printing continues.
            try
            {
                controllers = SdkTbtController.GetControllers();
            }
            catch (Exception exception)
            {
                // The condition rethrows for every non-access-denied exception, and also for
                // access-denied when every device has known topology.
                if (!(exception is TbtException tbtException && tbtException.ErrorCode == TbtStatus.TBT_STATUS_ACCESS_DENIED)
                    || !devicesNotOnTopology.Any())
                {
                    throw exception;
                }
            }

            foreach (var controller in controllersGrouped)
            {
                // The controller's full NVM version is fetched through a delegate passed to
                // Utilities.SafeGetVersion, and the lookup is keyed by the group's ControllerId.
                Console.WriteLine(controller.Key + "\t" + Utilities.SafeGetVersion(() => controllers[controller.Key].GetCurrentFullNvmVersion()));

                foreach (var port in controller)
                {
                    // PortNum is printed plus one, so PortNum 0 appears as "Port #1".
                    Console.WriteLine("\tPort #" + (port.Key.PortNum + 1u) + ":");

                    foreach (var device in (from device in port select device.Value))
                    {
                        Console.WriteLine("\t\t"
                            + device.PositionInChain
                            + "\t"
                            + device.UUID
                            + "\t"
                            + device.VendorName
                            + "\t"
                            + device.ModelName
                            + "\t"
                            + device.ControllerNum
                            + "/"
                            + device.NumOfControllers
                            + "\t"
                            + device.Updatable
                            + "\t"
                            + device.GetCurrentFullNvmVersion()
                            + "\t"
                            + device.LinkSpeed
                            + "\t"
                            + device.IsUsb4Device
                            );
                    }
                }
            }

            // Devices without topology get a shorter row: no chain position, controller count,
            // link speed or USB4 flag.
            foreach (var device in devicesNotOnTopology)
            {
                Console.WriteLine(device.Value.UUID + "\t" + device.Value.VendorName + "\t" + device.Value.ModelName
                    + "\t" + device.Value.Updatable + "\t" + device.Value.GetCurrentFullNvmVersion());
            }
        }


        /// <summary>
        /// args[0] selects a product name, and the matching NVM version is delivered by throwing
        /// ReportNvmVersionException, never by returning normally. Version holds the numeric
        /// version cast to int, and the message holds the full version string.
        /// </summary>
        internal void ReportSpecificNvmVersion(string[] args)
        {
            string ProductNameStr = "";
            long NvmVersion = 0;
            string NvmVersionStr = " ";

            // args must contain at least one element. An unrecognised command leaves
            // ProductNameStr empty.
            switch (args[0])
            {
                case "ReportCableNvmVersion":
                    {
                        ProductNameStr = "Torritix Thunderbolt Cable";
                        break;
                    }
                case "ReportDockNvmVersion":
                    {
                        ProductNameStr = "Torritix Thunderbolt Dock";
                        break;
                    }
                case "ReportSysNvmVersion":
                    {
                        ProductNameStr = "Thunderbolt Controller";
                        break;
                    }
                case "ReportSalomonNvmVersion":
                    {
                        ProductNameStr = "WD19TB Thunderbolt Dock";
                        break;
                    }
                default:
                    {
                        break;
                    }
            }

            // For the controller case, every controller is visited without a break, so the version
            // reported is that of the last controller enumerated.
            if (ProductNameStr.CompareTo("Thunderbolt Controller") == 0)
            {
                foreach (var controller in SdkTbtController.GetControllers())
                {
                    NvmVersion = controller.Value.GetCurrentNvmVersion();
                    NvmVersionStr = controller.Value.GetCurrentFullNvmVersion();
                }
            }
            else
            {
                // Devices are matched by exact, whole-string ModelName equality, and the first
                // match ends the loop. With no match, or with an empty ProductNameStr and no empty
                // model name, the exception carries Version 0 and the message "NVM Version:  ".
                foreach (var device in _devices)
                {
                    if (device.Value.ModelName.CompareTo(ProductNameStr) == 0)
                    {
                        NvmVersion = device.Value.GetCurrentNvmVersion();
                        NvmVersionStr = device.Value.GetCurrentFullNvmVersion();
                        break;
                    }
                }
            }


            throw new ReportNvmVersionException("NVM Version: " + NvmVersionStr.ToString()) { Version = (int)NvmVersion };
        }


        /// <summary>
        /// Updates firmware on one auto-selected dock device, using args[1] as the image path. If
        /// no device qualifies, MyUUID stays "" and GetController throws
        /// TBT_STATUS_INVALID_PARAMETER before any image work.
        /// </summary>
        internal void FWUpdateSalomon(string[] args)
        {
            Console.WriteLine("TORRITIX SDK FwUpdateCmd.exe,  FWUpdateSalomon(), " + string.Join(" ", args));

            // Only slots 1 and 2 are filled, and the array is used solely for the log line further
            // down.
            string[] CmdLineArray = { "", "", "" };

            // The two queries mirror GetTopology. Which selection route runs depends on whether
            // devicesNotOnTopology is empty.
            var devicesNotOnTopology = _devices.Where(device => !device.Value.IsTopologyKnown).ToList();

            var FWCM_controllersGrouped = from device in _devices
                                          where device.Value.IsTopologyKnown
                                          group device by new
                                          {
                                              device.Value.ControllerId,
                                              device.Value.PortNum
                                          }
                                     into port
                                          group port by port.Key.ControllerId;


            string MyUUID = "";

            try
            {
                // The returned controllers are discarded. The call matters only for its failure:
                // the exception is rethrown unless it is access-denied and some device lacks
                // topology.
                SdkTbtController.GetControllers();
            }
            catch (Exception exception)
            {
                if (!(exception is TbtException tbtException && tbtException.ErrorCode == TbtStatus.TBT_STATUS_ACCESS_DENIED)
                    || !devicesNotOnTopology.Any())
                {
                    Console.WriteLine("FWUpdateSalomon(): GetControllers failed to find any TBT Driver");
                    throw exception;
                }
            }

            // When any device lacks topology, the log labels this route SWCM and tests only the
            // first and last entries of that list. Otherwise the FWCM route below walks the
            // grouped topology.
            if (devicesNotOnTopology.Any())
            {
                // The list is known to be non-empty here, so these calls never yield the default
                // pair. With one entry, First and Last are the same device.
                var FirstPairOfDict = devicesNotOnTopology.FirstOrDefault();
                var LastPairOfDict = devicesNotOnTopology.LastOrDefault();

                if (!String.IsNullOrEmpty(FirstPairOfDict.Value.UUID))
                {
                    // The "-upgraded" suffix is stripped before matching, so an upgraded model
                    // name still contains its base substring.
                    string MyStr = FirstPairOfDict.Value.ModelName.Replace("-upgraded", "");

                    bool StrCompResultMLK = MyStr.Contains(TorritixStrSalomonMLK);
                    bool StrCompResult = MyStr.Contains(TorritixStrSalomon);
                    bool StrCompResultK2Tbt4 = MyStr.Contains(TorritixStrK2Tbt4);
                    bool StrCompResultK2Tbt5 = MyStr.Contains(TorritixStrK2Tbt5);
                    bool StrCompResultK2Tmp = MyStr.Contains(TorritixStrK2Tmp);
                    bool StrCompResultTorritix = MyStr.Contains(TorritixStrTorritix);
                    bool StrCompResultTbt01 = MyStr.Contains(TorritixStrThunderbolt01);
                    bool StrCompResultTbt02 = MyStr.Contains(TorritixStrThunderbolt02);
                    bool StrCompResultDock01 = MyStr.Contains(TorritixStrDock01);
                    bool StrCompResultDock02 = MyStr.Contains(TorritixStrDock02);
                    // True only when the name has one capitalisation of the first generic word and
                    // one of the second. For example, "Abc Thunderbolt dock" qualifies, but "Abc
                    // THUNDERBOLT Dock" does not.
                    bool StrCompResultTbtDock = ((StrCompResultTbt01 | StrCompResultTbt02) && (StrCompResultDock01 | StrCompResultDock02));

                    Console.WriteLine("StrCompResultMLK: " + StrCompResultMLK.ToString());
                    Console.WriteLine("StrCompResult: " + StrCompResult.ToString());
                    Console.WriteLine("StrCompResultK2Tbt4: " + StrCompResultK2Tbt4.ToString());
                    Console.WriteLine("StrCompResultK2Tbt5: " + StrCompResultK2Tbt5.ToString());
                    Console.WriteLine("StrCompResultK2Tmp: " + StrCompResultK2Tmp.ToString());
                    Console.WriteLine("StrCompResultTorritix: " + StrCompResultTorritix.ToString());
                    Console.WriteLine("StrCompResultTbt01: " + StrCompResultTbt01.ToString());
                    Console.WriteLine("StrCompResultTbt02: " + StrCompResultTbt02.ToString());
                    Console.WriteLine("StrCompResultDock01: " + StrCompResultDock01.ToString());
                    Console.WriteLine("StrCompResultDock02: " + StrCompResultDock02.ToString());
                    Console.WriteLine("StrCompResultTbtDock: " + StrCompResultTbtDock.ToString());


                    // Any of the seven flags selects the first entry, but only if it is updatable.
                    // A matching but non-updatable first entry leaves MyUUID empty and does not
                    // fall through to the last entry.
                    if (StrCompResultMLK | StrCompResult | StrCompResultK2Tbt4 | StrCompResultK2Tbt5 | StrCompResultK2Tmp | StrCompResultTorritix | StrCompResultTbtDock)
                    {
                        if (FirstPairOfDict.Value.Updatable == true)
                        {
                            MyUUID = FirstPairOfDict.Value.UUID;
                            Console.WriteLine("   SWCM, USB class, Index First in Dict structure, UUID: " + MyUUID);
                        }
                        else
                        {
                            Console.WriteLine("   SWCM, USB class, Index First in Dict structure TBT NVM is NOT updatable");
                        }

                    }
                    else
                    {
                        Console.WriteLine("   SWCM, can NOT found any Salomon MLK (TBT4 in USB connected) or Salomon (TBT3 in USB connected) in Index First in Dict structure");
                        Console.WriteLine("   SWCM, try the Last (2nd) TBT controller in dual TBT controllers connection");

                        // Reached only when the first entry's name matched none of the flags. The
                        // last entry then goes through the same seven tests and the same updatable
                        // check.
                        if (!String.IsNullOrEmpty(LastPairOfDict.Value.UUID))
                        {
                            var MyStr1 = LastPairOfDict.Value.ModelName.Replace("-upgraded", "");

                            bool LastStrCompResultMLK = MyStr1.Contains(TorritixStrSalomonMLK);
                            bool LastStrCompResult = MyStr1.Contains(TorritixStrSalomon);
                            bool LastStrCompResultK2Tbt4 = MyStr1.Contains(TorritixStrK2Tbt4);
                            bool LastStrCompResultK2Tbt5 = MyStr1.Contains(TorritixStrK2Tbt5);
                            bool LastStrCompResultK2Tmp = MyStr1.Contains(TorritixStrK2Tmp);
                            bool LastStrCompResultTorritix = MyStr1.Contains(TorritixStrTorritix);
                            bool LastStrCompResultTbt01 = MyStr1.Contains(TorritixStrThunderbolt01);
                            bool LastStrCompResultTbt02 = MyStr1.Contains(TorritixStrThunderbolt02);
                            bool LastStrCompResultDock01 = MyStr1.Contains(TorritixStrDock01);
                            bool LastStrCompResultDock02 = MyStr1.Contains(TorritixStrDock02);
                            bool LastStrCompResultTbtDock = ((LastStrCompResultTbt01 | LastStrCompResultTbt02) && (LastStrCompResultDock01 | LastStrCompResultDock02));

                            Console.WriteLine("LastStrCompResultMLK: " + LastStrCompResultMLK.ToString());
                            Console.WriteLine("LastStrCompResult: " + LastStrCompResult.ToString());
                            Console.WriteLine("LastStrCompResultK2Tbt4: " + LastStrCompResultK2Tbt4.ToString());
                            Console.WriteLine("LastStrCompResultK2Tbt5: " + LastStrCompResultK2Tbt5.ToString());
                            Console.WriteLine("LastStrCompResultK2Tmp: " + LastStrCompResultK2Tmp.ToString());
                            Console.WriteLine("LastStrCompResultTorritix: " + LastStrCompResultTorritix.ToString());
                            Console.WriteLine("LastStrCompResultTbt01: " + LastStrCompResultTbt01.ToString());
                            Console.WriteLine("LastStrCompResultTbt02: " + LastStrCompResultTbt02.ToString());
                            Console.WriteLine("LastStrCompResultDock01: " + LastStrCompResultDock01.ToString());
                            Console.WriteLine("LastStrCompResultDock02: " + LastStrCompResultDock02.ToString());
                            Console.WriteLine("LastStrCompResultTbtDock: " + LastStrCompResultTbtDock.ToString());

                            if (LastStrCompResultMLK | LastStrCompResult | LastStrCompResultK2Tbt4 | LastStrCompResultK2Tbt5 | LastStrCompResultK2Tmp | LastStrCompResultTorritix | LastStrCompResultTbtDock)
                            {
                                if (LastPairOfDict.Value.Updatable == true)
                                {
                                    MyUUID = LastPairOfDict.Value.UUID;
                                    Console.WriteLine("   SWCM, USB class, Index Last (2nd) in Dict structure, UUID: " + MyUUID);
                                }
                                else
                                {
                                    Console.WriteLine("   SWCM, USB class, Index Last (2nd) in Dict structure TBT NVM is NOT updatable");
                                }

                            }
                            else
                            {
                                Console.WriteLine("   SWCM, can NOT found any Salomon MLK (TBT4 in USB connected) or Salomon (TBT3 in USB connected) in Index Last (2nd) in Dict structure");
                            }
                        }
                        else
                        {
                            Console.WriteLine("   SWCM, the 2nd TBT controller UUID string is NULL");
                        }

                    }

                }
                else
                {
                    Console.WriteLine("   SWCM, the 1st TBT controller UUID string is NULL");
                }
            }
            else
            {

                // FWCM route: every controller and port is scanned. A later qualifying device at
                // chain position 1 overwrites an earlier one in MyUUID.
                foreach (var controller in FWCM_controllersGrouped)
                {
                    foreach (var port in controller)
                    {
                        foreach (var device in (from device in port select device.Value))
                        {

                            if (FwcmTbtControllerChain_First == device.PositionInChain)
                            {
                                if (!String.IsNullOrEmpty(device.UUID))
                                {
                                    // Removes "Thunderbolt Dock", "-upgraded" and all spaces
                                    // before matching. For example, "Abc Thunderbolt
                                    // Dock-upgraded" becomes "Abc". Only the five model-specific
                                    // substrings are tested on this route, not the generic ones.
                                    string MyStr = device.ModelName.Replace("Thunderbolt Dock", "").Replace("-upgraded", "").Replace(" ", "");

                                    bool StrCompResultMLK = MyStr.Contains(TorritixStrSalomonMLK);
                                    bool StrCompResult = MyStr.Contains(TorritixStrSalomon);
                                    bool StrCompResultK2Tbt4 = MyStr.Contains(TorritixStrK2Tbt4);
                                    bool StrCompResultK2Tbt5 = MyStr.Contains(TorritixStrK2Tbt5);
                                    bool StrCompResultK2Tmp = MyStr.Contains(TorritixStrK2Tmp);

                                    Console.WriteLine("FWCM_StrCompResultMLK: " + StrCompResultMLK.ToString());
                                    Console.WriteLine("FWCM_StrCompResult: " + StrCompResult.ToString());
                                    Console.WriteLine("FWCM_StrCompResultK2Tbt4: " + StrCompResultK2Tbt4.ToString());
                                    Console.WriteLine("FWCM_StrCompResultK2Tbt5: " + StrCompResultK2Tbt5.ToString());
                                    Console.WriteLine("FWCM_StrCompResultK2Tmp: " + StrCompResultK2Tmp.ToString());

                                    if (StrCompResultMLK | StrCompResult | StrCompResultK2Tbt4 | StrCompResultK2Tbt5 | StrCompResultK2Tmp)
                                    {
                                        if (device.Updatable == true)
                                        {
                                            MyUUID = device.UUID;
                                            Console.WriteLine("   FWCM, PCI class, Port 0, Chain 1, UUID: " + MyUUID);
                                        }
                                        else
                                            Console.WriteLine("   FWCM, PCI class, Port 0, Chain 1, TBT NVM is NOT updatable");
                                    }
                                }
                                else
                                {
                                    Console.WriteLine("   FWCM, the 1st TBT controller UUID string is NULL");
                                }
                            }
                        }
                    }
                }
            }



            if (!String.IsNullOrEmpty(MyUUID))
            {
                Console.WriteLine("UUID: " + MyUUID);
            }
            else
            {
                Console.WriteLine("MyUUID string in FWUpdateSalomon() is NULL.");
            }

            // args must hold at least two elements, because args[1] is the firmware path.
            CmdLineArray.SetValue(MyUUID, 1);
            CmdLineArray.SetValue(args[1], 2);

            Console.WriteLine("FWUpdateSalomon() calling UpdateFirmwareFromFile() with " + CmdLineArray[1] +", "+ CmdLineArray[2]);

            // The value comes from _devices, so it is an SdkTbtDevice. An empty or unmatched
            // MyUUID throws here.
            SdkTbtBase MyController = GetController(MyUUID);

            string FirmwarePath = args[1];

            Console.WriteLine("Start to update\n");
            // The image is validated before any version is read or written, so a bad file stops
            // the command with the device untouched.
            MyController.ValidateImage(FirmwarePath);
            Console.WriteLine("validataion image ok");

            // Only prints a warning and never blocks the update.
            SalomonValidationInSafeModeWarning(MyController);
            Console.WriteLine("validataion controller ok");

            // The current version comes through Utilities.SafeGetVersion, while the file version
            // is read directly from the image.
            string FullNvmVersion = Utilities.SafeGetVersion(() => MyController.GetCurrentFullNvmVersion());
            Console.WriteLine("Get Current NVM OK");
            string FileNvmVersion = Utilities.GetImageFullNvmVersion(FirmwarePath);
            Console.WriteLine("Get Image NVM OK");

            Console.WriteLine("Current NVM version = " + FullNvmVersion.ToString());
            Console.WriteLine("File NVM version = " + FileNvmVersion.ToString());

            Console.WriteLine("FwUpdate(" + MyUUID + ", " + FirmwarePath + ")");

            // Both version strings must contain at least two dot-separated unsigned integers.
            // Fewer parts, or non-numeric parts, throw before the update starts. Parts after the
            // second are ignored.
            string[] FullNvmVersionArray = FullNvmVersion.Split('.');

            uint ArrayMajor = uint.Parse(FullNvmVersionArray[0]);
            uint ArrayMinor = uint.Parse(FullNvmVersionArray[1]);

            Console.WriteLine("aCurrentNVM: " + FullNvmVersionArray[1]);

            string[] FileNvmVersionArray = FileNvmVersion.Split('.');

            uint ArrayImgMajor = uint.Parse(FileNvmVersionArray[0]);
            uint ArrayImgMinor = uint.Parse(FileNvmVersionArray[1]);

            Console.WriteLine("aImageNVM: " + FileNvmVersionArray[0]);

            Console.WriteLine(
                "    FWUpdate(), " +
                "Current NVM version = " +
                FullNvmVersion + ", " +
                ArrayMajor.ToString("d") + "," +
                ArrayMinor.ToString("d")
                );

            Console.WriteLine(
                "    FWUpdate(), " +
                "Image NVM version = " +
                FileNvmVersion + ", " +
                ArrayImgMajor.ToString("d") + "," +
                ArrayImgMinor.ToString("d")
                );

            // Set to 1 only when the image is strictly newer by major, or by minor with equal
            // majors. For example, current "40.1" and image "41.0" gives 1, image "40.1" gives 0,
            // and current "40.5" with image "40.3" also gives 0.
            int NeedUpdateFW = 0;

            if (ArrayImgMajor > ArrayMajor)
            {
                NeedUpdateFW = 1;
            }
            else if (ArrayImgMajor == ArrayMajor)
            {
                if (ArrayImgMinor > ArrayMinor)
                {
                    NeedUpdateFW = 1;
                }
            }

            if (NeedUpdateFW == 0)
            {
                Console.WriteLine("NVM is same version or newer than image...");

                // Without the force option, an equal or older image ends the command with
                // UpdateFirmwareSameVersionException. With it, flashing goes ahead anyway.
                if (!FwUpdateCMD.FwUpOptions.ForceIt)
                {
                    Console.WriteLine(
                        "    FWUpdate(), " +
                        "Current NVM version = " +
                        FullNvmVersion + ", " +
                        ArrayMajor.ToString("d") + "," +
                        ArrayMinor.ToString("d")
                        );

                    Console.WriteLine(
                        "    FWUpdate(), " +
                        "Image NVM version = " +
                        FileNvmVersion + ", " +
                        ArrayImgMajor.ToString("d") + "," +
                        ArrayImgMinor.ToString("d")
                        );

                    Console.WriteLine("FwUpdate !ForceIt -- throwing UpdateFirmwareSameVersionException");
                    throw new UpdateFirmwareSameVersionException("NVM is same version or newer than image file... aborting");
                }
                else
                {
                    Console.WriteLine("ForceIt == TRUE, so IGNORE fact Phys Dev NVM is same version or newer");
                }
            }


            Console.WriteLine(Resources.CloseDuringUpdate);

            // The passive-disconnect option selects UpdateFirmwareFromFileWithUod. The cast holds
            // because GetController returns only values from the SdkTbtDevice dictionary.
            if (FwUpdateCMD.FwUpOptions.PassiveDisconnect)
            {
                ((SdkTbtDevice)MyController).UpdateFirmwareFromFileWithUod(FirmwarePath);
            }
            else
            {
                MyController.UpdateFirmwareFromFile(FirmwarePath);
            }

            // Reached only if the chosen update call returned without throwing.
            Console.WriteLine(Resources.FWUpdateSuccessMessage);
        }


        /// <summary>
        /// Prints the minimal-validation warning only when the object is an SdkTbtController
        /// reporting IsInSafeMode. Any other type, or null, prints nothing.
        /// </summary>
        private static void SalomonValidationInSafeModeWarning(SdkTbtBase sdkTbtBase)
        {
            var controller = sdkTbtBase as SdkTbtController;

            if (controller != null && controller.IsInSafeMode)
            {
                CmdUtilities.WriteWrappedLine(Resources.MinimalValidationInSafeMode, 0);
            }
        }
    }
}
