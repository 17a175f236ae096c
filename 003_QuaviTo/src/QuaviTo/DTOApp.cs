using System.Collections.Generic;
using System.Linq;

namespace QuaviTo
{
    /// <summary>
    /// A whole design: its pages, and the document it was made from. Saved as JSON in the trailer
    /// of a generated program (CSer).
    /// </summary>
    public class DTOApp
    {
        public DTOApp()
        {
            DTODPanels = new List<DTODPanel>();
        }

        public DTOApp(MainForm form, ControlHostPanel[] pages)
        {
            DTODPanels = pages.Select(p => new DTODPanel(p)).ToList();
        }

        public List<DTODPanel> DTODPanels { get; set; }
        public string PdfTextOrig { get; set; }
        public string PdfFileName { get; set; }
        /// <summary>
        /// File name of the generated program, without ".exe".
        /// </summary>
        public string FormNewName { get; set; }
    }

    /// <summary>
    /// The library a generated program carries in trailer slot 1 (read back by
    /// MainForm.ResolveEmbeddedAssembly), copied from beside this executable.
    /// </summary>
    static class EmbeddedLibrary
    {
        internal const string ResourceName = "Mono.Cecil.dll";
    }
}
