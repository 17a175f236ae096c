/*
 * Reports the program's build information and extracts embedded resources. The static constructor
 * sets the defaults. ReadBuildInfo returns the cached VersionText once it no longer starts with
 * the default text; otherwise it reads the text from the assembly file, caches it, and falls back
 * to the default text on any error.
 */
using System;
using System.IO;
using System.Text;
using Mono.Cecil;
using System.Reflection;
using System.Diagnostics;

 internal sealed partial class AppInfo {
internal static String ReadBuildInfo() {

try {
Trace.WriteLine(ResourceStrings.bgf(-408494372));            
    // When a debugger is attached, a non-null OverridePath takes precedence over everything else.
    if (Debugger.IsAttached && OverridePath != null) { 
    return OverridePath; 
    }
    if (!VersionText.StartsWith(ResourceStrings.bgf(-408494486))) {
    return VersionText;
    }
    byte[] data = null;
    using (TrailerFile reader = new TrailerFile(AssemblyPath, true)) {
        data = reader.ReadEmbedded(0);
    }
    // The text is cached, so later calls skip the file read.
    VersionText = Encoding.UTF8.GetString(data);
    return VersionText;
}
catch { }
return ResourceStrings.bgf(-408494486);
}



internal static System.IO.MemoryStream OpenEmbeddedResource(String assemblyFile, String resourceName) {


Trace.WriteLine(ResourceStrings.bgf(-408494407)); 
using (AssemblyDefinition assembly = AssemblyDefinition.ReadAssembly(assemblyFile)) {  

foreach (Resource resource in assembly.MainModule.Resources) { 
// Resource names are lowercased before the comparison, so resourceName must be passed in lowercase
// to match. If no resource matches, the method returns null.
if (resource.Name.ToLower() == resourceName) {


EmbeddedResource embedded = (EmbeddedResource)(object) resource;
Stream source = embedded.GetResourceStream();
byte[] buffer = new byte[source.Length];
source.Read(buffer, 0, buffer.Length);
MemoryStream result = new MemoryStream();
result.Write(buffer, 0, buffer.Length);
// The stream is rewound so the caller reads from the first byte.
result.Position = 0;
Trace.WriteLine(ResourceStrings.bgf(-408494421));
return result;
}
}
return null;
}
}
              
static AppInfo(){
ProductName = ResourceStrings.bgf(-408494476);
AssemblyPath = System.Reflection.Assembly.GetExecutingAssembly().Location;
AssemblyDirectory = new FileInfo(AssemblyPath).Directory;
OverridePath = null;
VersionText = ResourceStrings.bgf(-408494486);
Trace.WriteLine(ResourceStrings.bgf(-408494506)); 
}
}
