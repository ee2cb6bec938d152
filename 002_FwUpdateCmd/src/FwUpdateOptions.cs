/*
 * Holds static boolean switches shared across the process; each starts false until assigned.
 */
namespace FwUpdateCMD
{
    static class FwUpOptions
    {
        public static bool NoGui;
        public static bool ForceIt;

        public static bool PassiveDisconnect;
        
    }
}
