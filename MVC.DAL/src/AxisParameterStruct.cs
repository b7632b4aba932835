/*
 * Plain property holders for the machine's parameters: per-axis homing, jog and point-to-point
 * settings with positions and state, named positions, camera and galvo offsets with axis travel
 * ranges, light values, and process thresholds. None of them has logic of its own. As
 * AxisInfoTests show, AxisInfo.InitAxisParam resets them to built-in defaults on each call and
 * then overlays the values from ParameterData/AxisInfo.lvc. System.Windows is imported for Point.
 */
using System.Windows;

namespace MVC.DAL
{
	/// <summary>
	/// Settings and state of one axis; InitAxisParam fills one per entry of AxisInfo.AxisName.
	/// </summary>
	public class SingleAxisInfo
	{
		public int AxisNo { get; set; }
		public bool IsHome { get; set; }
		public int IsHomeOK { get; set; }
		public uint HomeMode { get; set; }
		public double HomeVelLow { get; set; }
		public double HomeVelHigh { get; set; }
		public double HomeAcc { get; set; }
		public double HomeDec { get; set; }
		public double JogVelLow { get; set; }
		public double JogVelHigh { get; set; }
		public double JogAcc { get; set; }
		public double JogDec { get; set; }
		public double PTPVelLow { get; set; }
		public double PTPVelHigh { get; set; }
		public double PTPAcc { get; set; }
		public double PTPDec { get; set; }
		/// <summary>
		/// The built-in default for axis 0 and the shipped file's value for axis 5 are both 2000.0.
		/// </summary>
		public double PulseTOMM { get; set; }
		public double CmdPosition { get; set; }
		public double ActualPosition { get; set; }
		public int AxisState { get; set; }
	}

	/// <summary>
	/// One named machine position; PositonValueString holds one value per axis of AxisStringName.
	/// </summary>
	public class LoadOnePositonInfo
	{
		public int PositonNo { get; set; }
		public string PositonShowName { get; set; }
		/// <summary>
		/// Comma-separated axis names such as X,Y,Z1, which AxisInfo.PositonShowNameToAxisValue
		/// takes from the parentheses at the end of a show name; AxisStringNameToAxisValue turns
		/// that list into one 0 per axis, here 0,0,0.
		/// </summary>
		public string AxisStringName { get; set; }
		public string PositonValueString { get; set; }
	}

	/// <summary>
	/// Offsets between cameras and galvo heads, and the travel range of each axis.
	/// </summary>
	public class MachinePositionDistance
	{
		public int No { get; set; }
		/// <summary>
		/// Written in the parameter file as "x,y" text, so "12.5,3" loads as Point(12.5, 3).
		/// </summary>
		public Point DistanceImage1 { get; set; }
		public Point DistanceImage2 { get; set; }
		public Point GalvoPosHead1 { get; set; }
		public Point GalvoPosHead2 { get; set; }
		/// <summary>
		/// Each axis has a max and min pair; the shipped file gives X a range of 0.0 to 910.0 and Y
		/// a maximum of 1090.0, and 910.0 is also the built-in default of XMoveMaxRange.
		/// </summary>
		public double XMoveMaxRange { get; set; }
		public double XMoveMinRange { get; set; }
		public double YMoveMaxRange { get; set; }
		public double YMoveMinRange { get; set; }
		public double Z1MoveMaxRange { get; set; }
		public double Z1MoveMinRange { get; set; }
		public double Z2MoveMaxRange { get; set; }
		public double Z2MoveMinRange { get; set; }
		public double APE1MoveMaxRange { get; set; }
		public double APE1MoveMinRange { get; set; }
		public double APE2MoveMaxRange { get; set; }
		public double APE2MoveMinRange { get; set; }
	}

	/// <summary>
	/// Light values of one entry of AxisInfo.LightValueItems.
	/// </summary>
	public class LightParameterValue
	{
		public int NO { get; set; }
		public double dotValue { get; set; }
		public double ringRedValue { get; set; }
		public double ringBlueValue { get; set; }
		public double thresholdValue { get; set; }
	}

	/// <summary>
	/// Calibration and threshold settings of the process.
	/// </summary>
	public class SystemParameter
	{
		public double GalvoAcrylicThickness { get; set; }
		public int OiginCalibrationTimesZ1 { get; set; }
		public int OiginCalibrationTimesZ2 { get; set; }
		public int CalibrationTimesZ1 { get; set; }
		public int CalibrationTimesZ2 { get; set; }
		public int GalvoCalibrationThreshold { get; set; }
		/// <summary>
		/// The built-in default is 0.003, the value kept when the parameter file is missing.
		/// </summary>
		public double OuterScaleThresholdX { get; set; }
		public double OuterScaleThresholdY { get; set; }
		public bool OpenOuterScaleThreshold { get; set; }
		public double InnerScaleThresholdX { get; set; }
		public double InnerScaleThresholdY { get; set; }
		public bool OpenInnerScaleThreshold { get; set; }
		public double ThicknessThreshold { get; set; }
		public double SetPowerValue { get; set; }
		public double PowerThreshold { get; set; }
		public double DistanceThreshold { get; set; }
		public int GalvoCalibrtionPulsePeriod { get; set; }
		public int GalvoCalibrtionPulseValue { get; set; }
		public int ComboBoxGalvoCalibrtionAPEPos { get; set; }
		public bool OpenDistanceThreshold { get; set; }
		public double GalvoToPCBDistance { get; set; }
		/// <summary>
		/// May be absent from the parameter file without making InitAxisParam return 1.
		/// </summary>
		public int TemplateType { get; set; }
	}
}
