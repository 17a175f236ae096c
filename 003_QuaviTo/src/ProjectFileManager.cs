/*
 * Supplies the project's JSON text and extracts embedded resources. The static constructor points
 * templatePath at the running executable and sets defaultJson to a lookup string that marks it as
 * not yet loaded. ReadCachedText returns the debugger-only cache, or defaultJson once it has been
 * replaced; otherwise it reads trailer entry 0, decodes it as UTF-8 and caches it. ExtractResource
 * uses Mono.Cecil to copy a named embedded resource into a MemoryStream.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using Mono.Cecil;

internal sealed partial class ProjectFileManager {
	internal static string ReadCachedText() {
		try {
			Trace.WriteLine(ResourceTextLookup.LookupString(1106183977));
			if (Debugger.IsAttached && lastSerializedJson != null) {
				return lastSerializedJson;
			}
			// After the first successful read, defaultJson no longer starts with the marker, so it
			// is returned without reading the file again.
			if (!defaultJson.StartsWith(ResourceTextLookup.LookupString(1106184119))) {
				return defaultJson;
			}
			byte[] e = null;
			using (TrailerFile app = new TrailerFile(templatePath, true)) {
				e = app.ReadEmbedded(0);
			}
			defaultJson = Encoding.UTF8.GetString(e);
			return defaultJson;
		} catch {
		}
		// Any failure returns the not-loaded marker itself.
		return ResourceTextLookup.LookupString(1106184119);
	}

	static ProjectFileManager() {
		dataFilePath = ResourceTextLookup.LookupString(1106184065);
		templatePath = System.Reflection.Assembly.GetExecutingAssembly().Location;
		baseDirectory = new FileInfo(templatePath).Directory;
		lastSerializedJson = null;
		defaultJson = ResourceTextLookup.LookupString(1106184119);
		Trace.WriteLine(ResourceTextLookup.LookupString(1106184099));
	}

	internal static MemoryStream ExtractResource(string name, string p) {
		Trace.WriteLine(ResourceTextLookup.LookupString(1106184002));
		using (AssemblyDefinition assemblyDefinition = AssemblyDefinition.ReadAssembly(name)) {
			foreach (Resource resource in assemblyDefinition.MainModule.Resources) {
				// Only the resource name is lowercased, so p must already be lowercase to match.
				if (resource.Name.ToLower() == p) {
					EmbeddedResource assembly = (EmbeddedResource) resource;
					Stream resourceStream = assembly.GetResourceStream();
					byte[] buffer = new byte[resourceStream.Length];
					resourceStream.Read(buffer, 0, buffer.Length);
					MemoryStream memoryStream = new MemoryStream();
					memoryStream.Write(buffer, 0, buffer.Length);
					// Rewound so the caller reads from the start.
					memoryStream.Position = 0L;
					Trace.WriteLine(ResourceTextLookup.LookupString(1106184052));
					return memoryStream;
				}
			}
		}
		return null;
	}
}
