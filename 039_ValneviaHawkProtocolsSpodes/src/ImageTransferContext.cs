/*
 * Prepares an image stream for DLMS image transfer and passes each step to the Gurux image
 * transfer object. The constructor checksums the stream and builds a five-byte identifier from the
 * type byte and that checksum. The transfer payload is a four-byte length, the stream content,
 * then the four-byte checksum. GenerateImageBlocks must run before ImageOneBlockTransfer, which
 * sends the block at NextBlockNumber; callers advance that index with IncrementNextBlockNumber.
 */
using System.Buffers;
using Gurux.DLMS;
using Gurux.DLMS.Enums;
using Gurux.DLMS.Objects;
using System.Linq;
using Gurux.DLMS.Objects.Enums;

namespace Valnevia.Hawk.Protocols.Spodes;

internal sealed class ImageTransferContext
{
    private readonly int _imageSize;
    private readonly byte[] _imageId;
    private readonly byte[] _imageSignature;
    private static readonly uint[] _crcTable =
    [
        /*00*/ 0,/*01*/ 0x77073096,/*02*/ 0xee0e612c,/*03*/ 0x990951ba,/*04*/ 0x076dc419,/*05*/ 0x706af48f,/*06*/ 0xe963a535,/*07*/ 0x9e6495a3,
        /*08*/ 0x0edb8832,/*09*/ 0x79dcb8a4,/*0a*/ 0xe0d5e91e,/*0b*/ 0x97d2d988,/*0c*/ 0x09b64c2b,/*0d*/ 0x7eb17cbd,/*0e*/ 0xe7b82d07,/*0f*/ 0x90bf1d91,
        /*10*/ 0,/*11*/ 0x1db71064,/*12*/ 0x3b6e20c8,/*13*/ 0x26d930ac,/*14*/ 0x76dc4190,/*15*/ 0x6b6b51f4,/*16*/ 0x4db26158,/*17*/ 0x5005713c,
        /*18*/ 0xedb88320,/*19*/ 0xf00f9344,/*1a*/ 0xd6d6a3e8,/*1b*/ 0xcb61b38c,/*1c*/ 0x9b64c2b0,/*1d*/ 0x86d3d2d4,/*1e*/ 0xa00ae278,/*1f*/ 0xbdbdf21c
    ];

    private long _imageBlockCount;
    private byte[][]? _imageBlocks;
    private readonly GXDLMSClient _client;
    private readonly GXDLMSImageTransfer _imageObject;
    private readonly Stream _imageContent;
    private readonly int _imageType;

    public ImageTransferContext(GXDLMSClient client, GXDLMSImageTransfer imageObject, Stream imageContent, int imageType)
    {
        _client = client;
        _imageObject = imageObject;
        _imageContent = imageContent;
        _imageType = imageType;
        // The payload size is the stream length plus a four-byte length prefix and a four-byte
        // checksum suffix, so a 100-byte stream gives 108.
        _imageSize = (int)imageContent.Length + 4 + 4;
        uint signature = CRC32Valnevia(imageContent);
        _imageSignature = BitConverter.GetBytes(signature);
        // Byte 0 holds the image type, and bytes 1 to 4 receive the checksum bytes copied on the
        // next line.
        _imageId = [(byte)imageType, default, default, default, default];
        _imageSignature.CopyTo(_imageId, 1);
    }

    public long GetImageBlockCount()
    {
        // Returns the count stored by GenerateImageBlocks when there is one; otherwise it computes
        // the count from the sizes without storing it.
        if (_imageBlockCount != 0L)
        {
            return _imageBlockCount;
        }
        uint imageBlockSize = ImageBlockSize;
        if (_imageObject == null || _imageSize == 0 || imageBlockSize == 0)
        {
            return 0L;
        }
        // Ceiling division: 108 bytes with a block size of 50 gives 2, and the remainder of 8
        // raises it to 3.
        long num = _imageSize / imageBlockSize;
        if (_imageSize % imageBlockSize != 0)
        {
            num++;
        }
        return num;
    }

    /// <inheritdoc cref="GXDLMSImageTransfer.CheckImageInfo"/>
    public bool CheckImageInfo(bool start)
    {
        GXDLMSImageActivateInfo[] imageActivateInfo = _imageObject.ImageActivateInfo;
        // An entry matches when its size and identifier agree; when start is true, the signature
        // is not compared.
        if (imageActivateInfo.Any(it =>
            (long)it.Size == _imageSize
            && it.Identification!.SequenceEqual(_imageId)
            && (start || it.Signature!.SequenceEqual(_imageSignature))))
        {
            return true;
        }
        return false;
    }

    public void GenerateImageBlocks()
    {
        if (_imageBlocks != null)
        {
            return;
        }
        // The rented buffer may be longer than _imageSize, so only the first _imageSize bytes are
        // sliced for block generation.
        byte[] imageBytes = ArrayPool<byte>.Shared.Rent(_imageSize);
        try
        {
            // Bytes 0 to 3 take the payload size in machine byte order, the content follows, and
            // the checksum fills the last four bytes.
            BitConverter.TryWriteBytes(imageBytes, _imageSize);
            // Reads from the stream's current position, which the checksum routine restored after
            // its own pass.
            _imageContent.ReadExactly(imageBytes.AsSpan(4, (int)_imageContent.Length));
            _imageSignature.CopyTo(imageBytes, _imageContent.Length + 4);
            _imageBlocks = _imageObject.GetImageBlocks(imageBytes.AsSpan(0, _imageSize));
            _imageBlockCount = _imageBlocks.Length;
        }
        finally
        {
            ArrayPool<byte>.Shared.Return(imageBytes);
        }
    }

    public byte[][] ImageTransferInitiateRequest() => _imageObject.ImageTransferInitiate(_client, _imageId, _imageSize);

    /// <summary>
    /// Indexes the generated blocks by NextBlockNumber; if GenerateImageBlocks has not run, null is
    /// passed.
    /// </summary>
    public byte[][] ImageOneBlockTransfer() => _imageObject.ImageOneBlockTransfer(_client, _imageBlocks?[NextBlockNumber]);

    public byte[][] ImageVerify() => _imageObject.ImageVerify(_client);

    public byte[][] ImageActivate() => _imageObject.ImageActivate(_client);

    public uint ImageBlockSize => _imageObject.ImageBlockSize;

    public bool ImageTransferEnabled => _imageObject.ImageTransferEnabled;

    public long ImageFirstNotTransferredBlockNumber => _imageObject.ImageFirstNotTransferredBlockNumber;

    public long NextBlockNumber { get; set; }

    public ImageTransferStatus ImageTransferStatus => _imageObject.ImageTransferStatus;

    public long IncrementNextBlockNumber() => ++NextBlockNumber;

    public int ImageBlockCount => _imageBlocks?.Length ?? 0;

    /// <summary>
    /// Uses NextBlockNumber + 1, so 4 blocks at index 1 give 0.5; the result is a fraction, not a
    /// percentage.
    /// </summary>
    public double PercentCompleted => ImageBlockCount == 0 ? 0 : (double)(NextBlockNumber + 1L) / ImageBlockCount;

    private static uint CRC32Valnevia(Stream stream)
    {
        int x;
        uint result = 0xFFFFFFFF;
        Span<byte> sizeBytes = stackalloc byte[4];
        // The checksum first covers the same length prefix that GenerateImageBlocks writes, then
        // the stream bytes, but not the checksum itself.
        BitConverter.TryWriteBytes(sizeBytes, (int)stream.Length + 4 + 4);
        foreach (byte b in sizeBytes)
        {
            uint v1 = result ^ b;
            // Each byte takes two table lookups: the low nibble indexes entries 0 to 15, and the
            // high nibble indexes entries 16 to 31.
            result = _crcTable[v1 & 0xF] ^ _crcTable[16 + ((v1 >> 4) & 0xF)] ^ (result >> 8);
        }

        long pos = stream.Position;
        while ((x = stream.ReadByte()) != -1)
        {
            uint v1 = result ^ (byte)x;
            result = _crcTable[v1 & 0xF] ^ _crcTable[16 + ((v1 >> 4) & 0xF)] ^ (result >> 8);
        }

        // Restoring the position lets GenerateImageBlocks read the content again from the same
        // starting point.
        stream.Position = pos;
        // Inverts the register, which started with all bits set.
        return ~result;
    }
}
