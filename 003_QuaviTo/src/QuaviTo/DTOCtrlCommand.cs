/*
 * Turns command controls, script panels and whole editor panels into serializable data objects and
 * back. Capturing reads the command identity, the button's look and each label/argument pair from
 * EnumergateIdxCtrl. Restoring reuses the given control or builds one from the command with the
 * same short name, prepares design mode, applies the base state, then copies saved state onto
 * children matched by Name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using System.Windows.Forms.Design;
using System.Diagnostics;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Drawing2D;
using System.Drawing.Design;
using System.ComponentModel.Design.Serialization;
using System.Linq.Expressions;
using System.Runtime.Serialization.Json;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Converters;
using System.Xml.Linq;

namespace QuaviTo
{
	public class DTOCtrlCmdBase : DTOControl
	{
		public DTOCtrlCmdBase(){}

		public DTOCtrlCmdBase(CtrlCmdBase c)
			: base(c)
		{
			CmdByte = c.CommandSet().CmdByte();
			CmdId = c.CommandSet().CmdId();
			CmdNameShort = c.CommandSet().CmdNameShort();

			Border = c.BorderStyle;
			ButText = c.CommandButton().Text;
			ButBgColor = c.CommandButton().BackColor;

			ArgLabels = c.EnumergateIdxCtrl().Select(t => new DTOControl(t.First())).ToList();
			ArgCtrls = c.EnumergateIdxCtrl().Select(t => new DTOControl(t.Second())).ToList();
		}

		public byte CmdByte { get; set; }

		public int CmdId { get; set; }

		public string CmdNameShort
		{
			get;
			set;
		}

		public BorderStyle Border
		{
			get;
			set;
		}

		public string ButText
		{
			get;
			set;
		}

		public Color ButBgColor
		{
			get;
			set;
		}

		public List<DTOControl> ArgLabels
		{
			get;
			set;
		}

		public List<DTOControl> ArgCtrls
		{
			get;
			set;
		}

		public override Control Ressurect(Control c)
		{
			CtrlCmdBase cb = c as CtrlCmdBase;

			try
			{
				// With no control given, a new instance is made from the first command across all
				// sections whose short name equals CmdNameShort; if none matches, cb stays null,
				// the next call throws, the error is traced and null is returned.
				if (cb == null)
				{
					CommandContext bc = Section.It.SelectMany(cat => cat.Commands).FirstOrDefault(cmd => cmd.CmdNameShort() == CmdNameShort);
					if (bc != null)
					{
						cb = bc.GetNewInstance();
						cb.MinimumSize = new Size(1, 1);
					}
				}

				if (cb is CommandPanel)
					(cb as CommandPanel).PrepareDesignMode();
				else
					cb.PrepareDesignMode();

				base.Ressurect(cb);

				cb.BorderStyle = BorderStyle.None;
				cb.CommandButton().Text = ButText;
				cb.CommandButton().BackColor = ButBgColor;
				try
				{
					// The foreach casts each first element to CaptionLabel, so a different type
					// throws and the outer catch ends the label pass; labels with no saved entry
					// of the same Name keep the state the instance gave them.
					foreach (CaptionLabel ctrl in cb.EnumergateIdxCtrl().Select(t => t.First()))
					{
						DTOControl label = ArgLabels.Where(t => t.Name == ctrl.Name).FirstOrDefault();
						if (label != null)
						{
							label.Ressurect(ctrl);
							try
							{
								// Each step has its own try, so one failing label does not stop
								// the remaining ones from being processed.
								if (ctrl.IsForCommand())
									cb.CommandSet(ctrl);
							}
							catch { }

							try
							{
								// Labels whose Tag is the string RemoveMe are taken out of their
								// parent after restoring, but only when a saved entry matched.
								if ((string)ctrl.Tag == "RemoveMe")
									ctrl.Parent.Controls.Remove(ctrl);
							}
							catch
							{
							}
						}
					}
				}
				catch
				{
				}

				try
				{
					foreach (Control ctrl in cb.EnumergateIdxCtrl().Select(t => t.Second()))
					{
						DTOControl arg = ArgCtrls.Where(t => t.Name == ctrl.Name).FirstOrDefault();
						if (arg != null)
							arg.Ressurect(ctrl);
						try
						{
							// Unlike labels, argument controls tagged RemoveMe are removed whether
							// or not a saved entry matched.
							if ((string)ctrl.Tag == "RemoveMe")
								ctrl.Parent.Controls.Remove(ctrl);
						}
						catch
						{
						}
					}
				}
				catch
				{
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine("DTOCtrlCmdBase resurect error. " + ex.Message);
			}
			return cb;
		}
	}

	public class DTOCtrlCmdBatch : DTOCtrlCmdBase
	{
		public DTOCtrlCmdBatch() : base() { }

		internal DTOCtrlCmdBatch(ScriptParameterPanel c)
			: base(c)
		{
			Lines = c.Arguments.ToList();
		}

		public List<string> Lines { get; set; }

		/// <summary>
		/// Ignores the passed control and builds a new ScriptParameterPanel from the saved short name
		/// and Lines; the base restore then gets a non-null control and skips the lookup.
		/// </summary>
		public override Control Ressurect(Control c)
		{
			CommandContext bc = new CommandContext();
			bc.CmdNameShort(CmdNameShort);
			bc.CmdId("");
			bc.CmdByte((byte)243);

			CtrlCmdBase cb = bc.Instance = new ScriptParameterPanel(bc, Lines.ToArray());
			base.Ressurect(cb);
			return cb;
		}
	}

	public class DTODPanel : DTOControl
	{
		public DTODPanel(){}

		public DTODPanel(SelectablePanel dp)
			: base(dp)
		{
			// A script panel is a command control too; it goes only to the batch list.
			var cmds = dp.Controls.OfType<CtrlCmdBase>().Where(c => !(c is ScriptParameterPanel));
			DTOCtrlCmdBases = cmds.Select(c => new DTOCtrlCmdBase(c)).ToList();
			var bats = dp.Controls.OfType<ScriptParameterPanel>();
			DTOCtrlCmdBathes = bats.Select(c => new DTOCtrlCmdBatch(c)).ToList();
			var ctrls = dp.Controls.OfType<Control>();
			// Children that are neither CtrlCmdBase nor ScriptParameterPanel are stored as plain
			// DTOControl entries.
			DTOControls = ctrls.Except(cmds.Cast<Control>()).Except(bats.Cast<Control>()).Select(c => new DTOControl(c)).ToList();
		}

		public List<DTOControl> DTOControls { get; set; }

		public List<DTOCtrlCmdBase> DTOCtrlCmdBases { get; set; }

		public List<DTOCtrlCmdBatch> DTOCtrlCmdBathes { get; set; }
	}
}
