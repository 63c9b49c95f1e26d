using System;
using System.Management;
using Microsoft.Win32;

/// <summary>
/// Instance methods read facts about the current user and machine from Environment, WMI and the
/// registry. Each call queries afresh with no caching.
/// </summary>
internal class SystemInfo
{
    /// <summary>
    /// 获取登陆用户名
    /// </summary>
    public string GetUserName()
    {
        return Environment.UserName.ToString();
    }

    /// <summary>
    /// 获取操作系统
    /// </summary>
    public string GetOsVersion()
    {
        return Environment.OSVersion.ToString();
    }

    /// <summary>
    /// 获取运行时版本
    /// </summary>
    public string GetRuntimeVersion()
    {
        return Environment.Version.ToString();
    }

    /// <summary>
    /// 获取计算机名
    /// </summary>
    public string GetMachineName()
    {
        return Environment.MachineName;
    }

    public int CountProcessors()
    {
        return QueryInstanceCount();
    }

    private int QueryInstanceCount()
    {
        ManagementClass managementClass = new ManagementClass("");
        ManagementObjectCollection instances = managementClass.GetInstances();
        return instances.Count;
    }

    public string GetMacAddress()
    {
        return QueryMacAddress();
    }

    private string QueryMacAddress()
    {
        ManagementClass managementClass = new ManagementClass("");
        ManagementObjectCollection instances = managementClass.GetInstances();
        foreach (ManagementObject instance in instances)
        {
            // The indexer result is cast to bool, so a null property value throws. The first
            // instance passing the test returns its value, and none gives "".
            if ((bool)instance[""])
            {
                return instance[""].ToString();
            }
            instance.Dispose();
        }
        return "";
    }

    public string GetMachineGuid()
    {
        return ReadMachineGuid();
    }

    private string ReadMachineGuid()
    {
        // If the key is missing, OpenSubKey returns null and the GetValue call throws. A missing
        // value throws at ToString.
        using (RegistryKey key = Registry.LocalMachine.OpenSubKey(""))
        {
            string value = key.GetValue("").ToString();
            return value;
        }
    }
}
