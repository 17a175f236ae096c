// Out of the build (README): ConfigSyncWatcher, a job-file runner of another program that nothing
// calls, and CodedException, the twin of FiscalException (003_QuaviTo/src/FiscalPrinter.cs) that the
// server catches instead. Moved here from EnvironmentInfo.cs.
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
public sealed class CodedException : Exception
{
	public static ErrorCode LastErrorCode;

	private Exception _innerException;

	public int Code;

	public static string Language = "en";

	public CodedException(int exceptioncode)
	{
		Code = exceptioncode;
		LastErrorCode = (ErrorCode)exceptioncode;
		_innerException = null;
	}

	public CodedException(ErrorCode exceptioncode)
	{
		Code = (int)exceptioncode;
		LastErrorCode = exceptioncode;
		_innerException = null;
	}

	public CodedException(int exceptioncode, Exception innerException)
	{
		Code = exceptioncode;
		LastErrorCode = (ErrorCode)exceptioncode;
		_innerException = innerException;
	}

	public CodedException(ErrorCode exceptioncode, Exception innerException)
	{
		Code = (int)exceptioncode;
		LastErrorCode = exceptioncode;
		_innerException = innerException;
	}

	public override Exception GetBaseException()
	{
		return _innerException;
	}

	public bool IsValidCode()
	{
		return Code > 0 && Code < 256;
	}

	public override string Message
	{
		get
		{
			if (Language == "cge")
			{
				if (Code == 0)
				{
					return "UnknownError";
				}
				if (Code < 256)
				{
					string[] array = new string[16]
					{
						"Operation ", "Device Name ", "certificate ", "Length ", "Close ", "read_byte ", "write_byte ", "error on ", "on ", "length ",
						"Open ", "erroneous version ", "", "", "", ""
					};
					string[] array2 = new string[16]
					{
						"Operation ", "same as ", "out of ", "time out ", "abort request ", "acknowledge error ", "invalid command ",
						"device not open ", "invalid parameter ", "stopmarker_problem ", "", "", "", "", "", ""
					};
					return $"{array[Code >> 4]}{array2[Code & 0xF]}failed";
				}
				switch ((ErrorCode)Code)
				{
				case ErrorCode.ERR_LIBUSB:
					return "libusberror failed";
				case ErrorCode.ERR_RESPONSELENGTH:
					return "response length failed";
				case ErrorCode.ERR_LIBHIDAPI:
					return "libhidapi failed";
				case ErrorCode.ERR_DLL_CUT_CHECK:
					return "dllcut checksum failed";
				case ErrorCode.ERR_DLL_CUT_BOUNDS_CHECK:
					return "check dllcut_bounds  failed";
				case ErrorCode.ERR_NEGATIVE_POWER:
					return "negative power failed";
				case ErrorCode.ERR_POSITIVE_POWER:
					return "positive power failed";
				case ErrorCode.ERR_NO_MEDIA:
					return "no media failed";
				case ErrorCode.ERR_MAX_FEEDS:
					return "max_feeds failed";
				case ErrorCode.ERR_MEDIA_HEAD_LOCATE_ERROR:
					return "media head locate error";
				case ErrorCode.ERR_NO_CUT_AFTER_FEED:
					return "no cut after feed";
				case ErrorCode.ERR_EXT_MEDIUM_DETECT:
					return "ext medium detect failed";
				case ErrorCode.ERR_SQL:
					return "SQL failed";
				case ErrorCode.ERR_NEGATIVE_STATUS:
					return NegativeResponse.CategoryName;
				default:
					return "not available";
				}
			}
			if (Code == 0)
			{
				return "Unknown Error!";
			}
			if (Code < 256)
			{
				string[] array3 = new string[16]
				{
					"Operation ", "Device Name ", "Zertifikat ", "Groesse ", "Schliesen ", "read_byte ", "write_byte ", "Fehler bei ", "bei ", "Laenge ",
					"Oeffnen ", "Fehlerhafte Version ", "", "", "", ""
				};
				string[] array4 = new string[16]
				{
					"Operation ", "gleich ", "out of ", "time out ", "Abbruch-Aufforderung ", "bestaetigungs Fehler ", "Fehlerhafter Befehl ", "device not open ", "unzulaeessiger Parameter ", "Fehler im stopmarker ", "", "", "", "", "", ""
				};
				return $"{array3[Code >> 4]}{array4[Code & 0xF]} fehlgeschlagen";
			}
			switch ((ErrorCode)Code)
			{
			case ErrorCode.ERR_LIBUSB:
				return "libusb Fehler Fehlgeschlagen";
			case ErrorCode.ERR_RESPONSELENGTH:
				return "Response Laenge Fehlgeschlagen";
			case ErrorCode.ERR_LIBHIDAPI:
				return "libHid Fehlgeschlagen";
			case ErrorCode.ERR_DLL_CUT_CHECK:
				return "dllcut checksum Fehlgeschlagen";
			case ErrorCode.ERR_DLL_CUT_BOUNDS_CHECK:
				return "dllcut_bounds Fehlgeschlagen";
			case ErrorCode.ERR_NEGATIVE_POWER:
				return "negative Spannung (12V)Fehlgeschlagen";
			case ErrorCode.ERR_POSITIVE_POWER:
				return "positive Spannung (12V)Fehlgeschlagen";
			case ErrorCode.ERR_NO_MEDIA:
				return LANTEZANoMedia.CategoryName + " Fehlgeschlagen";
			case ErrorCode.ERR_MAX_FEEDS:
				return "Ausfuhr maximum Fehlgeschlagen";
			case ErrorCode.ERR_MEDIA_HEAD_LOCATE_ERROR:
				return "Media head Fehler Fehlgeschlagen";
			case ErrorCode.ERR_NO_CUT_AFTER_FEED:
				return "kein cut nach Ausfuhr Fehlgechlagen";
			case ErrorCode.ERR_EXT_MEDIUM_DETECT:
				return "external Medien Detektion Fehlgeschlagen";
			case ErrorCode.ERR_SQL:
				return "SQL Fehlgeschlagen";
			case ErrorCode.ERR_NEGATIVE_STATUS:
				return NegativeResponse.CategoryName;
			case ErrorCode.ERR_EXTENDED_1:
				return "erweiterter Fehler 1 Fehlgeschlagen";
			case ErrorCode.ERR_EXTENDED_2:
				return "erweiterter Fehler 2 Fehlgeschlagen";
			case ErrorCode.ERR_EXTENDED_3:
				return "erweiterter Fehler 3 Fehlgeschlagen";
			default:
				return "nicht verfuegbar";
			}
		}
	}
}
internal sealed class ConfigSyncWatcher
{
	private FileSystemWatcher _labserverWatcher = new FileSystemWatcher();

	private object _syncAccess = new object();

	public ConfigSyncWatcher()
	{
	}

	internal static string configFilePath = string.Empty;

	internal static string inputDirectory = string.Empty;

	internal static string outputDirectory = string.Empty;

	internal string InitializeDirectories()
	{
		string result = null;
		Action setLablocations = SetLablocations;
		if (EnvironmentInfo.IsTypeAvailable())
		{
			configFilePath = Path.Combine(ConfigPaths.LabserverDataPath, "cert.dat");
		}
		else if (EnvironmentInfo.IsPortable())
		{
			configFilePath = Path.Combine(ConfigPaths.TestDataPath, "cert.dat");
		}
		else
		{
			configFilePath = Path.Combine(ConfigPaths.LabserverDataPath, "cert.dat");
		}
		StartPrivilegedDataPoolWatchdog(string.Empty, string.Empty);
		Logger.LogDebug("Settings file selected");
		if (File.Exists(configFilePath))
		{
			try
			{
				Logger.LogDebug("Settings file found!");
				XElement xElement = XElement.Parse(File.ReadAllText(configFilePath));
				inputDirectory = SocketHelper.readXElement(xElement.Element(AttributeNames.LabserverDirElement), "path");
				outputDirectory = SocketHelper.readXElement(xElement.Element(AttributeNames.LabserverFinishedDirElement), "path");
			}
			catch (Exception ex)
			{
				Logger.LogError(ex.Message);
				setLablocations();
			}
		}
		else
		{
			Logger.LogDebug("Settings file not found!");
			setLablocations();
		}
		try
		{
			if (!Directory.Exists(inputDirectory))
			{
				Logger.LogDebug("Creating LabserverDir " + inputDirectory);
				Directory.CreateDirectory(inputDirectory);
			}
			if (!Directory.Exists(outputDirectory))
			{
				Logger.LogDebug("Creating LabserverFinishedDir " + outputDirectory);
				Directory.CreateDirectory(outputDirectory);
			}
			StartPrivilegedDataPoolWatchdog(inputDirectory, outputDirectory);
		}
		catch (Exception ex2)
		{
			result = "Verzeichnisse für Labserver-Jobs nicht zu öffnen: " + ex2.Message;
			Logger.LogError(result);
			setLablocations();
		}
		return result;
	}

	private void StartPrivilegedDataPoolWatchdog(string LabServerPath, string LabServerFinishedPath)
	{
		try
		{
			if (EnvironmentInfo.IsPortable())
			{
				Logging.RUN_AS_ADMIN.Start(LabServerPath, LabServerFinishedPath);
			}
		}
		catch
		{
		}
	}

	internal void StartWatching()
	{
		try
		{
			try
			{
				FileInfo[] files = new DirectoryInfo(inputDirectory).GetFiles();
				foreach (FileInfo fileInfo in files)
				{
					if (fileInfo.FullName.ToLower().EndsWith(".tmp"))
					{
						fileInfo.Delete();
					}
				}
			}
			catch
			{
			}
			_labserverWatcher.Path = inputDirectory;
			_labserverWatcher.Created += DoLabserverJob;
			_labserverWatcher.NotifyFilter = (NotifyFilters.DirectoryName | NotifyFilters.FileName | NotifyFilters.LastAccess | NotifyFilters.LastWrite);
			_labserverWatcher.EnableRaisingEvents = true;
			Logger.LogDebug("Watching for Labserver-Jobs in " + inputDirectory);
		}
		catch (Exception ex)
		{
			Logger.LogError("Could not watch for Labserver-Jobs: " + ex.Message);
		}
	}

	internal void StopWatching()
	{
		_labserverWatcher.EnableRaisingEvents = false;
	}

	private void DoLabserverJob(object sender, FileSystemEventArgs e)
	{
		lock (_syncAccess)
		{
			Logger.LogDebug("Labserver job found: " + e.Name + " - start processing");
			string text = string.Empty;
			string text2 = e.FullPath;
			string text3 = Path.Combine(outputDirectory, "last_result_" + e.Name);
			string text4 = Path.Combine(outputDirectory, "last_fail_" + e.Name);
			bool flag = false;
			try
			{
				if (!File.Exists(text2))
				{
					Logger.LogWarning("File not found - Exiting...");
					return;
				}
				if (!waitForAccessableFile(text2, true))
				{
					throw new Exception("Could not access file");
				}
				if (EnvironmentInfo.IsTypeAvailable() && waitForFileGrowth(text2))
				{
					throw new Exception("File did not stop growing as expected");
				}
				string text5 = File.ReadAllText(text2, Encoding.UTF8).Trim();
				int num = text5.IndexOf(XmlHelperDefinitions.arrayStart);
				if (num > 0)
				{
					text5 = text5.Substring(num);
				}
				if (text5.StartsWith(XmlHelperDefinitions.arrayStart))
				{
					text5 = XmlHelperDefinitions.arrayFileStart + text5 + XmlHelperDefinitions.arrayFileEnd;
				}
				else
				{
					Logger.LogError("No content in this file?");
					Logger.LogDebug(text5);
					throw new Exception("File is not valid Labserver xml");
				}
				IEnumerable<XElement> enumerable = XElement.Parse(text5).Elements(XmlHelperDefinitions.elementJob);
				if (!enumerable.Any())
				{
					throw new Exception("Expecting at least one Job element in file");
				}
				if (File.Exists(text3))
				{
					if (!waitForAccessableFile(text3, true))
					{
						throw new Exception("Old Results file still locked");
					}
					File.Delete(text3);
				}
				if (File.Exists(text4))
				{
					if (!waitForAccessableFile(text4, true))
					{
						throw new Exception("Old Results file still locked");
					}
					File.Delete(text4);
				}
				foreach (XElement item in enumerable)
				{
					string text6 = SocketHelper.readXAttribute(item, AttributeNames.jobTypeAttribute);
					if (text6 == null)
					{
						throw new Exception("Type cannot be blank");
					}
					if (text6 == "QueryStatus")
					{
						text = QueryStatus(item);
					}
					else if (text6 == "PrintDJ")
					{
						text = PrintDJ(item);
					}
					else
					{
						text = ConfigPaths.parseSingleLANTEZACommand(item.ToString());
					}
					if (text.Contains("error") && text.Substring(text.IndexOf('=') + 2, 1) != "0")
					{
						text = text.Replace("<Out Name=", "<Out Name=\"" + SocketHelper.readXElement(item, AttributeNames.jobTypeAttribute) + "\" ");
						File.WriteAllText(text4, text);
						Logger.LogError("Error occured in " + e.Name);
						flag = true;
						break;
					}
				}
				if (!flag)
				{
					File.WriteAllText(text3, text);
				}
				Logger.LogDebug("  ---- end processing job file");
				return;
			}
			catch (Exception ex)
			{
				string text7 = "<Out version=\"1.0\" ns=\"http://www.lanteza.net/LANTEZA-LABSERVER\"><response Name=\"Unexpected failure!\" text=\"" + ex.Message + "\"/></Out>";
				File.WriteAllText(text4, text7);
				Logger.LogError(Environment.NewLine + ex.Message);
			}
			finally
			{
				try
				{
					if (File.Exists(text2))
					{
						waitForAccessableFile(text2, true);
						File.Delete(text2);
					}
				}
				catch
				{
				}
			}
		}
	}

	private string QueryStatus(XElement statusXml)
	{
		string text = XmlHelperDefinitions.arrayStart;
		foreach (XElement item in statusXml.Descendants(XmlHelperDefinitions.elementPrinter))
		{
			string text2 = SocketHelper.readXElement(item, AttributeNames.nameAttribute);
			string text3 = SocketHelper.readXAttribute(item, AttributeNames.jobTypeAttribute);
			text = text + text3 + "\" interface=\"" + text2 + "\"/>";
		}
		text = text.TrimEnd(',') + XmlHelperDefinitions.arrayEnd;
		return ConfigPaths.parseHIDZFPCommand(text);
	}

	private string PrintDJ(XElement statusXml)
	{
		string text = XmlHelperDefinitions.arrayStart;
		foreach (XElement item in statusXml.Descendants(XmlHelperDefinitions.elementPrinter))
		{
			string text2 = SocketHelper.readXElement(item, AttributeNames.nameAttribute);
			string text3 = SocketHelper.readXAttribute(item, AttributeNames.jobTypeAttribute);
			text = text + text3 + "\" interface=\"" + text2 + "\"/>";
		}
		text = text.TrimEnd(',') + XmlHelperDefinitions.arrayEnd;
		return ConfigPaths.parseSingleLANTEZACommand(text, AppState.Instance.BufferSize, 5555);
	}

	private bool waitForAccessableFile(string fileString, bool cycles)
	{
		bool result = false;
		int num = 40;
		if (!File.Exists(fileString))
		{
			return false;
		}
		do
		{
			try
			{
				FileStream fileStream = File.Open(fileString, FileMode.Open, FileAccess.ReadWrite, FileShare.None);
				fileStream.Close();
				result = true;
			}
			catch (IOException)
			{
			}
			if (!cycles)
			{
				break;
			}
			num--;
			if (!result)
			{
				Thread.Sleep(100);
				Logger.LogWarning("waiting for access on file, cycle " + (40 - num));
			}
		}
		while (!result && num > 0);
		if (!result)
		{
			Logger.LogError("No access to file for cycles . Lost file: " + fileString);
		}
		return result;
	}

	private static bool waitForFileGrowth(string fileString)
	{
		bool flag = true;
		int num = 40;
		int num2;
		do
		{
			try
			{
				using (FileStream fileStream = new FileStream(fileString, FileMode.OpenOrCreate))
				{
					if (fileStream.Length > 20)
					{
						flag = false;
						break;
					}
				}
			}
			catch
			{
				flag = true;
			}
			if (flag)
			{
				Thread.Sleep(100);
				Logger.LogWarning("waiting for file growth, cycle " + (40 - num));
			}
			if (!flag)
			{
				break;
			}
			num2 = num - 1;
			num = num2;
		}
		while (num2 > 0);
		return flag;
	}

	private void SetLablocations()
	{
		try
		{
			if (EnvironmentInfo.IsTypeAvailable())
			{
				inputDirectory = Path.Combine(ConfigPaths.LabserverDataPath, "mq");
				outputDirectory = Path.Combine(ConfigPaths.LabserverDataPath, "lr");
			}
			else
			{
				inputDirectory = Path.Combine(ConfigPaths.TestDataPath, "mq");
				outputDirectory = Path.Combine(ConfigPaths.TestDataPath, "lr");
			}
			Logger.LogDebug("Resetting labserver directories using defaults");
			StartPrivilegedDataPoolWatchdog(inputDirectory, outputDirectory);
		}
		catch
		{
		}
	}
}
