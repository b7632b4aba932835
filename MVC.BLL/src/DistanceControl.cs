/*
 * Holds one static serial port and sends channel commands over it. InitLightControl opens the
 * port, closing it first if it is already open. OpenPort applies fixed settings, opens the port,
 * clears both buffers and attaches the receive handler, which ClosePort detaches again.
 * SerialPortWrite returns false unless the port is open, so InitLightControl must have succeeded
 * before any write gets through.
 */
using System;
using System.Text;

namespace MVC.BLL
{
    ///<summary>
    ///Distance controller
    ///</summary>
    public class DistanceControl
    {
        private static System.IO.Ports.SerialPort serialPortCom1 = new System.IO.Ports.SerialPort();
       

        #region 控制流明灯
        /// <summary>
        /// 流明灯初始化
        /// </summary>
        /// <returns></returns>
        public static bool InitLightControl()
        {
            // If the port is already open it is closed and opened again.
            if (serialPortCom1.IsOpen)
            {
                // If closing fails, no reopen is attempted and the method still returns true.
                if (ClosePort(1))
                {
                    if (!OpenPort(1))
                    {
                        return false;
                    }
                }
            }
            else
            {
                if (!OpenPort(1))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 打开串口
        /// </summary>
        /// <returns></returns>
        private static bool OpenPort(int typeCom = 1)
        {
            bool result = false;
            // Settings are applied outside the try, so an exception thrown here reaches the caller
            // instead of turning into false.
            ConfigurePort(typeCom);
            try
            {
                // Only typeCom 1 is handled; any other value leaves result false.
                if (typeCom == 1)
                {
                    serialPortCom1.Open();
                    // Clearing both buffers drops bytes left over from before this open.
                    serialPortCom1.DiscardInBuffer();
                    serialPortCom1.DiscardOutBuffer();
                    // The handler is attached on every successful open and detached in ClosePort.
                    serialPortCom1.DataReceived += ComPowerReceive;
                    result = true;
                }
            }
            catch (Exception ex)
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// 收到的数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void ComPowerReceive(object sender, System.IO.Ports.SerialDataReceivedEventArgs e)
        {


            // The pause lets more of the incoming bytes arrive before BytesToRead is sampled, so a
            // reply is more likely to be read in one pass.
            System.Threading.Thread.Sleep(50);
            try
            {

                byte[] data = new byte[serialPortCom1.BytesToRead];
                serialPortCom1.Read(data, 0, data.Length);
                // The decoded text is held only in a local and dropped when the method returns.
                string recieveData = Encoding.Default.GetString(data);

            }
            catch
            {
            }

        }

        /// <summary>
        /// 关闭串口
        /// </summary>
        /// <returns></returns>
        private static bool ClosePort(int typeCom = 1)
        {
            bool result = false;

            try
            {
                if (typeCom == 1)
                {
                    serialPortCom1.Close();
                    serialPortCom1.DataReceived -= ComPowerReceive;
                    result = true;
                }


            }
            catch (Exception ex)
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// 设置串口属性
        /// </summary>
        private static void ConfigurePort(int typeCom = 1)
        {
            serialPortCom1.PortName = "COM7";
            serialPortCom1.BaudRate = 19200;
            serialPortCom1.Parity = System.IO.Ports.Parity.None;
            serialPortCom1.DataBits = 8;
            serialPortCom1.StopBits = System.IO.Ports.StopBits.One;
            serialPortCom1.Encoding = System.Text.Encoding.Default;
        }

        public static bool SerialPortWrite(int textData, int channel, int typeCom = 1)
        {
            if (serialPortCom1 == null) return false;
            if (!serialPortCom1.IsOpen) return false;


            try
            {
                // D3 pads to at least three digits: 5 gives "SA0005#" on channel 0, and 1000 gives
                // "SB01000#" on any other channel.
                string value = string.Format("{0:D3}", textData);
                if (channel == 0)
                    serialPortCom1.Write("SA0" + value + "#");
                else
                    serialPortCom1.Write("SB0" + value + "#");
            }
            catch (Exception e)
            {
                return false;
            }
            return true;
        }
        #endregion
    }
}
