using System;

/// <summary>A request handed to HttpBridge.ProcessRequest instead of an HTTP context.</summary>
public sealed class Request
{
    public string Method;
    public string PathAndQuery;
    public string Body;
}

/// <summary>Error kinds of the result's status attribute; none is 0, the success status.</summary>
public enum ErrorCode2
{
    ServUndefined = 1,
    ServInvalidInstruction,
    ServDisconnectOtherClientErr,
    ServWaitOtherClientCmdProcessingTimeOut,
    ServNewCmdCancelledBecousePreviousOneFromSameClientIsStillProcessing,
    ServSockConnectionFailed,
    ServTCPAuth,
    ClientInvalidGetFormat,
    ClientInvalidPostFormat,
    ClientArgValueWrongFormat,
    ClientSettingsNotInitialized,
    FPException
}

/// <summary>A detected port: name and baud rate.</summary>
public sealed class PortSettings<T1, T2> : Tuple<T1, T2>
{
    public PortSettings(T1 item1, T2 item2) : base(item1, item2) { }
}

/// <summary>A client's activation: name, last access, settings, connected.</summary>
public sealed class DeviceStatus<T1, T2, T3, T4> : Tuple<T1, T2, T3, T4>
{
    public DeviceStatus(T1 item1, T2 item2, T3 item3, T4 item4) : base(item1, item2, item3, item4) { }
}
