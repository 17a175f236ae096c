/*
 * Snapshots WinForms controls into plain property bags that Newtonsoft.Json can serialize, and
 * rebuilds controls from them through Ressurect. DTODPanel sorts a host panel's children into
 * plain controls, command controls and batch panels, and wraps each in the matching DTO. On the
 * way back, DTOCtrlCmdBase reuses the given command control or builds one from ItemRegistry by its
 * short name, applies the base appearance, then restores argument labels and text boxes by
 * matching Name. GridStgs holds a host panel's grid drawing settings, repaints the panel when any
 * of them changes, and carries converters for property-grid editing.
 */
using Newtonsoft.Json;
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;

namespace QuaviTo
{
    public class DTOControl
    {
        public DTOControl() { }
        public DTOControl(Control c)
        {
            Name = c.Name;
            Type = c.GetType().ToString();
            Text = c.Text;
            Location = c.Location;
            Size = c.Size;
            BackColor = c.BackColor;
            ForeColor = c.ForeColor;
            Font = c.Font;
        }
        /// <summary>
        /// Writes the stored values onto c and returns that same instance; c must not be null.
        /// </summary>
        public virtual Control Ressurect( Control c )
        {
            c.Name = this.Name;
            c.Text = this.Text;
            c.Location = this.Location;
            c.Size = this.Size;
            c.BackColor = this.BackColor;
            c.ForeColor = this.ForeColor;
            c.Font = this.Font;
            return c;
        }

        /// <summary>
        /// Json.NET sorts properties without an Order after these negative ones, so the base fields
        /// come first in the output, from Name to Font.
        /// </summary>
        [JsonProperty(Order = -10)]
        public string Name { get; set; }
        [JsonProperty(Order = -9)]
        public string Type { get; set; }
        [JsonProperty(Order = -8)]
        public string Text { get; set; } 
        [JsonProperty(Order = -7)]
        public Point Location { get; set; }
        [JsonProperty(Order = -6)]
        public Size Size { get; set; }
        [JsonProperty(Order = -5)]
        public Color BackColor { get; set; }
        [JsonProperty(Order = -4)]
        public Color ForeColor { get; set; }
        [JsonProperty(Order = -3)]
        public Font Font { get; set; }
    }

    /// <summary>
    /// Adds command identity, border, button look and per-argument label and text box snapshots on
    /// top of the base appearance.
    /// </summary>
    public class DTOCtrlCmdBase : DTOControl
    {
        public DTOCtrlCmdBase() { }
        public DTOCtrlCmdBase( CtrlCmdBase c ) : base( c )
        {
            CmdByte      = c.CmdType.Kind();
            CmdId        = c.CmdType.Index();
            // Ressurect finds the command again by CmdNameShort alone; CmdByte and CmdId are only
            // recorded.
            CmdNameShort = c.CmdType.DisplayUnit();
            Border = c.BorderStyle;
            ButText = c.btn.Text;
            ButBgColor = c.btn.BackColor;
            ArgLabels = c.ArgLabels
                            .Select(t => new DTOControl(t.Label))
                            .ToList();
            // Only argument entries whose tBox is a TextBox get a snapshot, so ArgTboxes can be
            // shorter than ArgLabels and the two lists are not index-aligned; Ressurect pairs them
            // by Name.
            ArgTboxes = c.ArgLabels
                            .Where(ac => ac.tBox is TextBox)
                            .Select(t => new DTOControl(t.tBox))
                            .ToList();
        }
        public byte CmdByte { get; set; }
        public Int32 CmdId { get; set; }
        public string CmdNameShort { get; set; }
        public BorderStyle Border { get; set; }
        public string ButText { get; set; }
        public Color ButBgColor { get; set; }
        public List<DTOControl> ArgLabels { get; set; }
        public List<DTOControl> ArgTboxes { get; set; }

        public override Control Ressurect(Control c)
        {
            // When c is null or not a CtrlCmdBase, o is null and a new command is built from the
            // registry. If no registry item matches, o stays null, the PrepareDesignMode call
            // throws, and the outer catch traces it and returns null.
            var o = c as CtrlCmdBase;
            try {
                if (o == null)
                {
                    // Searches every category flattened in order; if several items share a display
                    // unit, the first one wins.
                    var cmd = ItemRegistry.Registry
                                    .SelectMany(cat => cat.Items)
                                    .FirstOrDefault(s => s.DisplayUnit() == this.CmdNameShort);
                    if (cmd != null)
                    {
                        o = cmd.CreateCommandCopy();
                        // Setting Size on a Control is clamped to MinimumSize, so lowering it to
                        // 1x1 lets the stored Size from base.Ressurect apply in full.
                        o.MinimumSize = new Size(1, 1);
                    }
                }

                if (o is CommandPanel2)
                    (o as CommandPanel2).PrepareDesignMode();
                else 
                    o.PrepareDesignMode();

                // Runs after PrepareDesignMode, so the stored appearance is the last thing written
                // to the control.
                base.Ressurect(o);
                o.BorderStyle = this.Border;
                o.btn.Text = this.ButText;
                o.btn.BackColor = this.ButBgColor;
                // Each block has its own catch, so a failure while restoring labels still lets the
                // text boxes be restored and the control be returned; labels with no stored match
                // keep their created values.
                try
                {
                    foreach (var c0 in o.ArgLabels.Select(t => t.Label))
                    {
                        var lbl = this.ArgLabels
                                  .Where(l => l.Name == c0.Name)
                                  .FirstOrDefault();
                        if (lbl != null)
                            lbl.Ressurect(c0);
                    }
                } catch { }

                try
                {
                    foreach (var c0 in o.ArgLabels
                                       .Where(ac => ac.tBox is TextBox)
                                       .Select(t => t.tBox) )
                    {
                        var lbl = this.ArgTboxes
                                  .Where(l => l.Name == c0.Name)
                                  .FirstOrDefault();
                        if (lbl != null)
                            lbl.Ressurect(c0);
                    }
                } catch { }
            } catch (Exception exc)
            {
                Trace.WriteLine("[DTOCtrlCmdBase.Ressurect()] Exc: " + exc.Message );
            }
            // May be a new control rather than c, so callers must use the returned value.
            return o;
        }
    }


    /// <summary>
    /// Adds the command lines of a batch panel to the command snapshot.
    /// </summary>
    public class DTOCtrlCmdBatch : DTOCtrlCmdBase
    {
        public DTOCtrlCmdBatch() { }
        internal DTOCtrlCmdBatch(CommandPanel c) : base( c )
        {
            // ToList takes a copy, so later edits to the panel's commands do not change this DTO.
            Lines = c.commands.ToList();
        }

        public List<string> Lines { get; set; }

        /// <summary>
        /// Ignores c and always builds a fresh ParameterEditor and CommandPanel from Name and
        /// Lines. Because the panel is already a CtrlCmdBase, the base Ressurect skips the registry
        /// lookup and restores appearance onto this same instance.
        /// </summary>
        public override Control Ressurect(Control c )
        {
            var cmdRaw = new ParameterEditor();
            cmdRaw.Title(this.Name);
            cmdRaw.MinValue("");
            cmdRaw.Kind((byte)0xF3);
            var o = cmdRaw.commandHandler = new CommandPanel(cmdRaw, this.Lines.ToArray());
            base.Ressurect(o);
            return o;
        }
    }
    public class DTODPanel : DTOControl
    {
        public DTODPanel() { }
        public DTODPanel( ControlHostPanel dp) : base( dp )
        {
            // A batch panel is a command control too; it goes only to the batch list.
            var ctrlCmdBases = dp.Controls.OfType<CtrlCmdBase>().Where(c => !(c is CommandPanel));
            this.DTOCtrlCmdBases = ctrlCmdBases
                                    .Select(c => new DTOCtrlCmdBase(c))
                                    .ToList();

            var ctrlCmdBathes = dp.Controls.OfType<CommandPanel>();
            this.DTOCtrlCmdBathes = ctrlCmdBathes
                                    .Select( c => new DTOCtrlCmdBatch(c))
                                    .ToList();

            // Except compares controls by reference, so each child lands in exactly one of the
            // three lists.
            var ctrls =  dp.Controls.OfType<Control>();
            this.DTOControls = ctrls.Except(ctrlCmdBases.Cast<Control>())
                                    .Except(ctrlCmdBathes.Cast<Control>())
                                    .Select( c => new DTOControl(c))
                                    .ToList();
        }
        public List<DTOControl> DTOControls { get; set; }
        public List<DTOCtrlCmdBase> DTOCtrlCmdBases { get; set; }
        public List<DTOCtrlCmdBatch> DTOCtrlCmdBathes { get; set; }
    }


    /// <summary>
    /// Grid settings for a ControlHostPanel; by default the grid is shown with 18 lines.
    /// </summary>
    public class GridStgs
    {
        ControlHostPanel p;
        float _gw;
        DashStyle _ds;
        Color _c;
        bool _showGrid = true;
        int _ln = 18;

        public GridStgs(ControlHostPanel p)
        {
            // Must be set first, because the property setters called below invalidate p.
            this.p = p;
            this.Color = Color.FromArgb(215, 215, 235);
            this.Style = DashStyle.Dot;
            this.Width = 1f;
            this.StringList = new List<string>
            {
                "Up", "Down"
            };
            this.IntList = new List<int>
            {
                2, 3
            };
            this.CmdList = new List<ParameterEditor>();
        }
        /// <summary>
        /// Each drawing setting repaints the host panel on assignment, including the initial ones
        /// in the constructor.
        /// </summary>
        public bool DrawGrid
        {
            get
            {
                return this._showGrid;
            }
            set
            {
                this._showGrid = value;
                p.Invalidate();
            }
        }

        public int LinesNumber
        {
            get
            {
                return this._ln;
            }
            set
            {
                this._ln = value;
                p.Invalidate();
            }
        }

        public float Width
        {
            get
            {
                return this._gw;
            }
            set
            {
                this._gw = value;
                p.Invalidate();
            }
        }
        public DashStyle Style
        {
            get
            {
                return this._ds;
            }
            set
            {
                this._ds = value;
                p.Invalidate();
            }
        }
        public Color Color
        {
            get
            {
                return this._c;
            }
            set
            {
                this._c = value;
                p.Invalidate();
            }
        }

        /// <summary>
        /// An empty string means this object shows no summary text wherever it is displayed as a
        /// value.
        /// </summary>
        public override string ToString()
        {
            return String.Empty;
        }

        /// <summary>
        /// The string collection editor is named by its assembly-qualified type name and loaded by
        /// the property grid when the list is edited; StringList2 has no initializer and starts as
        /// null.
        /// </summary>
        [Editor("System.Windows.Forms.Design.StringCollectionEditor, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(System.Drawing.Design.UITypeEditor))]
        public List<string> StringList { get; set; }
        public List<string> StringList2 { get; set; }
        public List<int> IntList { get; set; }
        [Editor(typeof(CommandListEditor), typeof(System.Drawing.Design.UITypeEditor))]
        internal List<ParameterEditor> CmdList { get; set; }

        [TypeConverter(typeof(CommandConverter))]
        internal ParameterEditor TheComand { get; set; }
        /// <summary>
        /// Offers the items of registry category index 3 as a dropdown; the list is read when the
        /// converter is created, so the registry needs at least four categories by then.
        /// </summary>
        private sealed class CommandConverter : TypeConverter
        {
            private List<ParameterEditor> cmds = ItemRegistry.Registry[3].Items;
            public override bool GetStandardValuesSupported(ITypeDescriptorContext cont)
            {
                return true;
            }

            public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext cont)
            {
                return new StandardValuesCollection(cmds);
            }

            public override bool CanConvertFrom(ITypeDescriptorContext cont, Type sou)
            {
                return sou == typeof(string);
            }
            /// <summary>
            /// A null val throws on ToString().
            /// </summary>
            public override object ConvertFrom(ITypeDescriptorContext cont, System.Globalization.CultureInfo cul, object val)
            {
                // The typed text is matched against each command's ToString(); no match gives null.
                return cmds.Where(Cmd => Cmd.ToString() == val.ToString()).FirstOrDefault();
            }
        }
        /// <summary>
        /// Suggests a fixed set of names in a dropdown; the last entry comes from the resource
        /// lookup.
        /// </summary>
        internal class FixedValuesConverter : StringConverter
        {
            /// <summary>
            /// Static, so the values and the resource lookup are produced once, when the class is
            /// first used.
            /// </summary>
            static TypeConverter.StandardValuesCollection _values = new TypeConverter.StandardValuesCollection(new string[] {
                    "Over129V",
                    "Over129I",
                    "SPODmV",
                    "CycOver130I",
                    "AncOver130I",
                    "CycOver130V",
                    "AncOver130V",
                    "RefOver130I",
                    ResourceTextLookup.LookupString(1106200279)
                });

            public override bool GetStandardValuesSupported(ITypeDescriptorContext cont)
            {
                return true;
            }

            /// <summary>
            /// Not exclusive, so text outside the list can still be typed in.
            /// </summary>
            public override bool GetStandardValuesExclusive(ITypeDescriptorContext cont)
            {
                return false;
            }
            public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext cont)
            {
                return _values;
            }
        }
    }
}
