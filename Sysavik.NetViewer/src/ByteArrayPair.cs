/// <summary>
/// Пара байтовых массивов
/// </summary>
internal sealed class ByteArrayPair {
    /// <summary>
    /// Both arrays are stored as given, without copying; changes the caller makes to them later are
    /// seen through the getters.
    /// </summary>
    private readonly byte[] firstData;
    private readonly byte[] secondData;

    /// <summary>
    /// Конструктор
    /// </summary>
    /// <param name="first">Первый массив</param>
    /// <param name="second">Второй массив</param>
    public ByteArrayPair(byte[] first, byte[] second) {
        firstData = first;
        secondData = second;
    }

    public byte[] GetFirstBytes() { return firstData; }

    public byte[] GetSecondBytes() { return secondData; }
}
