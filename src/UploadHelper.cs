/*
 * Lets the user add images through the m_add button and keeps the loaded textures in a list capped
 * at m_maxCount. A click picks one or several gallery images through NativeGallery, depending on
 * m_isMulti. Each image loads in a coroutine while ControllerLoadBar is shown. FinishLoadImage
 * stores the texture, hides the button once the cap is reached and passes the texture to
 * m_actionAdd. The Destroy overloads and SetEnable bring the button back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UploadHelper : MonoBehaviour
{
    public Button						m_add;
    public int                          m_maxCount;
    System.Action<Texture2D>            m_actionAdd;
    List<Texture2D>                     m_uploads;
    bool                                m_isMulti;
    int                                 m_maxSize;

    void Start()
    {
        // Read permission is requested before each pick.
        m_add.onClick.AddListener(delegate ()
        {
            System.Action _pick = delegate ()
            {
                if (!m_isMulti)
                {
                    NativeGallery.RequestPermission(NativeGallery.PermissionType.Read);
                    NativeGallery.GetImageFromGallery((__path) =>
                    {
                        if (__path != null)
                        {
                            // A single pick made at the cap is dropped.
                            if (m_uploads.Count < m_maxCount)
                            {
                                StartCoroutine(LoadOneImage(__path));
                            }
                        }
                    }, "选择图片", "image/*");
                }
                else
                {
                    NativeGallery.RequestPermission(NativeGallery.PermissionType.Read);
                    NativeGallery.GetImagesFromGallery((__path) =>
                    {
                        if (__path != null)
                        {
                            StartCoroutine(LoadMulImage(__path));
                        }
                    }, "选择图片", "image/*");
                }
            };
            // The first two actions open the gallery; the third adds the texture at Resources
            // "Test/loadImage" without picking.
            Tools.PlatformCall(_pick, _pick, delegate ()
            {
                Texture2D _test = Resources.Load<Texture2D>("Test/loadImage");
                FinishLoadImage(_test);
            });
        });
    }

    void Update()
    {
    }

    void Awake()
    {
        m_uploads = new List<Texture2D>();
        m_isMulti = false;
        // Passed unchanged as the maximum size to NativeGallery.LoadImageAtPath until SetMaxSize
        // is called.
        m_maxSize = -1;
    }

    //use

    public void SetMaxSize(int __size)
    {
        m_maxSize = __size;
    }

    public void SetAdd(System.Action<Texture2D> __actionAdd)
    {
        m_actionAdd = __actionAdd;
    }

    /// <summary>
    /// Re-shows the button whatever the count, then removes the texture.
    /// </summary>
    public void Destroy(Texture2D __target)
    {
        m_add.gameObject.SetActive(true);
        m_uploads?.Remove(__target);
    }

    public void Destroy(int __inx)
    {
        m_add.gameObject.SetActive(true);
        // RemoveAt throws for an index outside the list.
        m_uploads?.RemoveAt(__inx);
    }

    public void SetMultiEnbale(bool __enable)
    {
        m_isMulti = __enable;
    }

    public void SetMaxCount(int __maxCount)
    {
        m_maxCount = __maxCount;
    }

    public int GetCount()
    {
        if(m_uploads == null)
        {
            return 0;
        }
        return m_uploads.Count;
    }

    public Texture2D[] GetImages()
    {
        if(m_uploads == null)
        {
            return new Texture2D[0];
        }
        // ToArray returns a new array, so callers cannot change the list through it.
        return m_uploads.ToArray();
    }

    public bool IsEmpty()
    {
        if(m_uploads == null)
        {
            return true;
        }
        return m_uploads.Count == 0 ? true : false;
    }

    public void SetEnable(bool __enable)
    {
        if(!__enable)
        {
            m_add.gameObject.SetActive(false);
        }
        else
        {
            // Enabling shows the button only while below the cap.
            if(GetCount() < m_maxCount)
            {
                m_add.gameObject.SetActive(true);
            }
        }
    }

    //help

    void FinishLoadImage(Texture2D __texture)
    {
        m_uploads.Add(__texture);
        if (m_uploads.Count == m_maxCount)
        {
            // Hides when the count equals the cap.
            m_add.gameObject.SetActive(false);
        }
        m_actionAdd?.Invoke(__texture);
    }

    //external

    IEnumerator LoadOneImage(string __path)
    {
        ControllerLoadBar.Show();
        // The load below is synchronous and runs after the frame that shows the bar.
        yield return new WaitForEndOfFrame();
        Texture2D _texture = NativeGallery.LoadImageAtPath(__path, m_maxSize, false);
        if (_texture != null)
        {
            FinishLoadImage(_texture);
        }
        ControllerLoadBar.Hide();
    }

    IEnumerator LoadMulImage(string[] __path)
    {
        ControllerLoadBar.Show();
        foreach (string _item in __path)
        {
            if (_item != null)
            {
                // Paths past the cap are skipped, though the loop still runs to the end and hides
                // the bar.
                if (m_uploads.Count < m_maxCount)
                {
                    // Each image waits for a frame end before its load, so loads are spread over
                    // frames.
                    yield return new WaitForEndOfFrame();
                    Texture2D _texture = NativeGallery.LoadImageAtPath(_item, m_maxSize, false);
                    if (_texture != null)
                    {
                        FinishLoadImage(_texture);
                    }
                }
            }
        }
        ControllerLoadBar.Hide();
    }
}
