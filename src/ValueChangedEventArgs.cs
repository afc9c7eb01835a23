/// <summary>
/// Carries a changed value and optionally its previous one, untyped in the base class. The generic
/// subclass declares its own typed NewValue and OldValue that hide the base pair. Its constructors
/// set only the typed pair, so which values are read depends on the reference type used.
/// </summary>
public class ValueChangedEventArgs
{
    public ValueChangedEventArgs()
    {
    }

    public ValueChangedEventArgs(object newValue)
    {
        NewValue = newValue;
    }

    public ValueChangedEventArgs(object newValue, object oldValue)
    {
        NewValue = newValue;
        OldValue = oldValue;
    }

    public object NewValue { get; set; }
    public object OldValue { get; set; }
}

public class ValueChangedEventArgs<T> : ValueChangedEventArgs
{
    public ValueChangedEventArgs()
    {
    }

    public ValueChangedEventArgs(T newValue)
    {
        NewValue = newValue;
    }

    public ValueChangedEventArgs(T newValue, T oldValue)
    {
        NewValue = newValue;
        OldValue = oldValue;
    }

    public new T NewValue { get; set; }
    public new T OldValue { get; set; }
}
