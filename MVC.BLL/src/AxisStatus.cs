/*
 * Holds one flag per decoded bit of a motor status word. PmacController.UpdateAxisStateAll
 * rewrites every field from the controller's Motor[n].Status[0] reply, and IsFinishMove reads
 * InPos, DesVelZero and LimitStop.
 */
namespace MVC.BLL
{
    public struct AxisStatus
    {
        /*In position*/
        public bool InPos;
        public bool HomeComplete;
        public bool AuxFault;
        public bool EncLoss;
        public bool AmpWarn;
        public bool TriggerNotFound;
        public bool I2tFault;
        public bool AmpFault;
        /*motor hit limit*/
        public bool LimitStop;
        public bool FeWarn;
        public bool HomeInProgress;
        public bool TriggerMove;
        public bool DesVelZero;
        public bool PosSoftLimit;
        public bool NegSoftLimit;
        public bool PosErrAlarm;
        public bool PosLimit;
        public bool NegLimit;
    }
}
