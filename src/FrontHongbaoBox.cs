/*
 * Fills a list at Start with ten items from the Items/HongbaoList resource prefab, with ids "0" to
 * "9". A click on any item runs one shared callback. Each handler reads m_action when clicked, so
 * SetHongbaoAction can come after Start.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;

public class FrontHongbaoBox : MonoBehaviour
{
    public GameObject m_hongbaoList;

    private Action m_action;

    // Start is called before the first frame update
    void Start()
    {
        for(var i = 0; i < 10; i++){
            AddHongbaoListItem(i.ToString());
        }
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void SetHongbaoAction(Action __action){
        m_action = __action;
    }

    void AddHongbaoListItem(string __id)
    {
        var rect = m_hongbaoList.GetComponent<RectTransform>();
        var prefab = Resources.Load<GameObject>("Items/HongbaoList");
        // Created under m_hongbaoList; the prefab must carry ItemHongbaoList.
        var item = Instantiate<GameObject>(prefab, rect).GetComponent<ItemHongbaoList>();


        item.ID = __id;


        item.SetAction((ItemHongbaoList __target)=>{
            m_action?.Invoke();
        });
    }
}
