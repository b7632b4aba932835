/*
 * Drives a two-motor Power PMAC controller over a gpascii text channel. Every command goes through
 * the private GetResponse pair, which serializes access to the channel. Each public method builds
 * command strings, sends them one at a time or as a batch, and turns the reply into a numeric or
 * boolean result. InitMotionController must run first because it creates the channel and sets
 * IsConnect, which the update and stop methods check. UpdateAxisStateAll decodes each motor's
 * status word into axisStatus1 and axisStatus2 and refreshes currentPos. IsFinishMove judges
 * completion only from those cached values.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using ODT.PowerPmacComLib;
using System.Runtime.InteropServices;
namespace MVC.BLL
{
   public class PmacController
    {
        /// <summary>
        /// Set by InitMotionController and cleared by ReleaseMotionController. UpdateAxisStateAll,
        /// UpdateAxisPosAll, JOGStop and StopAxis return 1 without sending anything while it is
        /// false, and ServerOnOrOff returns 0. The jog, move, homing and laser methods do not look
        /// at it.
        /// </summary>
        public static bool IsConnect = false;
        public static IFTPClientInterface Ftp = null;
        /// <summary>
        /// The single gpascii channel that both GetResponse overloads use; it stays null until
        /// InitMotionController creates it.
        /// </summary>
        private static ISyncGpasciiCommunicationInterface comm = null;
        public static ISyncTerminalCommunicationInterface SyncTerminal = null;
        /// <summary>
        /// Scratch buffer for single-command replies, one per thread; it is overwritten by every
        /// call on that thread, so read it right after the call that filled it.
        /// </summary>
        [ThreadStatic]
        static string response = "";
        /// <summary>
        /// lock with this using high frequency issue
        /// </summary>
        static object lockPmacCMD = new object();
        /// <summary>
        /// lock with this using high frequency issue
        /// </summary>
        static object lockPmacUpdatePos = new object();
        /// <summary>
        /// lock with this using high frequency issue
        /// </summary>
        static object lockPmacUpdateStates = new object();
        /// <summary>
        /// update all axis status
        /// </summary>
        public static AxisStatus axisStatus1 = new AxisStatus();
        /// <summary>
        /// Decoded flags of motor 2, paired with axisStatus1 for motor 1. Only UpdateAxisStateAll
        /// rewrites them, so readers see the values from the last successful update.
        /// </summary>
        public static AxisStatus axisStatus2 = new AxisStatus();
        /// <summary>
        /// current position of all axis
        /// </summary>
        public static double[] currentPos = new double[2];
        /// <summary>
        /// just to make sure don't stop move monitor
        /// </summary>
        public static bool m_isStop = false;
        /// <summary>
        /// TCP/IP link
        /// </summary>
        /// <param name="ipaddr"></param>
        /// <param name="port"></param>
        /// <param name="userName"></param>
        /// <param name="password"></param>
        /// <param name="buffSize"></param>
        /// <returns></returns>
        public static bool InitMotionController(string ipaddr = "192.168.0.200", int port = 22, string userName = "root", string password = "PASSWORD_PLACEHOLDER", int buffSize = 100000000)
        {
           
            // Any exception, such as a reply that has no second piece after splitting, ends in a
            // false return.
            try
            {
                comm = Connect.CreateSyncGpascii();
                // IsConnect takes the login result directly, and the amplifier checks below run
                // only when the login succeeded.
                IsConnect = comm.ConnectGpAscii(ipaddr, port, userName, password);

                if (IsConnect)
                {
                    pmacRtn = GetResponse(@"Motor[1].AmpEna", out response);
                    if (pmacRtn != Status.OK)
                    {
                        IsConnect = false;
                    }
                    // The reply is split on '=' and newline, and the second piece is parsed as
                    // hexadecimal; a reply of the form Motor[1].AmpEna=1 yields 1.
                    Int32 ret = Convert.ToInt32(response.Split((new char[2] { '=', '\n' }), StringSplitOptions.RemoveEmptyEntries)[1], 16);
                    // An amplifier-enable value of 0 means motor 1 is off, so #1j/ is sent to
                    // enable it. A failed command marks the link as not connected, but the
                    // remaining steps still run.
                    if (ret == 0)
                    {
                        pmacRtn = GetResponse(@"#1j/", out response);
                        if (pmacRtn != Status.OK) IsConnect = false;
                    }
                    
                    // Motor 2 goes through the same read, parse and enable steps as motor 1.
                    pmacRtn = GetResponse(@"Motor[2].AmpEna", out response);
                    if (pmacRtn != Status.OK)
                    {
                        IsConnect = false;
                    }
                    ret = Convert.ToInt32(response.Split((new char[2] { '=', '\n' }), StringSplitOptions.RemoveEmptyEntries)[1], 16);
                    if (ret == 0)
                    {
                        pmacRtn = GetResponse(@"#2j/", out response);
                        if (pmacRtn != Status.OK) IsConnect = false;
                    }

                }

                // True only when the login and every later command returned OK.
                return IsConnect;
            }
            catch (Exception)
            {
                return false ;
            }
        }

        /// <summary>
        /// Writes 1 or 0 to M1000 when number is 1, and to M1001 for any other number. Returns
        /// false as soon as the write is rejected.
        /// </summary>
        public static bool LaserPowerOnOff(int number, bool onOff)
        {
            if (number == 1)
            {
                if (onOff)
                {
                    pmacRtn = GetResponse(@"M1000=1", out response);
                    if (pmacRtn != Status.OK) return false;
                }
                else
                {
                    pmacRtn = GetResponse(@"M1000=0", out response);
                    if (pmacRtn != Status.OK) return false;
                }
            }
            else
            {
                if (onOff)
                {
                    pmacRtn = GetResponse(@"M1001=1", out response);
                    if (pmacRtn != Status.OK) return false;
                }
                else
                {
                    pmacRtn = GetResponse(@"M1001=0", out response);
                    if (pmacRtn != Status.OK) return false;
                }
            }
            return true;

        }

        /// <summary>
        /// Toggles a motor's amplifier: when Motor[n].AmpEna reads 0 it sends #nj/, otherwise #nk.
        /// Returns 1 when a command is rejected.
        /// </summary>
        public static int ServerOnOrOff(int axisNo)
        {
            switch (axisNo)
            {
                case 1:
                    if (IsConnect)
                    {

                        pmacRtn = GetResponse(@"Motor[1].AmpEna", out response);
                        if (pmacRtn != Status.OK)
                        {
                            return 1;
                        }
                        // Same parse as in InitMotionController: the text after '=' is read as
                        // hexadecimal.
                        Int32 ret = Convert.ToInt32(response.Split((new char[2] { '=', '\n' }), StringSplitOptions.RemoveEmptyEntries)[1], 16);
                        if (ret == 0)
                        {
                            pmacRtn = GetResponse(@"#1j/", out response);
                            if (pmacRtn != Status.OK) return 1;
                        }
                        else
                        {
                            pmacRtn = GetResponse(@"#1k", out response);
                            if (pmacRtn != Status.OK) return 1;

                        }
                    }
                    break;
                case 2:
                    if (IsConnect)
                    {

                        pmacRtn = GetResponse(@"Motor[2].AmpEna", out response);
                        if (pmacRtn != Status.OK)
                        {
                            return 1;
                        }
                        // Same parse for motor 2; any nonzero value leads to #2k.
                        Int32 ret = Convert.ToInt32(response.Split((new char[2] { '=', '\n' }), StringSplitOptions.RemoveEmptyEntries)[1], 16);
                        if (ret == 0)
                        {
                            pmacRtn = GetResponse(@"#2j/", out response);
                            if (pmacRtn != Status.OK) return 1;
                        }
                        else
                        {
                            pmacRtn = GetResponse(@"#2k", out response);
                            if (pmacRtn != Status.OK) return 1;

                        }
                    }
                    break;
            }
            // 0 also covers a closed link and any axis number other than 1 or 2; in those cases
            // nothing is sent.
            return 0;
        }

        /// <summary>
        /// Release Communication Resources
        /// </summary>
        public static void ReleaseMotionController()
        {
            if (IsConnect)
            {
                // StopAxis runs before IsConnect is cleared because it returns at once when the
                // flag is false. The two kill commands that follow go through GetResponse, which
                // does not check the flag.
                StopAxis();
                IsConnect = false;
                pmacRtn = GetResponse(@"#1k", out response);
                pmacRtn = GetResponse(@"#2k", out response);
            }
            // Each channel is closed whenever it is non-null, whether or not IsConnect was set.
            if (Ftp != null) Ftp.DisconnectFTP();
            if (SyncTerminal != null) SyncTerminal.DisconnectTerminal();
            if (comm != null) comm.DisconnectGpascii();
        }

        /// <summary>
        /// The lock keeps commands from different threads from interleaving on the one channel. The
        /// out value is cleared to an empty string before each call.
        /// </summary>
        private static Status GetResponse(string cmd, out string response)
        {
            lock (lockPmacCMD)
            {
                response = "";
                return comm.GetResponse(cmd, ref response);
            }
        }
        /// <summary>
        /// The whole list is sent while the lock is held, so another thread's command cannot land
        /// between the entries of one batch.
        /// </summary>
        private static Status GetResponse(List<string> cmd, out List<string> response)
        {
            lock (lockPmacCMD)
            {
                response = new List<string>();
                return comm.GetResponse(cmd, ref response);
            }
        }
        /// <summary>
        /// Holds the status of the most recent command on this thread; it is shared by all methods,
        /// so it is only meaningful right after the call that set it.
        /// </summary>
        [ThreadStatic]
        private static Status pmacRtn;
        /// <summary>
        /// all table axis go home
        /// </summary>
        /// <returns></returns>
        public static short HomeXY(int axis = 0)
        {

            // axis 0 enables both homing PLCs, 1 only X and 2 only Y; any other value sends
            // nothing and returns 0. The result is 1 when the X PLC is rejected and 2 when the Y
            // PLC is rejected, and a rejected X skips Y.
            if (axis == 0 || axis == 1)
            {
                pmacRtn = GetResponse(@"enable plc HomeXPLC", out response);
                if (pmacRtn != Status.OK)
                {
                    return 1;
                }

            }
            if (axis == 0 || axis == 2)
            {
                pmacRtn = GetResponse(@"enable plc HomeYPLC", out response);
                if (pmacRtn != Status.OK)
                {
                    return 2;
                }
            }
            return 0;
        }
        /// <summary>
        /// Jog axis in a direction
        /// </summary> 
        /// <param name="axisNumber"></param>
        /// <param name="dir"></param>
        /// <returns></returns>
        public static short JOGMove(int axisNumber, int dir = 0)
        {
            // The jog profile is fixed here rather than passed in; ta and ts go to JogTa and JogTs
            // unchanged.
            double speed = 0.05;
            double ta = 100;
            double ts = 100;

            List<string> cmdList = new List<string>();
            List<string> respons = new List<string>();
            cmdList.Clear();
            respons.Clear();
            // Doubles are joined to the command text using the current culture's number format, so
            // 0.05 appears as 0.05 only where the decimal separator is a point.
            cmdList.Add(@"Motor[" + axisNumber + "].JogSpeed=" + speed);
            cmdList.Add(@"Motor[" + axisNumber + "].JogTa=" + ta);
            cmdList.Add(@"Motor[" + axisNumber + "].JogTs=" + ts);
            // dir 0 jogs in the negative direction; every other value jogs positive.
            if (dir == 0)
                cmdList.Add(@"#" + axisNumber + "J-");
            else
                cmdList.Add(@"#" + axisNumber + "J+");

            pmacRtn = GetResponse(cmdList, out respons);
            if (pmacRtn != Status.OK)
            {
                return 1;
            }

            // Any non-empty reply in the batch counts as a rejection and gives 2, even though the
            // transport returned OK.
            for (int i = 0; i < respons.Count; i++)
            {
                if (!(string.Equals(respons[i], "")))
                {
                    return 2;
                }
            }

            return 0;
        }
        /// <summary>
        /// Move axis to a point
        /// </summary>
        /// <param name="axisNumber"></param>
        /// <param name="pos"></param>
        /// <param name="speed"></param>
        /// <param name="ta"></param>
        /// <param name="ts"></param>
        /// <returns></returns>
        public static short TrapMoveAxis(int axisNumber, double pos = 0.0, double speed = 0.005, double ta = 100, double ts = 100)
        {
            // Only motors 1 and 2 are moved; other numbers return 0 without sending anything.
            if (axisNumber == 1 || axisNumber == 2)//table 
            {
                // Clearing m_isStop lets IsFinishMove evaluate this move instead of reporting it
                // finished at once.
                m_isStop = false; //must

                List<string> cmdList = new List<string>();
                List<string> respons = new List<string>();
                cmdList.Clear();
                respons.Clear();
                cmdList.Add(@"Motor[" + axisNumber + "].JogSpeed=" + speed);
                cmdList.Add(@"Motor[" + axisNumber + "].JogTa=" + ta);
                cmdList.Add(@"Motor[" + axisNumber + "].JogTs=" + ts);
                // The speed, ta and ts settings come earlier in the same batch, so the
                // jog-to-position move to pos uses the values just written.
                cmdList.Add(@"#" + axisNumber + "J="+ pos);

                pmacRtn = GetResponse(cmdList, out respons);
                if (pmacRtn != Status.OK)
                {
                    return 1;
                }
                
                for (int i = 0; i < respons.Count; i++)
                {
                    if (!(string.Equals(respons[i], "")))
                    {
                        return 2;
                    }
                }
            }

            return 0;
        }

        /// <summary>
        /// move X Y direction 
        /// </summary>
        /// <param name="posX"></param>
        /// <param name="posY"></param>
        /// <param name="speed"></param>
        /// <param name="ta"></param>
        /// <param name="ts"></param>
        /// <returns></returns>
        public static short TrapMoveTable(double posX = 0.0, double posY = 0.0, double speed = 0.005, double ta = 100, double ts = 100)
        {
            List<string> cmdList = new List<string>();
            List<string> respons = new List<string>();
            cmdList.Clear();
            respons.Clear();
            cmdList.Clear();
            // Both target variables are written before &1b PlatformMove r starts the motion
            // program in coordinate system 1, all within one batch.
            cmdList.Add(@"PmacXAxisPos = " + posX);
            cmdList.Add(@"PmacYAxisPos = " + posY);
            cmdList.Add(@"&1b PlatformMove r");

            pmacRtn = GetResponse(cmdList, out respons);
            if (pmacRtn != Status.OK)
            {
                return 1;
            }
            
            // As in the jog methods, any non-empty reply gives 2.
            for (int i = 0; i < respons.Count; i++)
            {
                if (!(string.Equals(respons[i], "")))
                {
                    return 2;
                }
            }
             
            return 0;
        }

        /// <summary>
        /// update all axis status
        /// </summary>
        /// <returns></returns>
        public static short UpdateAxisStateAll()
        {
            if (!IsConnect) return 1;
            // lockPmacUpdatePos is held for the whole update, so the flags and positions of both
            // motors change together with respect to other updaters.
            lock (lockPmacUpdatePos)
            {
                string cmd = @"Motor[1].Status[0]";
                pmacRtn = GetResponse(cmd, out response);
                if (pmacRtn != Status.OK)
                {
                    return 1;
                }
                // The word is the hexadecimal text after '$'. For a reply of
                // Motor[1].Status[0]=$800, the piece "800" parses to 0x800, which has only bit 11
                // set, so only InPos becomes true among the flags.
                int retStatus = Convert.ToInt32(response.Split((new char[2] { '$', '\n' }), StringSplitOptions.RemoveEmptyEntries)[1], 16);
                //In position
                if (((retStatus >> 11) & 1) == 1) axisStatus1.InPos = true; else axisStatus1.InPos = false;
                // Each flag copies one bit: bit 11 and bits 14 to 31 are read, while bits 0 to 10,
                // 12, 13 and 16 are not. A word of $8800 sets InPos (bit 11) and HomeComplete (bit
                // 15).
                if (((retStatus >> 14) & 1) == 1) axisStatus1.DesVelZero = true; else axisStatus1.DesVelZero = false;
                //Home complete
                if (((retStatus >> 15) & 1) == 1) axisStatus1.HomeComplete = true; else axisStatus1.HomeComplete = false;
                if (((retStatus >> 17) & 1) == 1) axisStatus1.AuxFault = true; else axisStatus1.AuxFault = false;
                if (((retStatus >> 18) & 1) == 1) axisStatus1.EncLoss = true; else axisStatus1.EncLoss = false;
                if (((retStatus >> 19) & 1) == 1) axisStatus1.AmpWarn = true; else axisStatus1.AmpWarn = false;
                if (((retStatus >> 20) & 1) == 1) axisStatus1.TriggerNotFound = true; else axisStatus1.TriggerNotFound = false;
                if (((retStatus >> 21) & 1) == 1) axisStatus1.I2tFault = true; else axisStatus1.I2tFault = false;
                if (((retStatus >> 22) & 1) == 1) axisStatus1.PosSoftLimit = true; else axisStatus1.PosSoftLimit = false;
                if (((retStatus >> 23) & 1) == 1) axisStatus1.NegSoftLimit = true; else axisStatus1.NegSoftLimit = false;
                if (((retStatus >> 24) & 1) == 1) axisStatus1.AmpFault = true; else axisStatus1.AmpFault = false;
                if (((retStatus >> 25) & 1) == 1) axisStatus1.LimitStop = true; else axisStatus1.LimitStop = false;
                if (((retStatus >> 26) & 1) == 1) axisStatus1.PosErrAlarm = true; else axisStatus1.PosErrAlarm = false;
                if (((retStatus >> 27) & 1) == 1) axisStatus1.FeWarn = true; else axisStatus1.FeWarn = false;
                if (((retStatus >> 28) & 1) == 1) axisStatus1.PosLimit = true; else axisStatus1.PosLimit = false;
                if (((retStatus >> 29) & 1) == 1) axisStatus1.NegLimit = true; else axisStatus1.NegLimit = false;
                if (((retStatus >> 30) & 1) == 1) axisStatus1.HomeInProgress = true; else axisStatus1.HomeInProgress = false;
                // A word with bit 31 set parses to a negative int. The arithmetic shift then gives
                // -1, and -1 & 1 is still 1, so TriggerMove is read correctly.
                if (((retStatus >> 31) & 1) == 1) axisStatus1.TriggerMove = true; else axisStatus1.TriggerMove = false;

                // If the motor 2 query fails, motor 1's flags have already been rewritten while
                // motor 2 keeps its previous values.
                cmd = @"Motor[2].Status[0]";
                pmacRtn = GetResponse(cmd, out response);
                if (pmacRtn != Status.OK)
                {
                    return 1;
                }
                retStatus = Convert.ToInt32(response.Split((new char[2] { '$', '\n' }), StringSplitOptions.RemoveEmptyEntries)[1], 16);
                //In position
                if (((retStatus >> 11) & 1) == 1) axisStatus2.InPos = true; else axisStatus2.InPos = false;
                if (((retStatus >> 14) & 1) == 1) axisStatus2.DesVelZero = true; else axisStatus2.DesVelZero = false;
                //Home complete
                if (((retStatus >> 15) & 1) == 1) axisStatus2.HomeComplete = true; else axisStatus2.HomeComplete = false;
                if (((retStatus >> 17) & 1) == 1) axisStatus2.AuxFault = true; else axisStatus2.AuxFault = false;
                if (((retStatus >> 18) & 1) == 1) axisStatus2.EncLoss = true; else axisStatus2.EncLoss = false;
                if (((retStatus >> 19) & 1) == 1) axisStatus2.AmpWarn = true; else axisStatus2.AmpWarn = false;
                if (((retStatus >> 20) & 1) == 1) axisStatus2.TriggerNotFound = true; else axisStatus2.TriggerNotFound = false;
                if (((retStatus >> 21) & 1) == 1) axisStatus2.I2tFault = true; else axisStatus2.I2tFault = false;
                if (((retStatus >> 22) & 1) == 1) axisStatus2.PosSoftLimit = true; else axisStatus2.PosSoftLimit = false;
                if (((retStatus >> 23) & 1) == 1) axisStatus2.NegSoftLimit = true; else axisStatus2.NegSoftLimit = false;
                if (((retStatus >> 24) & 1) == 1) axisStatus2.AmpFault = true; else axisStatus2.AmpFault = false;
                if (((retStatus >> 25) & 1) == 1) axisStatus2.LimitStop = true; else axisStatus2.LimitStop = false;
                if (((retStatus >> 26) & 1) == 1) axisStatus2.PosErrAlarm = true; else axisStatus2.PosErrAlarm = false;
                if (((retStatus >> 27) & 1) == 1) axisStatus2.FeWarn = true; else axisStatus2.FeWarn = false;
                if (((retStatus >> 28) & 1) == 1) axisStatus2.PosLimit = true; else axisStatus2.PosLimit = false;
                if (((retStatus >> 29) & 1) == 1) axisStatus2.NegLimit = true; else axisStatus2.NegLimit = false;
                if (((retStatus >> 30) & 1) == 1) axisStatus2.HomeInProgress = true; else axisStatus2.HomeInProgress = false;
                if (((retStatus >> 31) & 1) == 1) axisStatus2.TriggerMove = true; else axisStatus2.TriggerMove = false;
                // The position lock is taken again inside; Monitor locks are reentrant on the same
                // thread, so this does not block. The result is not checked, so a 0 from
                // UpdateAxisStateAll only means both status words were read.
                UpdateAxisPosAll();
            }
            return 0;
        }
        /// <summary>
        /// Sends #1p and #2p as one batch and maps replies by position: reply 0 fills currentPos[0]
        /// for motor 1, and reply 1 fills currentPos[1] for motor 2.
        /// </summary>
        public static short UpdateAxisPosAll()
        {
            if (!IsConnect) return 1;
            lock (lockPmacUpdatePos)
            {
                List<string> cmdList = new List<string>();
                List<string> respons = new List<string>();
                cmdList.Clear();
                respons.Clear();
                cmdList.Clear();
                cmdList.Add(@"#1p");
                cmdList.Add(@"#2p");
                pmacRtn = GetResponse(cmdList, out respons);
                if (pmacRtn != Status.OK)
                {
                    return 1;
                }

                for (int i = 0; i < respons.Count; i++)
                {
                    // An empty reply returns 1; any entries before it in currentPos have already
                    // been updated.
                    if (string.Equals(respons[i], ""))
                    {
                        return 1;
                    }
                    decimal retPos = 0.0m;
                    string ret = null;
                    // Replies in exponent form are parsed with NumberStyles.Float, because
                    // Convert.ToDecimal does not accept an exponent. Only the text before the
                    // first newline is used.
                    if (respons[i].Contains("E") || respons[i].Contains("e"))
                    {
                        ret = respons[i].Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries)[0];
                        retPos = decimal.Parse(ret, System.Globalization.NumberStyles.Float);
                    }
                    else
                    {
                        retPos = Convert.ToDecimal(respons[i].Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries)[0]);
                    }
                   
                    // Rounding to 4 places uses the decimal default of rounding to even. 12.34567
                    // becomes 12.3457, and 1.5E-05 becomes 0.0000.
                    currentPos[i] = Convert.ToDouble(Math.Round(retPos, 4));
                }
              
                return 0;
            }
        }
        /// <summary>
        /// Jog axis stop
        /// </summary>
        /// <param name="axisNumber"></param>
        /// <returns></returns>
        public static short JOGStop(int axisNumber)
        {
            // Sends only #nJ/ for the given motor; like the jog methods, any non-empty reply gives
            // 2.
            if (!IsConnect) return 1;
            List<string> cmdList = new List<string>();
            List<string> respons = new List<string>();
            cmdList.Clear();
            respons.Clear();

            cmdList.Add(@"#" + axisNumber + "J/");

            pmacRtn = GetResponse(cmdList, out respons);
            if (pmacRtn != Status.OK)
            {
                return 1;
            }

            for (int i = 0; i < respons.Count; i++)
            {
                if (!(string.Equals(respons[i], "")))
                {
                    return 2;
                }
            }


            return 0;
        }
        /// <summary>
        /// Disables the homing PLCs started by HomeXY and sends J/ to motors 1 through 2 in the
        /// same batch. Only the transport status is checked, not the reply text.
        /// </summary>
        public static short StopAxis()
        {
            if (!IsConnect) return 1;
            List<string> cmdList = new List<string>();
            List<string> respons = new List<string>();
            cmdList.Clear();
            cmdList.Add(@"DISABLE PLC HomeXPLC");
            cmdList.Add(@"DISABLE PLC HomeYPLC");
            cmdList.Add(@"#1..2 J/");
            pmacRtn = GetResponse(cmdList, out respons);
            if (pmacRtn != Status.OK)
            {
                return 1;
            }
            else
                return 0;

        }
        /// <summary>
        /// Checks one axis against the cached state from the last UpdateAxisStateAll. It returns 1
        /// on a limit stop, 2 when not in position, 3 while the desired velocity is not zero, 4
        /// when the position is off target, and 0 when finished. Conditions are tested in that
        /// order, so the first one that holds decides the code.
        /// </summary>
        public static short IsFinishMove(int axisNO, double axisPos = 0)
        {
            // While m_isStop is set, every axis reports finished. TrapMoveAxis clears it, but
            // TrapMoveTable does not.
            if (m_isStop) return 0;
            if (axisNO == 1)
            {
                if (axisStatus1.LimitStop) return 1;
                if (!axisStatus1.InPos) return 2;
                if (!axisStatus1.DesVelZero) return 3;
                // Passing -20 or less skips the position comparison. The default of 0 is compared
                // like any other target, so the axis must then be within 0.002 of 0.
                if (axisPos > -20)
                {
                    // With a target of 10.0, a cached position of 10.0015 differs by 0.0015 and
                    // passes, while 10.003 differs by 0.003 and returns 4.
                    if (Math.Abs(axisPos - (currentPos[0])) > 0.002) return 4;
                }
                return 0;
            }
            else if (axisNO == 2)
            {
                if (axisStatus2.LimitStop) return 1;
                if (!axisStatus2.InPos) return 2;
                if (!axisStatus2.DesVelZero) return 3;
                if (axisPos > -20)
                {
                    if (Math.Abs(axisPos - (currentPos[1])) > 0.002) return 4;
                }
                return 0;
            }
            
            // Any axis number other than 1 or 2 reports finished.
            return 0;
        }
    }
}
