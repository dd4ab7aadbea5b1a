namespace Status
{
    /// <summary>
    /// Kind of the current status; Emergency shows the message of anything but Success.
    /// </summary>
    enum EnumCategory
    {
        Success,
        CommunicationError,
        ReceiveError,
        DotWeenError,
        SignalError,
    }
}
