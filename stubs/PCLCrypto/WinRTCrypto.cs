// Stands in for PCLCrypto (WinRTCrypto symmetric encryption): handed on to System.Security.Cryptography.
// AES-CBC-PKCS7 really encrypts and decrypts; with no IV given, a zero IV is used.
using System;
using System.Security.Cryptography;

namespace PCLCrypto
{
    /// <summary>
    /// PCLCrypto's enum also names DES, triple DES, RC2, RC4 and other AES modes, but only these
    /// four AES choices exist here; the engine runs the two that are not CBC as ECB.
    /// </summary>
    public enum SymmetricAlgorithm
    {
        AesCbc,
        AesCbcPkcs7,
        AesEcb,
        AesEcbPkcs7,
    }

    /// <summary>
    /// PCLCrypto's key interface also has KeySize and export methods, but this one only has
    /// Dispose, which here zeroes the key bytes that CreateSymmetricKey copied.
    /// </summary>
    public interface ICryptographicKey : IDisposable
    {
    }

    public interface ISymmetricKeyAlgorithmProvider
    {
        SymmetricAlgorithm Algorithm { get; }
        ICryptographicKey CreateSymmetricKey(byte[] keyMaterial);
    }

    public interface ISymmetricKeyAlgorithmProviderFactory
    {
        ISymmetricKeyAlgorithmProvider OpenAlgorithm(SymmetricAlgorithm algorithm);
    }

    public interface ICryptographicEngine
    {
        byte[] Encrypt(ICryptographicKey key, byte[] data, byte[] iv = null);
        byte[] Decrypt(ICryptographicKey key, byte[] data, byte[] iv = null);
    }

    public static class WinRTCrypto
    {
        public static ISymmetricKeyAlgorithmProviderFactory SymmetricKeyAlgorithmProvider { get; } = new SymmetricProviderFactory();

        public static ICryptographicEngine CryptographicEngine { get; } = new Engine();

        private sealed class SymmetricProviderFactory : ISymmetricKeyAlgorithmProviderFactory
        {
            public ISymmetricKeyAlgorithmProvider OpenAlgorithm(SymmetricAlgorithm algorithm) => new SymmetricProvider(algorithm);
        }

        private sealed class SymmetricProvider : ISymmetricKeyAlgorithmProvider
        {
            public SymmetricProvider(SymmetricAlgorithm algorithm) { Algorithm = algorithm; }

            public SymmetricAlgorithm Algorithm { get; }

            public ICryptographicKey CreateSymmetricKey(byte[] keyMaterial)
            {
                if (keyMaterial == null) throw new ArgumentNullException(nameof(keyMaterial));
                return new SymmetricKey(Algorithm, (byte[])keyMaterial.Clone());
            }
        }

        private sealed class SymmetricKey : ICryptographicKey
        {
            public SymmetricKey(SymmetricAlgorithm algorithm, byte[] material)
            {
                Algorithm = algorithm;
                Material = material;
            }

            public SymmetricAlgorithm Algorithm { get; }
            public byte[] Material { get; }

            public void Dispose() => Array.Clear(Material, 0, Material.Length);
        }

        private sealed class Engine : ICryptographicEngine
        {
            private static Aes Create(ICryptographicKey key, out SymmetricAlgorithm algorithm)
            {
                if (key is not SymmetricKey symmetric) throw new ArgumentException("Not a symmetric key of this provider.", nameof(key));
                algorithm = symmetric.Algorithm;
                var aes = Aes.Create();
                aes.Key = symmetric.Material;
                return aes;
            }

            private static PaddingMode Padding(SymmetricAlgorithm algorithm) =>
                algorithm == SymmetricAlgorithm.AesCbcPkcs7 || algorithm == SymmetricAlgorithm.AesEcbPkcs7 ? PaddingMode.PKCS7 : PaddingMode.None;

            private static bool IsCbc(SymmetricAlgorithm algorithm) =>
                algorithm == SymmetricAlgorithm.AesCbc || algorithm == SymmetricAlgorithm.AesCbcPkcs7;

            public byte[] Encrypt(ICryptographicKey key, byte[] data, byte[] iv = null)
            {
                if (data == null) throw new ArgumentNullException(nameof(data));
                using var aes = Create(key, out var algorithm);
                return IsCbc(algorithm)
                    ? aes.EncryptCbc(data, iv ?? new byte[16], Padding(algorithm))
                    : aes.EncryptEcb(data, Padding(algorithm));
            }

            public byte[] Decrypt(ICryptographicKey key, byte[] data, byte[] iv = null)
            {
                if (data == null) throw new ArgumentNullException(nameof(data));
                using var aes = Create(key, out var algorithm);
                return IsCbc(algorithm)
                    ? aes.DecryptCbc(data, iv ?? new byte[16], Padding(algorithm))
                    : aes.DecryptEcb(data, Padding(algorithm));
            }
        }
    }
}
