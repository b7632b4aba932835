/*
 * Plain data holders for a processing job, with no logic of their own. ProcessFileStruct carries
 * scan and grid settings, fiducial and target points, tool and text strings, per-area hole data
 * and feature switches. FileSingleAreaInfo describes one area, and ProcessFileJsonInfo wraps a
 * single ProcessFileStruct.
 */
using System;
using System.Collections.Generic;
using System.Windows;

namespace MVC.DAL
{
	public class ProcessFileStruct
	{
		public double ScanSize { get; set; }
		public double ActualScale { get; set; }
		public int ROW { get; set; }
		public int COL { get; set; }

		public double PCBThickness { get; set; }

		public double DividedNumber { get; set; }
		/// <summary>
		/// The fiducial points and every Point list use System.Windows.Point, so all coordinates
		/// are doubles.
		/// </summary>
		public Point FistFiducialPosA { get; set; }
		public Point FistFiducialPosB { get; set; }


		/// <summary>
		///编辑文件读取到的参数
		/// </summary> 
		public List<Point> FileOuterTargetList { get; set; }//文件外标靶

		/// <summary>
		/// Like every list property in these classes, it has no initializer and stays null until a
		/// caller assigns a list.
		/// </summary>
		public List<Point> FileInneTargetList { get; set; }//文件内标靶

		public List<Point> RealityOuterTargetList { get; set; }//实际外标靶

		public List<Point> RealityInneTargetList { get; set; }//实际内标靶


		/// <summary>
		/// 编辑文件加号后面读取到的字符串
		/// </summary> 
		public List<string> OriginalToolInfo { get; set; }//工具初始矩阵信息

		public List<string> ToolInfo { get; set; }//工具矩阵信息
		public List<string> StringInfo { get; set; }//字符

		/// <summary>
		/// Holds one FileSingleAreaInfo per area, each with its own hole lists.
		/// </summary>
		public List<FileSingleAreaInfo> FileAreaInfos { get; set; }

		public int StringAPENO { get; set; }
		public double StringSize { get; set; }
		public int StringPulseValue { get; set; }
		public int StringPeriodValue { get; set; }

		public int RangeAPENO { get; set; }
		public double RangePeriodValue { get; set; }

		public int PulseValue1 { get; set; }
		public int PulseValue2 { get; set; }
		public int PulseValue3 { get; set; }
		public int PulseValueAll { get; set; }

		public double WindowSize { get; set; }
		public int DrillDotStep { get; set; }

		/// <summary>
		/// 加工功能选择项
		/// </summary> 
		public bool IsSelectSortDrillRange { get; set; }
		public bool IsSelectDate { get; set; }
		public bool IsSelectTime { get; set; }
		public bool IsSelectString { get; set; }
		public bool IsSelectScale { get; set; }
		public bool IsSelectEquipmentNumber { get; set; }
		public string EquipmentNO { get; set; }
		public bool IsSelectAxisNo { get; set; }
		public bool IsSelectLOTIDNo { get; set; }
		public string LOTIDNumber { get; set; }
		public bool radioButtonFIXING { get; set; }

		public bool IsSelectSetScale { get; set; }
		public double TextSetScaleX { get; set; }
		public double TextSetScaleY { get; set; }






	}
	public class FileSingleAreaInfo
	{
		public int AreaNO { get; set; }
		public int Type { get; set; }
		public int ToolType { get; set; }
		public Point AreaCentre { get; set; }
		public string GalvoProcessTextInfo { get; set; }
		/// <summary>
		/// The main and sub hole lists are separate, and each has its own tool type field, ToolType
		/// and SubToolType.
		/// </summary>
		public List<Point> GalvoProcessHolesData { get; set; }
		public int SubToolType { get; set; }
		public List<Point> SubGalvoProcessHolesData { get; set; }
	}

	/// <summary>
	/// Its only property holds a single ProcessFileStruct.
	/// </summary>
	public class ProcessFileJsonInfo
	{
		public ProcessFileStruct processFileStruct { get; set; }
	}
}
