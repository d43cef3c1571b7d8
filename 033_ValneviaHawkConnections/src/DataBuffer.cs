using System.Buffers;

namespace Valnevia.Hawk.Connections;

public class DataBuffer : IDisposable
{
    public byte[] Data;

    public int Length;

    private bool _rented;

    /// <summary>
    /// The rented array may be longer than requested, so Length, not Data.Length, marks the valid
    /// bytes.
    /// </summary>
    public DataBuffer(int length)
    {
        Data = ArrayPool<byte>.Shared.Rent(length);
        _rented = true;
        Length = length;
    }

    /// <summary>
    /// The array passed here stays with the caller and is not handed to the shared pool on Dispose.
    /// </summary>
    public DataBuffer(byte[] data, int length)
    {
        Data = data;
        Length = length;
    }

    public void Dispose()
    {
        GC.SuppressFinalize(this);
        if (_rented && Data != null)
        {
            _rented = false;
            ArrayPool<byte>.Shared.Return(Data, false);
        }
    }
}
