/*
 * Holds one produced PDF file's two path strings and an error flag as plain read-write properties
 * with no checks.
 */
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using System.Windows.Forms.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Drawing2D;
using System.Drawing.Design;
using System.ComponentModel.Design.Serialization;
using System.Linq.Expressions;
using System.Runtime.Serialization.Json;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Converters;

using System.Printing;
using System.Drawing.Printing;
using iTextSharp.text;
using iTextSharp.text.pdf;

namespace QuaviTo
{
	public class PdfEntry
	{
		private string _path;
		private string _path_full;
		/// <summary>
		/// Starts false and changes only through the HasError setter.
		/// </summary>
		private bool _err;
		/// <summary>
		/// The setters store null or any string exactly as given.
		/// </summary>
		public string FilePath { get { return _path; } set { _path = value; } }
		public string path_full { get { return _path_full; } set { _path_full = value; } }
		public bool HasError { get { return _err; } set { _err = value; } }
	}
}
