/*
 * Drives an eight-axis GTS motion card through static wrappers for setup, axis enable, trapezoid
 * and jog moves, stops, three homing routines, position and ADC polling, DAC output and digital
 * IO. InitMotionController must run first, and it sets m_bIsUseIO only after the card is opened
 * and configured; most wrappers return -1 or false until then. m_HomeGTSStop is shared: the stop
 * methods set it, and the homing loops clear it at start and give up when it turns true. Those
 * loops and IsAxisMotionCompleted pump the current thread's WPF dispatcher between polls. Called
 * on the UI thread, the UI keeps responding and a stop issued from it reaches the loop.
 */
using ODT.PowerPmacComLib;
using System;
using System.Threading;
using System.Windows.Threading;

namespace MVC.BLL
{
    /// <summary>
    /// All members are static, so every caller shares one open card, one set of cached IO words,
    /// positions and flags; axis numbers run 1 to 8 and single-axis masks are built as bit axis-1.
    /// </summary>
    public class GTSController
    {

        /// <summary>
        /// GTS是否存在
        /// </summary>
        public static bool m_bIsUseIO = false;
        /// <summary>
        /// Input word cached by QueryIOBitAll(0) from GT_GetDi(4); QueryIOBit reads bits from it
        /// without touching the card, so it is only as fresh as the last QueryIOBitAll call.
        /// </summary>
        public static int m_GTSInValue = 0;
        /// <summary>
        /// Output word cached by QueryIOBitAll with any nonzero type, read from GT_GetDo(12);
        /// ChannelOutPutBit and SetIO write outputs without updating it.
        /// </summary>
        public static int m_GTSOutValue = 0;
        /// <summary>
        /// 轴的硬限位值
        /// </summary>
        public static int m_axisLimtValue = 0;
        public static int m_encoderValue;

        /// <summary>
        /// Home信号停止标志位
        /// </summary>
        public static bool m_HomeGTSStop = true;

        /// <summary>
        /// 各轴规划位置
        /// </summary>
        public static double[] encPositionCurr = new double[8];

        /// <summary>
        /// 各通道模拟量输入值
        /// </summary>
        public static double[] encADICurr = new double[4];

        /// <summary>
        /// 初始化
        /// </summary>
        /// <returns></returns>
        public static short InitMotionController()
        {
            // Cleared first so that if any step below returns early or throws, the guarded
            // wrappers keep returning -1 instead of calling a card left half set up.
            m_bIsUseIO = false;

            try
            {
                // Used as the axis count for GT_ClrSts, so status is cleared for axes 1 through 8.
                short cardNumber = 8;
                short cardResult = GTS.GT_Open(0, 1);
                if (cardResult != 0)
                {
                    return cardResult;
                }

                // Only the Open, LoadConfig and ClrSts results end the sequence early; the Stop
                // and Reset results are replaced by the next call's result.
                cardResult = GTS.GT_Stop(0x3ff, 0x3ff);
                cardResult = GTS.GT_Reset();
                // The configuration is named by a relative file name, so it is resolved against
                // the process's current working directory.
                cardResult = GTS.GT_LoadConfig("GTS800.cfg");
                if (cardResult != 0)
                {
                    return cardResult;
                }
                cardResult = GTS.GT_ClrSts(1, cardNumber);
                if (cardResult != 0)
                {
                    return cardResult;
                }
                Thread.Sleep(10);

                // Runs axes 1 to 8; each InitAxisConfig result replaces cardResult, so a failed
                // axis enable does not end initialization.
                for (int i = 1; i < 9; i++)
                {
                    cardResult = InitAxisConfig((short)i);
                }

                Thread.Sleep(100);
                // Zeroes eight axes starting at axis 1; m_bIsUseIO becomes true whatever this
                // returns, and this call's result is what the method returns.
                cardResult = GTS.GT_ZeroPos(1, 8);
                m_bIsUseIO = true;
                return cardResult;
            }
            catch (Exception)
            {
                
            }
            // Reached only when a GT_ call throws; 1 is returned and m_bIsUseIO stays false.
            return 1;
        }

        /// <summary>
        /// 轴配置
        /// </summary>
        /// <param name="axis"></param>
        /// <returns></returns>
        public static short InitAxisConfig(short axis)
        {
            // Unlike AxisOn there is no m_bIsUseIO check here, since InitMotionController calls
            // this before that flag is set.
            return GTS.GT_AxisOn(axis);
        }

        /// <summary>
        /// 使能
        /// </summary>
        /// <param name="axis"></param>
        /// <returns></returns>
        public static short AxisOn(short axis)
        {
            // Returns -1 without calling the card until InitMotionController has set m_bIsUseIO.
            if (!m_bIsUseIO)
            { return -1; }

            return GTS.GT_AxisOn(axis);
        }

        /// <summary>
        /// 失能
        /// </summary>
        /// <param name="axis"></param>
        /// <returns></returns>
        public static short AxisOff(short axis)
        {
            if (!m_bIsUseIO)
            { return -1; }

            return GTS.GT_AxisOff(axis);
        }

        /// <summary>
        /// 全轴使能ON，返回各轴错误值之和
        /// </summary>
        /// <returns></returns>
        public static short AxisOnALL()
        {
            if (!m_bIsUseIO)
            { return -1; }
            // The eight GT_AxisOn results are added into a short; the sum is 0 when every axis
            // returns 0, and for example one axis returning 1 with the rest 0 gives 1.
            short errValue = 0;
            for (short i = 1; i < 9; i++)
            {
                errValue += GTS.GT_AxisOn(i);
            }
            return errValue;
        }

        /// <summary>
        /// 全轴失能，返回各轴错误值之和
        /// </summary>
        /// <returns></returns>
        public static short AxisOffALL()
        {
            if (!m_bIsUseIO)
            { return -1; }
            // Same summing rule as AxisOnALL, applied to GT_AxisOff for axes 1 to 8.
            short errValue = 0;
            for (short i = 1; i < 9; i++)
            {
                errValue += GTS.GT_AxisOff(i);
            }
            return errValue;
        }

        /// <summary>
        /// 显示对应的错误信息。
        /// </summary>
        /// <param name="errorCode"></param>
        /// <returns></returns>
        public static string GetErrorMessage(short errorCode)
        {
            // Known codes are -7, -6, -1, 0, 1, 2 and 7; any other value, including the -104 to
            // -110 codes the homing methods return, gets the default text. Each text starts with
            // the code in brackets, e.g. 7 gives "[7]:" followed by the message.
            switch (errorCode)
            {
                case -7:
                    return "[" + errorCode + "]:运动控制器没有响应。\n请更换运动控制器";
                case -6:
                    return "[" + errorCode + "]:打开控制器失败。\n1. 是否正确安装运动控制器驱动程序\n2. 是否调用了2次GT_Open()指令\n3. 其他程序是否已经打开运动控制器，或进程中是否还驻留着打开控制器的程序";
                case -1:
                    return "[" + errorCode + "]:主机和运动控制器通讯失败。\n1. 是否正确安装运动控制器驱动程序\n2. 检查运动控制器是否接插牢靠\n3. 更换主机\n4. 更换控制器\n5. 运动控制器的金手指是否干净";
                case 0:
                    return "[" + errorCode + "]:命令执行成功";
                case 1:
                    return "[" + errorCode + "]:指令执行错误。\n检查当前指令的执行条件是否满足";
                case 2:
                    return "[" + errorCode + "]:license不支持。\n如果需要此功能，请与生产厂商联系";
                case 7:
                    return "[" + errorCode + "]:指令参数错误。\n检查当前指令输入参数的取值";
                default:
                    return "[" + errorCode + "]:未知的错误号。\n请检查本程序文档是否匹配运动控制器的型号";
            }
        }

        /// <summary>
        /// 单轴点位运动
        /// </summary>
        /// <param name="axis">轴号</param>
        /// <param name="position">绝对位置（Unit:Pulse）</param>
        /// <param name="vel">速度(Unit:Pulse/ms)</param>
        /// <param name="acc">加速度</param>
        /// <param name="dec">减速度</param>
        /// <returns></returns>
        public static int Trap(Int16 axis, int position, double vel = 1, double acc = 1, double dec = 2)
        {
            // Starts an absolute trapezoidal move and returns once GT_Update is issued, without
            // waiting for the axis to arrive; callers poll IsAxisMotionCompleted for that.
            if (!m_bIsUseIO)
            { return -1; }

            // Start velocity is half the target speed: with the defaults vel 1, acc 1, dec 2 the
            // profile starts at 0.5 pulse/ms.
            double velStart = vel / 2.0;
            short smoothTime = 0;
            short errResult = 0;
            GTS.TTrapPrm trapPrm;

            // Clears status for all eight axes, not just this one, and pauses 10 ms before the
            // profile mode is changed.
            errResult = GTS.GT_ClrSts(1, 8);
            Thread.Sleep(10);

            // If switching to trap mode fails, the axis is stopped and the switch retried once; a
            // second failure is returned.
            errResult = GTS.GT_PrfTrap(axis);
            if (errResult != 0)
            {
                // 1 << axis - 1 parses as 1 << (axis - 1) because subtraction binds tighter than
                // shift. For example, axis 3 gives mask 0x4.
                GTS.GT_Stop(1 << axis - 1, 1 << axis - 1);
                errResult = GTS.GT_PrfTrap(axis);
                if (errResult != 0)
                {
                    return errResult;
                }
            }
            // Current parameters are read first so only acc, dec, velStart and smoothTime are
            // replaced and any other fields keep the card's values.
            errResult = GTS.GT_GetTrapPrm(axis, out trapPrm);
            trapPrm.acc = acc;
            trapPrm.dec = dec;
            trapPrm.velStart = velStart;
            trapPrm.smoothTime = smoothTime;
            errResult = GTS.GT_SetTrapPrm(axis, ref trapPrm);
            if (errResult != 0)
            {
                return errResult;
            }
            /*set target position*/
            errResult = GTS.GT_SetPos(axis, position);   //unit: pulse
            /*set target velocity*/
            errResult = GTS.GT_SetVel(axis, vel);
            // The update with this axis's bit starts the move; the SetPos and SetVel results are
            // replaced here, so only the update result is checked.
            errResult = GTS.GT_Update(1 << axis - 1);

            if (errResult != 0)
            {
                return errResult;
            }

            Thread.Sleep(10);
            return errResult;
        }

        /// <summary>
        /// .速度运动
        /// </summary>
        /// <param name="axis">指定的轴号</param>
        /// <param name="vel">速度 Unit:Pulse/ms</param>
        /// <param name="acc">加速度 Unit:Pulse/ms2</param>
        /// <param name="dec">减速度 Unit:Pulse/ms2</param>
        /// <returns></returns>
        public static int Jog(Int16 axis, double vel = 1.6, double acc = 0.4, double dec = 0.4)
        {
            // Starts velocity motion that runs until a stop call; unlike Trap, no step before
            // GT_Update ends the method early and only the update result is returned.
            if (!m_bIsUseIO)
            { return -1; }

            GTS.GT_ClrSts(1, 8);
            Thread.Sleep(10);

            double smooth = 0.0;
            short errResult = GTS.GT_PrfJog(axis);
            if (errResult != 0)
            {
                // Retrying through StopAxis also sets m_HomeGTSStop, so any homing loop polling
                // that flag at the time returns -1.
                StopAxis(axis);
                errResult = GTS.GT_PrfJog(axis);
            }
            GTS.TJogPrm jogPrm;
            errResult = GTS.GT_GetJogPrm(axis, out jogPrm);
            jogPrm.acc = acc;
            jogPrm.dec = dec;
            jogPrm.smooth = smooth;
            errResult = GTS.GT_SetJogPrm(axis, ref jogPrm);
            /*set target velocity*/
            errResult = GTS.GT_SetVel(axis, vel);
            // vel reaches GT_SetVel unchanged, sign included; GoHome and GoHomeZ pass negative
            // speeds through the same call to move the other way.
            errResult = GTS.GT_Update(1 << axis - 1);

            return errResult;
        }

        /// <summary>
        /// 单轴急停
        /// </summary>
        /// <param name="axis">轴号</param>
        /// <returns></returns>
        public static int StopMotion(Int16 axis)
        {
            // Mask and option get the same bit: axis 2 gives 0x2, axis 5 gives 0x10. Unlike
            // StopAxis there is no m_bIsUseIO check and m_HomeGTSStop is left alone.
            int mask = (1 << axis - 1);
            int option = 1 << axis - 1;
            short errResult = GTS.GT_Stop(mask, option);
            // Only this axis's status is cleared, and that result replaces the stop result as the
            // return value.
            errResult = GTS.GT_ClrSts(axis, 1);
            return errResult;
        }

        /// <summary>
        /// Refreshes encPositionCurr for axes 1 to 8 and encADICurr for ADC channels 1 to 4;
        /// returns an empty string on success or the exception message, and has no m_bIsUseIO
        /// check.
        /// </summary>
        public static string UpdateCurrPos()
        {
            string msg = "";
            try
            {
                msg = "";
                short errResult;
                uint clock;

                for (int i = 0; i < 8; i++)
                {
                    // Each reading goes straight into the shared array slot through out; slot i
                    // holds axis i+1.
                    errResult = GTS.GT_GetPrfPos((short)(i + 1), out encPositionCurr[i], 1, out clock);//位置值
                }

                for (int i = 0; i < 4; i++)
                {
                    double adResult = 0;
                    errResult = GTS.GT_GetAdc((short)(i + 1), out adResult, 1, out clock);
                    // Channels 1 and 2 (i 0 and 1) have 0.4 subtracted and channels 3 and 4 are
                    // stored as read; for example a raw 2.5 on channel 1 is stored as 2.1.
                    if (i < 2)
                        encADICurr[i] = adResult - 0.4;
                    else
                        encADICurr[i] = adResult;
                }
            }
            catch (Exception ex)
            {
                msg = ex.Message;
            }
            return msg;
        }

        /// <summary>
        /// .设置DAC模拟量输出
        /// </summary>
        /// <param name="dac">DAC端口号 【1-8】</param>
        /// <param name="value">DAC模拟量输出值。【-32767 ～ +32767】</param>
        /// <returns></returns>
        public static short GT_SetDac(short dac, short value)
        {
            if (!m_bIsUseIO)
            { return -1; }

            // value is passed by reference with a count of 1, so one DAC channel is written per
            // call.
            return GTS.GT_SetDac(dac, ref  value, 1);
        }

        /// <summary>
        /// 全轴急停
        /// </summary>
        /// <returns></returns>
        public static int StopAllMotion()
        {
            if (!m_bIsUseIO)
            { return -1; }

            // Setting the flag makes every homing loop polling it return on its next pass, with
            // -1, or -110 in GoHomeZ's capture wait.
            m_HomeGTSStop = true;
            // 1023 is 0x3FF, the same value InitMotionController stops with, used for both mask
            // and option.
            short errResult = GTS.GT_Stop(1023, 1023);
            GTS.GT_ClrSts(1, 8);
            Thread.Sleep(10);
            return errResult;
        }

        /// <summary>
        /// 急停某轴
        /// </summary>
        /// <param name="axis">轴号</param>
        /// <returns></returns>
        public static short StopAxis(short axis)
        {
            // Stops one axis but clears status for all eight and waits 50 ms; it also sets
            // m_HomeGTSStop, which is why the homing methods set it back to false after calling
            // it.
            if (!m_bIsUseIO)
            { return -1; }

            m_HomeGTSStop = true;
            short errResult = GTS.GT_Stop(1 << axis - 1, 1 << axis - 1);
            GTS.GT_ClrSts(1, 8);
            Thread.Sleep(50);
            return errResult;
        }

        /// <summary>
        /// 轴信号
        /// </summary>
        /// <param name="axis"> 轴号</param>
        /// <returns></returns>
        public static int IsAxisMotionCompleted(short axis)
        {
            if (!m_bIsUseIO)
            { return -1; }

            short errResult;
            int runSta;
            uint clock;

            DateTime tmd = DateTime.Now;
            DateTime tm = DateTime.Now;
            // Counts consecutive polls in which bit 0x400 of the axis status is clear; a poll with
            // the bit set resets the count, so 0 is returned only after four clear readings in a
            // row.
            int checkCount = 0;
            do
            {

                errResult = GTS.GT_GetSts(axis, out runSta, 1, out clock);

                if ((runSta & 0x400) == 0)
                {
                    ++checkCount;
                }
                else
                {
                    checkCount = 0;
                }
                // Pumping the dispatcher between polls keeps a UI on this thread responding while
                // the wait lasts.
                DoEvents();
                tmd = DateTime.Now;
                var ts = tmd - tm;
                // tm is never reset, so the 90000 ms limit runs from the start of the wait; on
                // timeout every axis is stopped and -1 returned.
                if (ts.TotalMilliseconds > 90000)
                {
                    StopAllMotion();
                    return -1;
                }
            } while (checkCount < 4);

            return 0;
        }

        /// <summary>
        /// 关闭运动控制器以及其它操作
        /// </summary>
        /// <returns></returns>
        public static short CloseMotionController()
        {
            // No m_bIsUseIO check; status is cleared, axes 1 to 8 are disabled one at a time and
            // the card is closed, with only the GT_Close result returned.
            GTS.GT_ClrSts(1, 8);
            short totalAxes = 8;
            short errValue;
            for (short i = 1; i <= totalAxes; i++)
            {
                errValue = GTS.GT_AxisOff(i);
            }
            errValue = GTS.GT_Close();
            return errValue;
        }

        public static void DoEvents()
        {
            // Queues ExitFrames at Background priority, then runs a nested message loop; work
            // queued at higher priority, such as input and rendering, runs before the callback
            // clears Continue and PushFrame returns.
            DispatcherFrame f = new DispatcherFrame();
            System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(
            System.Windows.Threading.DispatcherPriority.Background, new
            System.Windows.Threading.DispatcherOperationCallback(ExitFrames), f);
            try
            {
                System.Windows.Threading.Dispatcher.PushFrame(f);
            }
            catch (System.InvalidOperationException ex)
            {
                // If PushFrame throws InvalidOperationException, the message is shown in a Windows
                // Forms message box and the method returns without having pumped.
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }

        private static Object ExitFrames(Object frame)
        {
            ((DispatcherFrame)frame).Continue = false;
            // Returns null only because the callback delegate type requires a return value.
            return null;
        }

        /// <summary>
        /// 延时函数
        /// </summary>
        public static void Delay(int milliseSeconds)
        {
            // Pumps the dispatcher and re-reads the clock until more than milliseSeconds have
            // passed, so a UI on this thread stays live, unlike Thread.Sleep; the wait can run
            // past the request by up to one pump.
            DateTime tmd = DateTime.Now;
            DateTime tm = DateTime.Now;
            var ts = tmd - tm;
            while (ts.TotalMilliseconds <= milliseSeconds)
            {
                DoEvents();
                tmd = DateTime.Now;
                ts = tmd - tm;
            }
        }

        /// <summary>
        /// 查询已缓存的IO某一位的电平值
        /// </summary>
        /// <param name="data"></param>
        /// <param name="type"></param>
        /// <returns>该位的电平值</returns>
        public static bool QueryIOBit(int data, int type)
        {
            // type 0 reads the input cache and any other value the output cache; data is the bit
            // index, so with m_GTSInValue 0b0100, data 2 gives true and data 0 false.
            if (!m_bIsUseIO) return false;
            if (type == 0) return Convert.ToBoolean((m_GTSInValue >> data) & 1);
            else return Convert.ToBoolean((m_GTSOutValue >> data) & 1);
        }

        /// <summary>
        /// 查询通道4某一位IO的电平值
        /// </summary>
        /// <param name="data"></param>
        /// <returns>该位电平取反后的值</returns>
        public static bool GetIO(int data)
        {
            if (!m_bIsUseIO) return false;
            int value = 0;
            GTS.GT_GetDi(4, out value);
            // Reads GT_GetDi(4) live and returns the inverted bit: with value 0b0001, data 0 gives
            // false and data 1 gives true.
            return !(Convert.ToBoolean((value >> data) & 1));
        }

        /// <summary>
        /// 轴归零（包括触碰限位,回退原点捕获）
        /// </summary>
        /// <param name="axis">轴号</param>
        /// <returns></returns>
        public static int GoHome(Int16 axis)
        {
            // No m_bIsUseIO check. Jogs at homf -2, waits up to 2 s for status 0x600, then waits
            // for this axis's bit in the GT_GetDi(1) word, reverses at homs 1 with capture mode 1
            // until a capture is reported, stops and zeroes. Returns -1 when m_HomeGTSStop is set,
            // -105 or -106 on a 200000 ms timeout of the limit or capture wait.
            double acc = 5;
            double dec = 5;
            double smooth = 0.0;

            int orign = 0;
            double homf = -2;
            double homs = 1;
            short errResult = GTS.GT_ClrSts(1, 8);
            //设置软limit ON
            errResult = GTS.GT_LmtsOn(axis, -1);

            int axisStatus;
            uint clock = 0;

            //获取轴状态
            errResult = GTS.GT_GetSts(axis, out axisStatus, 1, out clock);

            // Cleared before motion, so a stop issued during the loops below through DoEvents can
            // cancel homing.
            m_HomeGTSStop = false;
            errResult = GTS.GT_Stop((1 << (axis - 1)), (1 << (axis - 1)));
            errResult = GTS.GT_ClrSts(axis, 1);

            errResult = GTS.GT_PrfJog(axis);

            if (errResult != 0)
            {
                StopAxis(axis);
                m_HomeGTSStop = false;   // StopAxis set it; the homing goes on
                errResult = GTS.GT_PrfJog(axis);
                if (errResult != 0)
                    return errResult;
            }

            GTS.TJogPrm jogPrm;
            errResult = GTS.GT_GetJogPrm(axis, out jogPrm);
            jogPrm.acc = acc;
            jogPrm.dec = dec;
            jogPrm.smooth = smooth;
            errResult = GTS.GT_SetJogPrm(axis, ref jogPrm);
            if (errResult != 0)
            {
                return errResult;
            }

            /*set target velocity*/
            errResult = GTS.GT_SetVel(axis, homf);
            // The jog starts here at homf -2 pulse/ms; the negative sign sets the direction.
            errResult = GTS.GT_Update(1 << axis - 1);

            DateTime tmd = DateTime.Now;
            DateTime tm = DateTime.Now;
            // After 2000 ms the update is issued again and the method goes on whether or not 0x600
            // was seen; the status must equal 0x600 exactly, so extra set bits do not end the
            // wait.
            int timeDelay = 2000;
            do
            {
                DoEvents();
                tmd = DateTime.Now;
                var ts = tmd - tm;
                if (ts.TotalMilliseconds > timeDelay)
                {
                    errResult = GTS.GT_Update(1 << axis - 1);
                    break;
                }
                //查询状态值
                errResult = GTS.GT_GetSts(axis, out axisStatus, 1, out clock);
                if (axisStatus == 0x600)
                {
                    break;
                }
                if (m_HomeGTSStop)
                {
                    return -1;
                }
            }
            while (true);

            bool flag = false;
            bool flag1 = false;

            tmd = DateTime.Now;
            tm = DateTime.Now;
            // This limit bounds the limit wait and the capture wait separately, since tm is reset
            // before each.
            int timeOutCheck = 200000;
            do
            {
                DoEvents();
                tmd = DateTime.Now;
                var ts = tmd - tm;
                if (ts.TotalMilliseconds > timeOutCheck)
                {
                    if (orign == 1)
                    {
                        return -104;
                    }
                    else
                    {
                        return -105;
                    }
                }

                //读各轴正负限位。
                int valueN, valueP;
                errResult = GTS.GT_GetDi(0, out valueN);
                errResult = GTS.GT_GetDi(1, out valueP);


                if (errResult != 0)
                {
                    return errResult;
                }
                if (m_HomeGTSStop)
                {
                    return -1;
                }
                //电平为1有效（负限位/正限位）
                if (orign == 1)
                {
                    if (((valueN & 0x1) != 0 && axis == 1) || ((valueN & 0x2) != 0 && axis == 2)
                        || ((valueN & 0x4) != 0 && axis == 3) || ((valueN & 0x8) != 0 && axis == 4)
                        || ((valueN & 0x10) != 0 && axis == 5) || ((valueN & 0x20) != 0 && axis == 6)
                        || ((valueN & 0x40) != 0 && axis == 7) || ((valueN & 0x80) != 0 && axis == 8))
                    {
                        flag1 = true;
                    }
                }
                else
                {
                    // With orign 0 this branch runs; it tests bit axis-1 of the GT_GetDi(1) word,
                    // so axis 3 matches 0x4 and axis 8 matches 0x80. An axis outside 1 to 8 never
                    // matches, so the loop ends only by timeout or stop.
                    if (((valueP & 0x1) != 0 && axis == 1) || ((valueP & 0x2) != 0 && axis == 2)
                     || ((valueP & 0x4) != 0 && axis == 3) || ((valueP & 0x8) != 0 && axis == 4)
                        || ((valueP & 0x10) != 0 && axis == 5) || ((valueP & 0x20) != 0 && axis == 6)
                        || ((valueP & 0x40) != 0 && axis == 7) || ((valueP & 0x80) != 0 && axis == 8))
                    {
                        flag = true;
                    }
                }

                if (flag || flag1)
                {
                    break;
                }
            }
            while (true);
            // A 200 ms pause after the bit is seen, before the velocity is changed.
            Thread.Sleep(200);

            if (orign == 0)
            {
                // The running jog's speed changes to homs +1, reversing direction; ClrSts and
                // Update apply it.
                errResult = GTS.GT_SetVel(axis, homs);
                errResult = GTS.GT_ClrSts(1, 8);
                errResult = GTS.GT_Update(1 << axis - 1);

                // Capture mode 1 is armed after the reverse move starts; the loop below waits for
                // a nonzero capture status and returns -106 on timeout.
                errResult = GTS.GT_SetCaptureMode(axis, 1);
                if (errResult != 0)
                {
                    return errResult;
                }

                tmd = DateTime.Now;
                tm = DateTime.Now;
                short homeStatus;
                int homePos;
                //各轴捕获状态查询
                do
                {
                    DoEvents();
                    tmd = DateTime.Now;
                    var ts = tmd - tm;
                    if (ts.TotalMilliseconds > timeOutCheck)
                    {
                        return -106;
                    }
                    if (m_HomeGTSStop)
                    {
                        return -1;
                    }

                    errResult = GTS.GT_GetCaptureStatus(axis, out homeStatus, out homePos, 1, out clock);
                    if (errResult != 0)
                    {
                        return errResult;
                    }
                } while (homeStatus == 0);

                // 停止运动
                errResult = GTS.GT_Stop(1 << axis - 1, 1 << axis - 1);
            }
            Thread.Sleep(100);
            // Limits are set again, status cleared, and ZeroPos makes this axis's stopped position
            // zero; its result is what the method returns.
            errResult = GTS.GT_LmtsOn(axis, -1);

            errResult = GTS.GT_ClrSts(1, 8);

            //设置当前位置为0点
            errResult = GTS.GT_ZeroPos(axis, 1);

            return errResult;
        }

        /// <summary>
        /// 运动到绝对原点位置
        /// </summary>
        /// <param name="axis">轴号</param>
        /// <returns></returns>
        public static int GoHomeAP(Int16 axis)
        {
            // No m_bIsUseIO check. Jogs at +1 with acc and dec 100 until this axis's bit in the
            // GT_GetDi(1) word sets, then stops, zeroes there and calls GT_LmtsOff(axis, 1). No
            // capture is used, so zero is wherever the axis rests after the stop. Returns -105 on
            // a 200000 ms timeout, -1 when m_HomeGTSStop is set.
            double acc = 100;
            double dec = 100;
            double smooth = 0.0;

            double homs = 1;
            short errResult = GTS.GT_ClrSts(1, 8);

            //设置软limit ON
            errResult = GTS.GT_LmtsOn(axis, -1);
            m_HomeGTSStop = false;
            GTS.TJogPrm jogPrm;

            DateTime tmd = DateTime.Now;
            DateTime tm = DateTime.Now;
            int timeOutCheck = 200000;
            errResult = GTS.GT_Stop((1 << (axis - 1)), (1 << (axis - 1)));
            errResult = GTS.GT_ClrSts(axis, 1);
            errResult = GTS.GT_PrfJog(axis);
            if (errResult != 0)
            {
                StopAxis(axis);
                m_HomeGTSStop = false;   // StopAxis set it; the homing goes on
                errResult = GTS.GT_PrfJog(axis);
                if (errResult != 0)
                    return errResult;
            }
            errResult = GTS.GT_GetJogPrm(axis, out jogPrm);
            jogPrm.acc = acc;
            jogPrm.dec = dec;
            jogPrm.smooth = smooth;
            errResult = GTS.GT_SetJogPrm(axis, ref jogPrm);
            if (errResult != 0)
            {
                return errResult;
            }

            /*set target velocity*/
            errResult = GTS.GT_SetVel(axis, homs);
            errResult = GTS.GT_Update(1 << axis - 1);


            {
                // The 200 ms pause lets the jog start before the input word is polled.
                Thread.Sleep(200);
                bool flag = false;

                tmd = DateTime.Now;
                tm = DateTime.Now;
                do
                {
                    DoEvents();
                    tmd = DateTime.Now;
                    var ts = tmd - tm;
                    if (ts.TotalMilliseconds > timeOutCheck)
                    {
                        return -105;
                    }
                    //轴正限位
                    int value;
                    errResult = GTS.GT_GetDi(1, out value);
                    if (errResult != 0)
                    {
                        return errResult;
                    }
                    if (m_HomeGTSStop)
                    {
                        return -1;
                    }
                    // Same bit test as GoHome: bit axis-1, so axis 4 matches 0x8.
                    if (((value & 0x1) != 0 && axis == 1) || ((value & 0x2) != 0 && axis == 2)
                     || ((value & 0x4) != 0 && axis == 3) || ((value & 0x8) != 0 && axis == 4)
                     || ((value & 0x10) != 0 && axis == 5) || ((value & 0x20) != 0 && axis == 6)
                     || ((value & 0x40) != 0 && axis == 7) || ((value & 0x80) != 0 && axis == 8))
                    {
                        flag = true;
                    }
                }
                while (flag == false);

                errResult = GTS.GT_Stop((1 << (axis - 1)), (1 << (axis - 1)));
                GTS.GT_ClrSts(1, 8); Thread.Sleep(200);

                errResult = GTS.GT_LmtsOn(axis, -1);

                errResult = GTS.GT_ClrSts(1, 8);

                //设置当前位置为0点
                errResult = GTS.GT_ZeroPos(axis, 1);
                // Called after zeroing, so the value returned is this call's result rather than
                // ZeroPos's.
                errResult = GTS.GT_LmtsOff(axis, 1);
            }
            return errResult;
        }

        /// <summary>
        /// If this axis's bit in the GT_GetDi(0) word is already set the first move is skipped;
        /// otherwise it jogs at +2 until that bit sets. It then arms capture mode 2, jogs back at
        /// -0.5 until a capture is reported, stops and zeroes. Returns -105 on a first-move
        /// timeout, -109 on capture timeout, -1 or -110 when m_HomeGTSStop is set during the first
        /// move or capture.
        /// </summary>
        public static int GoHomeZ(Int16 axis)
        {
            double acc = 100;
            double dec = 100;
            double smooth = 0.0;

            int orign = 0;
            double homf = 2;
            double homs = 1;
            short errResult = GTS.GT_ClrSts(1, 8);

            //设置软limit ON
            errResult = GTS.GT_LmtsOn(axis, -1);
            m_HomeGTSStop = false;
            GTS.TJogPrm jogPrm;
            uint clock;
            DateTime tmd = DateTime.Now;
            DateTime tm = DateTime.Now;
            int timeOutCheck = 200000;
            int value;
            errResult = GTS.GT_GetDi(0, out value);
            int valueN;
            errResult = GTS.GT_GetDi(1, out valueN);

            if (errResult != 0)
            {
                return errResult;
            }

            bool isSafe = false;
            // isSafe true means bit axis-1 of the GT_GetDi(0) word is already set, so the first
            // move is skipped.
            if (((value & 0x1) != 0 && axis == 1) || ((value & 0x2) != 0 && axis == 2)
                    || ((value & 0x4) != 0 && axis == 3) || ((value & 0x8) != 0 && axis == 4)
                    || ((value & 0x10) != 0 && axis == 5) || ((value & 0x20) != 0 && axis == 6)
                    || ((value & 0x40) != 0 && axis == 7) || ((value & 0x80) != 0 && axis == 8))
            {
                isSafe = true;
            }
            if (!isSafe)
            {
                errResult = GTS.GT_Stop((1 << (axis - 1)), (1 << (axis - 1)));
                errResult = GTS.GT_ClrSts(axis, 1);
                errResult = GTS.GT_PrfJog(axis);
                if (errResult != 0)
                {
                    StopAxis(axis);
                    m_HomeGTSStop = false;   // StopAxis set it; the homing goes on
                    errResult = GTS.GT_PrfJog(axis);
                    if (errResult != 0)
                        return errResult;
                }
                errResult = GTS.GT_GetJogPrm(axis, out jogPrm);
                jogPrm.acc = acc;
                jogPrm.dec = dec;
                jogPrm.smooth = smooth;
                errResult = GTS.GT_SetJogPrm(axis, ref jogPrm);
                if (errResult != 0)
                {
                    return errResult;
                }

                /*set target velocity*/
                errResult = GTS.GT_SetVel(axis, homf);
                // Jogs at homf +2; the loop re-reads the word until the same bit tested above is
                // set.
                errResult = GTS.GT_Update(1 << axis - 1);

                tmd = DateTime.Now;
                tm = DateTime.Now;
                do
                {
                    DoEvents();
                    tmd = DateTime.Now;
                    var ts = tmd - tm;
                    if (ts.TotalMilliseconds > timeOutCheck)
                    {
                        if (orign == 1)
                        {
                            return -104;
                        }
                        else
                        {
                            return -105;
                        }
                    }
                    //轴正负限位。
                    errResult = GTS.GT_GetDi(0, out value);
                    errResult = GTS.GT_GetDi(1, out valueN);
                    if (errResult != 0)
                    {
                        return errResult;
                    }
                    if (m_HomeGTSStop)
                    {
                        return -1;
                    }
                    if (((value & 0x1) != 0 && axis == 1) || ((value & 0x2) != 0 && axis == 2)
                     || ((value & 0x4) != 0 && axis == 3) || ((value & 0x8) != 0 && axis == 4)
                     || ((value & 0x10) != 0 && axis == 5) || ((value & 0x20) != 0 && axis == 6)
                     || ((value & 0x40) != 0 && axis == 7) || ((value & 0x80) != 0 && axis == 8))
                    {
                        isSafe = true;
                    }
                }
                while (isSafe == false);
            }

            // 停止运动
            GTS.GT_Stop(1 << axis - 1, 1 << axis - 1);
            // The stop runs whether or not the first move happened, followed by a 20 ms pause and
            // a status clear for axes 1 to 8.
            Thread.Sleep(20);

            GTS.GT_ClrSts(1, 8);
            errResult = GTS.GT_SetCaptureMode(axis, 2);
            if (orign == 0)
            {
                // With orign 0, homs becomes -1, and the speed set below is homs * 0.5 = -0.5
                // pulse/ms, half speed opposite to the first move.
                homs = -homs;
            }

            errResult = GTS.GT_PrfJog(axis);
            if (errResult != 0)
            {
                // This retry stops the axis through GT_Stop directly rather than StopAxis, so
                // m_HomeGTSStop is not touched.
                GTS.GT_Stop(1 << axis - 1, 1 << axis - 1);
                errResult = GTS.GT_PrfJog(axis);
                if (errResult != 0)
                    return errResult;
            }
            errResult = GTS.GT_GetJogPrm(axis, out jogPrm);
            jogPrm.acc = acc;
            jogPrm.dec = dec;
            jogPrm.smooth = smooth;
            errResult = GTS.GT_SetJogPrm(axis, ref jogPrm);
            if (errResult != 0)
            {
                return errResult;
            }

            errResult = GTS.GT_SetVel(axis, homs * 0.5);
            errResult = GTS.GT_Update(1 << axis - 1);
            if (errResult != 0)
            {
                return errResult;
            }


            //各轴捕获状态查询
            tmd = DateTime.Now;
            tm = DateTime.Now;
            short homeStatus;
            int homePos;
            do
            {
                DoEvents();
                tmd = DateTime.Now;
                var ts = tmd - tm;
                if (ts.TotalMilliseconds > timeOutCheck)
                {
                    return -109;
                }
                // -110 here, not -1, tells a stop during the capture wait apart from one during
                // the first move.
                if (m_HomeGTSStop)
                {
                    return -110;
                }

                errResult = GTS.GT_GetCaptureStatus(axis, out homeStatus, out homePos, 1, out clock);
                if (errResult != 0)
                {
                    return errResult;
                }
            } while (homeStatus == 0);

            // 停止运动
            errResult = GTS.GT_Stop(1 << axis - 1, 1 << axis - 1);

            Thread.Sleep(200);
            // As in GoHome, limits are set again, status cleared and the stopped position zeroed;
            // the ZeroPos result is returned.
            errResult = GTS.GT_LmtsOn(axis, -1);

            errResult = GTS.GT_ClrSts(1, 8);

            //设置当前位置为0点
            errResult = GTS.GT_ZeroPos(axis, 1);

            return errResult;
        }

        /// <summary>
        /// 输出对应的信号(用于z1轴的限位挡光板位置捕获)
        /// </summary>
        /// <param name="level">0-低电位输出  1-高电位输出</param>
        /// <param name="outputType">为固定常数，固定选择为： 12 </param>
        /// <param name="time">为固定常数，固定选择为：500</param>
        /// <returns></returns>
        public static short GT_ComparePulse(short level, short outputType, short time)
        {
            // Passes straight to the card with no m_bIsUseIO check; the fixed outputType and time
            // values in the doc comment are not enforced here.
            return GTS.GT_ComparePulse(level, outputType, time);
        }

        /// <summary>
        /// 查询输入（通道4）或输出（通道12）所有IO的电平值
        /// </summary>
        /// <param name="type"></param>
        /// <returns>所有IO的电平值按位表示</returns>
        public static int QueryIOBitAll(int type)
        {
            // Returns -1 without touching the caches when not opened; otherwise type 0 refreshes
            // m_GTSInValue from GT_GetDi(4), any other type refreshes m_GTSOutValue from
            // GT_GetDo(12), and the word read is returned.
            if (!m_bIsUseIO) return -1;
            int v = 0;
            if (type == 0)
            {
                GTS.GT_GetDi(4, out v);
                m_GTSInValue = v;
            }
            else
            {
                GTS.GT_GetDo(12, out v);
                m_GTSOutValue = v;
            }
            return v;
        }

        /// <summary>
        /// 设置控制卡输出信号线
        /// </summary>
        /// <param name="data">输出线线序号</param>
        /// <param name="state">Low、High</param>
        /// <returns></returns>
        public static int ChannelOutPutBit(int data, bool state)
        {
            if (!m_bIsUseIO) return -1;
            // Convert.ToInt32 turns true into 1 and false into 0, which GT_SetDoBit writes to
            // output bit data on GT_SetDoBit(12, ...).
            return GTS.GT_SetDoBit(12, (short)data, (short)Convert.ToInt32(state));
        }

        /// <summary>
        /// Same as ChannelOutPutBit but the level is passed as given, with no bool conversion.
        /// </summary>
        public static int SetIO(int data, short state)
        {
            if (!m_bIsUseIO) return -1;
            return GTS.GT_SetDoBit(12, (short)data, state);
        }
    }
}
