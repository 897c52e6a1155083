using System.Security.Cryptography;

namespace PVCDongleClassLibrary
{
    /// <summary>
    /// DES cipher of one 8-byte block with an 8-byte key (ECB, no padding).
    /// </summary>
    public class ClassPVCDES
    {
        public void DES(byte[] input, ref byte[] output, byte[] key, bool encrypt)
        {
            using (DES des = System.Security.Cryptography.DES.Create())
            {
                des.Mode = CipherMode.ECB;
                des.Padding = PaddingMode.None;
                des.Key = key;
                ICryptoTransform transform = encrypt ? des.CreateEncryptor() : des.CreateDecryptor();
                transform.TransformBlock(input, 0, 8, output, 0);
            }
        }
    }
}
