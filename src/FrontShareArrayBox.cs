/*
 * Builds one list item per entry of m_ids at Start. Each item gets the entry's id, title and
 * detail, and its picture is loaded by that id. Clicking an item passes that item to the callback
 * from SetImageAction. SetImageIds must come before Start, because Start enumerates m_ids once and
 * throws if it is still null.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;

public class FrontShareArrayBox : MonoBehaviour
{
    public struct DatStr{
        public string id;
        public string title;
        public string detail;
    }

    public GameObject m_imageList;

    private Action<ItemShareArrayBoxList> m_action;
    /// <summary>
    /// Read only at Start, so entries set later are never shown.
    /// </summary>
    private DatStr[] m_ids;

    // Start is called before the first frame update
    void Start()
    {
        foreach(var dat in m_ids){
            AddImageListItem(dat);
        }
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void SetImageAction(Action<ItemShareArrayBoxList> __action){
        m_action = __action;
    }

    public void SetImageIds(DatStr[] __ids){
        m_ids = __ids;
    }

    void AddImageListItem(DatStr __dat)
    {
        var rect = m_imageList.GetComponent<RectTransform>();
        var prefab = Resources.Load<GameObject>("Items/ShareArrayBoxList");
        // The prefab must carry ItemShareArrayBoxList.
        var item = Instantiate<GameObject>(prefab, rect).GetComponent<ItemShareArrayBoxList>();


        item.ID = __dat.id;


        item.SetTitle(__dat.title);


        item.SetDetail(__dat.detail);


        item.LoadPic(__dat.id);


        item.SetAction((ItemShareArrayBoxList __target)=>{
            // The item passes itself as __target and it is forwarded. m_action is read at click
            // time, so it may be set after Start.
            m_action?.Invoke(__target);
        });
    }
}
