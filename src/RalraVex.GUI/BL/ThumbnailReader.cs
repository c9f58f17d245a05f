/*
 * Extracts the preview image embedded in a DWG file. GetBitmap jumps to the address stored at
 * 0x0D, checks the 16-byte sentinel, then reads entries until one holds PNG or BMP data. BMP data
 * first gets a file header from WithFileHeader so that WPF can decode it.
 */
using System.IO;
using System.Windows.Media.Imaging;

namespace RalraVex.BL.DwgUtilities;

public static class ThumbnailReader
{
    private static readonly byte[] Sentinel =
        [0x1F, 0x25, 0x6D, 0x07, 0xD4, 0x36, 0x28, 0x28, 0x9D, 0x57, 0xCA, 0x3F, 0x9D, 0x44, 0x10, 0x2B];

    private const byte BmpCode = 2;
    private const byte PngCode = 6;

    /// <summary>
    /// The preview image that a DWG file carries, or null when it has none in PNG or BMP.
    /// </summary>
    public static BitmapSource? GetBitmap(string path)
    {
        using var reader = new BinaryReader(File.OpenRead(path));
        // 0x11 is 0x0D plus the four bytes of the address read there.
        if (reader.BaseStream.Length < 0x11) return null;
        reader.BaseStream.Position = 0x0D;
        reader.BaseStream.Position = reader.ReadUInt32();
        if (!reader.ReadBytes(Sentinel.Length).SequenceEqual(Sentinel)) return null;
        reader.ReadUInt32(); // overall size
        int count = reader.ReadByte();
        byte[]? image = null;
        for (int i = 0; i < count && image == null; i++)
        {
            // Each entry is a code byte, a start and a size; entries with other codes are skipped
            // and reading moves on to the next one.
            byte code = reader.ReadByte();
            uint start = reader.ReadUInt32();
            int size = reader.ReadInt32();
            if (code != PngCode && code != BmpCode) continue;
            reader.BaseStream.Position = start;
            image = code == PngCode ? reader.ReadBytes(size) : WithFileHeader(reader.ReadBytes(size));
        }
        if (image == null) return null;

        var bitmap = BitmapFrame.Create(new MemoryStream(image), BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
        // OnLoad reads the stream fully before it is dropped, and freezing lets other threads use
        // the bitmap.
        bitmap.Freeze();
        return bitmap;
    }

    /// <summary>
    /// Puts the 14-byte file header in front of a device-independent bitmap.
    /// </summary>
    private static byte[] WithFileHeader(byte[] dib)
    {
        int headerSize = BitConverter.ToInt32(dib, 0);
        int bitCount = BitConverter.ToInt16(dib, 14);
        int colorsUsed = BitConverter.ToInt32(dib, 32);
        // Example: 8 bits with colorsUsed 0 give 256 colours, or 1024 bytes, so with a 40-byte
        // header the pixels start at 14+40+1024 = 1078.
        int paletteSize = (colorsUsed != 0 ? colorsUsed : bitCount <= 8 ? 1 << bitCount : 0) * 4;
        var file = new byte[14 + dib.Length];
        file[0] = (byte)'B';
        file[1] = (byte)'M';
        BitConverter.GetBytes(file.Length).CopyTo(file, 2);
        BitConverter.GetBytes(14 + headerSize + paletteSize).CopyTo(file, 10);
        dib.CopyTo(file, 14);
        return file;
    }
}
