/*
 * Holds a Control array and hands back the same reference it was given.
 */
using System.Windows.Forms;

public sealed class ControlArrayHolder {
    public Control[] GetControls() {
        return this.controls;
    }
    public ControlArrayHolder(Control[] c) {
        this.controls = c;
    }
    Control[] controls;
}
