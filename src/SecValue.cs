/// <summary>
/// Holders of the game's guarded numbers (gold, cash, item stats …). The callers create them with
/// new() and read and write them only through Value, so each holds one plain value; being
/// classes, two names can share one holder.
/// </summary>
public class SecValueInt32
{
    public int Value { get; set; }

    public SecValueInt32()
    {
    }

    public SecValueInt32(int value)
    {
        Value = value;
    }

    public override string ToString()
    {
        return Value.ToString();
    }
}

public class SecValueInt64
{
    public long Value { get; set; }

    public SecValueInt64()
    {
    }

    public SecValueInt64(long value)
    {
        Value = value;
    }

    public override string ToString()
    {
        return Value.ToString();
    }
}

public class SecValueFloat
{
    public float Value { get; set; }

    public SecValueFloat()
    {
    }

    public SecValueFloat(float value)
    {
        Value = value;
    }

    public override string ToString()
    {
        return Value.ToString();
    }
}
