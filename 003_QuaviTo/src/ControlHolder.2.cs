/*
 * Wraps one Windows Forms control, set once through the constructor and read back through the
 * parameterless Control method.
 */
using System.Windows.Forms;




using System.Xml.XPath;




internal sealed class ControlHolder  {
    private System.Windows.Forms.Control control;
    internal ControlHolder(System.Windows.Forms.Control sender) {
        this.Control(sender);
    }
    internal System.Windows.Forms.Control Control() {
        return this.control;
    }
    private void Control(System.Windows.Forms.Control value) {
        this.control = value;
    }
}
