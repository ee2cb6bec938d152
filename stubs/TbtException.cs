/*
 * Stand-in for the device SDK's status codes and its exception. The statuses become the tool's
 * exit codes.
 */
using System;

namespace FwUpdateApiSample
{
    public enum TbtStatus
    {
        TBT_STATUS_INVALID_PARAMETER = 21,
        TBT_STATUS_ACCESS_DENIED = 22,
        TBT_STATUS_NO_DEVICE_FOUND = 23,
        TBT_STATUS_UNKNOWN = 24,
        ControllerNotFound = 31,
        FwUpdateLibraryNotFound = 32,
        GetControllerError = 33,
        NoDevice = 34,
        DR_TIMEOUT = 41,
        DR_MISC_ERROR = 42,
    }

    public class TbtException : Exception
    {
        public TbtStatus ErrorCode { get; }

        /// <summary>
        /// Never empty: the status's own message where none is given.
        /// </summary>
        public string TbtMessage { get; }

        public TbtException(TbtStatus errorCode) : this(errorCode, null)
        {
        }

        public TbtException(TbtStatus errorCode, string message)
            : base(string.IsNullOrEmpty(message) ? ErrorMessage(errorCode) : message)
        {
            ErrorCode = errorCode;
            TbtMessage = Message;
        }

        public static string ErrorMessage(TbtStatus status)
        {
            switch (status)
            {
                case TbtStatus.TBT_STATUS_INVALID_PARAMETER: return "Invalid parameter";
                case TbtStatus.TBT_STATUS_ACCESS_DENIED: return "Access denied";
                case TbtStatus.TBT_STATUS_NO_DEVICE_FOUND: return "No device found";
                case TbtStatus.ControllerNotFound: return "Controller not found";
                case TbtStatus.FwUpdateLibraryNotFound: return "Firmware update library not found";
                case TbtStatus.GetControllerError: return "Cannot get the controllers";
                case TbtStatus.NoDevice: return "No device";
                case TbtStatus.DR_TIMEOUT: return "Timed out";
                case TbtStatus.DR_MISC_ERROR: return "Error";
                default: return "Unknown error";
            }
        }
    }
}
