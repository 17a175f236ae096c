/*
 * Carries an ErrorCode2 kind, an optional inner exception and a detail text, plus two byte
 * parameters and one int parameter set after construction, which HttpBridge turns into XML error
 * attributes. The main constructor writes Message to the error log at once, whether or not the
 * instance is thrown.
 */
using System;

public sealed class ProtocolException : System.Exception
{
    public ProtocolException(ErrorCode2 error, Exception inner, string message)
    {
        this.SetErrorKind(error); this.inner = inner; this.details = message;
        Logger.Error(this.Message);
    }
    public ProtocolException(ErrorCode2 error, string message) : this(error, null, message) { }
    public ProtocolException(ErrorCode2 error, Exception inner) : this(error, inner, null) { }
    string details;
    Exception inner;
    ErrorCode2 errorKind;
    public ErrorCode2 GetErrorKind()
    {
        return errorKind;
    }

    private void SetErrorKind(ErrorCode2 value)
    {
        errorKind = value;
    }
    byte firstParam;
    public byte GetFirstParam()
    {
        return firstParam;
    }

    public void SetFirstParam(byte value)
    {
        firstParam = value;
    }
    byte secondParam;
    public byte GetSecondParam()
    {
        return secondParam;
    }

    public void SetSecondParam(byte value)
    {
        secondParam = value;
    }
    int thirdParam;
    public int GetThirdParam()
    {
        return thirdParam;
    }

    public void SetThirdParam(int value)
    {
        thirdParam = value;
    }
    public override string Message
    {
        get
        {
            // Joins the inner message and the details: inner "Timeout" with details "Read failed"
            // gives "Timeout", a new line, then "Read failed"; a missing part is left out, so with
            // both missing the result is an empty string.
            return (this.inner == null ? string.Empty : this.inner.Message + ConfigPaths.NewLine) + (this.details == null ? string.Empty : this.details);
        }
    }
}
