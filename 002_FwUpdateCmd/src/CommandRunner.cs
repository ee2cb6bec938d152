using FwUpdateApiSample;

namespace FwUpdateCmd
{
    /// <summary>
    /// Base class of the command runners: each finds its controllers or devices by ID.
    /// </summary>
    internal abstract class CommandRunner
    {
        protected abstract SdkTbtBase GetController(string id);
    }
}
