/*
 * Snaps rotations to quarter turns about Y, maps them to direction indexes or short codes, rounds
 * Euler angles, and converts between coordinate systems by negating X and turning Y by 180
 * degrees.
 */
using UnityEngine;

public static class QuaternionExtensions
{
	//90度ごとの丸め向き
	public static int ToDirIndex( this Quaternion _r )
	{
		// Adding 720 before % 360 keeps the angle non-negative, then quarter turns are rounded: y
		// 300 gives 3.33, index 3; y 330 gives 3.67, rounded to 4 and wrapped to 0.
		return Mathf.RoundToInt( ( Mathf.RoundToInt( _r.eulerAngles.y ) + 720 ) % 360 / 90.0f ) % 4;
	}

	public static int ToDirIndex( this Quaternion _r, Quaternion _t )
	{
		if( _r.x == _t.x ) {
			return _r.z > _t.z ? 0 : 2;
		} else if( _r.z == _t.z ) {
			return _r.x > _t.x ? 1 : 3;
		} else {
			return -1;
		}
	}

	//一番回数の多い90度ごとの角度
	public static int To90Y( this Quaternion _r )
	{
		return ( Mathf.RoundToInt( _r.eulerAngles.y ) + 720 ) % 360;
	}

	//90度ずつで回転
	public static Quaternion To90( this Quaternion _r )
	{
		int n =  Mathf.RoundToInt( ( Mathf.RoundToInt( _r.eulerAngles.y ) + 720 ) % 360f / 90 ) % 4;
		return Quaternion.Euler( 0, n * 90, 0 );
	}

	//四捨五入して整数にする
	public static Quaternion ToRound( this Quaternion _r )
	{
		return Quaternion.Euler( Mathf.RoundToInt( _r.eulerAngles.x ), Mathf.RoundToInt( _r.eulerAngles.y ), Mathf.RoundToInt( _r.eulerAngles.z ) );
	}

	//デコードに用いる方向情報
	public static string ToStringCodeCompact( this Quaternion _r )
	{
		string s = _r.eulerAngles.ToPositive().ToStringCodeCompact();
		// Maps the compact text of whole quarter turns about Y to one-character codes, with no
		// rotation as empty; any other text passes through unchanged.
		if( s == ",," ) {
			s = string.Empty;
		} else if( s == ",90," || s == ",90.00001," ) {
			s = "1";
		} else if( s == ",180," ) {
			s = "2";
		} else if( s == ",270," ) {
			s = "3";
		}
		return s;
	}

	public static Quaternion ToQuaternion( this Quaternion _r, COORDINATE_SYSTEM _type )
	{
		switch( _type ) {
			case COORDINATE_SYSTEM.toUnit5:
				return Quaternion.Euler( -_r.eulerAngles.x, _r.eulerAngles.y + 180, _r.eulerAngles.z );
			case COORDINATE_SYSTEM.toNormal:
				return Quaternion.Euler( -_r.eulerAngles.x, _r.eulerAngles.y - 180, _r.eulerAngles.z );
			default:
				return _r;
		}
	}
}
