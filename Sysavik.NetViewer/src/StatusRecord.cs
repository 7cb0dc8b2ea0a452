/*
 * Holds a content handle and an enabled flag. WriteState writes the format number and then the
 * payload through Serializer.tci, and ReadState reads back only the payload. The flag is not
 * written by WriteState: it is set only by SetEnabled or by ReadEnabled, which reads it through
 * BoolIO.aaof.
 */
using System.IO;

/// <summary>
/// The attribute carries the same number that FormatId returns.
/// </summary>
[TypeCodeAttribute(858475004)]
internal sealed class StatusRecord : StateBase {
    private ContentHandle data;

    private bool isEnabled;

    public override int FormatId() {
        return 858475004;
    }

    /// <summary>
    /// Получает содержимое
    /// </summary>
    public ContentHandle GetPayload() {
        return data;
    }

    /// <summary>
    /// Задает содержимое
    /// </summary>
    public void SetPayload(ContentHandle value) {
        data = value;
    }

    /// <summary>
    /// Получает признак включения
    /// </summary>
    public bool GetEnabled() {
        return isEnabled;
    }

    /// <summary>
    /// Задает признак включения
    /// </summary>
    public void SetEnabled(bool value) {
        isEnabled = value;
    }

    public void Reset() {
    }

    public override void ReadState(BinaryReader reader) {
        SetPayload((ContentHandle)Serializer.tch(reader));
    }

    public override void WriteState(BinaryWriter writer) {
        StatusRecord current = this;
        writer.Write(current.FormatId());
        Serializer.tci(GetPayload(), writer);
    }

    /// <summary>
    /// Restoring both the payload and the flag takes both ReadState and this method.
    /// </summary>
    public override void ReadEnabled(BinaryReader reader) {
        SetEnabled(BoolIO.aaof(reader));
    }
}
