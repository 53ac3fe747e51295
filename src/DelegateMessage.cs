/// <summary>
/// Signature for a callback that takes one string reply and returns nothing.
/// </summary>
public delegate void DelegateMessage(string Reply);
