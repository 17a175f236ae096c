using System;
using System.Linq;
using System.Windows.Forms;
using Newtonsoft.Json;
using QuaviTo;

/// <summary>
/// Pastes a page copied as JSON (ControlHostPanel.CopyToClipboard) onto a designer page.
/// </summary>
internal static class ClipControlUtl
{
    internal static void PasteFromClipboard(ControlHostPanel panel)
    {
        var dto = JsonConvert.DeserializeObject<DTODPanel>(Clipboard.GetText());
        var designer = panel.Parent.Parent.Parent as FormDesigner;
        var restored = dto.DTOCtrlCmdBases.Select(d => d.Ressurect(null))
            .Concat(dto.DTOCtrlCmdBathes.Select(d => d.Ressurect(null)))
            .Concat(dto.DTOControls.Select(d => new { d, t = Type.GetType(d.Type) })
                .Where(x => x.t != null && typeof(ISelectable).IsAssignableFrom(x.t))
                .Select(x => x.d.Ressurect((Control)Activator.CreateInstance(x.t, true))))
            .Where(c => c != null).ToList();
        foreach (var c in restored)
        {
            panel.Controls.Add(c);
            if (designer != null)
                designer.WireControl(c);
        }
    }
}
