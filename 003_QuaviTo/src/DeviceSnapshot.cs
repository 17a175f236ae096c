using System.Linq;

/// <summary>
/// The fields of the printer's device information reply (DeviceInfoControl; CommandPanel2 takes
/// Value, the first field, as the length of the items sized by the device). The command's code is
/// not in the files: Code is this program's choice, and a printer that does not know it answers an
/// error or no fields.
/// </summary>
internal sealed class DeviceSnapshot {
	internal const char Code = 'Z';
	readonly string[] f;
	DeviceSnapshot(string[] c) { f = c; }
	internal static DeviceSnapshot Read(FiscalPrinter c) { return new DeviceSnapshot(Fields(c, Code, 10)); }
	internal static DeviceSnapshot Capture(FiscalPrinter c) { return Read(c); }
	/// <summary>The reply's fields, padded with empty ones to n.</summary>
	internal static string[] Fields(FiscalPrinter c, char p, int n) {
		string[] t = c.Send(p.ToString()).Split(c.Delimiter == '\0' ? ';' : c.Delimiter);
		return t.Concat(Enumerable.Repeat(string.Empty, n)).ToArray();
	}
	internal string Value { get { return f[0]; } }
	internal string Field01 { get { return f[0]; } }
	internal string Field02 { get { return f[1]; } }
	internal string Field03 { get { return f[2]; } }
	internal string Field04 { get { return f[3]; } }
	internal string Field05 { get { return f[4]; } }
	internal string Field06 { get { return f[5]; } }
	internal string Field07 { get { return f[6]; } }
	internal string Field08 { get { return f[7]; } }
	internal string Field09 { get { return f[8]; } }
	internal string Field10 { get { return f[9]; } }
}

/// <summary>The 25 fields of the printer's system information reply (SystemInfoControl); Code as in DeviceSnapshot.</summary>
internal sealed class SystemSnapshot {
	internal const char Code = 'Y';
	readonly string[] f;
	SystemSnapshot(string[] c) { f = c; }
	internal static SystemSnapshot Read(FiscalPrinter c) { return new SystemSnapshot(DeviceSnapshot.Fields(c, Code, 25)); }
	internal string Field01 { get { return f[0]; } }
	internal string Field02 { get { return f[1]; } }
	internal string Field03 { get { return f[2]; } }
	internal string Field04 { get { return f[3]; } }
	internal string Field05 { get { return f[4]; } }
	internal string Field06 { get { return f[5]; } }
	internal string Field07 { get { return f[6]; } }
	internal string Field08 { get { return f[7]; } }
	internal string Field09 { get { return f[8]; } }
	internal string Field10 { get { return f[9]; } }
	internal string Field11 { get { return f[10]; } }
	internal string Field12 { get { return f[11]; } }
	internal string Field13 { get { return f[12]; } }
	internal string Field14 { get { return f[13]; } }
	internal string Field15 { get { return f[14]; } }
	internal string Field16 { get { return f[15]; } }
	internal string Field17 { get { return f[16]; } }
	internal string Field18 { get { return f[17]; } }
	internal string Field19 { get { return f[18]; } }
	internal string Field20 { get { return f[19]; } }
	internal string Field21 { get { return f[20]; } }
	internal string Field22 { get { return f[21]; } }
	internal string Field23 { get { return f[22]; } }
	internal string Field24 { get { return f[23]; } }
	internal string Field25 { get { return f[24]; } }
}
