/*
 * Entry point of the firmware update command. It pulls the /s, /f and /psvdiscnct switches,
 * case-insensitively, into static FwUpOptions flags and hands every remaining argument, in order,
 * to FwUpdateCMD.Start. A normal return yields 0. Each caught exception is printed and mapped to
 * an exit code: this program's own exception types give their FUErrorCodes value,
 * ArgumentException gives BADARGSExceptionCode, TbtException gives its status, and anything else
 * gives DR_MISC_ERROR.
 */
using FwUpdateApiSample;
using FwUpdateCMD;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;

namespace FwUpdateCmd
{
    static class Program
    {
        static int Main(string[] args)
        {
            try
            {
                // NoGui is reset on each run before parsing, so only an explicit /s turns it on.
                // ForceIt and PassiveDisconnect are set here but not reset.
                FwUpOptions.NoGui = false;

                List<string> list = new List<string>();
                // Switches may appear anywhere. For example, args "/S", "x", "/f" set NoGui and
                // ForceIt and pass only ["x"] on.
                for (int arg_no = 0; arg_no < args.Length; arg_no++)
                {
                    switch (args[arg_no].ToLower())
                    {
                        case "/s":
                            FwUpOptions.NoGui = true;
                            break;
                        case "/f":
                            FwUpOptions.ForceIt = true;
                            break;
                        case "/psvdiscnct":
                            FwUpOptions.PassiveDisconnect = true;
                            break;
                        default:
                            list.Add(args[arg_no]);
                            break;
                    }

                }

                FwUpdateCMD.FwUpdateCMD.Start(list.ToArray());
                // Any nonzero code left by Start is cleared, so reaching this point always returns
                // 0.
                if (Environment.ExitCode != 0)
                {
                    Environment.ExitCode = 0;
                }

                return Environment.ExitCode;

            }
            catch (ReportNvmVersionException nvmEx)
            {
                Console.WriteLine(nvmEx.Message);
                Environment.ExitCode = nvmEx.Version;
                return Environment.ExitCode;

            }
            catch (UpdateFirmwareFromFileException ffEx)
            {
                Console.WriteLine(ffEx.Message);
                Environment.ExitCode = (int)ffEx.ErrorCode;
                return Environment.ExitCode;
            }
            catch (FUArgumentException fuaEx)
            {
                Console.WriteLine(fuaEx.Message);
                Environment.ExitCode = (int)fuaEx.ErrorCode;
                return Environment.ExitCode;
            }

            catch (NoSystemControllerException nscEx)
            {
                Console.WriteLine(nscEx.Message);
                Environment.ExitCode = (int)nscEx.ErrorCode;
                return Environment.ExitCode;
            }
            catch (FULoadControllerException flcEx)
            {
                Console.WriteLine(flcEx.Message);
                Environment.ExitCode = (int)flcEx.ErrorCode;
                return Environment.ExitCode;
            }
            catch (UpdateFirmwareSameVersionException suvEx)
            {
                Console.WriteLine(suvEx.Message);
                Environment.ExitCode = (int)suvEx.ErrorCode;
                return Environment.ExitCode;
            }
            catch (FUSingletonWrongNumberException fswnEx)
            {
                Console.WriteLine(fswnEx.Message);
                Environment.ExitCode = (int)fswnEx.ErrorCode;
                return Environment.ExitCode;
            }
            catch (FUUserCanceledUpdate fucuEx)
            {
                Console.WriteLine(fucuEx.Message);
                Environment.ExitCode = (int)fucuEx.ErrorCode;
                return Environment.ExitCode;
            }
            catch (ArgumentException argEx)
            {
                Console.WriteLine(argEx.Message);
                Environment.ExitCode = (int)FUErrorCodes.BADARGSExceptionCode;
                return Environment.ExitCode;
            }
            catch (TbtException tbtEx)
            {
                CmdUtilities.WriteDescription(TbtException.ErrorMessage(tbtEx.ErrorCode), tbtEx.TbtMessage, null);
                // A timeout status is negated before it becomes the exit code; every other status
                // is returned as is.
                if (TbtStatus.DR_TIMEOUT == tbtEx.ErrorCode)
                    Environment.ExitCode = -1 * (int)tbtEx.ErrorCode;
                else
                    Environment.ExitCode = (int)tbtEx.ErrorCode;
                return Environment.ExitCode;
            }
            catch (Exception ex)
            {
                // This also catches FwUpdateExceptions thrown through its own constructors, since
                // no handler above names the base type. An empty message is replaced by the
                // HResult in decimal.
                CmdUtilities.WriteDescription(TbtException.ErrorMessage(TbtStatus.DR_MISC_ERROR),
                    ex.Message.Any() ? ex.Message : ex.HResult.ToString(), null);
                Environment.ExitCode = (int)TbtStatus.DR_MISC_ERROR;
                return Environment.ExitCode;
            }

        }
    }
}
