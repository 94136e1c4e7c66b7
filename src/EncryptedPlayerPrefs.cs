/*
 * Wraps PlayerPrefs so each value gets a companion entry, named by the key plus encKeySuffix,
 * holding an MD5 digest of the key, a type name, privateKey, udi and the value's text. Setters
 * write the value and then the digest; getters need both entries and a matching digest and
 * otherwise return the default, so a value changed outside this class or saved under another udi
 * reads as missing. Arrays are packed into one Base64-based string through static fields that
 * PrepareBytes resets before each encode or decode.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public class EncryptedPlayerPrefs
{
	// 端末固有のキー
	static string privateKey = "PRIVATE_KEY_PLACEHOLDER";

	// 端末固有の識別子
	private static string udi = DeviceService.GetUniqueIdentifier();
	/// <summary>
	/// Appended to a key, after an underscore, to name the entry that holds that key's digest.
	/// </summary>
	static string encKeySuffix = "dbl_u5";

	// キーが存在するか？
	public static bool HasKey(string _key)
	{
		// Both the value and its digest entry must exist; a key set only through PlayerPrefs is
		// not seen here.
		return PlayerPrefs.HasKey(_key) && PlayerPrefs.HasKey(string.Format("{0}_{1}", _key, encKeySuffix));
	}

	// キーの削除
	public static void DeleteKey(string _key)
	{
		// Removes the digest entry too, so no orphaned digest stays behind.
		PlayerPrefs.DeleteKey(_key);
		PlayerPrefs.DeleteKey(string.Format("{0}_{1}", _key, encKeySuffix));
	}

	// 全て削除
	public static void DeleteAll()
	{
		// PlayerPrefs.DeleteAll clears every PlayerPrefs entry, including ones not written through
		// this class.
		PlayerPrefs.DeleteAll();
	}

	// string
	/*! string値の取得
	 * @param[in] _key PlayerPrefsのキー
	 * @return 取得した値。キーが存在しない場合、空白を返す
	 */
	public static string GetString(string _key)
	{
		return GetString(_key, string.Empty);
	}

	/*! string値の取得
	 * @param[in] _key PlayerPrefsのキー
	 * @param[in] _default 存在しない場合、返す初期値
	 * @return 取得した値。キーが存在しない場合、指定した初期値を返す
	 */
	public static string GetString(string _key, string _default)
	{
		if (!HasKey(_key))
		{
			return _default;
		}

		string val = PlayerPrefs.GetString(_key);
		// The type name is part of the digest, so a value saved by SetInt under the same key fails
		// this check and the default is returned.
		if (!CheckEncryption(_key, "string", val.ToString()))
		{
			return _default;
		}
		else
		{
			return val;
		}
	}

	/*! string値の保存
	 * @param[in] _key PlayerPrefsのキー
	 * @param[in] _val 保存する値
	 * @return 保存した値
	 */
	public static string SetString(string _key, string _val)
	{
		PlayerPrefs.SetString(_key, _val);

		// Save encryption
		SaveEncryption(_key, "string", _val);

		return _val;
	}

	// int
	/*! int値の取得
	 * @param[in] _key PlayerPrefsのキー
	 * @return 取得した値。キーが存在しない場合、0を返す
	 */
	public static int GetInt(string _key)
	{
		return GetInt(_key, 0);
	}

	/*! int値の取得
	 * @param[in] _key PlayerPrefsのキー
	 * @param[in] _default 存在しない場合、返す初期値
	 * @return 取得した値。キーが存在しない場合、指定した初期値を返す
	 */
	public static int GetInt(string _key, int _default)
	{
		if (!HasKey(_key))
		{
			return _default;
		}

		int val = PlayerPrefs.GetInt(_key);
		if (!CheckEncryption(_key, "int", val.ToString()))
		{
			return _default;
		}
		else
		{
			return val;
		}
	}

	/*! int値の保存
	 * @param[in] _key PlayerPrefsのキー
	 * @param[in] _val 保存する値
	 * @return 保存した値
	 */
	public static int SetInt(string _key, int _val)
	{
		PlayerPrefs.SetInt(_key, _val);

		// Save encryption
		SaveEncryption(_key, "int", _val.ToString());

		return _val;
	}

	// float
	/*! float値の取得
	 * @param[in] _key PlayerPrefsのキー
	 * @return 取得した値。キーが存在しない場合、0を返す
	 */
	public static float GetFloat(string _key)
	{
		return GetFloat(_key, 0f);
	}

	/*! float値の取得
	 * @param[in] _key PlayerPrefsのキー
	 * @param[in] _default 存在しない場合、返す初期値
	 * @return 取得した値。キーが存在しない場合、指定した初期値を返す
	 */
	public static float GetFloat(string _key, float _default)
	{
		if (!HasKey(_key))
		{
			return _default;
		}

		float val = PlayerPrefs.GetFloat(_key);
		if (!CheckEncryption(_key, "float", val.ToString()))
		{
			return _default;
		}
		else
		{
			return val;
		}
	}

	/*! float値の保存
	 * @param[in] _key PlayerPrefsのキー
	 * @param[in] _val 保存する値
	 * @return 保存した値
	 */
	public static float SetFloat(string _key, float _val)
	{
		PlayerPrefs.SetFloat(_key, _val);

		// Save encryption
		SaveEncryption(_key, "float", _val.ToString());

		return _val;
	}

	// bool
	/*! bool値の取得
	 * @param[in] _key PlayerPrefsのキー
	 * @return 取得した値。キーが存在しない場合、falseを返す
	 */
	public static bool GetBool(string _key)
	{
		return GetBool(_key, false);
	}

	/*! bool値の取得
	 * @param[in] _key PlayerPrefsのキー
	 * @param[in] _default 存在しない場合、返す初期値
	 * @return 取得した値。キーが存在しない場合、指定した初期値を返す
	 */
	public static bool GetBool(string _key, bool _default)
	{
		if (!HasKey(_key))
		{
			return _default;
		}

		// Goes through GetInt with the default mapped to 1 or 0, so a failed digest check still
		// yields _default; only a stored 1 reads as true.
		return GetInt(_key, _default ? 1 : 0) == 1;
	}

	/*! bool値の保存
	 * @param[in] _key PlayerPrefsのキー
	 * @param[in] _val 保存する値
	 * @return 保存した値
	 */
	public static bool SetBool(string _key, bool _val)
	{
		SetInt(_key, _val ? 1 : 0);

		return _val;
	}

	// String[]
	/*! string配列の取得
	* @param[in] _key PlayerPrefsのキー
	* @return 取得した値。キーが存在しない場合、空の配列を返す
	*/
	public static string[] GetStringArray(string _key)
	{
		if (HasKey(_key))
		{
			string savedString = GetString(_key);

			// The header is Base64 of at least one byte, so at least four characters; a '|' that
			// is missing or before position 4 marks corruption, which is also where a failed
			// digest check lands, since GetString then returns an empty string.
			int index = savedString.IndexOf('|');
			if (index < 4)
			{
				Debug.LogError("Corrupt preference file for " + _key);
				return new string[0];
			}

			// Byte 0 is the type tag and each later byte is one string's length; PrepareBytes sets
			// idx to 1 to skip the tag.
			byte[] dataTypeArray = Convert.FromBase64String(savedString.Substring(0, index));
			PrepareBytes();

			// One string per byte after the tag: a 4-byte header gives 3 strings.
			int count = dataTypeArray.Length - 1;
			string[] stringArray = new string[count];

			int offset = index + 1;
			for (int i = 0; i < count; i++)
			{
				int stringLength = dataTypeArray[idx++];

				if (offset + stringLength > savedString.Length)
				{
					Debug.LogError("Corrupt preference file for " + _key);
					return new string[0];
				}

				stringArray[i] = savedString.Substring(offset, stringLength);
				offset += stringLength;
			}
			return stringArray;
		}
		else
		{
			return new string[0];
		}
	}

	/*! string配列の取得
	* @param[in] _key PlayerPrefsのキー
	* @param[in] _default 存在しない場合、返す初期値
	* @param[in] _size 存在しない場合、_defaultで初期化された_size分だけ配列を作る
	* @return 取得した値。キーが存在しない場合、指定した初期値を返す
	*/
	public static string[] GetStringArray(string _key, string _default, int _size)
	{
		if (HasKey(_key))
		{
			return GetStringArray(_key);
		}

		string[] values = new string[_size];
		for (int i = 0; i < _size; i++)
		{
			values[i] = _default;
		}
		return values;
	}

	/*! string配列の保存
	 * @param[in] _key PlayerPrefsのキー
	 * @param[in] _val 保存する値
	 * @return 保存した値
	 */
	public static string[] SetStringArray(string _key, string[] _val)
	{
		byte[] dataTypeArray = new byte[_val.Length + 1];
		dataTypeArray[0] = Convert.ToByte(ArrayType.String);
		PrepareBytes();
		for (int i = 0; i < _val.Length; i++)
		{
			// Null entries are replaced by empty strings in the caller's own array, which is also
			// the array returned.
			if (string.IsNullOrEmpty(_val[i]))
			{
				_val[i] = string.Empty;
			}

			dataTypeArray[idx++] = BitConverter.GetBytes(_val[i].Length)[0];
		}

		// Saves "header|text" through SetString, so the whole record gets one digest under the
		// "string" type; the strings need no separator because the header lengths split them.
		SetString(_key, string.Format("{0}|{1}", Convert.ToBase64String(dataTypeArray), String.Join(string.Empty, _val)));

		return _val;
	}

	// Int[]
	/*! int配列の取得
	* @param[in] _key PlayerPrefsのキー
	* @return 取得した値。キーが存在しない場合、空の配列を返す
	*/
	public static int[] GetIntArray(string _key)
	{
		if (HasKey(_key))
		{
			byte[] bytes = Convert.FromBase64String(GetString(_key));
			int numBytes = 1;

			// After the tag byte the rest must be whole 4-byte values: 13 bytes pass and hold 3
			// values, 12 bytes fail.
			if ((bytes.Length - 1) % (numBytes * 4) != 0)
			{
				Debug.LogError("Corrupt preference file for " + _key);
				return new int[0];
			}

			PrepareBytes();
			int count = (bytes.Length - 1) / (numBytes * 4);
			List<int> values = new List<int>();

			for (int i = 0; i < count; i++)
			{
				// Each call reads the 4 bytes at idx and advances idx by 4, so the loop walks the
				// values in order.
				values.Add(ConvertBytesToInt32(bytes));
			}

			return values.ToArray();
		}
		else
		{
			return new int[0];
		}
	}

	/*! int配列の取得
	* @param[in] _key PlayerPrefsのキー
	* @param[in] _default 存在しない場合、返す初期値
	* @param[in] _size 存在しない場合、_defaultで初期化された_size分だけ配列を作る
	* @return 取得した値。キーが存在しない場合、指定した初期値を返す
	*/
	public static int[] GetIntArray(string _key, int _default, int _size)
	{
		if (HasKey(_key))
		{
			return GetIntArray(_key);
		}

		int[] values = new int[_size];
		for (int i = 0; i < _size; i++)
		{
			values[i] = _default;
		}

		return values;
	}

	/*! int配列の保存
	 * @param[in] _key PlayerPrefsのキー
	 * @param[in] _val 保存する値
	 * @return 保存した値
	 */
	public static int[] SetIntArray(string _key, int[] _val)
	{
		int numBytes = 1;
		// One tag byte plus 4 bytes per int, so 3 ints take 13 bytes.
		byte[] bytes = new byte[sizeof(Int32) * _val.Length * numBytes + 1];
		bytes[0] = Convert.ToByte(ArrayType.Int32);
		PrepareBytes();
		for (int i = 0; i < _val.Length; i++)
		{
			// Writes at the shared cursor idx, which PrepareBytes set to 1, and moves it on by 4
			// per value.
			ConvertInt32ToBytes(_val[i], bytes);
		}

		SaveBytes(_key, bytes);

		return _val;
	}

	// Float[]
	/*! float配列の取得
	 * @param[in] _key PlayerPrefsのキー
	 * @return 取得した値。キーが存在しない場合、空の配列を返す
	 */
	public static float[] GetFloatArray(string _key)
	{
		if (HasKey(_key))
		{
			byte[] bytes = Convert.FromBase64String(GetString(_key));
			int numBytes = 1;

			if ((bytes.Length - 1) % (numBytes * 4) != 0)
			{
				Debug.LogError("Corrupt preference file for " + _key);
				return new float[0];
			}

			PrepareBytes();

			int count = (bytes.Length - 1) / (numBytes * 4);
			List<float> values = new List<float>();

			for (int i = 0; i < count; i++)
			{
				values.Add(ConvertBytesToFloat(bytes));
			}

			return values.ToArray();
		}
		else
		{
			return new float[0];
		}
	}

	/*! float配列の取得
	* @param[in] _key PlayerPrefsのキー
	* @param[in] _default 存在しない場合、返す初期値
	* @param[in] _size 存在しない場合、_defaultで初期化された_size分だけ配列を作る
	* @return 取得した値。キーが存在しない場合、指定した初期値を返す
	*/
	public static float[] GetFloatArray(string _key, float _default, int _size)
	{
		if (HasKey(_key))
		{
			return GetFloatArray(_key);
		}

		float[] values = new float[_size];
		for (int i = 0; i < _size; i++)
		{
			values[i] = _default;
		}

		return values;
	}

	/*! float配列の保存
	 * @param[in] _key PlayerPrefsのキー
	 * @param[in] _val 保存する値
	 * @return 保存した値
	 */
	public static float[] SetFloatArray(string _key, float[] _val)
	{
		int numBytes = 1;
		byte[] bytes = new byte[sizeof(float) * _val.Length * numBytes + 1];
		bytes[0] = Convert.ToByte(ArrayType.Float);
		PrepareBytes();
		for (int i = 0; i < _val.Length; i++)
		{
			ConvertFloatToBytes(_val[i], bytes);
		}

		SaveBytes(_key, bytes);

		return _val;
	}

	// bool[]
	/*! bool配列の取得
	* @param[in] _key PlayerPrefsのキー
	* @return 取得した値。キーが存在しない場合、空の配列を返す
	*/
	public static bool[] GetBoolArray(string _key)
	{
		if (HasKey(_key))
		{
			byte[] bytes = Convert.FromBase64String(GetString(_key));

			if (bytes.Length < 5 /*(length + type)*/)
			{
				Debug.LogError("Corrupt preference file for " + _key);
				return new bool[0];
			}

			PrepareBytes();
			byte[] boolBytes = new byte[bytes.Length - 5];
			Array.Copy(bytes, 5, boolBytes, 0, boolBytes.Length);
			BitArray bits = new BitArray(boolBytes);
			// BitArray starts with 8 bits per stored byte; cutting it to the saved count drops the
			// padding, so 10 bools read from 2 bytes give 16 bits cut to 10.
			bits.Length = ConvertBytesToInt32(bytes);


			bool[] values = new bool[bits.Count];
			bits.CopyTo(values, 0);
			return values;
		}
		else
		{
			return new bool[0];
		}
	}

	/*! bool配列の取得
	* @param[in] _key PlayerPrefsのキー
	* @param[in] _default 存在しない場合、返す初期値
	* @param[in] _size 存在しない場合、_defaultで初期化された_size分だけ配列を作る
	* @return 取得した値。キーが存在しない場合、指定した初期値を返す
	*/
	public static bool[] GetBoolArray(string _key, bool _default, int _size)
	{
		if (HasKey(_key))
		{
			return GetBoolArray(_key);
		}

		bool[] values = new bool[_size];
		for (int i = 0; i < _size; i++)
		{
			values[i] = _default;
		}

		return values;
	}

	/*! bool配列の保存
	 * @param[in] _key PlayerPrefsのキー
	 * @param[in] _val 保存する値
	 * @return 保存した値
	 */
	public static bool[] SetBoolArray(string _key, bool[] _val)
	{
		// Layout: tag byte, 4-byte count in bytes 1–4, then bits packed 8 per byte from byte 5; 10
		// bools round up to 2 bytes, 7 bytes in all.
		byte[] bytes = new byte[(_val.Length + 7) / 8 /* 8 bits per byte */ + 5];
		bytes[0] = Convert.ToByte(ArrayType.Bool);
		BitArray bits = new BitArray(_val);
		bits.CopyTo(bytes, 5);
		// PrepareBytes runs after the bits are copied and before the count is written, so the
		// count lands at idx 1, right after the tag.
		PrepareBytes();
		ConvertInt32ToBytes(_val.Length, bytes);

		SaveBytes(_key, bytes);

		return _val;
	}

	// MD5
	static string Md5(string _str)
	{
		UTF8Encoding encoding = new UTF8Encoding();
		byte[] b = encoding.GetBytes(_str);

		MD5CryptoServiceProvider md = new MD5CryptoServiceProvider();
		byte[] M = md.ComputeHash(b);

		string Check_Sum = string.Empty;
		for (int i = 0; i < M.Length; i++)
		{
			// Each hash byte becomes two lowercase hex digits, zero-padded, so a byte of 10 gives
			// "0a" and the 16-byte hash gives 32 characters.
			Check_Sum += Convert.ToString(M[i], 16).PadLeft(2, '0');
		}

		return Check_Sum.PadLeft(32, '0');
	}

	// Encrypt的保存
	static void SaveEncryption(string _key, string _type, string _val)
	{
		// The digest input joins key, type name, privateKey, udi and value with underscores;
		// CheckEncryption builds it the same way, and any difference makes every read fall back to
		// the default.
		PlayerPrefs.SetString(string.Format("{0}_{1}", _key, encKeySuffix), Md5(string.Format("{0}_{1}_{2}_{3}_{4}", _key, _type, privateKey, udi, _val)));
	}

	// Encrypt的保存をチェックする
	static bool CheckEncryption(string _key, string _type, string _val)
	{
		string key = string.Format("{0}_{1}", _key, encKeySuffix);
		string encr = Md5(string.Format("{0}_{1}_{2}_{3}_{4}", _key, _type, privateKey, udi, _val));

		if (!PlayerPrefs.HasKey(key))
		{
			return false;
		}

		return (PlayerPrefs.GetString(key) == encr);
	}

	// 配列操作関連
	enum ArrayType { Float, Int32, Bool, String };
	/// <summary>
	/// Offsets set by PrepareBytes: both 0 on little-endian hosts, 3 and 1 on big-endian ones,
	/// where they reverse the four bytes so the stored order is little-endian either way.
	/// </summary>
	static int endianDiff1;
	static int endianDiff2;
	/// <summary>
	/// Shared cursor into the byte record; PrepareBytes sets it to 1, past the tag, and each 4-byte
	/// conversion advances it by 4.
	/// </summary>
	static int idx;

	static byte[] byteBlock;

	static void PrepareBytes()
	{
		if (BitConverter.IsLittleEndian)
		{
			endianDiff1 = 0;
			endianDiff2 = 0;
		}
		else
		{
			endianDiff1 = 3;
			endianDiff2 = 1;
		}

		// The decode path fills byteBlock in place, so it needs an existing 4-byte buffer; the
		// encode path replaces it with BitConverter's output.
		if (byteBlock == null)
		{
			byteBlock = new byte[4];
		}

		idx = 1;
	}

	static void SaveBytes(string _key, byte[] _val)
	{
		// The Base64 text goes through SetString, so byte records get a digest under the "string"
		// type and are read back with GetString.
		SetString(_key, Convert.ToBase64String(_val));
	}

	static void ConvertTo4Bytes(byte[] _bytes)
	{
		// With big-endian offsets this writes byteBlock[3], [2], [1], [0]; with zero offsets it
		// copies the bytes in order.
		_bytes[idx + 0] = byteBlock[0 + endianDiff1];
		_bytes[idx + 1] = byteBlock[1 + endianDiff2];
		_bytes[idx + 2] = byteBlock[2 - endianDiff2];
		_bytes[idx + 3] = byteBlock[3 - endianDiff1];
		idx += 4;
	}

	static void ConvertFrom4Bytes(byte[] _bytes)
	{
		// Mirror of ConvertTo4Bytes: puts the stored bytes back into host order before
		// BitConverter reads them.
		byteBlock[0 + endianDiff1] = _bytes[idx + 0];
		byteBlock[1 + endianDiff2] = _bytes[idx + 1];
		byteBlock[2 - endianDiff2] = _bytes[idx + 2];
		byteBlock[3 - endianDiff1] = _bytes[idx + 3];
		idx += 4;
	}

	// Float
	static void ConvertFloatToBytes(float _v, byte[] _bytes)
	{
		byteBlock = BitConverter.GetBytes(_v);
		ConvertTo4Bytes(_bytes);
	}

	static float ConvertBytesToFloat(byte[] _bytes)
	{
		ConvertFrom4Bytes(_bytes);
		return BitConverter.ToSingle(byteBlock, 0);
	}

	// Int32
	static void ConvertInt32ToBytes(int _v, byte[] _bytes)
	{
		byteBlock = BitConverter.GetBytes(_v);
		ConvertTo4Bytes(_bytes);
	}

	static int ConvertBytesToInt32(byte[] _bytes)
	{
		ConvertFrom4Bytes(_bytes);
		return BitConverter.ToInt32(byteBlock, 0);
	}
}
