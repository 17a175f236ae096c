/*
 * Holds static layout state shared by every use of the class: several flags, a saved point and
 * size, a LayoutState and one list of tracked controls. It also declares small holders that pair
 * two controls or wrap a control list.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

internal sealed partial class ControlLayout {
    static bool restored;
    static Point location;
    static bool updating;
    static bool waiting;
    static Size size;
    static bool moving;
    static bool pending;
    static bool hovered;
    static bool closing;
    static LayoutState state;
    static List<Control> trackedControls = new List<Control>();

    private sealed class ControlPair {
        public Control Source;
        public Control Target;
    }

    private sealed class ControlPairNode {
        public ControlPair pair;
        public CommandPanel2 node;
    }

    private sealed class ControlListHolder {
        public List<Control> controls;
    }
}
