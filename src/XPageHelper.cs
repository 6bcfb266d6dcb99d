/*
 * Tracks a position counted in items, stored as a page number plus an offset inside a page of
 * m_baseCount items; page 2, offset 3, pages of 10 is item 23. Next advances the position, and
 * TrySwitch restarts it a limited number of times with a callback. GetAnNewOne derives a new
 * helper whose page size is the current total.
 */
using System;

//分页计算
public class XPageHelper
{
	private int m_switch;
	private int m_page;
	private int m_kpage;
	private int m_baseCount;
	private int m_maxSwitch;
	private Action<int> m_switchAction;

	//构造，基础页大小，最大切换次数
	public XPageHelper( int __baseCount, int __maxSwitch=0 )
	{
		m_baseCount = __baseCount;
		m_maxSwitch = __maxSwitch;
		m_page = 0;
		m_kpage = 0;
		m_switch = 0;
	}

	//按当前位置加上数量，生成新的分页
	public XPageHelper GetAnNewOne( int __addCount )
	{
		// Example: page 2, offset 3, base 10 and an add of 5 give 28. The new helper has base 28
		// and then advances by 10, ending at page 0, offset 10, with a switch limit of 0.
		int _count = m_page * m_baseCount + m_kpage + __addCount;
		_count = _count < 0 ? 0 : _count;
		XPageHelper _ret = new XPageHelper( _count );
		if( _ret.m_baseCount != 0 )
			_ret.Next( m_baseCount );
		return _ret;
	}

	//设置半数切换时候的回掉
	public void SetSwicth( Action<int> __action ){ m_switchAction = __action; }
	//取得页
	public int GetPage(){ return m_page; }
	//取得页内位置
	public int GetKPage(){ return m_kpage; }
	//取得基础页大小
	public int GetBaseCount(){ return m_baseCount; }

	//重置
	public void Reset()
	{
		m_switch = 0;
		m_page = 0;
		m_kpage = 0;
	}

	//尝试半数切换
	public bool TrySwitch()
	{
		// Allows m_maxSwitch switches until Reset clears the counter. Each switch restarts at page
		// 0 and passes the new count, starting at 1, to the callback.
		if( m_switch >= m_maxSwitch )
			return false;
		++m_switch;
		m_page = 0;
		m_kpage = 0;
		if( m_switchAction != null )
			m_switchAction(m_switch);
		return true;
	}

	//下一步
	public void Next( int __newCount )
	{
		// Carries whole pages out of the offset: with base 10 and offset 7, Next(5) gives 12, so
		// the page grows by 1 and the offset becomes 2.
		m_kpage += __newCount;
		if( m_kpage >= m_baseCount )
		{
			m_page += m_kpage / m_baseCount;
			m_kpage %= m_baseCount;
		}
	}
}
