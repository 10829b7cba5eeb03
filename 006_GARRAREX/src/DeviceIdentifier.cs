using System.Collections;
using System.Text.RegularExpressions;
using GARRAREX;
using UnityEngine;

/// <summary>
/// How capable the device is, as levels from VeryLow to VeryHigh worked out once from its memory,
/// graphics memory and processors (CalculateDeviceLevel), or forced by the device_level setting
/// (OverrideDeviceLevel). Every public field of DeviceInfo is reported to the game server.
/// </summary>
public static class DeviceIdentifier
{
	public enum eDeviceLevel
	{
		Unknown = 0,
		VeryLow,
		Low,
		Medium,
		High,
		VeryHigh
	}

	/// <summary>
	/// The levels as the store and quality code compare them.
	/// </summary>
	public static class DeviceGeneralInfo
	{
		public static class DevicePerformance
		{
			public const eDeviceLevel High = eDeviceLevel.High;
		}
	}

	public struct DeviceInfo
	{
		public eDeviceLevel CpuMemory;
		public eDeviceLevel GpuMemory;
		public eDeviceLevel TotalMemory;
		public eDeviceLevel GpuLevel;
		public eDeviceLevel AverageLevel;
		/// <summary>
		/// The highest memory level still treated as limited (images kept small at or below it).
		/// </summary>
		public eDeviceLevel MemoryHighRange;
	}

	// Megabytes at which each level starts: VeryLow below the first, VeryHigh from the last.
	private static readonly int[] s_SystemMemorySteps = { 1536, 2560, 3584, 5632 };
	private static readonly int[] s_GraphicsMemorySteps = { 256, 512, 1024, 2048 };
	private static readonly int[] s_ProcessorSteps = { 2, 4, 6, 8 };

	private static bool s_HasInfo;

	public static DeviceInfo Info { get; private set; }

	/// <summary>
	/// True once the levels were forced at VeryHigh as "ultra".
	/// </summary>
	public static bool IsUltra { get; private set; }

	public static bool HasInfo()
	{
		return s_HasInfo;
	}

	public static void CalculateDeviceLevel()
	{
		eDeviceLevel lCpuMemory = Level(SystemInfo.systemMemorySize, s_SystemMemorySteps);
		eDeviceLevel lGpuMemory = Level(SystemInfo.graphicsMemorySize, s_GraphicsMemorySteps);
		eDeviceLevel lProcessors = Level(SystemInfo.processorCount, s_ProcessorSteps);
		eDeviceLevel lTotal = Level(SystemInfo.systemMemorySize + SystemInfo.graphicsMemorySize, s_SystemMemorySteps);
		eDeviceLevel lGpuLevel = lGpuMemory < lProcessors ? lGpuMemory : lProcessors;
		Set(lCpuMemory, lGpuMemory, lTotal, lGpuLevel);
		IsUltra = false;
		LogService.Log("DeviceIdentifier", "Device level " + Info.AverageLevel + " (memory " + lCpuMemory + ", graphics " + lGpuMemory + ", processors " + lProcessors + ")");
	}

	/// <summary>
	/// Forces every level to level.
	/// </summary>
	public static void OverrideDeviceLevel(eDeviceLevel level, bool ultra = false)
	{
		Set(level, level, level, level);
		IsUltra = ultra;
		LogService.Log("DeviceIdentifier", "Device level forced to " + level + (ultra ? " (ultra)" : ""));
	}

	/// <summary>
	/// The Android API level from the OS description ("... API-30 ..."); 0 elsewhere.
	/// </summary>
	public static int GetAndroidAPILevel()
	{
		if (Application.platform != RuntimePlatform.Android)
		{
			return 0;
		}
		Match lMatch = Regex.Match(SystemInfo.operatingSystem ?? "", @"API-(\d+)");
		return lMatch.Success ? int.Parse(lMatch.Groups[1].Value) : 0;
	}

	/// <summary>
	/// An Android device too weak for the costlier UI effects (masks).
	/// </summary>
	public static bool IsAndroidDeviceBad()
	{
		return Application.platform == RuntimePlatform.Android && s_HasInfo && Info.AverageLevel <= eDeviceLevel.Low;
	}

	/// <summary>
	/// The device's hardware as the game server is told it.
	/// </summary>
	public static void PopulateSystemInfo(Hashtable systemInfo)
	{
		systemInfo["deviceModel"] = SystemInfo.deviceModel;
		systemInfo["operatingSystem"] = SystemInfo.operatingSystem;
		systemInfo["processorCount"] = SystemInfo.processorCount;
		systemInfo["systemMemorySize"] = SystemInfo.systemMemorySize;
		systemInfo["graphicsDeviceName"] = SystemInfo.graphicsDeviceName;
		systemInfo["graphicsMemorySize"] = SystemInfo.graphicsMemorySize;
	}

	private static void Set(eDeviceLevel cpuMemory, eDeviceLevel gpuMemory, eDeviceLevel totalMemory, eDeviceLevel gpuLevel)
	{
		int lAverage = ((int)cpuMemory + (int)gpuMemory + (int)totalMemory + (int)gpuLevel + 2) / 4;
		Info = new DeviceInfo
		{
			CpuMemory = cpuMemory,
			GpuMemory = gpuMemory,
			TotalMemory = totalMemory,
			GpuLevel = gpuLevel,
			AverageLevel = (eDeviceLevel)lAverage,
			MemoryHighRange = eDeviceLevel.Medium
		};
		s_HasInfo = true;
	}

	private static eDeviceLevel Level(int value, int[] steps)
	{
		int lLevel = (int)eDeviceLevel.VeryLow;
		foreach (int lStep in steps)
		{
			if (value >= lStep)
			{
				lLevel++;
			}
		}
		return (eDeviceLevel)lLevel;
	}
}
