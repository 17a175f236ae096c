/*
 * Packs the application's settings, serialized to JSON, into a copy of the running executable and
 * reads them back from it. Save copies this exe to a chosen path and appends two blobs through
 * TrailerFile. GetJsonRes reads the blob at index 0 of the running exe and caches it in
 * jsonLastGot. LoadAppSettingsFromResource deserializes the last saved text, or that cache if
 * nothing was saved. The Cecil region offers a second route that stores data as managed resources
 * inside the assembly instead of after it. All state is static and shared by every caller.
 */
using System;
using System.Windows.Forms;

namespace QuaviTo
{
    class CSer
    {
        static string json_res_name = EmbeddedLibrary.ResourceName;
        static string this_exe_path = System.Reflection.Assembly.GetExecutingAssembly().Location;
        static System.IO.DirectoryInfo this_exe_dir = new System.IO.FileInfo(this_exe_path).Directory;
        static string jsonLastSaved = null;
        /// <summary>
        /// Starts as the empty-app default text; GetJsonRes treats any value that still begins with
        /// it as not yet loaded.
        /// </summary>
        static string jsonLastGot = "{\"Name\":\"0.0+\", \"Commands\" : []}";

        static CSer()
        {
            System.Diagnostics.Trace.WriteLine("Initializig zfp as CSerHelper");
        }

        internal static void Save(DTOApp app)
        {
            var dlg = new SaveFileDialog { FileName = "zfp_generic_test_fplab-v4.41_00.0-(4.0b2west).exe", Filter = "Executable|*.exe;" };
            // A cancelled dialog or a name not ending in .exe leaves everything untouched,
            // including jsonLastSaved.
            if (dlg.ShowDialog() != DialogResult.OK || !dlg.FileName.EndsWith(".exe"))
                return;

            app.FormNewName = ControlHelper.Between(new System.IO.FileInfo(dlg.FileName).Name, null, ".exe");
            // PreserveReferencesHandling.All makes Json.NET tag each object with $id and write
            // later occurrences as $ref, so shared or cyclic DTO references survive the round
            // trip.
            var jsonText = Newtonsoft.Json.JsonConvert.SerializeObject(app, Newtonsoft.Json.Formatting.Indented,
                                            new Newtonsoft.Json.JsonSerializerSettings() { ReferenceLoopHandling = Newtonsoft.Json.ReferenceLoopHandling.Serialize, PreserveReferencesHandling = Newtonsoft.Json.PreserveReferencesHandling.All });

            // From here on GetJsonRes and LoadAppSettingsFromResource prefer this text over what
            // was read from the file.
            jsonLastSaved = jsonText;

            // File.Copy without the overwrite flag throws when the target already exists, hence
            // the delete first.
            if (System.IO.File.Exists(dlg.FileName))
                System.IO.File.Delete(dlg.FileName);

            System.IO.File.Copy(this_exe_path, dlg.FileName);
            using (var app_order_res = new TrailerFile(dlg.FileName, false))
            {
                // The order of the two writes fixes each blob's position in the trailer, and
                // GetJsonRes reads position 0.
                app_order_res.WriteEmbedded(System.IO.File.ReadAllBytes(
                    System.IO.Path.Combine(this_exe_dir.FullName, json_res_name)));
                app_order_res.WriteEmbedded(System.Text.Encoding.UTF8.GetBytes(jsonText));
            }
        }

        internal static string GetJsonRes()
        {
            try
            {                          
                System.Diagnostics.Trace.WriteLine("Loading the ressource from " + json_res_name);
                // Once a read has replaced the default, later calls return the cached text
                // straight away without touching the file again.
                if (!jsonLastGot.StartsWith("{\"Name\":\"0.0+\", \"Commands\" : []}"))
                    return jsonLastGot;
                byte[] ebmd_app_settings = null;
                using (var app_order_res = new TrailerFile(this_exe_path, true))
                    ebmd_app_settings = app_order_res.ReadEmbedded(0);
                jsonLastGot = System.Text.Encoding.UTF8.GetString(ebmd_app_settings);
                // JSON saved in this session wins over the one just read from the file.
                if (jsonLastSaved != null)
                    return jsonLastSaved;
                return jsonLastGot;
            }
            catch { }
            return "{\"Name\":\"0.0+\", \"Commands\" : []}";
        }

        internal static DTOApp LoadAppSettingsFromResource()
        {
            try
            {
                // Uses only the cached fields, so until GetJsonRes has run, jsonLastGot still
                // holds the default text.
                var cmds_res = Newtonsoft.Json.JsonConvert.DeserializeObject<DTOApp>(jsonLastSaved ?? jsonLastGot);
                return cmds_res;
            }
            catch (Exception ee) { new TextViewerForm(ee.StackTrace, "RESOURCE [" + json_res_name + "] :").ShowDialog(); }
            return null;                
        }
                    
        #region CECIL functions        
        public static void ReplaceResourceAndWrite(string path_orig, string path_new_exe, string resourceName, byte[] resource)
        {
            using (var myLibrary = Mono.Cecil.ModuleDefinition.ReadModule(path_orig, new Mono.Cecil.ReaderParameters { ReadWrite = false }))
            {
                {
                    #region Remove specific resource by name                    
                    // Names are lower-cased before comparing, so a match needs resourceName itself
                    // in lower case. The i-- keeps the loop on the element that slid into the
                    // removed slot.
                    for (var i = 0; i < myLibrary.Resources.Count; i++)
                        if (myLibrary.Resources[i].Name.ToLower() == resourceName)
                            myLibrary.Resources.RemoveAt(i--);
                    #endregion

                    {
                        // the produced exe gets its own module and assembly name
                        var exename = new System.IO.FileInfo(path_new_exe).Name;
                        myLibrary.Name = exename;
                        myLibrary.Assembly.Name.Name = ControlHelper.Between(exename, null, ".exe"); // this rename the assembly/module
                    }

                    #region Adding resource                     
                    var er = new Mono.Cecil.EmbeddedResource(resourceName, Mono.Cecil.ManifestResourceAttributes.Public, resource);
                    myLibrary.Resources.Add(er);
                    #endregion

                    // The full image is produced in memory first and only then written to
                    // path_new_exe in a single call.
                    using (var ms = new System.IO.MemoryStream())
                    {
                        myLibrary.Write(ms, new Mono.Cecil.WriterParameters { WriteSymbols = false });

                        var data = ms.ToArray();
                        System.IO.File.WriteAllBytes(path_new_exe, data);
                    }
                }
            }
        }

        public static void AddResource(string path, string resourceName, byte[] resource)
        {
            // Opened for writing, so Write() saves back into the same file the module reads.
            using (var assembly = Mono.Cecil.AssemblyDefinition.ReadAssembly(path, new Mono.Cecil.ReaderParameters { ReadWrite = true }))
            {
                // No existing resource with the same name is removed before this one is added.
                var er = new Mono.Cecil.EmbeddedResource(resourceName, Mono.Cecil.ManifestResourceAttributes.Public, resource);
                assembly.MainModule.Resources.Add(er);
                assembly.Write();
            }
        }

        public static System.IO.MemoryStream GetResource(string path, string resourceName)
        {
            System.Diagnostics.Trace.WriteLine("Collecting resource from mian module");

            using (var assembly = Mono.Cecil.AssemblyDefinition.ReadAssembly(path))
            {
                foreach (var resx in assembly.MainModule.Resources)
                {
                    // Uses the same lower-case comparison as ReplaceResourceAndWrite; the first
                    // match wins.
                    if (resx.Name.ToLower() == resourceName)
                    {
                        // A resource with this name that is not embedded makes this cast throw.
                        var er = (Mono.Cecil.EmbeddedResource)resx;
                        var resourceStream = er.GetResourceStream();
                        var myBuffer = new byte[resourceStream.Length];
                        resourceStream.Read(myBuffer, 0, myBuffer.Length);

                        var memoryStream = new System.IO.MemoryStream();
                        memoryStream.Write(myBuffer, 0, myBuffer.Length);
                        // Rewound so the caller reads from the start. The caller owns the returned
                        // stream, and null means no resource matched.
                        memoryStream.Position = 0x0;
                        System.Diagnostics.Trace.WriteLine(" done");
                        return memoryStream;
                    }
                }
                return null;
            }
        }
        #endregion
    }
}
