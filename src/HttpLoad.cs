/*
 * Coroutine helpers for HTTP requests and image downloads, to be run with StartCoroutine. Post and
 * Get retry once a second until the request succeeds and only then invoke the callback, so the
 * callback never sees a failed request. Downloaded textures go into two static dictionaries shared
 * by all callers. Lookups check both dictionaries and inserts go to the active one. When the
 * active one holds more than 100 entries, the other is cleared and becomes active, which keeps
 * roughly the last one to two hundred images.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

using System;
using System.Collections;
using System.Collections.Generic;

public class HttpLoad
{
	//系统图片的缓存
	//cache太多就会缓存，超过3600秒的不再获取,缓存会占机器的内存
	//同样文件，不同大小的到是无法区分的话
	private static Dictionary<string, ImageStr> m_cache1 = new Dictionary<string, ImageStr>();
	private static Dictionary<string, ImageStr> m_cache2 = new Dictionary<string, ImageStr>();
	private static Dictionary<string, ImageStr> m_cache = m_cache1;

	//************************

	//dynPost
	public static IEnumerator DynPost( string __url, WWWForm __data, Action<UnityWebRequest> __action=null )
	{
		UnityWebRequest _request = UnityWebRequest.Post( __url, __data );
		yield return _request.SendWebRequest();
		// Each retry builds a new request because a sent UnityWebRequest cannot be sent again; the
		// loop has no retry limit.
		while( _request.isHttpError == true || _request.isNetworkError == true )
		{
			yield return new WaitForSeconds( 1.0f );
			_request = UnityWebRequest.Post( __url, __data );
			yield return _request.SendWebRequest();
		};
		if( __action != null )
			__action( _request );
	}

	//get
	public static IEnumerator DynGet( string __url, Action<UnityWebRequest> __action=null )
	{
		UnityWebRequest _request = UnityWebRequest.Get( __url );
		yield return _request.SendWebRequest();
		while( _request.isHttpError == true || _request.isNetworkError == true )
		{
			yield return new WaitForSeconds( 1.0f );
			_request = UnityWebRequest.Get( __url );
			yield return _request.SendWebRequest();
		};
		if( __action != null )
			__action( _request );
	}

	//下载图片,http的图片
	//3600秒内的，同样的图片，缓存
	public static IEnumerator DynImage( string __url, Action<Texture> __action=null, int __cacheTime=3600 )
	{
		// On a cache hit IsCache has already delivered the texture, so nothing is downloaded; a
		// failed download calls nothing and caches nothing.
		if( IsCache(__url,__action,__cacheTime) == false )
		{
			UnityWebRequest _request = new UnityWebRequest(__url);
			DownloadHandlerTexture _textrue = new DownloadHandlerTexture( true );
			_request.downloadHandler = _textrue;

			yield return _request.SendWebRequest();
			if( _request.isHttpError == false && _request.isNetworkError == false )
			{
				ImageStr _imagebox = new ImageStr();
				_imagebox.img = _textrue.texture;
				_imagebox.offtime = DateTime.Now;
				if( __action != null )
					__action( _textrue.texture );
				SetCache( __url, _imagebox );
			}
		}
	}

	//是否缓存中
	private static bool IsCache( string __url, Action<Texture> __action=null, int __cacheTime=3600 )
	{
		if( m_cache1.ContainsKey(__url) == true )
		{
			ImageStr _txt = m_cache1[__url];
			// Age is measured in whole seconds. An entry exactly __cacheTime seconds old still
			// counts as fresh, and an older one is removed so the URL is downloaded again.
			float _diff = Convert.ToInt32( ( DateTime.Now - _txt.offtime ).TotalSeconds );
			if( _diff <= __cacheTime )
			{
				if( __action != null )
					__action( _txt.img );
				return true;
			}
			else
				m_cache1.Remove( __url );
		}
		if( m_cache2.ContainsKey(__url) == true )
		{
			ImageStr _txt = m_cache2[__url];
			float _diff = Convert.ToInt32( ( DateTime.Now - _txt.offtime ).TotalSeconds );
			if( _diff <= __cacheTime )
			{
				if( __action != null )
					__action( _txt.img );
				return true;
			}
			else
				m_cache2.Remove( __url );
		}
		return false;
	}

	//设置缓存
	private static void SetCache( string __url, ImageStr __imagebox )
	{
		if( m_cache1.ContainsKey(__url) == false && m_cache2.ContainsKey(__url) == false )
		{
			// Example: with m_cache1 active and 101 entries, the next new URL clears m_cache2,
			// makes it active and adds there, while m_cache1 stays readable until the following
			// switch clears it.
			if( m_cache.Count > 100 )
			{
				//两个清理，m_cache为依然使用的，m_cache2为准备使用的
				if( m_cache == m_cache1 )
				{
					m_cache2.Clear();
					m_cache = m_cache2;
				}
				else
				{
					m_cache1.Clear();
					m_cache = m_cache1;
				}
			}
			m_cache.Add( __url, __imagebox );
		}
	}

	//图片的缓存
	struct ImageStr
	{
		public Texture2D img;
		public DateTime offtime;
	}
}
