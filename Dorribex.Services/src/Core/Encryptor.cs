using System;
using System.IO;
using System.Security.Cryptography;
using Dorribex.Services.Core.EF;
using Dorribex.Services.Core.Model;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Encodings;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.OpenSsl;

namespace Dorribex.Services.Core
{
    /// <summary>
    /// Writes a session's data file (SessionFileRepository.GetSessionDataFilePath), created or
    /// truncated, encrypted for the holder of the private key that belongs to the given PEM
    /// public key. File format:
    /// <list type="number">
    /// <item>4 bytes: length N of the next field, Int32 little-endian (256 for a 2048-bit key);</item>
    /// <item>N bytes: RSA-OAEP (SHA-1, MGF1 SHA-1) encryption of the 32-byte AES key followed by
    /// the 16-byte IV;</item>
    /// <item>the rest: AES-256-CBC with PKCS7 padding over every chunk passed to Encrypt, in
    /// order.</item>
    /// </list>
    /// Key and IV are random for each file.
    /// </summary>
    public class Encryptor : IDisposable
    {
        private readonly Aes _aes;
        private readonly CryptoStream _cryptoStream;

        public Encryptor(Session session, string publicKeyPemPath)
        {
            AsymmetricKeyParameter publicKey;
            using (StreamReader reader = File.OpenText(publicKeyPemPath))
            {
                publicKey = (AsymmetricKeyParameter)new PemReader(reader).ReadObject();
            }

            _aes = Aes.Create();
            _aes.KeySize = 256;
            _aes.Mode = CipherMode.CBC;
            _aes.Padding = PaddingMode.PKCS7;
            _aes.GenerateKey();
            _aes.GenerateIV();

            byte[] keyAndIv = new byte[_aes.Key.Length + _aes.IV.Length];
            Buffer.BlockCopy(_aes.Key, 0, keyAndIv, 0, _aes.Key.Length);
            Buffer.BlockCopy(_aes.IV, 0, keyAndIv, _aes.Key.Length, _aes.IV.Length);
            OaepEncoding rsa = new OaepEncoding(new RsaEngine());
            rsa.Init(true, publicKey);
            byte[] encryptedKey = rsa.ProcessBlock(keyAndIv, 0, keyAndIv.Length);

            string path = new SessionFileRepository().GetSessionDataFilePath(session);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            FileStream file = new FileStream(path, FileMode.Create, FileAccess.Write);
            file.Write(BitConverter.GetBytes(encryptedKey.Length), 0, 4);
            file.Write(encryptedKey, 0, encryptedKey.Length);
            _cryptoStream = new CryptoStream(file, _aes.CreateEncryptor(), CryptoStreamMode.Write);
        }

        public void Encrypt(byte[] chunk)
        {
            _cryptoStream.Write(chunk, 0, chunk.Length);
        }

        /// <summary>
        /// Writes the last, padded block. Call once, after the last chunk.
        /// </summary>
        public void Final()
        {
            _cryptoStream.FlushFinalBlock();
        }

        /// <summary>
        /// Closes the file, also when Final was not called (after a cancel or an error).
        /// </summary>
        public void Dispose()
        {
            _cryptoStream.Dispose();
            _aes.Dispose();
        }
    }
}
