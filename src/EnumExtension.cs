/*
 * Converts strings and ints to enum values, and tests or edits bit flags by combining their
 * Convert.ToInt32 values and casting the result back to T.
 */
using System;

public static class EnumExtension
{
	// 指定の値で列挙型を取得
	public static T ConvertTo<T>(this string key) where T : struct,IComparable, IFormattable,IConvertible
	{
		return (T)Enum.Parse(typeof(T),key);
	}

	// 指定の値で列挙型を取得
	public static T ConvertTo<T>(this int key) where T : struct, IComparable, IFormattable, IConvertible
	{
		// Unboxing a boxed int to T succeeds only when T is int or an enum based on int; otherwise
		// it throws InvalidCastException.
		return (T)(object)key;
	}

	// flags処理をする
	public static bool HasFlag<T>( this T flags, T flag ) where T : struct, IComparable, IFormattable, IConvertible
	{
		// True only when every bit of flag is set: flags 6 with flag 4 gives true, with flag 5
		// gives false, and a flag of 0 always gives true.
		return (Convert.ToInt32( flags ) & Convert.ToInt32( flag )) == Convert.ToInt32( flag );
	}

	// 指定したフラグのビットを建てる
	public static T SetFlag<T>( this T flags, T flag ) where T : struct, IComparable, IFormattable, IConvertible
	{
		flags = (T)(object)(Convert.ToInt32( flags ) | Convert.ToInt32( flag ));
		return flags;
	}

	// 指定したフラグのビットを下げる
	public static T UnsetFlag<T>( this T flags, T flag ) where T : struct, IComparable, IFormattable, IConvertible
	{
		flags = (T)(object)(Convert.ToInt32( flags ) & (~Convert.ToInt32( flag )));
		return flags;
	}

	// 指定したフラグのビットをトグルさせる
	public static T ToggleFlag<T>( this T flags, T flag ) where T : struct, IComparable, IFormattable, IConvertible
	{
		flags = (T)(object)(Convert.ToInt32( flags ) ^ Convert.ToInt32( flag ));
		return flags;
	}
}
