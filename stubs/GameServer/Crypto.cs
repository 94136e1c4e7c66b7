// Stand-in for the game server and CDN: the request and reply encoding that the game's ConvertUtil uses
// (Rijndael with a 256-bit block, ECB, zero padding, UTF-8 text, web-safe Base64).
using System.Text;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Parameters;

static class Crypto
{
	public static byte[] Key = Array.Empty<byte>();

	static byte[] Run(bool encrypt, byte[] data)
	{
		var engine = new RijndaelEngine(256);
		engine.Init(encrypt, new KeyParameter(Key));
		int bs = engine.GetBlockSize();
		var buf = new byte[(data.Length + bs - 1) / bs * bs];
		Array.Copy(data, buf, data.Length);
		for (int i = 0; i < buf.Length; i += bs)
			engine.ProcessBlock(buf, i, buf, i);
		return buf;
	}

	public static string Decode(string s)
	{
		var bytes = Run(false, Convert.FromBase64String(s.Trim().Replace("-", "+").Replace("_", "/").Replace(",", "=")));
		int n = bytes.Length;
		while (n > 0 && bytes[n - 1] == 0) n--;
		return Encoding.UTF8.GetString(bytes, 0, n);
	}

	// The game keeps the zero padding in the decoded text, so the JSON is padded with spaces to whole blocks
	// first; the zero padding then adds nothing and the text ends in whitespace that JSON readers skip.
	public static string Encode(string s)
	{
		var bytes = Encoding.UTF8.GetBytes(s);
		var padded = new byte[(bytes.Length + 31) / 32 * 32];
		Array.Fill(padded, (byte)' ');
		Array.Copy(bytes, padded, bytes.Length);
		return Convert.ToBase64String(Run(true, padded)).Replace("+", "-").Replace("/", "_").Replace("=", ",");
	}
}
