using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.ServiceProcess;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Microsoft.Win32;

[DebuggerNonUserCode]
[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
internal sealed class IconResources
{
	private static ResourceManager resourceMan;

	private static CultureInfo resourceCulture;

	internal IconResources()
	{
	}

	internal static ResourceManager GetResourceManager()
	{
		if (object.ReferenceEquals(resourceMan, null))
		{
			ResourceManager resourceManager = new ResourceManager("BrameTia.Resources", typeof(IconResources).Assembly);
			resourceMan = resourceManager;
		}
		return resourceMan;
	}

	internal static CultureInfo GetCulture()
	{
		return resourceCulture;
	}

	internal static void SetCulture(CultureInfo value)
	{
		resourceCulture = value;
	}

	internal static Icon GetIcon() => (Icon)GetResourceManager().GetObject("LabserverIconX64", resourceCulture);
}
internal static class EnvironmentInfo
{
	private static bool overrideEnabled;

	private static bool? isSessionZero = null;

	private static bool? isTestserver = null;

	private static bool? isLabserverRunning = null;

	private static bool? autoStart = null;

	internal static bool IsTypeAvailable()
	{
		if (!isSessionZero.HasValue)
		{
			isSessionZero = Type.GetType("BrameTia.ASPTraceHandler") != null;
		}
		return isSessionZero.Value;
	}

	internal static bool IsTypeMissing()
	{
		return !IsTypeAvailable();
	}

	internal static bool HasRegistryMarker()
	{
		try
		{
			if (!isTestserver.HasValue)
			{
				if (IsTypeMissing())
				{
					using (RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(Datalocations.RegistryPath))
					{
						string text = (string)registryKey.GetValue("ApplicationName");
						isTestserver = text.StartsWith(Datalocations.TestserverPrefix);
					}
				}
				else
				{
					isTestserver = false;
				}
			}
		}
		catch
		{
			isTestserver = false;
		}
		return isTestserver.Value;
	}

	internal static void EnableOverride()
	{
		SetOverride(true);
	}

	internal static bool IsOverrideEnabled()
	{
		return overrideEnabled;
	}

	private static void SetOverride(bool overrideEnabled)
	{
		EnvironmentInfo.overrideEnabled = overrideEnabled;
	}

	internal static bool IsServiceRunning()
	{
		if (!isLabserverRunning.HasValue)
		{
			if (IsTypeMissing())
			{
				try
				{
					ServiceController[] services = ServiceController.GetServices();
					ServiceController serviceController = services.Where(srv => srv.ServiceName.ToLower().Contains(InstallNames.LabserverService.ToLower())).FirstOrDefault();
					isLabserverRunning = serviceController != null && serviceController.Status == ServiceControllerStatus.Running;
				}
				catch
				{
					isLabserverRunning = false;
				}
			}
			else
			{
				isLabserverRunning = false;
			}
		}
		return isLabserverRunning.Value;
	}

	internal static void ResetPathProbe()
	{
		autoStart = false;
	}

	internal static bool IsPortableMode(string[] args)
	{
		try
		{
			if (!autoStart.HasValue)
			{
				bool flag = args != null && args.Length > 0 && args[0] != null && args[0].ToLower().Contains(AutostartArg.CmdKey);
				if (flag)
				{
					autoStart = !flag;
				}
				else
				{
					string path = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), Datalocations.NoAutoStartFlagFile);
					autoStart = !File.Exists(path);
				}
				if (IsTypeAvailable())
				{
					autoStart = false;
				}
			}
		}
		catch
		{
			autoStart = false;
		}
		return autoStart.Value;
	}

	internal static bool IsPortable()
	{
		return IsPortableMode(null);
	}
}
