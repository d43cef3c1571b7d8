using System.Buffers;

namespace Valnevia.Hawk.Connections;

public class DataBuffer : IDisposable
{
    public byte[] Data;

    public int Length;

    /// <summary>
    /// The rented array may be longer than requested, so Length, not Data.Length, marks the valid
    /// bytes.
    /// </summary>
    public DataBuffer(int length)
    {
        Data = ArrayPool<byte>.Shared.Rent(length);
        Length = length;
    }

    /// <summary>
    /// Whatever array is passed here is still handed to the shared pool on Dispose.
    /// </summary>
    public DataBuffer(byte[] data, int length)
    {
        Data = data;
        Length = length;
    }

    public void Dispose()
    {
        GC.SuppressFinalize(this);
        if (Data != null)
        {
            ArrayPool<byte>.Shared.Return(Data, false);
        }
    }
}
