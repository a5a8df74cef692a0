/*
 * Enumerations that describe a JSON value's kind and the width and signedness of a number.
 */
namespace YMMJSONUtils
{
    public enum FloatSize
    {
        Double = 0,
        Single = 1
    }

    /// <summary>
    /// Entries run from widest to narrowest, with each unsigned size just before its signed one.
    /// </summary>
    public enum IntegerSize
    {
        UInt64 = 0,
        Int64 = 1,
        UInt32 = 2,
        Int32 = 3,
        UInt16 = 4,
        Int16 = 5,
        UInt8 = 6,
        Int8 = 7
    }

    public enum JObjectKind
    {
        Object = 0,
        Array = 1,
        String = 2,
        Number = 3,
        Boolean = 4,
        Null = 5
    }
}
