namespace EmulationBase
{
    public enum CallbackCommand
    {
        read,
        write
    }

    /// <summary>
    /// What the load distribution asks of a genset, as shown on its panel.
    /// </summary>
    public enum eWish
    {
        STOP = -1,
        DONTCARE = 0,
        START = 1
    }

    /// <summary>
    /// Handlers take a Delegatedata and return one, so replies come back through the same call.
    /// </summary>
    public delegate Delegatedata MyStandardDelegate(Delegatedata theData);
}
