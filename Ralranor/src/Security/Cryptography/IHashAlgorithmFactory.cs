namespace Ralranor.Security.Cryptography
{
    /// <summary>
    /// Creates instances of a hash algorithm.
    /// </summary>
    public interface IHashAlgorithmFactory
    {
        HashAlgorithm Create();
    }
}
