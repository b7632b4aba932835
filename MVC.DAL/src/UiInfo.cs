/*
 * Holds process-wide static values for several settings pages, mostly text and selection indexes
 * that any code can read or overwrite, plus a shared log text. SetRichTextBoxShowInfo adds
 * timestamped entries to richTextBoxShowInfo under a private lock. The other fields have no
 * locking.
 */
using System;

namespace MVC.DAL
{
    public class UiInfo
    {

        // 设置界面点击状态信息
        // 工具文件设置文件界面
        public static int FileSettingPageComboBoxTools = 0;
        /// <summary>
        /// Numeric settings here and below are kept as strings, so code that uses them must parse
        /// them.
        /// </summary>
        public static string FileSettingPagePluseTimeValue = "5";
        public static string FileSettingPagePlusePeriodValue = "200";
        public static string FileSettingPageTextBlockFilePath = "文件:";

        // 振镜测试界面
        public static bool GalvaTestPageIsSelectHead1 = true;
        public static bool GalvaTestPageIsSelectHead2 = true;
        public static string GalvaTestPagePulsePeriod = "500";
        public static string GalvaTestPagePulseWidth = "5";
        public static string GalvaTestPagePulseCount = "1";
        public static string GalvaTestPagePulseTime = "2";
        public static string GalvaTestPageMatrixRange = "82";
        public static int GalvaTestPageControlTypeSelect = 0;
        public static bool GalvaTestPageIsSelectPower = false;
        public static string GalvaTestPageMoveXStep = "1";
        public static string GalvaTestPageMoveYStep = "1";
        public static string GalvaTestPageMoveZ1Step = "1";
        public static string GalvaTestPageMoveZ2Step = "1";
        public static string GalvaTestPageMoveTimes = "2";
        public static int GalvaTestPageDrillMatrixSelect = 0;
        public static int GalvaTestPageDrillTypeSelect = 0;
        // 台子界面
        public static int TableTestPageComboBoxPos = 0;
        public static int TableTestPageComboBoxSelectAxisHeadImage = 0;
        public static int TableTestPageComboBoxAPE1Pos = 0;
        public static int TableTestPageComboBoxAPE2Pos = 0;

        //视觉界面
        public static int VisionSettingPageDotLightSelect = 0;
        public static int VisionSettingPageRingLightSelect = 0;
        public static int VisionSettingPageComboBoxlightSelect = 0;
        public static int VisionSettingPageAxisNoSelect = 0;
        public static int VisionSettingPageComboPMAlignSelect = 0;

        public static string VisionSettingPageDotLightValue = "0";
        public static string VisionSettingPageRingLightValue = "0";
        public static string VisionSettingPageMatchThresholdValue = "80";

        /// <summary>
        /// Accumulated log text, one timestamped entry per call, bounded by SetRichTextBoxShowInfo.
        /// </summary>
        public static string richTextBoxShowInfo = "";
        static object lockSetRichTextBoxShowInfo = new object();
        public static void SetRichTextBoxShowInfo(string addInfo)
        {
            lock (lockSetRichTextBoxShowInfo)
            {
                // Text of two characters or fewer, such as the initial empty string, is replaced
                // by the first entry.
                if (richTextBoxShowInfo.Length > 2)
                {
                    // Past 10000 characters the whole history is dropped and only the new entry is
                    // kept, which bounds the size.
                    if (richTextBoxShowInfo.Length > 10000)
                    {
                        richTextBoxShowInfo = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss fff  ") + addInfo + "\r\n";
                    }
                   else
                    {
                        // The new entry goes in at the closing line break only; a message may hold others.
                        int end = richTextBoxShowInfo.LastIndexOf("\r\n");
                        // Worked case: "t1 A\r\n" becomes "t1 A\r" + "t2 B\r\n", so the earlier
                        // terminator is reduced to a lone \r. Text that holds no \r\n at all is
                        // left unchanged, and the new entry is not added.
                        if (end >= 0)
                            richTextBoxShowInfo = richTextBoxShowInfo.Remove(end, 2).Insert(end, "\r" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss fff  ") + addInfo + "\r\n");
                    }
                }
                else
                {
                    // Each entry ends in \r\n, which the next call relies on to find its insertion
                    // point.
                    richTextBoxShowInfo = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss fff  ") + addInfo + "\r\n";
                }
            }
        }
    }
}
