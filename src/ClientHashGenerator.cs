/*
 * Builds a hash as a byte array over an enumerator, delivering it through onFinish.
 */
using System;
using System.Collections;
using System.Security.Cryptography;

public interface ClientHashGenerator
{
    IEnumerator GenerateHash(Action<byte[]> onFinish);
}
