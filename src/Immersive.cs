/*
 * Runs Android window setup as a state machine in m_level that advances at most one step per
 * frame. The window calls run on the Android UI thread, so their results appear in later frames.
 * Level 0 posts a first window flag and level 1 waits for it. Levels 2 to 9 try to measure the
 * status bar height, and level 10 waits for BeginImmersive. Levels 11 to 14 leave full screen,
 * apply the chosen flags and call back. On other platforms Update does nothing and the height
 * stays 0.
 */
using UnityEngine;
using System;

public class Immersive : MonoBehaviour
{
	private AndroidJavaClass m_unity;
	/// <summary>
	/// Computed as Screen.height minus the visible frame height; it stays 0 if no attempt gives a
	/// positive value.
	/// </summary>
	private int m_stateBarHeight;
	private int m_level;
	private bool m_hasState;
	private bool m_isDark;
	private bool m_isImmersive;
	private Action m_immersiveAction;
	private static bool m_immersiveCall;
	private void Awake()
	{
		if( Application.platform == RuntimePlatform.Android )
		{
			Screen.fullScreen = true;
			m_unity = new AndroidJavaClass( ConfigMain.GetPacketNameUnityPlayer() );
		}
		m_level = 0;
		m_stateBarHeight = 0;
		m_hasState = true;
		m_isDark = false;
		m_isImmersive = false;
	}

	private void Start(){}

	private void Update()
	{
		if( Application.platform == RuntimePlatform.Android )
		{
			if( m_level == 0 )
			{
				// Set before posting so the request is sent only once; the UI-thread delegate
				// moves to level 2 only after it has run, which makes level 1 a wait state.
				m_level = 1;
				AndroidJavaObject _unityActivity = m_unity.GetStatic<AndroidJavaObject>( "currentActivity" );
				_unityActivity.Call( "runOnUiThread", new AndroidJavaRunnable( delegate
				{
					AndroidJavaObject _window = _unityActivity.Call<AndroidJavaObject>( "getWindow" );
					_window.Call( "addFlags", 0x00000800 );
					m_level = 2;
				}));
			}
			else if( m_level >= 2 && m_level < 10 )
			{
				int _height = -1;
				AndroidJavaObject _view = m_unity.GetStatic<AndroidJavaObject>( "currentActivity" ).Get<AndroidJavaObject>( "mUnityPlayer" ).Call<AndroidJavaObject>( "getView" );
				using( AndroidJavaObject _rect = new AndroidJavaObject( "android.graphics.Rect" ) )
				{
					_view.Call( "getWindowVisibleDisplayFrame", _rect );
					_height = Screen.height - _rect.Call<int>( "height" );
				}
				// Up to eight frames are tried. If the height never comes out positive, the level
				// counts from 2 to 9, and the increment from 9 reaches 10, so the sequence goes on
				// with the height at 0.
				if( _height > 0 )
				{
					m_stateBarHeight = _height;
					m_level = 10;
				}
				else
				{
					++m_level;
				}
			}
			else if( m_level == 10 )
			{
				if( m_isImmersive == true )
					m_level = 11;
			}
			else if( m_level == 11 )
			{
				// Done one frame ahead of the UI-thread work posted at level 12.
				Screen.fullScreen = false;
				m_level = 12;
			}
			else if( m_level == 12 )
			{
				m_level = 13;
				AndroidJavaObject _unityActivity = m_unity.GetStatic<AndroidJavaObject>( "currentActivity" );
				_unityActivity.Call( "runOnUiThread", new AndroidJavaRunnable( delegate
				{
					AndroidJavaObject _window = _unityActivity.Call<AndroidJavaObject>( "getWindow" );
					_window.Call( "addFlags", m_hasState == true ? 0x00000A00 : 0x00000200 );
					AndroidJavaObject _decorView = _window.Call<AndroidJavaObject>( "getDecorView" );
					_decorView.Call( "setSystemUiVisibility", m_isDark == true ? 0x00002000 : 0x00000000 );
					m_level = 14;
					// The callback runs on the Android UI thread, not on Unity's main thread, and
					// only after the flags are set.
					if( m_immersiveAction != null )
						m_immersiveAction();
				}));
			}
			else if( m_level == 14 )
			{
				// The static flag is shared by all instances, so a single CallImmersive is
				// consumed by whichever instance reaches this check first; before level 14 the
				// request stays pending.
				if( m_immersiveCall == true )
				{
					m_immersiveCall = false;
					AndroidJavaObject _unityActivity = m_unity.GetStatic<AndroidJavaObject>( "currentActivity" );
					_unityActivity.Call( "runOnUiThread", new AndroidJavaRunnable( delegate
					{
						AndroidJavaObject _window = _unityActivity.Call<AndroidJavaObject>( "getWindow" );
						_window.Call( "addFlags", m_hasState == true ? 0x00000A00 : 0x00000200 );
						AndroidJavaObject _decorView = _window.Call<AndroidJavaObject>( "getDecorView" );
						_decorView.Call( "setSystemUiVisibility", m_isDark == true ? 0x00002000 : 0x00000000 );
					}));
				}
			}
		}
	}

	//开始沉浸
	public void BeginImmersive( bool __hasStateBar, bool __isDark, Action __action )
	{
		// Ignored off Android. The values are read only once level 10 is reached, so calling this
		// before or after that point both work.
		if( Application.platform == RuntimePlatform.Android )
		{
			m_isDark = __isDark;
			m_hasState = __hasStateBar;
			m_isImmersive = true;
			m_immersiveAction = __action;
		}
	}
	//取得状态高度
	public int GetStateBarHeight(){ return m_stateBarHeight; }
	//开启沉浸
	public static void CallImmersive(){ m_immersiveCall = true; }
}
