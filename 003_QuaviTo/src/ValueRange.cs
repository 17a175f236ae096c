/// <summary>
/// One bit of a flags parameter: its position, its state (0 or 1) and its meaning. A numeric
/// (fixed) bit has a state given by the manual and cannot be changed.
/// </summary>
public sealed class ValueRange
{
    private int bit;
    private int state;
    private string label;
    private bool numeric;

    public ValueRange(int bit, int state, string label)
    {
        this.bit = bit;
        this.state = state;
        this.label = label;
    }

    public void SetNumeric(bool value) { numeric = value; }
    public bool IsFixed() { return numeric; }
    public int State() { return state; }
    public void State(int value) { state = value; }
    public int Bit() { return bit; }
    public string Label() { return label; }
    public void SetComment(string value) { label = value; }
}
