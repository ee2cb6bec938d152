namespace FwUpdateCmd
{
    class FwUpdateOptions
    {
        public bool NoGui;
        public bool ForceIt;

        public bool PassiveDisconnect;
        
    }
}
