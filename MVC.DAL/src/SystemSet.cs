/*
 * Carries one settable integer, machineLeftOrRight, without logic.
 */
namespace MVC.DAL
{
    public class SystemSet
    {
        public SystemSet()
        {
        }

        /// <summary>
        /// //机台左右侧设定
        /// </summary>
        public int machineLeftOrRight { get; set; }
    }
}
