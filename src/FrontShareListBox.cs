/*
 * Creates one Items/ShareListBoxList item per string id at Start. Each item gets its ID and loads
 * its picture from that id, and clicks forward the item to the callback from SetImageAction.
 * SetImageIds must come before Start; a null array makes the foreach throw.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;

public class FrontShareListBox : MonoBehaviour
{
    public GameObject m_imageList;

    private Action<ItemShareListBoxList> m_action;
    private string[] m_ids;

    // Start is called before the first frame update
    void Start()
    {
        foreach(var id in m_ids){
            AddImageListItem(id);
        }
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void SetImageAction(Action<ItemShareListBoxList> __action){
        m_action = __action;
    }

    public void SetImageIds(string[] __ids){
        m_ids = __ids;
    }

    void AddImageListItem(string __id)
    {
        var rect = m_imageList.GetComponent<RectTransform>();
        var prefab = Resources.Load<GameObject>("Items/ShareListBoxList");
        // The prefab must carry ItemShareListBoxList.
        var item = Instantiate<GameObject>(prefab, rect).GetComponent<ItemShareListBoxList>();


        item.ID = __id;


        item.LoadPic(__id);


        item.SetAction((ItemShareListBoxList __target)=>{
            // m_action is read when clicked, so an unset callback just does nothing.
            m_action?.Invoke(__target);
        });
    }
}
