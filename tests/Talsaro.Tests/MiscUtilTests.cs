/*
 * Checks three shared helpers in one test. A deep copy must not share nested lists with its
 * source. String encryption must be repeatable and must decrypt with a DES key and IV folded from
 * the key text. The memory check must accept a known trigger and reject an undefined one.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using Talsaro.App.Common;
using Xunit;

namespace Talsaro.Tests
{
    public class MiscUtilTests
    {
        [Fact]
        public void DeepCopyEncryptAndMemoryCheck()
        {
            var source = new Dictionary<string, List<int>> { { "a", new List<int> { 1, 2 } } };
            // Adding to the copy's list below proves the inner List<int> was duplicated as well,
            // not just the dictionary.
            var copy = (Dictionary<string, List<int>>)DeepCopyUtil.DeepCopy(source);
            copy["a"].Add(3);
            Assert.Equal(new[] { 1, 2 }, source["a"]);

            // DES with the 8-byte key and IV folded from the key text
            string secret = Encryptor.EncryptString("パスワード");
            // Key and IV are fixed, so encrypting the same text twice gives the same Base64
            // string.
            Assert.Equal(secret, Encryptor.EncryptString("パスワード"));
            byte[] keyText = Encoding.UTF8.GetBytes("ENCRYPTION_KEY_PLACEHOLDER"), key = new byte[8];
            for (int i = 0; i < keyText.Length; i++)
            {
                // Each byte of the key text is XORed into slot i mod 8, so a text longer than
                // eight bytes wraps round: the byte at index 8 folds into key[0] with the byte at
                // index 0.
                key[i % 8] ^= keyText[i];
            }
            byte[] cipher = Convert.FromBase64String(secret);
            byte[] plain = new DESCryptoServiceProvider { Key = key, IV = key }.CreateDecryptor().TransformFinalBlock(cipher, 0, cipher.Length);
            Assert.Equal("パスワード", Encoding.UTF8.GetString(plain));
            Assert.Null(Encryptor.EncryptString(null));

            Assert.True(MemoryUtil.CheckMemory(MemoryUtil.MEMORY_CHECK_TRIGGER.HISTORICAL));
            // 99 is cast to the enum without being a defined member, which exercises the
            // unknown-trigger path.
            Assert.False(MemoryUtil.CheckMemory((MemoryUtil.MEMORY_CHECK_TRIGGER)99));
        }
    }
}
