/*
 * Holds the machine's motion, position, travel-range, light and system settings in static fields
 * shared by the whole program, and fills them from a JSON file. InitAxisParam allocates every
 * array and object, sized from the static name tables. It then calls InitParaLeftDefault to put a
 * default in each slot. Only after that does it read ParameterData\AxisInfo.lvc section by section
 * over those defaults. The two string helpers turn each load position's display name into its axis
 * list and a zeroed value string while the defaults are built. The data fields stay null until
 * InitAxisParam has run.
 */
namespace MVC.DAL
{
	using System;
	using System.IO;
	using System.Windows;
	using Newtonsoft.Json;
	using Newtonsoft.Json.Linq;

	public class AxisInfo
	{
		#region 轴基本配置属性
		/// <summary>
		/// 30 * 1000 evaluates to 30000; nothing in this file reads it.
		/// </summary>
		public static double m_TimeOutMS = 30 * 1000;

		/// <summary>
		/// This order fixes each axis's index. InitParaLeftDefault gives slot i the AxisNo i, and
		/// the table's length of six sizes m_SingleAxisInfo.
		/// </summary>
		public static string[] AxisName = { "X", "Y", "Z1", "Z2", "APE1", "APE2" };
		/// <summary>
		/// Slot i matches AxisName[i] only while it holds defaults. After a load it holds whatever
		/// the file's i-th singleAxisInfoList entry says, including its AxisNo.
		/// </summary>
		public static SingleAxisInfo[] m_SingleAxisInfo;

		/// <summary>
		/// The text between each entry's first '(' and first ')' becomes its axis list, so every
		/// entry needs that bracket pair. The 37 entries, numbered 000 to 036, size
		/// m_loadPositonInfoList.
		/// </summary>
		public static string[] LoadPostionItems =
        { "000-上料接料位(X,Y)"   ,   "001-下料放料位(X,Y)"    ,    "002-平台退出位(X,Y)"  ,
          "003-Z1探头功率位(X,Y,Z1)",   "004-Z2探头功率位(X,Y,Z2)" ,   "005-Z1相机焦距位(Z1)"  ,
          "006-Z2相机焦距位(Z2)"    ,   "007-Z1振镜焦距位(Z1)"    ,    "008-Z2振镜焦距位(Z2)"  ,
          "009-Z1测距位(X,Y,Z1)"    ,   "010-Z2测距位(X,Y,Z2)"    ,  "011-Z1振镜矫正位(X,Y,Z1)",
          "012-Z2振镜矫正位(X,Y,Z2)",   "013-Z1激光1位(X,Y,Z1)"    ,   "014-Z2激光2位(X,Y,Z2)" ,
          "015-Z1CCD1位(X,Y,Z1)"    ,  "016-Z2CCD2位(X,Y,Z2)"     ,    "017-Z1光圈位0(APE1)"  ,
          "018-Z1光圈位1(APE1)"     ,   "019-Z1光圈位2(APE1)"     ,    "020-Z1光圈位3(APE1)"  ,
          "021-Z1光圈位4(APE1)"     ,   "022-Z1光圈位5(APE1)"     ,    "023-Z1光圈位6(APE1)"  ,
          "024-Z1光圈位7(APE1)"     ,   "025-Z2光圈位0(APE2)"     ,    "026-Z2光圈位1(APE2)"  ,
          "027-Z2光圈位2(APE2)"     ,   "028-Z2光圈位3(APE2)"     ,    "029-Z2光圈位4(APE2)"  ,
          "030-Z2光圈位5(APE2)"     ,   "031-Z2光圈位6(APE2)"     ,    "032-Z2光圈位7(APE2)"  ,
          "033安全位(X,Y,Z1,Z2,APE1,APE2)" ,

          "034回零位(X,Y,Z1,Z2,APE1,APE2)",
          "035-Z1振镜原点矫正位(X,Y,Z1)", "036-Z2振镜原点矫正位(X,Y,Z2)"
        };
		/// <summary>
		/// One slot per LoadPostionItems entry, in the same order.
		/// </summary>
		public static LoadOnePositonInfo[] m_loadPositonInfoList;

		public static MachinePositionDistance m_MachinePositionDistance;
		/// <summary>
		/// These six names size m_LightParameterValue, and slot i gets NO i by default.
		/// </summary>
		public static string[] LightValueItems =
			{ "00矫正Z1", "01矫正Z2", "02外标靶Z1", "03外标靶Z2", "04内标靶Z1", "05内标靶Z2" };

		public static LightParameterValue[] m_LightParameterValue;
		#endregion

		#region 属性配置
		/// <summary>
		/// 动态库参数
		/// </summary>
		public static SystemParameter m_SystemParameter;
		#endregion
		#region 数据初始化
		/// <summary>
		/// Returns 0 if the whole file was read and 1 on any failure. Arrays are filled with
		/// defaults before parsing, so a missing or broken file still leaves usable values. A
		/// failure partway through leaves the values read so far taken from the file and the rest
		/// left at their defaults.
		/// </summary>
		public static int InitAxisParam()
		{
			// 数据初始化
			m_SingleAxisInfo = new SingleAxisInfo[AxisName.Length];
			// Array lengths come from the name tables, not from the file. A JSON array longer than
			// its table throws on the out-of-range slot, and the outer catch turns that into 1. A
			// shorter one leaves the remaining slots at their defaults.
			m_loadPositonInfoList = new LoadOnePositonInfo[LoadPostionItems.Length];
			m_MachinePositionDistance = new MachinePositionDistance();
			m_LightParameterValue = new LightParameterValue[LightValueItems.Length];
			// Everything must be allocated before the next call, because InitParaLeftDefault
			// writes into these arrays and objects and does not create them.
			m_SystemParameter = new SystemParameter();

			// 返回数据的初始化
			InitParaLeftDefault();
			// Stays 0 unless something inside the try throws.
			int ret = 0;

			// 获取默认的路径信息
			try
			{
				// The plain concatenation relies on BaseDirectory ending with a separator. If the
				// file is missing, OpenText throws, so the method returns 1 with every default
				// still in place.
				string path = AppDomain.CurrentDomain.BaseDirectory + "ParameterData\\AxisInfo.lvc";
				string strDataFromBak = "";
				using (StreamReader sr = File.OpenText(path))
				{
					// ReadToEnd consumes the whole stream, so the body runs at most once. An empty
					// file leaves the string empty, the parse steps below then fail, and the
					// method returns 1.
					while (sr.Peek() > 0)
					{
						strDataFromBak = sr.ReadToEnd();
					}

					sr.Close();
				}

				// The cast throws if the top-level JSON value is not an object, for example an
				// array.
				JObject robj_root = (JObject)JsonConvert.DeserializeObject(strDataFromBak);

				// singleAxisInfoList

				// string 转 Json处理，使用 Newtonsoft.Json   NuGet
				JArray robj_singleAxisInfoList = JArray.Parse(robj_root["singleAxisInfoList"].ToString());

				// The count comes from the file; see the sizing rule where the arrays are
				// allocated.
				for (int i = 0; i < robj_singleAxisInfoList.Count; i++)
				{

					// A missing key makes the indexer yield null, and the ToString call on it
					// throws, which ends the whole load. Entries and sections already copied keep
					// their file values.
					JObject data_singleAxisInfoList = JObject.Parse(robj_singleAxisInfoList[i].ToString());

					m_SingleAxisInfo[i].AxisNo = int.Parse(data_singleAxisInfoList["AxisNo"].ToString());
					m_SingleAxisInfo[i].IsHome = bool.Parse(data_singleAxisInfoList["IsHome"].ToString());
					// IsHomeOK is set to 1 whatever the file holds; the file has no say over it.
					m_SingleAxisInfo[i].IsHomeOK = 1;
					// uint.Parse rejects negative text, so a negative HomeMode fails the load.
					m_SingleAxisInfo[i].HomeMode = uint.Parse(data_singleAxisInfoList["HomeMode"].ToString());
					m_SingleAxisInfo[i].HomeVelLow = double.Parse(data_singleAxisInfoList["HomeVelLow"].ToString());
					m_SingleAxisInfo[i].HomeVelHigh = double.Parse(data_singleAxisInfoList["HomeVelHigh"].ToString());
					m_SingleAxisInfo[i].HomeAcc = double.Parse(data_singleAxisInfoList["HomeAcc"].ToString());
					m_SingleAxisInfo[i].HomeDec = double.Parse(data_singleAxisInfoList["HomeDec"].ToString());
					m_SingleAxisInfo[i].JogVelLow = double.Parse(data_singleAxisInfoList["JogVelLow"].ToString());
					m_SingleAxisInfo[i].JogVelHigh = double.Parse(data_singleAxisInfoList["JogVelHigh"].ToString());
					m_SingleAxisInfo[i].JogAcc = double.Parse(data_singleAxisInfoList["JogAcc"].ToString());
					m_SingleAxisInfo[i].JogDec = double.Parse(data_singleAxisInfoList["JogDec"].ToString());
					m_SingleAxisInfo[i].PTPVelLow = double.Parse(data_singleAxisInfoList["PTPVelLow"].ToString());
					m_SingleAxisInfo[i].PTPVelHigh = double.Parse(data_singleAxisInfoList["PTPVelHigh"].ToString());
					m_SingleAxisInfo[i].PTPAcc = double.Parse(data_singleAxisInfoList["PTPAcc"].ToString());
					m_SingleAxisInfo[i].PTPDec = double.Parse(data_singleAxisInfoList["PTPDec"].ToString());
					m_SingleAxisInfo[i].PulseTOMM = double.Parse(data_singleAxisInfoList["PulseTOMM"].ToString());
					// Positions and state are runtime values. They restart at zero on every load
					// and are never read from the file.
					m_SingleAxisInfo[i].CmdPosition = 0;
					m_SingleAxisInfo[i].ActualPosition = 0;
					m_SingleAxisInfo[i].AxisState = 0;

				}


				//loadPositonInfoList

				// string 转 Json处理，使用 Newtonsoft.Json   NuGet
				JArray robj_loadPositonInfoList = JArray.Parse(robj_root["loadPositonInfoList"].ToString());

				for (int i = 0; i < robj_loadPositonInfoList.Count; i++)
				{

					JObject data_loadPositonInfoList = JObject.Parse(robj_loadPositonInfoList[i].ToString());

					// All four fields come straight from the file. AxisStringName and
					// PositonValueString are not recomputed from PositonShowName, so a file entry
					// may disagree with LoadPostionItems.
					m_loadPositonInfoList[i].PositonNo = int.Parse(data_loadPositonInfoList["PositonNo"].ToString());
					m_loadPositonInfoList[i].PositonShowName = data_loadPositonInfoList["PositonShowName"].ToString();
					m_loadPositonInfoList[i].AxisStringName = data_loadPositonInfoList["AxisStringName"].ToString();
					m_loadPositonInfoList[i].PositonValueString = data_loadPositonInfoList["PositonValueString"].ToString();

				}

				// machinePositionDistance
				string robj_machinePositionDistance = robj_root["machinePositionDistance"].ToString();


				// string 转 Json处理，使用 Newtonsoft.Json   NuGet
				JObject data_machinePosition = JObject.Parse(robj_machinePositionDistance);

				m_MachinePositionDistance.No = int.Parse(data_machinePosition["No"].ToString());
				// Point.Parse expects two comma-separated numbers, such as "10,20".
				m_MachinePositionDistance.DistanceImage1 = Point.Parse(data_machinePosition["DistanceImage1"].ToString());
				m_MachinePositionDistance.DistanceImage2 = Point.Parse(data_machinePosition["DistanceImage2"].ToString());
				m_MachinePositionDistance.GalvoPosHead1 = Point.Parse(data_machinePosition["GalvoPosHead1"].ToString());
				m_MachinePositionDistance.GalvoPosHead2 = Point.Parse(data_machinePosition["GalvoPosHead2"].ToString());
				m_MachinePositionDistance.XMoveMaxRange = double.Parse(data_machinePosition["XMoveMaxRange"].ToString());
				m_MachinePositionDistance.XMoveMinRange = double.Parse(data_machinePosition["XMoveMinRange"].ToString());
				m_MachinePositionDistance.YMoveMaxRange = double.Parse(data_machinePosition["YMoveMaxRange"].ToString());
				m_MachinePositionDistance.YMoveMinRange = double.Parse(data_machinePosition["YMoveMinRange"].ToString());
				m_MachinePositionDistance.Z1MoveMaxRange = double.Parse(data_machinePosition["Z1MoveMaxRange"].ToString());
				m_MachinePositionDistance.Z1MoveMinRange = double.Parse(data_machinePosition["Z1MoveMinRange"].ToString());
				m_MachinePositionDistance.Z2MoveMaxRange = double.Parse(data_machinePosition["Z2MoveMaxRange"].ToString());
				m_MachinePositionDistance.Z2MoveMinRange = double.Parse(data_machinePosition["Z2MoveMinRange"].ToString());
				m_MachinePositionDistance.APE1MoveMaxRange = double.Parse(data_machinePosition["APE1MoveMaxRange"].ToString());
				m_MachinePositionDistance.APE1MoveMinRange = double.Parse(data_machinePosition["APE1MoveMinRange"].ToString());
				m_MachinePositionDistance.APE2MoveMaxRange = double.Parse(data_machinePosition["APE2MoveMaxRange"].ToString());
				m_MachinePositionDistance.APE2MoveMinRange = double.Parse(data_machinePosition["APE2MoveMinRange"].ToString());


				//lightParameterValueList

				// string 转 Json处理，使用 Newtonsoft.Json   NuGet
				JArray robj_lightParameterValueArray = JArray.Parse(robj_root["lightParameterValueList"].ToString());

				// The same sizing rule applies: an array longer than LightValueItems throws, and a
				// shorter one keeps defaults.
				for (int i = 0; i < robj_lightParameterValueArray.Count; i++)
				{

					JObject data_lightParameterValueList = JObject.Parse(robj_lightParameterValueArray[i].ToString());

					m_LightParameterValue[i].NO = int.Parse(data_lightParameterValueList["NO"].ToString());
					m_LightParameterValue[i].dotValue = double.Parse(data_lightParameterValueList["dotValue"].ToString());
					m_LightParameterValue[i].ringRedValue = double.Parse(data_lightParameterValueList["ringRedValue"].ToString());
					m_LightParameterValue[i].ringBlueValue = double.Parse(data_lightParameterValueList["ringBlueValue"].ToString());
					m_LightParameterValue[i].thresholdValue = double.Parse(data_lightParameterValueList["thresholdValue"].ToString());

				}


				//systemParameter
				string strsystemParameterList = robj_root["systemParameter"].ToString();


				// string 转 Json处理，使用 Newtonsoft.Json   NuGet
				JObject data_SystemParameter = JObject.Parse(strsystemParameterList);

				// Keys are read one at a time in this order. The first missing or unparsable key
				// stops the rest, including TemplateType.
				m_SystemParameter.GalvoAcrylicThickness = double.Parse(data_SystemParameter["GalvoAcrylicThickness"].ToString());
				m_SystemParameter.OiginCalibrationTimesZ1 = int.Parse(data_SystemParameter["OiginCalibrationTimesZ1"].ToString());
				m_SystemParameter.OiginCalibrationTimesZ2 = int.Parse(data_SystemParameter["OiginCalibrationTimesZ2"].ToString());
				m_SystemParameter.CalibrationTimesZ1 = int.Parse(data_SystemParameter["CalibrationTimesZ1"].ToString());
				m_SystemParameter.CalibrationTimesZ2 = int.Parse(data_SystemParameter["CalibrationTimesZ2"].ToString());
				m_SystemParameter.GalvoCalibrationThreshold = int.Parse(data_SystemParameter["GalvoCalibrationThreshold"].ToString());
				m_SystemParameter.OuterScaleThresholdX = double.Parse(data_SystemParameter["OuterScaleThresholdX"].ToString());
				m_SystemParameter.OuterScaleThresholdY = double.Parse(data_SystemParameter["OuterScaleThresholdY"].ToString());
				// bool.Parse ignores case, so a JSON true, which Json.NET turns into the text
				// "True", parses.
				m_SystemParameter.OpenOuterScaleThreshold = bool.Parse(data_SystemParameter["OpenOuterScaleThreshold"].ToString());
				m_SystemParameter.InnerScaleThresholdX = double.Parse(data_SystemParameter["InnerScaleThresholdX"].ToString());
				m_SystemParameter.InnerScaleThresholdY = double.Parse(data_SystemParameter["InnerScaleThresholdY"].ToString());
				m_SystemParameter.OpenInnerScaleThreshold = bool.Parse(data_SystemParameter["OpenInnerScaleThreshold"].ToString());
				m_SystemParameter.ThicknessThreshold = double.Parse(data_SystemParameter["ThicknessThreshold"].ToString());
				m_SystemParameter.SetPowerValue = double.Parse(data_SystemParameter["SetPowerValue"].ToString());
				m_SystemParameter.PowerThreshold = double.Parse(data_SystemParameter["PowerThreshold"].ToString());
				m_SystemParameter.DistanceThreshold = double.Parse(data_SystemParameter["DistanceThreshold"].ToString());
				m_SystemParameter.GalvoCalibrtionPulsePeriod = int.Parse(data_SystemParameter["GalvoCalibrtionPulsePeriod"].ToString());
				m_SystemParameter.GalvoCalibrtionPulseValue = int.Parse(data_SystemParameter["GalvoCalibrtionPulseValue"].ToString());
				m_SystemParameter.ComboBoxGalvoCalibrtionAPEPos = int.Parse(data_SystemParameter["ComboBoxGalvoCalibrtionAPEPos"].ToString());
				m_SystemParameter.OpenDistanceThreshold = bool.Parse(data_SystemParameter["OpenDistanceThreshold"].ToString());
				m_SystemParameter.GalvoToPCBDistance = double.Parse(data_SystemParameter["GalvoToPCBDistance"].ToString());
				// TemplateType is the only key allowed to be absent. Its own empty catch keeps the
				// default 0, and the method still returns 0.
				try
				{
					m_SystemParameter.TemplateType = int.Parse(data_SystemParameter["TemplateType"].ToString());
				}
				catch (Exception)
				{
				}

			}
			catch (Exception)
			{
				// Values copied before the failure stay as they are; nothing is reset to defaults.
				ret = 1;
			}

			return ret;
		}
		/// <summary>
		///  初始化左侧轴数据信息
		/// </summary>
		public static void InitParaLeftDefault()
		{
			#region 轴参数
			// Each slot gets a fresh object, replacing whatever was there.
			for (int i = 0; i < AxisName.Length; i++)
			{
				SingleAxisInfo axisInfo = new SingleAxisInfo();
				axisInfo.AxisNo = i;
				axisInfo.IsHome = true;
				axisInfo.HomeMode = 0;
				axisInfo.IsHomeOK = 1;
				axisInfo.HomeVelLow = 0.01;
				axisInfo.HomeVelHigh = 0.01;
				axisInfo.HomeAcc = 100;
				axisInfo.HomeDec = 500;
				axisInfo.JogVelLow = 0.01;
				axisInfo.JogVelHigh = 0.01;
				axisInfo.JogAcc = 100;
				axisInfo.JogDec = 100;
				axisInfo.PTPVelLow = 0.01;
				axisInfo.PTPVelHigh = 0.01;
				axisInfo.PTPAcc = 100;
				axisInfo.PTPDec = 100;
				axisInfo.PulseTOMM = 2000.0;
				m_SingleAxisInfo[i] = axisInfo;
			}
			#endregion
			#region 位置信息
			for (int i = 0; i < LoadPostionItems.Length; i++)
			{
				LoadOnePositonInfo positonInfo = new LoadOnePositonInfo();
				positonInfo.PositonNo = i;
				positonInfo.PositonShowName = LoadPostionItems[i];
				// Trace for entry 033: the bracket text "X,Y,Z1,Z2,APE1,APE2" becomes
				// AxisStringName, and its six parts give PositonValueString "0,0,0,0,0,0".
				positonInfo.AxisStringName = PositonShowNameToAxisValue(positonInfo.PositonShowName);
				positonInfo.PositonValueString = AxisStringNameToAxisValue(positonInfo.AxisStringName);

				m_loadPositonInfoList[i] = positonInfo;
			}
			#endregion
			#region 间距信息
			// Unlike the loops above, this block and the parameter block below write into existing
			// objects, so those objects must already be allocated.
			m_MachinePositionDistance.DistanceImage1 = new Point(0, 0);
			m_MachinePositionDistance.DistanceImage2 = new Point(0, 0);
			m_MachinePositionDistance.GalvoPosHead1 = new Point(0, 0);
			m_MachinePositionDistance.GalvoPosHead2 = new Point(0, 0);
			m_MachinePositionDistance.XMoveMaxRange = 910.0;
			m_MachinePositionDistance.XMoveMinRange = 0.0;
			m_MachinePositionDistance.YMoveMaxRange = 1090.0;
			m_MachinePositionDistance.YMoveMinRange = 0.0;
			m_MachinePositionDistance.Z1MoveMaxRange = 10.0;
			m_MachinePositionDistance.Z1MoveMinRange = -30.0;
			m_MachinePositionDistance.Z2MoveMaxRange = 10.0;
			m_MachinePositionDistance.Z2MoveMinRange = -30.0;
			m_MachinePositionDistance.APE1MoveMaxRange = 0.0;
			m_MachinePositionDistance.APE1MoveMinRange = 30000;
			m_MachinePositionDistance.APE2MoveMaxRange = 0.0;
			m_MachinePositionDistance.APE2MoveMinRange = 30000;

			#endregion
			#region 光源信息
			for (int i = 0; i < LightValueItems.Length; i++)
			{
				LightParameterValue lightParameter = new LightParameterValue();
				lightParameter.NO = i;
				lightParameter.dotValue = 1.0;
				lightParameter.ringRedValue = 1.0;
				lightParameter.ringBlueValue = 1.0;
				lightParameter.thresholdValue = 50.0;
				m_LightParameterValue[i] = lightParameter;
			}

			#endregion
			#region 参数配置
			m_SystemParameter.GalvoAcrylicThickness = 0.0;
			m_SystemParameter.OiginCalibrationTimesZ1 = 0;
			m_SystemParameter.OiginCalibrationTimesZ2 = 0;
			m_SystemParameter.CalibrationTimesZ1 = 0;
			m_SystemParameter.CalibrationTimesZ2 = 0;
			m_SystemParameter.GalvoCalibrationThreshold = 5;
			m_SystemParameter.OuterScaleThresholdX = 0.003;
			m_SystemParameter.OuterScaleThresholdY = 0.003;
			m_SystemParameter.OpenOuterScaleThreshold = false;
			m_SystemParameter.InnerScaleThresholdX = 0.003;
			m_SystemParameter.InnerScaleThresholdY = 0.003;
			m_SystemParameter.OpenInnerScaleThreshold = false;
			m_SystemParameter.ThicknessThreshold = 0.03;
			m_SystemParameter.SetPowerValue = 18.0;
			m_SystemParameter.PowerThreshold = 2.2;
			m_SystemParameter.DistanceThreshold = 100.0;
			m_SystemParameter.GalvoCalibrtionPulsePeriod = 500;
			m_SystemParameter.GalvoCalibrtionPulseValue = 8;
			m_SystemParameter.ComboBoxGalvoCalibrtionAPEPos = 3;
			m_SystemParameter.OpenDistanceThreshold = false;
			m_SystemParameter.GalvoToPCBDistance = 0.0;
			// This 0 is also the value kept when the file has no TemplateType key.
			m_SystemParameter.TemplateType = 0;
			#endregion
		}

		#endregion


		#region 公共函数
		/// <summary>
		/// Builds one "0" per comma-separated part, joined by commas. For "X,Y", Split gives two
		/// parts, the loop adds "0," once, and the final "0" makes "0,0". Split returns at least
		/// one part for any non-null string, so an empty input gives "0"; a null input throws.
		/// </summary>
		public static string AxisStringNameToAxisValue(string axisStringName)
		{
			string[] strValues = axisStringName.Split(new char[] { ',' });

			string valueStr = "";
			if (strValues.Length > 1)
			{
				for (int i = 0; i < strValues.Length - 1; i++)//下标从0开始，到元素个数减一
				{
					valueStr = valueStr + "0,";
				}
				valueStr = valueStr + "0";
			}
			else if (strValues.Length == 1)
			{
				valueStr = "0";
			}
			return valueStr;
		}

		/// <summary>
		/// Returns the text between the first '(' and the first ')'. With neither bracket present,
		/// both indexes are -1, the length works out to -1 and Substring throws
		/// ArgumentOutOfRangeException; the same happens when ')' comes before '('.
		/// </summary>
		public static string PositonShowNameToAxisValue(string positonName)
		{
			//  003-Z1探头功率位(X,Y,Z1)
			int startindex = positonName.IndexOf("(");
			int endindex = positonName.IndexOf(")");
			return positonName.Substring(startindex + 1, endindex - startindex - 1);
		}
		#endregion

	}
}
