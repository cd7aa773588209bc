/*
 * On Init, reads build version data from a GlobalBuildSettings resource, takes a snapshot of
 * SystemInfo hardware and graphics values, and stores the current quality level name, all in
 * private fields. getInformationToBugReport turns every reflected instance field into a "name -
 * value" string. Any field added to this class therefore shows up in the report without further
 * code.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Rendering;


public class GlobalSettingsManager : MonoSingleton<GlobalSettingsManager>
{
	#region variables, properties

	/// <summary>
	/// These defaults last only until Init, which overwrites the version fields from the build
	/// settings resource.
	/// </summary>
	private int versionCode = 1; 
	public int VersionCode{
		get{ return versionCode;} 
	}

	private string versionName = "1.0";
	public string VersionName{
		get { return versionName;}
	} 

	private string versionCompression = "NON DEFINED";

	private string deviceModel;
	private string deviceName;
	private DeviceType deviceType;
	private int graphicsDeviceID;
	private string graphicsDeviceName;
	private GraphicsDeviceType graphicsDeviceType = GraphicsDeviceType.Null;
	private string graphicsDeviceVendor;
	private int graphicsDeviceVendorID;
	private string graphicsDeviceVersion;
	private int graphicsMemorySize;
	private bool graphicsMultiThreaded;
	private int graphicsShaderLevel;
	private int maxTextureSize;
	private string operatingSystem;
	private int processorCount;
	private int processorFrequency;
	private string processorType;
	private bool supportsComputeShaders;
	private bool supportsImageEffects;
	private bool supportsInstancing;
	private bool supportsRenderTextures;
	private bool supportsShadows;
	private int systemMemorySize;
	private string qualitySettingsName;

	#endregion

	#region init and update

	public override void Init()
	{
		base.Init();

		// Version data is loaded first. The rest of Init copies SystemInfo values one by one.
		loadInformationFromCurrentGlobalSettings();

		deviceModel = SystemInfo.deviceModel;
		deviceName = SystemInfo.deviceName;
		deviceType = SystemInfo.deviceType;
		graphicsDeviceID = SystemInfo.graphicsDeviceID;
		graphicsDeviceName = SystemInfo.graphicsDeviceName;
		graphicsDeviceType = SystemInfo.graphicsDeviceType;
		graphicsDeviceVendor = SystemInfo.graphicsDeviceVendor;
		graphicsDeviceVendorID = SystemInfo.graphicsDeviceVendorID;
		graphicsDeviceVersion = SystemInfo.graphicsDeviceVersion;
		graphicsMemorySize = SystemInfo.graphicsMemorySize;
		graphicsMultiThreaded = SystemInfo.graphicsMultiThreaded;
		graphicsShaderLevel = SystemInfo.graphicsShaderLevel;
		maxTextureSize = SystemInfo.maxTextureSize;
		operatingSystem = SystemInfo.operatingSystem;
		processorCount = SystemInfo.processorCount;
		processorFrequency = SystemInfo.processorFrequency;
		processorType = SystemInfo.processorType;
		supportsComputeShaders = SystemInfo.supportsComputeShaders;
		supportsImageEffects = SystemInfo.supportsImageEffects;
		supportsInstancing = SystemInfo.supportsInstancing;
		supportsRenderTextures = SystemInfo.supportsRenderTextures;
		supportsShadows = SystemInfo.supportsShadows;
		systemMemorySize = SystemInfo.systemMemorySize;

		var qualitySettingsArray = QualitySettings.names;
		// The name is looked up by using the current quality level as an index into
		// QualitySettings.names.
		qualitySettingsName = qualitySettingsArray[QualitySettings.GetQualityLevel()];

	}

	private void loadInformationFromCurrentGlobalSettings()
	{
		GlobalBuildSettings gb = Resources.Load<GlobalBuildSettings>( GeneralPaths.CurrentGlobalBuildSettingsPath );

		versionCode = gb.versionCode;

		versionName = gb.buildCode;

		// The stored build code is offset by 1000000, so a build code of 42 is reported as
		// 1000042.
		versionCode += 1000000;

		// The compression label is always set to "ETC" here.
		versionCompression = "ETC";

	}

	public List<string> getInformationToBugReport()
	{
		var stringList = new List<string>();

		// The type is found by its name string, and the values are read from the singleton
		// Instance. The field list covers both private and public instance fields.
		var fields = System.Type.GetType("GlobalSettingsManager").GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

		foreach( var field in fields )
		{
			stringList.Add( field.Name + " - " + field.GetValue( MonoSingleton<GlobalSettingsManager>.Instance ).ToString() );
		}

		return stringList;
	}



	#endregion
}
