using UnityEngine;
using UnityEngine.UI;
using System;

public class FrontLoseBox : MonoBehaviour
{
    public Button m_movie;
    public Button m_nextOne;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Each call adds another listener, and one click runs every action registered so far.
    /// </summary>
    public void SetMovieAction(Action __action){
        m_movie.onClick.AddListener(()=>{
            __action();
        });
    }

    /// <summary>
    /// Adds a listener like SetMovieAction does.
    /// </summary>
    public void SetNextAction(Action __action){
        m_nextOne.onClick.AddListener(()=>{
            __action();
        });
    }
}
