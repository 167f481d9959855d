/*
 * Two plain data holders: one for package install, update and version values, and one for device
 * release and SDK values.
 */
using UnityEngine;

public class PackageInfo
{
	public long firstInstallTime;
	public long lastUpdateTime;
	public string packageName;
	public int versionCode;
	public string versionName;
}

public class DeviceInfo
{
	public string CODENAME;
	public string INCREMENTAL;
	public string RELEASE;
	public int SDK;
}
