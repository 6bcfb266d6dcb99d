/*
 * Wraps a parsed LitJson value and reads typed fields from it by string key or integer index,
 * returning null or default values instead of throwing. Begin parses text, Get returns nested
 * arrays and objects as new wrappers, and ToJsonString and IsSame reserialize the wrapped value.
 */
using LitJson;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

/// <summary>
/// 解码分析json数据
///包括，数字，空字符串，true,false，空,JsonData,
///如有需要可添加
/// </summary>
public class DecodeJson
{
	private Exception m_nextException;
	private JsonData m_data;

	//开始分析
	public static DecodeJson Begin( string __str )
	{
		DecodeJson _ret = null;
		// An empty string, or text that fails to parse, yields null, so callers must check the
		// result before use.
		if( __str != "" )
		{
			try
			{
				_ret = new DecodeJson( JsonMapper.ToObject(__str) );
			}
			catch( Exception _e )
			{
				if( Application.platform != RuntimePlatform.Android )
					Debug.Log( _e.ToString() );
			}
		}
		return _ret;
	}

	//开始分析
	public static DecodeJson Begin( JsonData __json )
	{
		return new DecodeJson( __json );
	}

	//取得数据
	public T Get<T>( object __key )
	{
		JsonData _data = TryGet( __key );
		if( _data != null )
		{
			// A nested value is wrapped only if it is an array or object; a scalar requested as
			// DecodeJson falls through to default, which is null.
			if( typeof(T) == typeof(DecodeJson) )
			{
				if( _data.IsArray == true || _data.IsObject == true )
					return (T)Convert.ChangeType( new DecodeJson(_data), typeof(T) );
			}
			if( typeof(T) == typeof(string) && _data.IsString == true )
				return (T)Convert.ChangeType( (string)_data, typeof(T) );
			if( typeof(T) == typeof(int) && _data.IsInt == true )
				return (T)Convert.ChangeType( (int)_data, typeof(T) );
			if( typeof(T) == typeof(bool) && _data.IsBoolean == true )
				return (T)Convert.ChangeType( (bool)_data, typeof(T) );
			// Floats accept both JSON doubles and ints, so 3 becomes 3f and 2.5 becomes 2.5f; any
			// other type mismatch returns default(T), such as 0 or false.
			if( typeof(T) == typeof(float) )
			{
				if( _data.IsDouble == true )
				{
					return (T)Convert.ChangeType( (double)_data, typeof(T) );
				}
				else if( _data.IsInt == true )
				{
					return (T)Convert.ChangeType( (int)_data, typeof(T) );
				}
			}
		}
		return default(T);
	}

	//取得key
	public ICollection Keys()
	{
		if( m_data.IsObject == true )
			return ((IDictionary)m_data).Keys;
		return new List<string>();
	}

	//取得长度，数组或者实体返回数量，其他1
	public int GetCount()
	{
		if( m_data.IsArray == true || m_data.IsObject == true )
		{
			return m_data.Count;
		}
		return 1;
	}

	//比较数据是否相同，拆开对比
	//某字段若是顺序不同，其他都相同，可能返回false
	public bool IsSame( DecodeJson __json )
	{
		if( JsonMapper.ToJson(m_data) != JsonMapper.ToJson(__json.m_data) )
			return false;
		return true;
	}

	//转json
	public string ToJsonString()
	{
		return JsonMapper.ToJson( m_data );
	}

	//******************************

	//尝试数据，安全解码，key不存在不会报错
	private JsonData TryGet( object __key )
	{
		JsonData _ret = null;
		try
		{
			// A key of any other type leaves the result null, and any exception thrown by the
			// indexer is caught below, so the result again stays null.
			if( __key is string )
				_ret = m_data[(string)__key];
			else if( __key is int )
				_ret = m_data[(int)__key];
		}
		catch( Exception _e )
		{
			m_nextException = _e;
		}
		return _ret;
	}

	//构件
	private DecodeJson( JsonData __data )
	{
		m_data = __data;
	}
}
