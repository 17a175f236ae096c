using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using QuaviTo;

public sealed partial class FormDesigner
{
    /// <summary>
    /// A label, image or frame from the tool strip, or a command dragged from the tree, lands where
    /// it was dropped. A command gets its own new handler, so the one shown on the command tab
    /// stays where it is.
    /// </summary>
    void dropOnPanel(ControlHostPanel panel, DragEventArgs e)
    {
        Control ctrl;
        var holder = e.Data.GetData(typeof(ControlHolder)) as ControlHolder;
        if (holder != null)
        {
            ctrl = holder.Control();
        }
        else
        {
            var editor = e.Data.GetData(typeof(ParameterEditor)) as ParameterEditor;
            if (editor == null)
                return;
            var cmd = editor.CreateCommandCopy();
            if (cmd is CommandPanel2)
                (cmd as CommandPanel2).PrepareDesignMode();
            else
                cmd.PrepareDesignMode();
            ctrl = cmd;
        }
        panel.Controls.Remove(dropHere);
        ctrl.Location = panel.PointToClient(new Point(e.X, e.Y));
        panel.Controls.Add(ctrl);
        WireControl(ctrl);
        if (ctrl is FrameBorderPanel)
            ctrl.SendToBack();
        else
            ctrl.BringToFront();
    }

    /// <summary>
    /// The items caught by the rubber band become the browsed objects, and focus leaves any child
    /// so the arrow keys move them.
    /// </summary>
    void onPanelSelectionChanged(ControlHostPanel panel)
    {
        clearActiveControl();
        objectBrowser.SelectedObjects = panel.GetAllItems().Where(item => item.Highlighted()).Cast<object>().ToArray();
    }

    void exportProject(DTOApp dto)
    {
        CSer.Save(dto);
    }
}
