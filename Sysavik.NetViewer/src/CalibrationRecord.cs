/*
 * Holds three handles, named primary, secondary and extra, and moves them to and from a binary
 * stream in one fixed order. WriteState writes the format number first and then each handle
 * through Serializer.tci. ReadState reads back exactly three values through Serializer.tch, in the
 * same order, and reads no format number itself.
 */
using System.IO;

/// <summary>
/// The attribute carries the same number that FormatId returns, and WriteState writes that number
/// at the start of the record.
/// </summary>
[TypeCodeAttribute(986597452)]
internal sealed class CalibrationRecord : RecordBase {
    private RecordHandle primary;

    private RecordHandle secondary;

    private ExtraHandle extra;

    public override int FormatId() {
        return 986597452;
    }

    /// <summary>
    /// Получает первичную запись
    /// </summary>
    public RecordHandle GetPrimary() {
        return primary;
    }

    /// <summary>
    /// Задает первичную запись
    /// </summary>
    public void SetPrimary(RecordHandle value) {
        primary = value;
    }

    /// <summary>
    /// Получает вторичную запись
    /// </summary>
    public RecordHandle GetSecondary() {
        return secondary;
    }

    /// <summary>
    /// Задает вторичную запись
    /// </summary>
    public void SetSecondary(RecordHandle value) {
        secondary = value;
    }

    /// <summary>
    /// Получает дополнительные данные
    /// </summary>
    public ExtraHandle GetExtra() {
        return extra;
    }

    /// <summary>
    /// Задает дополнительные данные
    /// </summary>
    public void SetExtra(ExtraHandle value) {
        extra = value;
    }

    public void ClearState() {
    }

    /// <summary>
    /// The order here must match WriteState. Each cast fails if Serializer.tch returns an object of
    /// a different type.
    /// </summary>
    public override void ReadState(BinaryReader reader) {
        SetPrimary((RecordHandle)Serializer.tch(reader));
        SetSecondary((RecordHandle)Serializer.tch(reader));
        SetExtra((ExtraHandle)Serializer.tch(reader));
    }

    public override void WriteState(BinaryWriter writer) {
        CalibrationRecord current = this;
        writer.Write(current.FormatId());
        Serializer.tci(GetPrimary(), writer);
        Serializer.tci(GetSecondary(), writer);
        Serializer.tci(GetExtra(), writer);
    }
}
