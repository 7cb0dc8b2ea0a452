/*
 * Reads or writes one 32-bit integer through BinaryReader and BinaryWriter.
 */
using System.IO;

internal sealed class Int32Codec
{
	public static int ReadInt(BinaryReader reader)
	{
		return reader.ReadInt32();
	}

	public static void WriteInt(int value, BinaryWriter writer)
	{
		writer.Write(value);
	}
}
