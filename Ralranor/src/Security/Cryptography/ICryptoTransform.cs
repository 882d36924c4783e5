namespace Ralranor.Security.Cryptography
{
    /// <summary>
    /// A transform that works on blocks of bytes and finishes with a final block.
    /// </summary>
    public interface ICryptoTransform
    {
        int InputBlockSize { get; }

        int OutputBlockSize { get; }

        int TransformBlock(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset);

        byte[] TransformFinalBlock();
    }

    /// <summary>
    /// A transform that can be set back to its start.
    /// </summary>
    public interface ICryptoTransformResettable : ICryptoTransform
    {
        void Reset();
    }
}
