/*
 * Defines the numeric error codes and the exception types that carry them for the firmware update
 * command line. Each derived exception's constructor writes its own FUErrorCodes value into the
 * inherited ErrorCode field. Program.Main catches these types one by one and returns that value as
 * the process exit code. Some types also carry an argument or record number alongside the message.
 */
using System;

namespace FwUpdateCmd
{
    /// <summary>
    /// These values double as process exit codes. 0 is also the default of ErrorCode, so it is what
    /// an exception raised through the base constructors carries. BADARGSExceptionCode has no class
    /// of its own; Main returns it for a plain ArgumentException.
    /// </summary>
    public enum FUErrorCodes
    {
        FwUpdateExceptionsCode = 0,
        FULoadControllerExceptionCode = 1,
        UpdateFirmwareFromFileExceptionCode = 2,
        FUArgumentExceptionCode = 3,
        FUSingletonWrongNumberExceptionCode = 4,
        FUUserCanceledUpdateCode = 5,
        UpdateFirmwareSameVersionExceptionCode = 6,
        BADARGSExceptionCode = 7,
        GeneralExceptionCode = 8,
        NoSystemControllerExceptionCode = 9,
        NvmVersionExceptionCode = 10,
    }

    [Serializable()]
    public class FwUpdateExceptions : Exception
    {
        /// <summary>
        /// This is a public mutable field, not a property. The base constructors leave it at 0, and
        /// each derived constructor assigns it after base() returns.
        /// </summary>
        public FUErrorCodes ErrorCode;

        public FwUpdateExceptions() : base() { }
        public FwUpdateExceptions(string message) : base(message) { }

    }

    [Serializable()]
    public class UpdateFirmwareSameVersionException : FwUpdateExceptions
    {
        public UpdateFirmwareSameVersionException(string message) : base(message) { ErrorCode = FUErrorCodes.UpdateFirmwareSameVersionExceptionCode; }
    }

    [Serializable()]
    public class FULoadControllerException : FwUpdateExceptions
    {
        public FULoadControllerException(string message) : base(message) { ErrorCode = FUErrorCodes.FULoadControllerExceptionCode; }
    }

    public class NoSystemControllerException : FwUpdateExceptions
    {
        public NoSystemControllerException(string message) : base(message) { ErrorCode = FUErrorCodes.NoSystemControllerExceptionCode; }
    }

    [Serializable()]
    public class UpdateFirmwareFromFileException : FwUpdateExceptions
    {
        public UpdateFirmwareFromFileException(string message) : base(message) { ErrorCode = FUErrorCodes.UpdateFirmwareFromFileExceptionCode; }
    }

    [Serializable()]
    public class ReportNvmVersionException : FwUpdateExceptions
    {
        /// <summary>
        /// Main uses this field, not ErrorCode, as the exit code. It starts equal to
        /// NvmVersionExceptionCode, 10, but a caller can overwrite it before throwing.
        /// </summary>
        public int Version = (int)FUErrorCodes.NvmVersionExceptionCode;
        public ReportNvmVersionException(string message) : base(message) { ErrorCode = FUErrorCodes.NvmVersionExceptionCode; }
    }

    [Serializable()]
    public class FUArgumentException : FwUpdateExceptions
    {
        public uint ArgNo;
        /// <summary>
        /// ArgNo is 0 when no index is given, which is the same value a caller passing index 0
        /// would set.
        /// </summary>
        public FUArgumentException(string message) : base(message) { ErrorCode = FUErrorCodes.FUArgumentExceptionCode; ArgNo = 0; }
        public FUArgumentException(string message, uint arg_no) : base(message) { ErrorCode = FUErrorCodes.FUArgumentExceptionCode; ArgNo = arg_no; }
    }

    [Serializable()]
    public class FUUserCanceledUpdate : FwUpdateExceptions
    {
        public uint ArgNo;
        public FUUserCanceledUpdate(string message) : base(message) { ErrorCode = FUErrorCodes.FUUserCanceledUpdateCode; ArgNo = 0; }
        public FUUserCanceledUpdate(string message, uint arg_no) : base(message) { ErrorCode = FUErrorCodes.FUUserCanceledUpdateCode; ArgNo = arg_no; }
    }

    [Serializable()]
    public class FUSingletonWrongNumberException : FwUpdateExceptions
    {
        public uint ARNo;
        public FUSingletonWrongNumberException(string message) : base(message) { ErrorCode = FUErrorCodes.FUSingletonWrongNumberExceptionCode; ARNo = 0; }
        public FUSingletonWrongNumberException(string message, uint AR_no) : base(message) { ErrorCode = FUErrorCodes.FUSingletonWrongNumberExceptionCode; ARNo = AR_no; }
    }
}
