/*
 * Value type pairing a flat and a percentage NumberSuperValue with an int logType. Adding or
 * subtracting combines the numbers field by field, and equality compares all three fields.
 */
using HotfixScript.Runtime;

namespace HotfixScript
{
public struct PropertyValue
{
    public NumberSuperValue value;
    public NumberSuperValue valuePer;
    /// <summary>
    /// Both + and - join logType with bitwise OR, so it behaves as a set of flags: logType 1 minus
    /// logType 2 gives 3, not a removed flag.
    /// </summary>
    public int logType;

    public PropertyValue(NumberSuperValue value, NumberSuperValue valuePer, int logType)
    {
        this.value = value;
        this.valuePer = valuePer;
        this.logType = logType;
    }

    public override bool Equals(object obj)
    {
        if (obj is PropertyValue)
        {
            PropertyValue other = (PropertyValue) obj;
            return (this.value == other.value && this.valuePer == other.valuePer && this.logType == other.logType);
        }

        return false;
    }

    public override int GetHashCode()
    {
        // Mixes the three fields with a fixed multiplier, so values equal under == hash alike,
        // provided NumberSuperValue's own hash agrees with its equality.
        return (((unchecked(-1839846716 * -1521134295) + this.value.GetHashCode()) * -1521134295 + this.valuePer.GetHashCode()) *
                -1521134295 + this.logType.GetHashCode());
    }

    public static PropertyValue operator +(PropertyValue a, PropertyValue b)
    {
        return (new PropertyValue(a.value + b.value, a.valuePer + b.valuePer, a.logType | b.logType));
    }


    public static PropertyValue operator -(PropertyValue a, PropertyValue b)
    {
        return (new PropertyValue(a.value - b.value, a.valuePer - b.valuePer, a.logType | b.logType));
    }


    public static bool operator ==(PropertyValue a, PropertyValue b)
    {
        return (a.value == b.value && a.valuePer == b.valuePer && a.logType == b.logType);
    }


    public static bool operator !=(PropertyValue a, PropertyValue b)
    {
        return (a.value != b.value || a.valuePer != b.valuePer || a.logType != b.logType);
    }
}
}
