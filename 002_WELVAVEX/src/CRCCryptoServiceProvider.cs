using System;
using System.Security.Cryptography;
using ICSharpCode.SharpZipLib.Checksum;

/// <summary>
/// CRC-16 (the ARC/IBM form: reflected polynomial 0xA001, initial value 0) as a HashAlgorithm for
/// EncryptionUtility; the hash is the two CRC bytes, high byte first.
/// </summary>
public class CRC16CryptoServiceProvider : HashAlgorithm
{
	private ushort uCrc;

	public CRC16CryptoServiceProvider()
	{
		HashSizeValue = 16;
		Initialize();
	}

	public override void Initialize()
	{
		uCrc = 0;
	}

	protected override void HashCore(byte[] arrBuffer, int iOffset, int iCount)
	{
		for (int i = iOffset; i < iOffset + iCount; ++i)
		{
			uCrc ^= arrBuffer[i];
			for (int iBit = 0; iBit < 8; ++iBit)
				uCrc = (ushort)((uCrc & 1) != 0 ? (uCrc >> 1) ^ 0xA001 : uCrc >> 1);
		}
	}

	protected override byte[] HashFinal()
	{
		return new byte[] { (byte)(uCrc >> 8), (byte)uCrc };
	}
}

/// <summary>
/// CRC-32 (the zip form) as a HashAlgorithm for EncryptionUtility; the checksum itself comes from
/// SharpZipLib. The hash is the four CRC bytes, high byte first.
/// </summary>
public class CRC32CryptoServiceProvider : HashAlgorithm
{
	private Crc32 kCrc = new Crc32();

	public CRC32CryptoServiceProvider()
	{
		HashSizeValue = 32;
	}

	public override void Initialize()
	{
		kCrc.Reset();
	}

	protected override void HashCore(byte[] arrBuffer, int iOffset, int iCount)
	{
		kCrc.Update(new ArraySegment<byte>(arrBuffer, iOffset, iCount));
	}

	protected override byte[] HashFinal()
	{
		uint uValue = (uint)kCrc.Value;
		return new byte[] { (byte)(uValue >> 24), (byte)(uValue >> 16), (byte)(uValue >> 8), (byte)uValue };
	}
}
