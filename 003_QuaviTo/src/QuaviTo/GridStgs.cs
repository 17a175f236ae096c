/*
 * Holds the grid drawing settings of a SelectablePanel and exposes them, with several list and
 * command properties, to a property grid through custom editors and converters. Every grid setter
 * stores its value and invalidates the panel, so the panel repaints with the new setting.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using System.Windows.Forms.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Drawing2D;
using System.Drawing.Design;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Linq.Expressions;
using System.Runtime.Serialization.Json;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Converters;

namespace QuaviTo
{
	public class GridStgs
	{
		bool _showGrid = true;
		float _gw;
		DashStyle _ds;
		Color _c;
		/// <summary>
		/// LinesNumber starts at 43 and DrawGrid at true; the other grid values are given by the
		/// constructor.
		/// </summary>
		int _ln = 43;
		SelectablePanel p;

		/// <summary>
		/// The panel must be non-null before the first property is set, since each setter used here
		/// calls p.Invalidate().
		/// </summary>
		public GridStgs(SelectablePanel p)
		{
			this.p = p;

			Color = Color.FromArgb(215, 215, 235);
			Style = DashStyle.Dot;
			Width = 1.0f;
			StringList = new List<string>() { ResourceStrings.Get(-408517837), ResourceStrings.Get(-408517825) };
			IntList = new List<int>() { 2, 3 };
			CmdList = new List<CommandContext>();
		}

		public bool DrawGrid {
			get { return _showGrid; }
			set {_showGrid = value; p.Invalidate(); }
		}

		public int LinesNumber {
			get { return _ln; }
			set { _ln = value; p.Invalidate(); }
		}

		public float Width {
			get { return _gw; }
			set { _gw = value; p.Invalidate(); }
		}

		public DashStyle Style {
			get { return _ds; }
			set { _ds = value; p.Invalidate(); }
		}

		public Color Color {
			get { return _c; }
			set { _c = value; p.Invalidate(); }
		}

		/// <summary>
		/// Returns an empty string, so wherever the object is shown as text no summary appears.
		/// </summary>
		public override string ToString()
		{
			return string.Empty;
		}

		[Editor("System.Windows.Forms.Design.StringCollectionEditor, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(UITypeEditor))]
		public List<string> StringList { get; set; }

		public List<string> StringList2 { get; set; }

		public List<int> IntList { get; set; }

		[Editor(typeof(BaseCommandCollectionEditor), typeof(UITypeEditor))]
		internal List<CommandContext> CmdList { get; set; }

		[TypeConverter(typeof(CommandConverter))]
		internal CommandContext TheComand { get; set; }

		class CommandConverter : TypeConverter
		{
			/// <summary>
			/// The list reference is taken when the converter is created, so later additions to
			/// that list are seen but a replaced list is not.
			/// </summary>
			List<CommandContext> LCmd = Section.It[3].Commands;
			public override bool GetStandardValuesSupported(ITypeDescriptorContext c)
			{
				return true;
			}

			public override System.ComponentModel.TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext c)
			{
				return new StandardValuesCollection(LCmd);
			}

			public override bool CanConvertFrom(ITypeDescriptorContext c, Type e)
			{
				return e == typeof(string);
			}

			public override object ConvertFrom(ITypeDescriptorContext c, CultureInfo e, object t)
			{
				// Matches the text against each command's ToString(); with no match FirstOrDefault
				// yields null.
				return LCmd.Where(s => s.ToString() == t.ToString()).FirstOrDefault();
			}
		}

		internal class FixedValuesConverter : StringConverter
		{
			/// <summary>
			/// Built once for the type; the nine resource strings are loaded at type
			/// initialization.
			/// </summary>
			static TypeConverter.StandardValuesCollection LGridName = new StandardValuesCollection(new string[]
			{
				ResourceStrings.Get(-408511327),
				ResourceStrings.Get(-408511316),
				ResourceStrings.Get(-408511333),
				ResourceStrings.Get(-408511354),
				ResourceStrings.Get(-408517772),
				ResourceStrings.Get(-408517787),
				ResourceStrings.Get(-408517777),
				ResourceStrings.Get(-408517800),
				ResourceStrings.Get(-408517820)
			});

			public override bool GetStandardValuesSupported(ITypeDescriptorContext c)
			{
				return true;
			}

			/// <summary>
			/// False lets the user type a value outside the suggested list.
			/// </summary>
			public override bool GetStandardValuesExclusive(ITypeDescriptorContext c)
			{
				return false;
			}

			public override System.ComponentModel.TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext c)
			{
				return LGridName;
			}
		}
	}
}
