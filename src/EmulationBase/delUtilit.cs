namespace EmulationBase
{
    public enum CallbackCommand
    {
        read,
        write
    }

    public enum CheckboxWithPicsMode
    {
        nothing,
        Alarm,
        Breaker,
        Breaker_horizontal,
        Automode,
        LDSS,
        Connection
    }

    /// <summary>
    /// Handlers take a Delegatedata and return one, so replies come back through the same call.
    /// </summary>
    public delegate Delegatedata MyStandardDelegate(Delegatedata theData);
}
